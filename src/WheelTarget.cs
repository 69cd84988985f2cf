/*
 * Moves a thrown ball upward while shoot is set. On its first qualifying trigger contact it
 * reports a hit on the wheel collider, or otherwise a miss, to WheelGame. It also grows a needle
 * sprite back to its full height.
 */
using UnityEngine;

public class WheelTarget : MonoBehaviour {

	public WheelGame wheelGame;

	public UISprite ball;

	public UISprite needle;

	public SphereCollider collider;

	/// <summary>
	/// 投げたボールがゴールポイントに触っていいかどうか
	/// </summary>
	public bool ready;
	/// <summary>
	/// ボール投げ動作
	/// </summary>
	public bool shoot;
	/// <summary>
	/// ボールが刺さる動作
	/// </summary>
	public bool needleAnime;
	/// <summary>
	/// プレイヤーフラグ
	/// </summary>
	public bool player;
	/// <summary>
	/// フィールを刺す釘のy座標
	/// </summary>
	private int needleHeight;
	/// <summary>
	/// 釘が刺さる時間
	/// </summary>
	private const int NeedleSpeed = 72;

	void Update(){
		if(wheelGame == null){
			return;
		}

		/// オブジェクトを上に動かす
		if(shoot){
			transform.localPosition += Time.deltaTime * Vector3.up * WheelGame.PlayerSpeed;
		}
		
		// Growth is per frame, not per second. A needle with full height 150 restarted at 2 goes
		// 74, 146, then clamps to 150.
		if (needle != null  &&  needleAnime  &&  needle.height < needleHeight){
			needle.SetDimensions(needle.width, needle.height + NeedleSpeed);
			if(needle.height >= needleHeight){
				needle.SetDimensions(needle.width, needleHeight);
				needleAnime = false;
			}
		}
	}
	/// <summary>
	/// 当たり判定
	/// </summary>
	/// <param name="col">Col.</param>
	void OnTriggerEnter(Collider col){
		if(!ready  ||  !shoot  ||  wheelGame == null  ||  col == null){
			return;
		}

		// Contacts with a collider whose parent is a player WheelTarget are ignored.
		if(col.transform.parent != null){
			WheelTarget target = col.transform.parent.GetComponent<WheelTarget>();
			if(target != null  &&  target.player){
				return;
			}
		}

		// shoot is cleared before reporting, so the ball stops and later contacts return early.
		shoot = false;
		wheelGame.RemoveTargetPlayer(this);
		
		if(col == wheelGame.wheelCollider){
			wheelGame.Success(this);
		}else{
			wheelGame.Miss(this);
		}
	}
	/// <summary>
	/// ボールを表示、釘のアニメーション開始
	/// </summary>
	public void SetNeedleAnime(){
		if(needle == null){
			return;
		}
		// The height at call time becomes the goal. The needle then restarts at height 2 and
		// becomes visible.
		needleHeight = needle.height;
		needle.SetDimensions(needle.width, 2);
		needle.alpha = 1.0f;
		needleAnime = true;
	}
}
