/*
 * Handles a click on this object. It sends a scene change or a configurable message to targets and
 * records the click for polling. It can also limit how many clicks take effect.
 */
using UnityEngine;
using System;

public class TouchUtility : MonoBehaviour 
{
	[Serializable]
	public class SendGameObject
	{
		/// <summary>
		/// メッセージを送るオブジェクトのGameObject情報
		/// </summary>
		public GameObject gameObject;
		/// <summary>
		/// メッセージを送る時の関数名を入れて下さい。
		/// 関数定義
		/// public void OnClick(TouchUtility so) {}
		/// </summary>
		public string methodName = "OnClick";
		
		public SendGameObject(GameObject gameObject, string methodName)
		{
			this.gameObject = gameObject;
			this.methodName = methodName;
		}
	}
	/// <summary>
	/// 数値管理を任意で行いたい時に使用して下さい。。
	/// </summary>
	public int index;
	/// <summary>
	/// オブジェクトの名前管理を行いたい時に使用して下さい
	/// </summary>
	public new string name;
	/// <summary>
	/// 登録されたオブジェクトにメッセージを送った時に、有効/ 無効にしたい場合は
	/// このclassを使用して下さい　ケアレスミスを防止する為のclass
	/// </summary>
	
	public SendGameObject[] sendGameObject = new SendGameObject[]{new SendGameObject(null, "OnClick")};
	/// <summary>
	/// シーンの遷移を行いたい時に使用して下さい。
	/// </summary>
	public SceneManager.Scene scene = SceneManager.Scene.None;
	/// <summary>
	/// クリックサウンドをならさない時にfalseにして下さい。
	/// </summary>
	public bool playSound = true;
	
	/// <summary>
	/// Zero ignores clicks, a positive value is decreased by each accepted click, and a negative
	/// value means no limit.
	/// </summary>
	public int limit = -1;//0のとき動かない　-1のとき無限

	bool isClick;
	
	/// <summary>
	/// Reports a click at most once: the flag is cleared as it is read, so the next call returns
	/// false until another click.
	/// </summary>
	public bool GetClick()
	{
		bool flag = isClick;
		isClick = false;
		return flag;
	}
	
	void OnClick()
	{
		if(limit==0){return;}
		else if(limit>0){limit--;}

		isClick = true;

		// When a scene is set, the scene change replaces both the messages and the click sound.
		if(scene != SceneManager.Scene.None)
		{
			Global.scene.SceneChange(scene);
		}
		else
		{
			if( sendGameObject != null )
			{
				if( sendGameObject != null
					&& sendGameObject != null )
				{
					for( int i = 0; i < sendGameObject.Length; ++i )
					{
						if(	sendGameObject[i] != null
							&& sendGameObject[i].gameObject != null
							&& !string.IsNullOrEmpty(sendGameObject[i].methodName))
						{
							// Each target receives this TouchUtility as the argument;
							// DontRequireReceiver means a target without that method raises no
							// error.
							sendGameObject[i].gameObject.SendMessage(
								                                   sendGameObject[i].methodName, this, SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}
			
			if(playSound)
			{
				MainManager.instance.PlaySound(MainManager.SoundType.TouchSound);
			}
		}
	}
	
	void Awake()
	{
		isClick = false;
		// The name field hides Component.name, so it falls back to the object's name when left
		// empty.
		if(string.IsNullOrEmpty(name))
		{
			name = gameObject.name;
		}
	}
}
