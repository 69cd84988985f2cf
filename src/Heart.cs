/*
 * Shows up to five life hearts cloned from a template and matches their visibility to the saved
 * chancePoint every frame. PlayAnimation flies a copy of the current heart to a target; when the
 * move ends, PlayParticle bursts particles, spins and shrinks the copy, and calls a method the
 * caller named by string. A bought-lives animation starts from the static BuyHeartAnimeFlag, which
 * Update reads and clears. HeartAnimeNum counts the bought-heart drops still moving.
 */
using UnityEngine;
using System.Collections.Generic;

public class Heart : MonoBehaviour {

	/// <summary>
	/// Set to the bought amount when the drop animation starts. PlaySound lowers it by one per
	/// landing and keeps it from going below zero.
	/// </summary>
	public static int HeartAnimeNum = 0;
	
	public GameObject animeFilter;
	public UISprite heartBase;
	public UISprite heartFrame;
	public UISprite heartFree;
	private GameObject fallTarget;
	public ParticleSystem heartParticle;
    public ParticleSystem heartLoopParticle;
	private Vector3 pos;
	private UISprite heartFrameTemp;
	private UISprite moveHeart;
	public bool free = false;
	public bool stageFree = false;
	/// <summary>
	/// PlayAnimation stores the callback target and method name here because PlayParticle runs as
	/// an argument-less iTween callback and needs them later.
	/// </summary>
	private GameObject targetObject;
	private string targetFunc;
	
	[SerializeField]
	private ParticleSystem buyHeartParticle;
	
	/// <summary>
	/// Holds the five runtime clones. The heart at index i is shown only while chancePoint is at
	/// least i+1.
	/// </summary>
	private List<UISprite> heartList = new List<UISprite>();
	
	private static bool buyHeartAnimeFlag = false;
	/// <summary>
	/// Setting true is stored only while the loaded scene is "Cage" or "StageSelect000"; in other
	/// scenes the request is dropped, not queued. Setting false always clears the flag.
	/// </summary>
	public static bool BuyHeartAnimeFlag {
		get {
			return buyHeartAnimeFlag;
		}
		set {
			if (value) {
				if (Application.loadedLevelName == "Cage" || Application.loadedLevelName == "StageSelect000") {
					buyHeartAnimeFlag = true; 
				}
			} else {
				buyHeartAnimeFlag = false;
			}
		}
	}
	
	[SerializeField]
	private List<UISprite> buyHeartList = new List<UISprite>();
	
	private void Start() {
		// Each pass clones a heart and a frame under the template's parent, copying its scale,
		// rotation and local position. Only the hearts are kept in heartList, because
		// heartFrameTemp is overwritten on every pass.
		for (int i = 0 ; i < 5 ; i++) {
			heartList.Add((UISprite)Instantiate(heartBase));
			
			heartFrameTemp = (UISprite)Instantiate(heartFrame);

			pos = heartBase.transform.localPosition;
			
			heartList[i].transform.parent = heartBase.transform.parent;
			heartList[i].transform.localScale = heartBase.transform.localScale;
			heartList[i].transform.localRotation = heartBase.transform.localRotation;
			heartList[i].transform.localPosition = pos;
			heartList[i].name = "heart_" + (i+1);
			
			heartFrameTemp.transform.parent = heartBase.transform.parent;
			heartFrameTemp.transform.localScale = heartBase.transform.localScale;
			heartFrameTemp.transform.localRotation = heartBase.transform.localRotation;
			heartFrameTemp.transform.localPosition = pos;
			heartFrameTemp.name = "heart_frame_" + (i+1);
			
			// Example: with chancePoint 3, hearts at indices 3 and 4 start hidden.
			if (SaveData.instance.data.chancePoint < i+1) {
				heartList[i].gameObject.SetActive(false);
			}
		}
		
		// The templates are hidden after cloning, so only the clones are ever shown.
		heartBase.gameObject.SetActive(false);
		heartFrame.gameObject.SetActive(false);
		
		InitBuyHeart();
	}
	
	public void Free() {
		free = true;
	}
	
	private void Update() {
		if (SaveData.instance != null && SaveData.instance.data != null) {
			// stageFree is recomputed every frame, so it turns off by itself once the stage free
			// timer reaches zero.
			stageFree = SaveData.instance.data.stageFreeTimer > 0;
		}
		
		for (int i = 0 ; i < 5 ; i++) {
			if (SaveData.instance.data.chancePoint < i+1) {
				heartList[i].gameObject.SetActive(false);
			} else {
				heartList[i].gameObject.SetActive(true);
				
				// heartFree is moved in x onto each visible heart in turn, so it ends on the last
				// one. With chancePoint 3 it sits at heart_3's x.
				pos = heartFree.transform.localPosition;
				pos.x = heartList[i].transform.localPosition.x;
				heartFree.transform.localPosition = pos;
			}
		}
		
		// During free play the first heart stays visible even when chancePoint is zero.
		if (free || stageFree) {
			heartList[0].gameObject.SetActive(true);
		}
		
		if (heartFree != null) {
			heartFree.gameObject.SetActive(free || stageFree);
		}
		
		//回復ボタン処理
		UpdateBuyHeart();
	}
	
	public void PlayAnimation(GameObject targetObject,string targetFunc,GameObject fallTarget,bool free) {
		
		this.targetObject = targetObject;
		this.targetFunc = targetFunc;
		
		this.fallTarget = fallTarget;
		
		if (!animeFilter.activeSelf) {
			animeFilter.SetActive(true);
		}
		// Clamped into the list range. chancePoint 0 gives -1, which becomes 0; chancePoint 7
		// gives 6, which becomes 4.
		int heartnum = SaveData.instance.data.chancePoint - 1;//一拍遅れている為-1付ける
		if (heartnum < 0) {
			heartnum = 0;
		} else if (heartnum >= heartList.Count) {
			heartnum = heartList.Count - 1;
		}
		moveHeart = (UISprite)Instantiate(heartList[heartnum]);
		moveHeart.transform.parent = heartList[heartnum].transform.parent;
		moveHeart.transform.localScale = heartList[heartnum].transform.localScale;
		moveHeart.transform.localRotation = heartList[heartnum].transform.localRotation;
		moveHeart.transform.localPosition = heartList[heartnum].transform.localPosition;
		moveHeart.name = "heart_" + (heartnum+1) + "_copy";
		moveHeart.gameObject.SetActive(true);
		// In free play the copy switches to sprite "life_0" and the original stays visible.
		// Otherwise the original's alpha is set to 0, so the heart seems to leave its slot.
		if (free || stageFree) {
			moveHeart.spriteName = "life_0";
		} else {
			heartList[heartnum].alpha = 0;
		}
		
		pos = moveHeart.transform.localPosition;
		pos.z = -500;
		
		// The loop particle is placed at the copy with z -500 and then parented to it, so it
		// follows the flight.
		heartLoopParticle.transform.localPosition = pos;
		
		heartLoopParticle.transform.parent = moveHeart.transform;
		
		heartLoopParticle.Play();
		
		moveHeart.depth = 30;
		
		// The move and the threefold scale-up both last 1.25 s. The move's oncomplete calls
		// PlayParticle on this object when the copy reaches the target's world x and y.
		iTween.MoveTo(moveHeart.gameObject,iTween.Hash("x",fallTarget.transform.position.x,"y",fallTarget.transform.position.y,"time",1.25f,
			"oncomplete","PlayParticle","oncompletetarget",gameObject,"easetype",iTween.EaseType.easeInOutCubic));
		
		iTween.ScaleTo(moveHeart.gameObject,iTween.Hash("x",moveHeart.transform.localScale.x * 3,"y",moveHeart.transform.localScale.y * 3,"z",moveHeart.transform.localScale.z * 3,
			"time",1.25f,"easetype",iTween.EaseType.easeInCubic));
	}
	
	/// <summary>
	/// The spin to 720 degrees takes 0.3 s and then invokes targetFunc on targetObject. The 1.5 s
	/// shrink to zero scale is still running when the callback fires.
	/// </summary>
	public void PlayParticle() {
		StartParticle(moveHeart.gameObject);
		MainManager.instance.PlaySound(MainManager.SoundType.HeatSound);
		iTween.RotateTo(moveHeart.gameObject,iTween.Hash("z",720,"time",0.3f,
			"oncomplete",targetFunc,"oncompletetarget",targetObject));
		
		iTween.ScaleTo(moveHeart.gameObject,iTween.Hash("x",0,"y",0,"z",0,"time",1.5f));
	}
	
	private void StartParticle(GameObject target) {
		// The particle is parented to the target's parent so that copying the target's local
		// position places it on the target.
		heartParticle.transform.parent = target.transform.parent;
		pos = target.transform.localPosition;
		pos.z = -500;
		heartParticle.transform.localPosition = pos;
		
		heartParticle.Play();
	}
	
	//---------ライフ回復ボタン処理---------
	private void InitBuyHeart() {
		// Resets the drop counter and hides every bought-heart sprite, skipping null slots.
		HeartAnimeNum = 0;
		for (int cnt = 0, max = buyHeartList.Count; cnt < max; cnt++) {
			if (buyHeartList[cnt] == null)
				continue;
			buyHeartList[cnt].gameObject.SetActive(false);
		}
	}
	
	private void UpdateBuyHeart() {
		// The flag is cleared in the same frame it is seen, so each true setting plays the
		// animation once.
		if (BuyHeartAnimeFlag) {
			BuyHeartAnimeFlag = false;
			BuyHeartAnime();
		}
	}
	
	private void BuyHeartAnime() {
		// The count comes from entry 1 of the item list. With addNum 3, sprites start 1, 2 and 3
		// heart heights below the base, then rise to local y 0 with delays of 0, 0.2 and 0.4 s.
		// Slots beyond the list or null slots are skipped.
		int num = BuyDiamondButton.itemList[1].addNum;
		HeartAnimeNum = num;
		for (int cnt = 0; cnt < num; cnt++) {
			if (buyHeartList.Count <= cnt || buyHeartList[cnt] == null)
				continue;
			buyHeartList[cnt].gameObject.SetActive(true);
			pos = heartBase.transform.localPosition;
			pos.y -= heartBase.height * (cnt + 1);
			buyHeartList[cnt].gameObject.transform.localPosition = pos;
			iTween.MoveTo(buyHeartList[cnt].gameObject,iTween.Hash("y",0f,
			                                         "islocal",true,
			                                         "time",0.5f,
			                                         "delay",cnt * 0.2f,
			                                         "easetype",iTween.EaseType.easeInCirc,
			                                         "oncomplete","PlaySound",
			                                         "oncompletetarget",this.gameObject));
		}
	}
	
	private void PlaySound() {
		MainManager.instance.PlaySound(MainManager.SoundType.HeatSound);
		// Clear before Play restarts the burst for every landing instead of adding to one that is
		// still playing.
		buyHeartParticle.Clear();
		buyHeartParticle.Play();
		HeartAnimeNum--;
		if (HeartAnimeNum <= 0) {
			HeartAnimeNum = 0;
		}
	}
}
