/*
 * Opens and closes a panel by tweening its local Y scale with iTween between nearly zero and one
 * over openCloseTime. Init forces the object active, collapses it and hides tweenInvisibleObjects.
 * When the open tween completes, those objects appear, openFinish runs and each sendGameObjects
 * entry receives its open message through SendMessage. Closing hides them at once and sends the
 * close messages when the tween ends. openFlag and tweenFinish make Open and Close ignore calls
 * while a tween runs or while the panel is already in the requested state.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Window : MonoBehaviour {

	[Serializable]
	public class SendGameObject {
		public GameObject gameObject;
		public string openCompleteSendMethod;
		public string closeCompleteSendMethod;
	}

	public float openCloseTime;
	public List<GameObject> tweenInvisibleObjects;
	public List<SendGameObject> sendGameObjects;
	public Action openFinish;
	public bool openFlag;

	private bool tweenFinish = true;

	void Awake() {
		Init();
	}


	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Init() {

		if(!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}

		// Y scale 0 keeps the panel active but collapsed, ready for Open to tween it.
		transform.localScale = new Vector3(1, 0, 1);

		for(int i = 0; i < tweenInvisibleObjects.Count; i ++) {
			tweenInvisibleObjects[i].gameObject.SetActive(false);
		}

	}

	public void Open() {

		if(openFlag || !tweenFinish) {
			return;
		}

		openFlag = true;

		tweenFinish = false;

		transform.localScale = new Vector3(1, 0.00001f, 1);

		Hashtable args = new Hashtable();
		args.Add("y", 1f);
		args.Add("time", openCloseTime);
		args.Add("islocal", true);
		args.Add("easetype", iTween.EaseType.linear);
		// iTween calls OpenTweenFinish on this object by name, so renaming that method breaks the
		// open sequence and leaves tweenFinish false.
		args.Add("oncomplete", "OpenTweenFinish");
		args.Add("oncompletetarget", gameObject);
		
		iTween.ScaleTo(gameObject, args);

	}

	void OpenTweenFinish() {

		for(int i = 0; i < tweenInvisibleObjects.Count; i ++) {
			tweenInvisibleObjects[i].gameObject.SetActive(true);
		}

		if(openFinish != null) {
			openFinish();
		}

		for(int i = 0; i < sendGameObjects.Count; i ++) {
			if(!String.IsNullOrEmpty(sendGameObjects[i].openCompleteSendMethod)) {
				sendGameObjects[i].gameObject.SendMessage(sendGameObjects[i].openCompleteSendMethod);
			}
		}

		tweenFinish = true;

	}
	
	public void Close() {
		
		if(!openFlag || !tweenFinish) {
			return;
		}

		openFlag = false;

		tweenFinish = false;

		Hashtable args = new Hashtable();
		args.Add("y", 0.00001f);
		args.Add("time", openCloseTime);
		args.Add("islocal", true);
		args.Add("easetype", iTween.EaseType.linear);
		args.Add("oncomplete", "CloseTweenFinish");
		args.Add("oncompletetarget", gameObject);

		iTween.ScaleTo(gameObject, args);

		// Content hides as the close starts rather than at its end; CloseTweenFinish hides it
		// again.
		for(int i = 0; i < tweenInvisibleObjects.Count; i ++) {
			tweenInvisibleObjects[i].gameObject.SetActive(false);
		}

	}

	void CloseTweenFinish() {

		for(int i = 0; i < tweenInvisibleObjects.Count; i ++) {
			tweenInvisibleObjects[i].gameObject.SetActive(false);
		}

		for(int i = 0; i < sendGameObjects.Count; i ++) {
			if(!String.IsNullOrEmpty(sendGameObjects[i].closeCompleteSendMethod)) {
				sendGameObjects[i].gameObject.SendMessage(sendGameObjects[i].closeCompleteSendMethod);
			}
		}
		tweenFinish = true;

	}

}
