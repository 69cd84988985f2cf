/*
 * Plays a touch effect on the StageSelect000 scene only. A first one-finger touch moves the sprite
 * and main particle to the touch point and replays the scale tween. While a finger stays down,
 * Update replays a pool of twenty particle copies one at a time at the finger. Start must build
 * that pool from the base particle before Update uses it, and EndTween hides the sprite. When
 * nothing is touched, activeFalse stays on only while some particle still plays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タッチパーティクル
/// </summary>
public class TouchParticle : MonoBehaviour
{
	public Camera	touchCamera;
	public GameObject activeFalse;
	public GameObject move;
	public UISprite sprite;
	public TweenScale tweenScale;
	public ParticleSystem particle;
	public ParticleSystem particleBase;
	private List<ParticleSystem> particleList = new List<ParticleSystem>();
	private Vector3 touchPos;
	private bool touchFlag = false; 
	private bool touchDownFlag = false; 
	private float timer = 0.0f;
	private float particleChangeTime = 0.0f;
	private int index = 0;
	private const int ParticleMax = 20;
	private Touch touch;
	
	void Start()
	{
		ParticleSystem clone = null;
		// PrefabがProduction側に存在するとResources.Loadがうまくいかない
		// ベースのパーティクルからインスタンスを作成してリストに登録する
		particleList.Clear();
		particleBase.gameObject.SetActive(true);
		particleList.Add(particleBase);
		particleBase.name = "Particle_0";
		// Spreads the pool over one lifetime: with a startLifetime of 2 seconds a copy fires every
		// 0.1 seconds, so after 20 copies the first one has just expired when it is reused.
		particleChangeTime = particleBase.startLifetime / ParticleMax;
		// Starts at 1 because the base itself is slot 0; each clone takes the base's parent and
		// local transform so every copy lives in the same space.
		for(int i = 1; i < ParticleMax; i++)
		{
			clone = Instantiate(particleBase);
			clone.name = "Particle_" + i;
			clone.transform.parent = particleBase.transform.parent;
			clone.transform.localPosition = particleBase.transform.localPosition;
			clone.transform.localScale = particleBase.transform.localScale;
			clone.transform.localEulerAngles = particleBase.transform.localEulerAngles;
			particleList.Add(clone);
		}
	}

	void Update()
	{ 
		// とりあえずゲーム中には表示させない
		if(Application.loadedLevelName != "StageSelect000") return;
		
		// 現在タッチされているか
		touchFlag = false;
		// 最初にタッチされているか
		touchDownFlag = false;
		if(Input.touchCount > 0)
		{
			touch = Input.GetTouch(0);
			touchFlag = true;
			touchPos = touch.position;
			// 一本指で最初のみ
			if(Input.touchCount == 1 && touch.phase == TouchPhase.Began)
			{
				touchDownFlag = true;
			}
		}

		if(touchFlag == true || touchDownFlag == true)
		{
			// Touch coordinates are in screen pixels and are converted through touchCamera before
			// any object is placed there.
			touchPos = touchCamera.ScreenToWorldPoint(touchPos);
		}else
		{
			// With no touch, the main particle or any still-playing pool copy keeps the effect
			// object on, so it switches off only after the last one finishes.
			bool active = particle.isPlaying;
			for(int i = 0, iMax = particleList.Count; i < iMax; i++)
			{
				if(particleList[i] == null) continue;
				if(particleList[i].isPlaying == true)
				{
					active = true;
					break;
				}
			}
			activeFalse.SetActive(active);
		}
		
		// タッチ開始時
		if(touchDownFlag == true)
		{
			move.transform.position = touchPos;
			
			// 演出有効化
			activeFalse.SetActive(true);
			// スプライト初期化
			sprite.alpha = 0.75f;
			// タッチの大きさをタッチ時点から再生する
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
			// パーティクルはクリアして初めから再生する
			particle.Clear();
			particle.Play();
		}

		// 一定時間毎に徐々に生成して1つずつ消していくパーティクルがダサいので、最初だけバラツキがでるよう調整する
		// リアルタイム上昇中の判定を設定時間と比較すると、タイミング悪いとき処理反応しないためとりあえず固定調整
		if(touchFlag == true && particle.time >= particle.startLifetime / 2.0f && particleList.Count > 0)
		{
			// Pool emission waits until the main particle has run half its startLifetime, then
			// accumulates frame time toward the next spawn.
			timer += Time.deltaTime;

			// 一定間隔を過ぎたらパーティクルを1つ発生させる
			if(timer >= particleChangeTime)
			{
				timer = 0.0f;
				// 一度発生したパーティクルはその場に放置して新たに1つ発生させる
				if(particleList.Count > index && particleList[index] != null)
				{
					particleList[index].transform.position = touchPos;
					particleList[index].Clear();
					particleList[index].Play();
				}

				// インデックス更新
				index++;
				// Wrapping to 0 reuses the oldest copy: it is moved, cleared and replayed rather
				// than newly created.
				if(index >= particleList.Count)	index = 0;
			}
		}
	}

	/// <summary>
	/// タップ演出終了時
	/// </summary>
	public void EndTween()
	{
		sprite.alpha = 0.0f;
	}
}
