using UnityEngine;

/// <summary>
/// Holds every Unity message as an empty body. Unity calls these by name, so even the empty Update,
/// LateUpdate and FixedUpdate run every frame on each component of this type. An unused one can be
/// removed with no other effect. The trigger and collision methods take no argument, which Unity
/// accepts, but the other Collider or Collision is then not available here.
/// </summary>
public class CommonBase : MonoBehaviour {

	//---------------------------------------------------
	//基本関数
	//---------------------------------------------------

	// Awake is called when the script instance is being loaded.
	void Awake () {
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	// LateUpdate is called every frame, if the Behaviour is enabled.
	void LateUpdate () {
	}

	// This function is called every fixed framerate frame, if the MonoBehaviour is enabled.
	void FixedUpdate () {
	}

	// OnDestroy is called when the MonoBehaviour will be destroyed.
	void OnDestroy () {
	}

	// This function is called when the object becomes enabled and active.
	void OnEnable () {
	}

	// This function is called when the behaviour becomes disabled () or inactive.
	void OnDisable () {
	}

	//コントローラかマウスのポーズ処理
	void OnApplicationPause(bool pause) {
	}

	//フォーカスのオン／オフでポーズ処理
	void OnApplicationFocus(bool focus) {
	}
	//コントローラかキーボードの終了ボタン
	void OnApplicationQuit() {
	}



	//----------------------
	//Mouse系のイベント処理
	//マウス当たり判定がなくなるので注意
	//当たり判定はTrigger系で作成する
	//----------------------
	void OnMouseEnter() {
	}
	
	// Called every frame while the mouse is over the GUIElement or Collider.
	void OnMouseOver() {
	}
	
	// Called when the mouse is not any longer over the GUIElement or Collider.
	void OnMouseExit() {
	}
	
	// Called when the user has pressed the mouse button while over the GUIElement or Collider.
	void OnMouseDown() {
	}
	
	// Called when the user has released the mouse button.
	void OnMouseUp() {
	}
	
	// OnMouseUpAsButton is only called when the mouse is released over the same GUIElement or Collider as it was pressed.
	void OnMouseUpAsButton() {
	}
	
	// Called when the mouse is dragged over the GUIElement or Collider.
	void OnMouseDrag() {
	}
	
	// OnTriggerEnter is called when the Collider other enters the trigger.
	void OnTriggerEnter() {
	}
	
	// OnTriggerExit is called when the Collider other has stopped touching the trigger.
	void OnTriggerExit() {
	}
	
	// OnTriggerStay is called once per frame for every Collider other that is touching the trigger.
	void OnTriggerStay() {
	}
	
	// OnCollisionEnter is called when this collider/rigidbody has begun touching another rigidbody/collider.
	void OnCollisionEnter() {
	}
	
	// OnCollisionExit is called when this collider/rigidbody has stopped touching another rigidbody/collider.
	void OnCollisionExit() {
	}
	
	// OnCollisionStay is called once per frame for every collider/rigidbody that is touching rigidbody/collider.
	void OnCollisionStay() {
	}

	// OnControllerColliderHit is called when the controller hits a collider while performing a Move.
	void OnControllerColliderHit() {
	}
}
