/*
 * Pans and pinch-zooms an orthographic camera over a background object from touch input, then
 * keeps the camera inside the background's bounds. Start derives the zoom-out limit from the
 * background scale. Update runs UpdateCatch for touches, or skips it while any MessageWindow is
 * active, and CheckDisplay runs after either path to ease the zoom back and clamp the position.
 * catchPos, distance and pinchFlag carry over between frames.
 */
using UnityEngine;

/////////////////////////////////////////
//
//	線上常駐オブジェクトに設定して使う処理
//
//	・マルチタッチ
//	・ドラッグ
//	・画面端にいったときに元の位置に戻る
//
/////////////////////////////////////////

public class TouchMove : MonoBehaviour {

	//Private

	//cameraのキャッチ時のポジション
	private bool pinchFlag;
	/// <summary>
	/// Screen point the drag is measured from. It is re-set on touch start, after a message window
	/// closes and after a pinch ends, so the camera does not jump.
	/// </summary>
	private Vector3 catchPos;
	//touchの時のポジション
	private Vector3 touchPos;
	//２点のMove距離
	private float distance;
	private Vector3 pos;
	private Touch touch;
	private Touch touch2;
	//背景移動用
	private Vector3 defaultScale;

	//Unity

	[SerializeField]	//View上でカメラを当てないといけない
	public Camera camera;
	public GameObject background;

	/// <summary>
	/// Frames left in which a pinch only records the finger distance without zooming. It is set to
	/// 2 when a finger starts or lifts.
	/// </summary>
	private int pinchStopFrame;

	//define

	//max scale setting
	private float MaxSize;
	private const float FirstSize = 1.0f;

	private const float InitSize = 1.0f;
	private const float MinSize = 1.0f;
	//拡大最小値は1.0fと-0.35f足したところ
	private const float MinSizeMinus = -0.35f;
	/// <summary>
	/// Fraction of the gap to InitSize closed each frame when easing back after zooming in.
	/// </summary>
	private const float Ineritia = 0.2f;

	private const float DisplaySizeX = 480f;
	private const float DisplaySizeY = 800f;

	// ゲーム中のタッチ操作を無効化するため
	private MessageWindow[] messageWindowList;
	private bool prevMessageFlag = false;

	
	// Use this for initialization
	void Start () {

		defaultScale = background.transform.localScale;

		//デフォルトのScaleからズームアウトできる最大のScaleを算出
		float Scale = DisplaySizeX / defaultScale.x;
		float Scale2 = DisplaySizeY / defaultScale.y;
		// MaxSize ends up as the smaller of scale.x/480 and scale.y/800. For example, a 960x1200
		// background gives 0.5 and 0.667, so MaxSize is 1.5.
		if(Scale > Scale2) {
			if(Scale != 0f) {
				MaxSize = 1f / Scale;
			}
		}
		else {
			if(Scale2 != 0f) {
				MaxSize = 1f / Scale2;
			}
		}
		messageWindowList = Resources.FindObjectsOfTypeAll(typeof(MessageWindow)) as MessageWindow[];

		if(SaveData.instance != null && SaveData.instance.data != null && SaveData.instance.data.stageStars.Count > 0) {
			camera.orthographicSize = FirstSize;
		} else {
			camera.orthographicSize = FirstSize;
		}

	}
	
	// Update is called once per frame
	void Update () {
			
		if(messageWindowList != null) {
			for(int i = 0, max = messageWindowList.Length; i < max; i++ ) {
				if(messageWindowList[i] == null) {
					continue;
				}
				if(messageWindowList[i].GetWindowActiveInHierarchy() == true) {
					// The next touch re-anchors catchPos and pauses pinching, so movement made
					// over the window is ignored.
					prevMessageFlag = true;
					CheckDisplay();
					return;
				}
			}
		}

		UpdateCatch();
		CheckDisplay();

	}
	
	//タッチからの処理
	private void UpdateCatch() {
		
		touchPos = Vector3.zero;

		bool touchFlag = false;
		float pinchAmount = 0;

		if(Input.touchCount > 0) {//タッチされている
			
			touch = Input.GetTouch(0);//1点目の情報を格納
			//2点目の処理をしない場合
			touchPos = touch.position;
			touchFlag = true;
			if(touch.phase == TouchPhase.Began) {//たっち位置を格納
				catchPos = Vector3.zero;
				catchPos = touch.position;
			}

			if(prevMessageFlag == true) {
				prevMessageFlag = false;
				pinchStopFrame = 2;
		
				catchPos = Vector3.zero;
				catchPos = touch.position;
			}
			
			//２点目の条件
			if(Input.touchCount > 1) {
				//2点目の情報を格納
				touch2 = Input.GetTouch(1);
				float distance_ = Vector2.Distance(touchPos, touch2.position);
				if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled || touch2.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began) {
					pinchStopFrame = 2;
				}
				if(pinchStopFrame > 0) {
					pinchStopFrame--;
					pinchFlag = false;
				}

				if(!pinchFlag) {//移動した場合は数値リセット
					pinchAmount = 0;
				}
				else {
					// Previous distance minus current distance: spreading the fingers gives a
					// negative value, which shrinks orthographicSize to zoom in. A 100 px spread
					// lowers it by 0.75.
					pinchAmount = distance - distance_;
				}

				//アウトカメラを行うためにそれ以前のフレームの距離を保持する
				distance = distance_;
				
				pinchFlag = true;
			}else {
				//タッチが終了した時にpinchFlagがtrueならcatchPosを更新する
				if(pinchFlag) {
					// If one finger is left after a pinch, dragging starts from where that finger
					// is now.
					catchPos = touchPos;
				}
				//タッチされなかったときはフラグ削除
				pinchFlag = false;
			}
		}
		
		if(touchFlag) {
			if(pinchFlag) {

				if(pinchAmount != 0) {
					camera.orthographicSize += pinchAmount * 0.0075f;
					if( camera.orthographicSize > MaxSize) {
						camera.orthographicSize = MaxSize;
					}
					else if(camera.orthographicSize < MinSize + MinSizeMinus) {
						// The lower bound is 1.0 - 0.35 = 0.65.
						camera.orthographicSize = MinSize + MinSizeMinus;
					}
				}

			}else {
				//差分計算処理
				pos = (touchPos - catchPos) * (camera.orthographicSize == 0f ? 1f : camera.orthographicSize);
				camera.transform.localPosition -= pos;
				catchPos = touchPos;
			}
		}else {
			pinchFlag = false;
		}

	}

	private void CheckDisplay() {

		if(pinchFlag == false) {
			if(camera.orthographicSize < InitSize) {
				// For example, size 0.65 gives a diff of 0.07, so the size is 0.72 on the next
				// frame. Once the step falls below 0.00001, the size snaps to 1.
				float diff = (InitSize - camera.orthographicSize) * Ineritia;
				
				camera.orthographicSize += diff;
			
				if(0.00001f > diff) {
					camera.orthographicSize = InitSize;
				}
			}
		}
		
		
		//カメラの位置が背景画像からでないように固定する処理
		pos = camera.transform.localPosition;

		//１．scaleの移動座標を求める
		float orthographicSize = 1f / (camera.orthographicSize == 0f ? 1f : camera.orthographicSize);

		// This reduces to (scale.x - 480 * size) / 2. A 960-wide background at size 1 allows x
		// from -240 to 240, and at size 2 the camera is held at 0.
		float scalex = ((defaultScale.x * orthographicSize) -  DisplaySizeX) * 0.5f / orthographicSize;
		float scaley = ((defaultScale.y * orthographicSize) -  DisplaySizeY) * 0.5f / orthographicSize;

		//カメラの位置を自身のscaleの幅以内に収める
		if(pos.x <  - scalex) {
			pos.x = - scalex;
		}else if(pos.x > scalex) {
			pos.x = scalex;
		}

		if(pos.y <  - scaley) {
			pos.y = - scaley;
		}else if(pos.y > scaley) {
			pos.y = scaley;
		}
		
		//範囲に収めた値をカメラに入れる
		camera.transform.localPosition = pos;
	}

	private void Test() {
		Debug.Log("タッチ！");
	}

}
