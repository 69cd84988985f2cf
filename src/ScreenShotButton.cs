using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
 
public class ScreenShotButton : MonoBehaviour
{
	[SerializeField]
	private UITexture targetTexture;
	string path = string.Empty;
	string fileName = string.Empty;
	const string folderName = "BirdLife";
	const string ssName = "";
	const string extension = ".png";
 
	void Start()
	{
		folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + "/" + folderName;
		textureHeight = targetTexture.height;
	}
	[SerializeField]
	private UIPanel frontPanel;
	string folderPath = string.Empty;
	const float PanelOffsetY = 10000;
	[SerializeField]
	private MessageWindow screenShotWindow;
	[SerializeField]
	private ScreenShotShareButton screenShotShareButton;
	[SerializeField]
	private UILabel screenShotShareButtonLabel;
	float textureHeight;
	string Line1
	{
		get { return LocalizationCustom.Get("273"); }
	}
	string Line2
	{
		get { return LocalizationCustom.Get("274"); }
	}
	string Line3
	{
		get { return LocalizationCustom.Get("275"); }
	}
 
	const string AndroidURL = "http://share.example/UK/S/htredsjjuj";
	const string iOSURL = "";
	const string tag = "#birdlife_game";
	string AbsoluteFolderPath
	{
		get { return Cross.Android.UserData.ExternalStorageDirectory + folderPath; }
	}
	string AbsolutePath
	{
		get { return (Application.platform == RuntimePlatform.Android) ? (AbsoluteFolderPath + "/" + fileName) : (Application.persistentDataPath + "/" + fileName); }
	}
	bool click;
	void OnClick()
	{
		if (click)
		{ return; }
		click = true;
		SaveScreenShot();
	}
 
	public void SaveScreenShot()
	{
		if (targetTexture == null)
		{ return; }
		MainManager.instance.PlaySound(MainManager.SoundType.Screenshot);
		string date = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
		fileName = ssName + date + extension;
		path = string.Empty;
		switch (Application.platform)
		{
				case RuntimePlatform.IPhonePlayer:
				path = fileName;
				break;
				case RuntimePlatform.Android:
				if (!Directory.Exists(AbsoluteFolderPath))
				{
					try
					{
						DirectoryInfo dir = Directory.CreateDirectory(AbsoluteFolderPath);
					}
					catch { }
				}
				string dataPath = "../../../.." + folderPath;
				path = dataPath + "/" + fileName;
				break;
				default:
				path = Application.persistentDataPath + "/" + fileName;
				break;
		}
		if (string.IsNullOrEmpty(path))
		{ click = false; return; }
 
		targetTexture.gameObject.SetActive(false);
		try
		{
			if (File.Exists(AbsolutePath))
			{
				File.Delete(AbsolutePath);
			}
		}
		catch { }
		if (frontPanel != null)
		{
			frontPanel.transform.localPosition += Vector3.down * PanelOffsetY;
		}
		Application.CaptureScreenshot(path);
		Debug.Log("path:" + path);
		StartCoroutine(CaptureWait());
	}
 
	IEnumerator CaptureWait()
	{
		while (!File.Exists(AbsolutePath))
		{
			yield return null;
		}
 
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
 
		CaptureEnd();
	}
	void CaptureEnd()
	{
		if (frontPanel != null)
		{
			frontPanel.transform.localPosition += Vector3.up * PanelOffsetY;
		}
		ScanMedia(folderPath + "/" + fileName);
		byte[] ReadBinary = File.ReadAllBytes(AbsolutePath);
		Texture2D texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
		texture.Apply(true, true);
		texture.LoadImage(ReadBinary);
		ReadBinary = null;
		TextureRelease();
		targetTexture.mainTexture = texture;
		targetTexture.MakePixelPerfect();
		if (targetTexture.width > targetTexture.height)
		{
			float height = textureHeight * (float)targetTexture.height / (float)targetTexture.width;
			targetTexture.SetDimensions((int)textureHeight, (int)height);
		}
		else
		{
			float width = textureHeight * (float)targetTexture.width / (float)targetTexture.height;
 
			targetTexture.SetDimensions((int)width, (int)textureHeight);
		}
 
		targetTexture.gameObject.SetActive(true);
		screenShotWindow.openFlag = true;
		screenShotShareButton.url = string.Empty;
		screenShotShareButton.textureUrl = AbsolutePath;
		screenShotWindow.text = Line1 + "\n" + Line2;
		screenShotShareButton.text = Line1 + "\n\n" + Line2;
		if (SaveData.instance != null && SaveData.instance.data != null && !string.IsNullOrEmpty(SaveData.instance.data.resisteredId))
		{
			screenShotShareButton.text += "\n\n" + Line3 + SaveData.instance.data.resisteredId;
		}
		screenShotShareButton.text += "\n\nAndroid\n" + AndroidURL + ((string.IsNullOrEmpty(iOSURL)) ? (string.Empty) : ("\n\niOS\n")) + "\n\n" + tag;
		screenShotShareButtonLabel.text = LocalizationCustom.Get("53", LocalizationCustom.LocalizeType.Button);
		click = false;
	}
	void ScanMedia(string fileName)
	{
#if UNITY_ANDROID
        using (AndroidJavaClass klass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject context = klass.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getApplicationContext"))
        using (AndroidJavaClass conn = new AndroidJavaClass("android.media.MediaScannerConnection"))
        using (AndroidJavaClass env = new AndroidJavaClass("android.os.Environment"))
        using (AndroidJavaObject dir = env.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
        {
            string path = dir.Call<string>("toString") + fileName;
            Debug.Log("search path : " + path);
            conn.CallStatic("scanFile", context, new string[] { path }, new string[] { "image/png" }, null);
        }
#endif
	}
 
	void TextureRelease()
	{
		if (targetTexture.mainTexture != null)
		{
			GameObject.Destroy(targetTexture.mainTexture);
		}
	}
	[SerializeField]
	GameObject zoomFilter;
	bool zoom;
	bool zoomAnim;
	void TextureZoom()
	{
		if (zoomAnim)
		{ return; }
		zoomAnim = true;
		zoomFilter.SetActive(true);
		iTween.MoveTo(targetTexture.gameObject, iTween.Hash("y", (zoom) ? (133f) : (46f), "z", (zoom) ? (0f) : (-200f), "islocal", true,
							"time", 0.5f, "easetype", iTween.EaseType.easeOutQuart, "oncompletetarget", gameObject, "oncomplete", (zoom) ? ("ZoomBackEnd") : ("ZoomEnd")));
		iTween.ScaleTo(targetTexture.gameObject, iTween.Hash("scale", (zoom) ? (Vector3.one) : (Vector3.one * 2f), "islocal", true,
							"time", 0.4f, "easetype", iTween.EaseType.easeOutQuart));
		zoom = !zoom;
	}
 
	void ZoomEnd()
	{
		zoomAnim = false;
	}
 
	void ZoomBackEnd()
	{
		zoomAnim = false;
		zoomFilter.SetActive(false);
	}
}
