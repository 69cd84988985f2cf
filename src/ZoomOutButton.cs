/*
 * Drives the cage panorama button. On wake it decides whether the button appears and which sprite
 * it shows. Each click either opens a purchase or notice window, or toggles zoomeOutFlag between
 * the portrait view and a zoomed view that is portrait or landscape depending on zoomPortlate.
 * Update reapplies the camera aspect and size for the current flag and orientation each frame. In
 * visit mode it shows the button only while the cage drag collider is enabled.
 */
using UnityEngine;
using Cross;

public class ZoomOutButton : MonoBehaviour {

	public CageManager cagemanager;
	public static ZoomOutButton instance;
	//カメラ定義
	public Camera camera1;
	public Camera camera2;
	public Camera camera3;
	//カメラのアスペクト比設定
	public AdjustAspect camera1Aspect;
	public AdjustAspect camera2Aspect;
	public AdjustAspect camera3Aspect;
	//ドラッグカメラ
	public UIDraggableCamera dragcamera1;
	//UI
	public GameObject ui;
	//ボタンスプライト
	public UISprite buttonSprite;

	//購入ウィンドウ
	public MessageWindow buyWindow;
	//告知ウィンドウ
	public MessageWindow noticeWindow;
	public MessageWindow helpWindow;
	public MessageWindow firstnoticeWindow;
	//ズームイン背景用
	public GameObject screenShotPortlateObj;
	public GameObject screenShotlandScapeObj;

	public static bool zoomeOutFlag;

	//ケージを大きくしたときに最初に開いたかどうか確認する
	private const string FirstCageSizeBigKey = "FirstCageSizeBigKey";

	private const string FirstCageBigKey = "FirstCageBigKey";

	public BannerAdBalance adBalance;
	public OldIphoneBalance oldIphoneBalance;
	public GameObject positionObj;

	private bool bannerOut;
	private float bannerOutTimer;
	private float bannerTime;

	void Awake(){
		instance = this;
		// PlayerPrefs keys serve as one-time flags. A missing key reads 0, so each window opens
		// once and the key is then set to 1.
		if(SaveData.instance.data.cagesize == 1 && PlayerPrefs.GetInt(ZoomOutButton.FirstCageSizeBigKey,0)==0){
			helpWindow.Open ();
			PlayerPrefs.SetInt(FirstCageSizeBigKey,1);
		}
		// The button stays only with at least 40 entries in stageStars; otherwise it hides itself.
		if(SaveData.instance.data.stageStars.Count >= 40){
			if(PlayerPrefs.GetInt(FirstCageBigKey, 0) == 0){
				firstnoticeWindow.Open ();
				PlayerPrefs.SetInt(FirstCageBigKey,1);
			}
			gameObject.SetActive (true);
			if (SaveData.instance.data.cageExtension == 0 && !VisitManager.VisitMode) {
				gameObject.SetActive (true);
				buttonSprite.spriteName = LocalizationCustom.Japanese (LocalizationCustom.LocalizeType.Button) ? "extension_jp" : "extension";
				buttonSprite.color = Color.white;
			}else{
				gameObject.SetActive (true);
				buttonSprite.spriteName = LocalizationCustom.Japanese (LocalizationCustom.LocalizeType.Button) ? "panorama_jp" : "panorama";
				// Gray means the extension is owned but cagesize is still 0. Clicking then opens
				// noticeWindow.
				if(SaveData.instance.data.cagesize > 0){
					buttonSprite.color = Color.white;	
				}else{
					buttonSprite.color = Color.gray;
				}
			}
		}else{
			gameObject.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update () {

		// The portrait layout gives all three cameras a 3:5 aspect and size 1. The zoomed
		// landscape layout uses 5:3 with sizes 0.9, 0.9 and 0.6. A zoomed portrait view matches
		// neither branch, so the size 2.0 set on click is kept.
		if(!zoomeOutFlag && Screen.orientation == ScreenOrientation.Portrait){
			camera1Aspect.width = 3;
			camera1Aspect.height = 5;
			camera1Aspect.Reset();
			camera1.orthographicSize = 1.0f;
			
			camera2Aspect.width = 3;
			camera2Aspect.height = 5;
			camera2Aspect.Reset();
			camera2.orthographicSize = 1.0f;
			
			camera3Aspect.width = 3;
			camera3Aspect.height = 5;
			camera3Aspect.Reset();
			camera3.orthographicSize = 1.0f;
			
			rotationflag = false;
		}else if(zoomeOutFlag && !SaveData.instance.data.zoomPortlate && Screen.orientation == ScreenOrientation.LandscapeLeft){
			camera1Aspect.width = 5;
			camera1Aspect.height = 3;
			camera1Aspect.Reset();
			camera1.orthographicSize = 0.9f;
			
			camera2Aspect.width = 5;
			camera2Aspect.height = 3;
			camera2Aspect.Reset();
			camera2.orthographicSize = 0.9f;

			camera3Aspect.width = 5;
			camera3Aspect.height = 3;
			camera3Aspect.Reset();
			camera3.orthographicSize = 0.6f;

			rotationflag = false;
		}
		
		//訪問画面の場合
		if(VisitManager.VisitMode){
			//拡大縮小があった場合場合
			if(cagemanager.dragcollider.enabled){
				gameObject.SetActive (true);
				buttonSprite.spriteName = LocalizationCustom.Japanese (LocalizationCustom.LocalizeType.Normal) ? "panorama_jp" : "panorama";
				buttonSprite.color = Color.white;
			}else{
				gameObject.SetActive (false);
			}
		} 
	}
	//ボタンを押したとき
	/// 
	/// カメラ作製メモ
	/// 
	/// ポートレートズームアウトの場合
	/// カメラの座標 X240,Y0,Z0
	/// ズームTL = 1　BR = 2.0
	/// 
	public void OnClick(){
		// ゲージ拡張してない場合
		if (SaveData.instance.data.cageExtension == 0 && !VisitManager.VisitMode){
			buyWindow.Open();
		}else if(SaveData.instance.data.cagesize == 0 && !VisitManager.VisitMode){
			noticeWindow.Open();
		}else{
		
		// zoomeOutFlag flips only at the end of this branch, so the purchase and notice paths
		// leave the view as it is.
		if(zoomeOutFlag){
			screenShotPortlateObj.SetActive (false);
			screenShotlandScapeObj.SetActive (false);

			Screen.orientation = ScreenOrientation.Portrait;

			buttonSprite.spriteName = LocalizationCustom.Japanese (LocalizationCustom.LocalizeType.Normal) ? "panorama_jp" : "panorama";
			camera1.transform.localPosition = new Vector3(240,0,0);
			camera2.transform.localPosition = new Vector3(240,0,0);
			
			rotationflag = true;
			// Vector2.right limits dragging to the x axis. The zoomed views set zero, which stops
			// dragging.
			dragcamera1.scale = Vector2.right;
			ui.SetActive(true);

			// Without the banner, adBalance re-runs its layout. With the banner shown, positionObj
			// returns to its portrait spot.
			if(!DiamondShop.BannerDisp){
				adBalance.Awake();	
			}else{
				positionObj.transform.localPosition = new Vector3(-115, -284, 0);
			}
		}else{
			
			if(SaveData.instance.data.zoomPortlate){
				screenShotPortlateObj.SetActive (true);
				dragcamera1.scale = Vector2.zero;
				camera1.transform.localPosition = new Vector3(240,0,0);
				camera1.orthographicSize = 2.0f;
				camera2.transform.localPosition = new Vector3(240,0,0);
				camera2.orthographicSize = 2.0f;
				ui.SetActive(false);
				
			}else{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				rotationflag = true;
				
				screenShotlandScapeObj.SetActive (true);
				
				dragcamera1.scale = Vector2.zero;
				// Cameras sit higher, at y 55 instead of 10, while the banner is shown.
				if(!DiamondShop.BannerDisp){
					camera1.transform.localPosition = new Vector3(240,10,0);
					camera2.transform.localPosition = new Vector3(240,10,0);
				}else{
					camera1.transform.localPosition = new Vector3(240,55,0);
					camera2.transform.localPosition = new Vector3(240,55,0);
				}
				ui.SetActive(false);	
				positionObj.transform.localPosition = new Vector3(-365, -200, 0);
			}
			buttonSprite.spriteName = LocalizationCustom.Japanese (LocalizationCustom.LocalizeType.Normal) ? "panorama_back_jp" : "panorama_back";
		}
		zoomeOutFlag = !zoomeOutFlag; 
		}
	}
	//購入画面へ進む
	public void BuyStart(){
		BuyDiamondWindow.GetItem (BuyDiamondWindow.Category.CageSize,0,1,0,true);
		// Passes CageSizePrice, cagesize with cagesize-1, and diamondPoint both with the price
		// added and as it stands, then loads the Cage scene.
		BuyDiamondWindow.SendUserItemsData (90,0,0,
		                               	1,SaveData.instance.data.cagesize-1,
		                               	SaveData.instance.data.cagesize,
		                               	DiamondShop.CageSizePrice,
		                               	SaveData.instance.data.diamondPoint+DiamondShop.CageSizePrice,
		                               	SaveData.instance.data.diamondPoint);
		SceneManager2.instance.Load("Cage");
	}

	bool rotationflag;
}
