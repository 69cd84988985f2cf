// Own code: TouchMessage, a button that, when tapped, sends a message to each of its targets and then may change the scene.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On NGUI's OnClick it calls methodName on each sendObject (a target without the method is
/// skipped), then loads nextSceneName through SceneManager2 when one is set.
/// </summary>
public class TouchMessage : MonoBehaviour {
	[System.Serializable]
	public class SendObject {
		public GameObject sendObject;
		public string methodName = "OnClick";
	}

	//メッセージの送信先
	public List<SendObject> sendObjects = new List<SendObject>();
	//タップ後に移動するシーン（空なら移動しない）
	public string nextSceneName;

	void OnClick() {
		if(sendObjects != null) {
			// A copy, so a target that changes the list does not change this round.
			foreach(SendObject send in sendObjects.ToArray()) {
				if(send == null || send.sendObject == null || string.IsNullOrEmpty(send.methodName)) {
					continue;
				}
				send.sendObject.SendMessage(send.methodName, SendMessageOptions.DontRequireReceiver);
			}
		}
		if(!string.IsNullOrEmpty(nextSceneName)) {
			SceneManager2.instance.Load(nextSceneName);
		}
	}
}
