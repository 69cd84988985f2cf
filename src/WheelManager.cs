using UnityEngine;

public class WheelManager : FurnitureManager {

	/// <summary>
	/// 回転させるかさせないか
	/// </summary>
	public bool useFlag;
	/// <summary>
	/// 回転フレーム値
	/// </summary>
	public float animeCount;
	/// <summary>
	/// 回転力
	/// </summary>
	public float rotationPower;
	/// <summary>
	/// 回転速度
	/// </summary>
	private int AnimeMax = 3;
	/// <summary>
	/// 回転のアニメーション
	/// </summary>
	public float AddRotaionPower = 22.0f;
	/// <summary>
	/// かやの中から出されたとき減らされる量
	/// </summary>
	public float DownRotationPower = 7.0f;

	public float MaxPower = 80;

	public float MinPower = 80;
	/// <summary>
	/// 切り替える値
	/// </summary>
	public int animeIndexCount;
	/// <summary>
	/// 左右を判定する変数
	/// </summary>
	public bool flipFlag;
	/// <summary>
	/// アニメーション最大値を定義する
	/// </summary>
	public const float MaxAnimeSpan = 3f;
	/// <summary>
	/// アニメーションフレーム数
	/// </summary>
	public const float MaxAnimeFrame = 24f;
	/// <summary>
	/// ゲーム中かどうか
	/// </summary>
	public bool gameFlag;

	private float sePlayTime;

	/// <summary>
	/// モーション再生速度
	/// </summary>
	public float timeScale = 1f;
	/// <summary>
	/// Frame time scaled by timeScale, so a timeScale of 0 freezes anything driven by it.
	/// </summary>
	float DeltaTime
	{
		get
		{
			return Time.deltaTime * timeScale;
		}
	}

	public void StartRotation(bool flip){
		useFlag = true;
		flipFlag = flip;

		// Power grows in proportion to scaled frame time, so each call adds 660 per second at
		// timeScale 1 (22 * 30); there is no clamp to MaxPower here.
		rotationPower += AddRotaionPower * 30.0f * DeltaTime;
	}
	public void Stop(){
		rotationPower = 0;
		useFlag = false;
	}
	/// <summary>
	/// かやの中から出されたときの初期化
	/// </summary>
	public void Reset(){
		animeCount = 0;
		rotationPower = 0;
		animeIndexCount = 0;
	}

	void Start(){
		Init ();
		ChangeSprite (itemNo);

		// In a game, a wheel with no item (itemNo 0 or less) falls back to the sprite for item 1.
		if(gameFlag){
			if(itemNo <= 0){
				ChangeSprite(1);
			}
		}
	}
	void Update(){
		
	}
	/// <summary>
	/// スプライト切り替え
	/// </summary>
	/// <param name="index">folda number</param>
	public void SpriteChange(int index){
		// Builds names like "wheel_3_2" from the current item and the given frame index.
		itemSprite.spriteName = "wheel_" + itemNo + "_" + index;
	}
	/// <summary>
	/// 向き変更
	/// </summary>
	/// <param name="flip">direction</param>
	public void SetDirection(UIBasicSprite.Flip flip){
		// Nothing maps to a negative value and therefore stays unflipped; any other flip ends up
		// horizontal.
		SetDirection(flip == UIBasicSprite.Flip.Nothing ? -1 : 1);
	}
	/// <summary>
	/// スプライト左右変更
	/// </summary>
	/// <param name="velX">flip</param>
	public void SetDirection(float velX){
		if(velX > 0){
			itemSprite.flip = UIBasicSprite.Flip.Horizontally;
		}else{
			itemSprite.flip = UIBasicSprite.Flip.Nothing;
		}
	}
}
