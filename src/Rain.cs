/*
 * Makes a falling rain effect from a hidden template drop: ten copies at start, then one more each
 * time 0.02 seconds pass, while Update moves drops down and destroys any below y -250. Disabling
 * destroys every drop.
 */
using System.Collections.Generic;
using UnityEngine;
using Cross;

public class Rain : MonoBehaviour {
	private const int DefaultCreateNum = 10;

	[SerializeField]
	private RainDrop dropBase;
	private const float RangeX = 700f;
	private const float RangeY = 100f;
	private const float CreateTime = 0.02f;

	private float DropSpeed = 250f;
	private float DropSpeedRange = 300f;
	private float createTime;
	private float timer;
	private Vector3 pos;

	[SerializeField]
	private List<RainDrop> rainDropList = new List<RainDrop>();

	void Start () {
		createTime = CreateTime;
		timer = 0f;
		dropBase.gameObject.SetActive(false);
		for(int i = 0, upper = DefaultCreateNum; i < upper; i++) {
			Copy();
		}
    }

	void OnDisable () {
		for(int i = 0, upper = rainDropList.Count; i < upper; i++) {
			if(rainDropList[i] == null) {
				continue;
			}
			Destroy(rainDropList[i].gameObject);
		}
		rainDropList.Clear();
	}

	void Update ()
	{
		// Walks backwards so RemoveAt does not skip the next element.
		for(int i = rainDropList.Count - 1; i >= 0; i--) {
			if(rainDropList[i] == null) {
				continue;
			}
			rainDropList[i].transform.localPosition += Vector3.down * rainDropList[i].speed * Time.deltaTime;
			if(rainDropList[i].transform.localPosition.y < -250f) {
				Destroy(rainDropList[i].gameObject);
				rainDropList.RemoveAt(i);
			}
		}
		timer += Time.deltaTime;
		// The timer resets to zero rather than subtracting, so at most one drop is made per frame.
		if(timer >= createTime) {
			Copy();
			timer = 0f;
		}
	}

	void Copy () {
		RainDrop rainDrop = null;
		rainDrop = Instantiate(dropBase) as RainDrop;
		rainDrop.transform.parent = dropBase.transform.parent;
		rainDrop.transform.localScale = dropBase.transform.localScale;
		rainDrop.transform.localEulerAngles = dropBase.transform.localEulerAngles;
		pos = dropBase.transform.localPosition;
		// x falls in -350 to 350, y up to 100 above the template, scale 0.5 to 1 of it, speed 250
		// to 550.
		pos.x = Random.value * RangeX - 350f;
		pos.y += Random.value * RangeY;
		rainDrop.transform.localPosition = pos;
		rainDrop.transform.localScale *= Random.Range(0.5f, 1f);
		rainDrop.speed = DropSpeed + Random.value * DropSpeedRange;
		rainDrop.gameObject.SetActive(true);
		rainDropList.Add(rainDrop);
	}
}
