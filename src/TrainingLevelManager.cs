/*
 * Runs the training progression HUD: experience gain and level-ups, a stamina gauge stored as a
 * timer in SaveData, a fading coin counter, unlock notices and a guide finger. AddLevelPoint and
 * GiveCoin are the entry points for a training action. They change SaveData and spawn
 * TrainingEffect popups through CreateEffect. On a level change the level-up window opens, the
 * reward from the previous level's row is paid, stamina is refilled and the game is saved. Every
 * frame, Update reads SaveData, takes the current level's stamina cost from trainingList through
 * ChangeLevelNum, redraws the gauge and countdown, and steps the refill animation. Update also
 * polls the coin label, finger, unlock list and plus button. The static flags StaminaWindowFlag,
 * Video and PlaygroundFinger keep state across instances.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//トレーニングの進行度を管理するクラス
public class TrainingLevelManager : MonoBehaviour {
		

		//プレイヤーがレベルアップしたというウィンドウを開くボタン
		public MessageWindow trainingLevelUpWindow;
		//メーター
		public TrainingLevelMeter trainingLevelMeter;
		//エフェクトのベース
		public TrainingEffect trainingEffectBase;
		//レベルの数値のラベル
		public UILabel levelLabel;
		//残りの時間
		public UILabel staminaTimeLabel;
		//体力ゲージ画像
		public UISprite trainingLife;
		public GameObject staminaMeterParent;
		/// <summary>
		/// Static, so it outlives this component. Start sets it when stamina is empty and
		/// OpenRecoveryWindow sets it when the purchase window opens; AddStamina and
		/// UpdateStaminaButton clear it. While it is set, Update does not auto-open the recovery
		/// window and the plus button may show.
		/// </summary>
		private static bool StaminaWindowFlag = false;
		//残り体力値
		public UILabel staminaNumLabel;
		public UISprite staminaFreeSprite;
		//回復アイテムスプライト
		public UISprite itemSprite;
		[SerializeField] private GameObject staminaPlusButton;
		//回復するダイヤモンドの数
		public BuyDiamondButton recoveryButton;
		//ダイヤを買うウィンドウ
		public MessageWindow diamondShopWindow;
		//回復完了ウィンドウ
		public MessageWindow recoverySuccess;
		//回復完了ラベル
		public UILabel recoveryLabel;
		//粒子の位置を制御するオブジェクト
		[SerializeField] private GameObject particlePos;
		//粒子
		[SerializeField] public ParticleSystem staminaParticle;
		public UILabel getLabel;
		
		//粒子位置バー一目盛り分の数値
		const float baseParticlePos = 120f;
		//動画再生スロットが開く回数
		const int OpenRecoveryLimit = 10;
		//動画を再生したかどうか
		public static bool Video;

		/// <summary>
		/// One unlock notice, chosen by OpenUnlockWindow when its level equals the current level.
		/// message and spriteName go through LocalizationCustom.Get, and action, if any, runs just
		/// before the window opens.
		/// </summary>
		public class Unlock{
			public int level;
			public string message;
			public string spriteName;
			public int spriteWidth;
			public int spriteHeight;
			public Action action;

		}

		public enum UnlockType{
			DressUp = 0,
			Max,
		}

		//アクセサリーをつけさせるアンロックイベント処理
		public CageManager cageManager;

		//所持コイン画像
		[SerializeField] private UISprite coinNumSprite;
		//コイン額縁
		[SerializeField] private UISprite coinNumFrame;
		//所持コインラベル
		[SerializeField] private UILabel coinNumLabel;
		//ルーレットボタン
		[SerializeField] private GameObject rouletteButton;
		//コイン数表示の明確に表示する時間
		const float CoinNumStartClearlyDispTime = 0.5f;
		//コイン数表示の開始タイマー
		private float coinNumStartClearDsipTimer;
		//コイン数表示の時間
		const float CoinNumDispTime = 2.5f;
		//コイン数表示のくっきり表示する時間
		const float CoinNumClearlyDispTime = 2f;
		//コイン数表示タイマー
		private float coinNumDispTimer;
		//アンロックリスト
		[SerializeField] private MessageWindow unlockWindow;
		[SerializeField] private UISprite unlockWindowSprite;
		/// <summary>
		/// UpdateUnlockList overwrites the level of entry 0 every frame, and null entries are
		/// skipped wherever the list is read.
		/// </summary>
		private List<Unlock> unlockList = new List<Unlock>();
		//アンロック用のバナー広告管理
		[SerializeField] private BannerAdBalance bannerAdBalance;
		//着せ替え誘導の指
		[SerializeField] private UISprite playgroundFinger;
		private Vector3 playgroundFingerDefaultPos;
		/// <summary>
		/// Static switch that UpdateFinger reads every frame to show or hide the finger; Start
		/// clears it when CageManager.DressUpScene is set.
		/// </summary>
		public static bool PlaygroundFinger;


		//着せ替えから戻ったかどうか
		private bool dressUpFlag;

	//体力回復をアニメーションさせるフラグ
		private bool staminaAnimeFlag;
		/// <summary>
		/// Refill animation state: recoveryNum is the target count, recoveryCount the value shown
		/// so far, animeCount the seconds since the last step, and animeSpan the seconds per step.
		/// </summary>
		private int recoveryNum;
		private int recoveryCount;
		private float animeCount;
		private float animeSpan = 0.02f;


		// Use this for initialization
		void Start () {
				//コインパスネットから見せに来た人が見た場合は
				if (VisitManager.VisitMode) {
						staminaMeterParent.SetActive (false);
						return;
				}

				//着せ替えから戻ったかのフラグ監視
				if (CageManager.DressUpScene) {
						PlaygroundFinger = false;
				}

				SetTrainingLife ();
				recoveryButton.itemType = BuyDiamondButton.ItemType.TrainingStamina;
				// Starting with empty stamina sets StaminaWindowFlag, which lets
				// UpdateStaminaButton show the plus button and keeps Update from auto-opening the
				// recovery window.
				if (SaveData.instance.TrainingStamina <= 0) {
						StaminaWindowFlag = true;
				}
				if (cageManager != null) {
						cageManager.SetDressLock ();
				}
				InitFinger ();
				// Read once here; while it is true, UpdateStaminaButton leaves the plus button as
				// it is.
				dressUpFlag = CageManager.DressUpScene;
		
		}


		#region TrainingLevelUpWindow

		/// <summary>
		/// Does nothing when the window is missing or already active, so a second level-up while it
		/// is open neither refreshes the text nor replays the sound. The label puts keys 344 and
		/// 345 around the level, which AddLevelPoint reads after the exp has been added.
		/// </summary>
		public void OpenTrainingLevelUpWindow(){

		//あらかじめ通知ウィンドウが開いていたら問答無用でこれを以下略
				if(trainingLevelUpWindow == null || trainingLevelUpWindow.gameObject.activeSelf){
					return;
				}

				trainingLevelUpWindow.Open ();
				levelLabel.text = LocalizationCustom.Get ("344") + " " + ChangeLevelNum().ToString () + LocalizationCustom.Get ("345");
				if (getLabel != null) {
						getLabel.text = LocalizationCustom.Get ("630");
				}
				//レベルアップ音
				MainManager.instance.PlaySound (MainManager.SoundType.TrainingLevelUp);
		}

		private void CloseTrainingLevelUpWindow(){
				trainingLevelUpWindow.Close ();
		}

		#endregion

		#region LevelMeterManager



		/// <summary>
		/// num is the experience gained, staminaDown says whether the action costs stamina, and pos
		/// and scl place the popup. If the action costs stamina and TrainingStamina is 0 or less,
		/// nothing changes.
		/// </summary>
		public void AddLevelPoint(int num,bool staminaDown,Vector3 pos,Vector3 scl){

				//ヨメならこれ以下略
				if (VisitManager.VisitMode) {
						return;
				}
				if (ZoomOutButton.zoomeOutFlag) {
						return;
				}
				//スタミナを使わない仕様でトレーニングした場合も
				if(SaveData.instance.TrainingStamina > 0 || !staminaDown){
			// levelUp really means "below the cap". The last row's exp is the most experience that
			// counts, and at or above it no popup is made.
			bool levelUp = true;

			//最大レベルを超えているなら、レベルアップチェックなど行わない
			if(SaveData.instance.data.trainingExp >= SaveData.instance.trainingList[SaveData.instance.trainingList.Count - 1].exp)
			{
				// At the cap, the exp added below is cut back to the last row's exp. Example: cap
				// 500, exp 500 plus num 20 gives 520, which is reset to 500.
				levelUp = false;
			}

				//エフェクトを起動
			if(levelUp == true)
			{
				CreateEffect(TrainingEffect.EffectType.Exp,num,pos,scl);
			}

			//スタミナがタイマーなら減らす
			if(staminaDown && SaveData.instance.data.strokeFreeTimer <= 0f){
				// Stamina is paid as time, one unit being SaveData.StaminaTime off
				// trainingStaminaTimer, and nothing is paid while strokeFreeTimer runs. It is paid
				// before exp is added, so the clamp uses the cost of the level the player was on.
				AddTrainingLife(-SaveData.StaminaTime);
			}

			//レベルアップしていたら
			var oldLevel = ChangeLevelNum();
			
			//経験値追加(これがEXPの実体部分)
			SaveData.instance.data.trainingExp += num;

			//レベルアップしてないなら
			if(levelUp == false)
			{
				//数値を調整
				SaveData.instance.data.trainingExp = SaveData.instance.trainingList[SaveData.instance.trainingList.Count - 1].exp;
			}

			//レベルアップしていたら
			
			var newLevel = ChangeLevelNum();

			//メーターの数値を変更
			trainingLevelMeter.UpdateLevel();
		
			// oldLevel was read before exp was added, so this catches a crossing. The reward comes
			// from row oldLevel - 1 (the level just left) and is paid once, even if num jumps
			// several levels. Item types other than Diamond and Coin pay nothing and leave
			// itemSprite unchanged.
			if(oldLevel < newLevel){
				//レベルアップしたぜウィンドウ
				OpenTrainingLevelUpWindow();
				//報酬セット
				switch((ORMAccessMst.ItemType)SaveData.instance.trainingList[oldLevel - 1].item_type){
				case ORMAccessMst.ItemType.Diamond:
					itemSprite.spriteName = "diamond";
					//ダイヤを支給
					SaveData.instance.data.diamondPoint += SaveData.instance.trainingList[oldLevel - 1].item_num;
					break;
				case ORMAccessMst.ItemType.Coin:
					itemSprite.spriteName = "coin";
					//コインを支給
					SaveData.instance.data.coinNum += SaveData.instance.trainingList[oldLevel - 1].item_num;
					break;
				}
						//レベル2にしたタイミングを計測するよ
						if (ChangeLevelNum () == 2) {
								// Fired only when the level after this gain is exactly 2.
								TapjoyUnity.Tapjoy.TrackEvent ("Level2", 0L);
						}

				//体力を全回復してセーブ
				AddTrainingLife(99999f);
				// The 99999 refill above is clamped by AddTrainingLife to the new level's cost
				// times StaminaTime, which fills the gauge for the new level. Saving here keeps
				// reward, exp and refill together.
				SaveData.instance.Save();

				//レベルアップランキングを更新
				RankingManager.SetScoreCageLevel ();

				//着せ替えアンロックを再チェックする
				if (cageManager != null) {
						cageManager.SetDressLock ();
				}
			}
		}
	}

		//エフェクトを生成する
		//現在経験値のポップ用/コインのポップ用両方とも管理する
		private void CreateEffect(TrainingEffect.EffectType type,int num,Vector3 pos,Vector3 scl){
			// Without a template no popup is shown, but callers still apply the exp or coins.
			if(trainingEffectBase)
			{
				TrainingEffect call;

				call = Instantiate(trainingEffectBase) as TrainingEffect;
				// The clone shares the template's parent. Scale and position are set before Init
				// because Init reads localScale.x and localPosition to place its tween.
				call.transform.parent = trainingEffectBase.transform.parent;
				call.transform.localScale = scl;
				call.transform.localPosition = pos;
				call.gameObject.SetActive(true);
				call.Init(type,num);
			}
		}
		#endregion

		/// <summary>
		/// 経験値から現在のレベルに今何レベルかを割り出し返り値で返す
		/// </summary>
		/// <returns>現在レベル</returns>
		public static int ChangeLevelNum(){
				// The level is 1 plus the index of the first row whose exp is above the current
				// exp. It falls back to 1 when save data or the list is missing.
				if (SaveData.instance == null || SaveData.instance.data == null) {
					//エラー回避
						return 1;
				}


				var exp = SaveData.instance.data.trainingExp;

				//経験値リストがからならバグるのでrerurn
				if(SaveData.instance.trainingList == null || SaveData.instance.trainingList.Count <= 0){
					return 1;
				}
				// Example with row exps 10, 30, 60: exp 0 gives 1, exp 10 gives 2 and exp 45 gives
				// 3. Exp 60 or more passes every row and gets Count, which is 3. Null rows are
				// skipped, so they never end the search.
				for (int i = 0; i < SaveData.instance.trainingList.Count; i++) {

				//連続したセーブデータがあるとnullが入るので
				if(SaveData.instance.trainingList[i] == null){
					continue;
				}
				//次のレベルの必要経験値より少ないなら(LVはIndex+1なので
						if(exp < SaveData.instance.trainingList[i].exp){
						//現在LVを返す
								return i + 1;
						}
				}

				return SaveData.instance.trainingList.Count;
		}

		/// <summary>
		/// Pays coins only while DiamondShop.StrokeCoinFlag is set. Unlike AddLevelPoint it never
		/// spends stamina, and it also pays during strokeFreeTimer even with stamina empty.
		/// </summary>
		public void GiveCoin(int coinNum,Vector3 pos,Vector3 scl,bool staminaDown){
			if (VisitManager.VisitMode) {
				return;
			}
				if (ZoomOutButton.zoomeOutFlag) {
						return;
				}
				if(DiamondShop.StrokeCoinFlag)
				{
			if(SaveData.instance.TrainingStamina > 0 || SaveData.instance.data.strokeFreeTimer > 0 || !staminaDown){
				SaveData.instance.data.coinNum += coinNum;
				CreateEffect(TrainingEffect.EffectType.Coin,coinNum,pos,scl);
				PlayCoinNum ();
			}
		}

			}

		#region StaminaManager

		/// <summary>
		/// 更新メソッド
		/// </summary>
		void Update(){

			//現在のトレーニングステージの消費体力を取得
			var ConsumptionStamina = SaveData.instance.trainingList[ChangeLevelNum() - 1].stamina;

			//自動回復時間を算出し格納
			var cureTime = (ConsumptionStamina * SaveData.StaminaTime) - SaveData.instance.data.trainingStaminaTimer;

			// The cost is the current level's stamina row, and cureTime is the seconds left until
			// the timer is full. Example: cost 3 and StaminaTime 300 give a full timer of 900, so
			// a timer of 200 leaves 700.
			var freeTime = SaveData.instance.data.strokeFreeTimer > 0;

			//回復アニメ中ならゲージ等を表示しない
			staminaTimeLabel.gameObject.SetActive(!staminaAnimeFlag);

			// During a refill animation the time label stays hidden. The block below, which would
			// overwrite the gauge and number, is skipped.
			StaminaRecoveryAnimation ();

			if (!staminaAnimeFlag) {

				//体力回復無料フラグが立っていたら
				if(freeTime){

					//自動回復時間を表示
					staminaTimeLabel.gameObject.SetActive (true);
					// Free time left as mm:ss, for example 125 seconds gives 02:05.
					staminaTimeLabel.text = "" + ((int)SaveData.instance.data.strokeFreeTimer / 60).ToString ("00") + ":" + ((int)SaveData.instance.data.strokeFreeTimer % 60).ToString ("00");
				}

				//トレーニング体力が現在のトレーニングステージの消費体力以上なら
				else if(SaveData.instance.TrainingStamina >= ConsumptionStamina){
				
					//自動回復時間表記を消す
					staminaTimeLabel.gameObject.SetActive(false);
				}
				else{
				
					//自動回復時間を表示
					staminaTimeLabel.gameObject.SetActive (true);
					// Shows only the wait for the next single unit. Continuing the example, 700 %
					// 300 = 100 seconds gives 01:40.
					staminaTimeLabel.text = ((int)cureTime % SaveData.StaminaTime / 60).ToString ("00") + ":" + ((int)cureTime % 60).ToString ("00");
				}

				var point = SaveData.instance.data.trainingStaminaTimer / ((float)ConsumptionStamina * (float)SaveData.StaminaTime);
			
				// Eases the gauge by 20% of the remaining gap each frame instead of jumping. Going
				// from 0.5 to 1.0, the next frames show 0.6, 0.68 and 0.744.
				trainingLife.fillAmount += (point - trainingLife.fillAmount) * 0.2f;

				staminaNumLabel.text = SaveData.instance.TrainingStamina.ToString ();
				// The stamina number is hidden while free time runs.
				staminaNumLabel.gameObject.SetActive(!freeTime);

			}
			if (particlePos != null) {
				// The particle follows the end of the gauge: x is 120 times fillAmount, so a
				// half-full gauge puts it at 60.
				particlePos.transform.localPosition = new Vector3(baseParticlePos * trainingLife.fillAmount,particlePos.transform.localPosition.y,particlePos.transform.localPosition.z);
			}

			if(staminaFreeSprite != null){
				staminaFreeSprite.gameObject.SetActive(freeTime);
			}

			
			//ダイヤモンドショップを経由して体力回復の画面を開いたら
			if (DiamondShop.RecoveryStaminaFlag && !StaminaWindowFlag) {
			
				//体力がなくなったら
				if(SaveData.instance.TrainingStamina <= 0){
				
					// Reached only when the shop flag is set and StaminaWindowFlag is clear.
					// OpenRecoveryWindow sets that flag when its item exists, so the window opens
					// once rather than every frame.
					OpenRecoveryWindow();
				}
			}
				UpdateCoinNumLabel ();

		UpdateFinger ();
		UpdateUnlockList ();
		UpdateStaminaButton ();
		}

		#endregion

		#region RecoveryStaminaWindow

		/// <summary>
		/// Entry 18 of BuyDiamondButton.itemList gets its price from
		/// DiamondShop.RecoveryStaminaPrice before the purchase window opens. If that entry is
		/// null, nothing opens and StaminaWindowFlag stays as it was.
		/// </summary>
		public void OpenRecoveryWindow(){
			var itemId = 18;
				if(BuyDiamondButton.itemList[itemId] != null){
					BuyDiamondButton.itemList[itemId].itemPrice = DiamondShop.RecoveryStaminaPrice;
						recoveryButton.OpenBuyWindow();
						StaminaWindowFlag = true;
				}
		}

		//現在の必要体力を取得し配列の範囲外でないかチェック
		private void AddTrainingLife(float num){

			// Adds num seconds to the stamina timer and clamps it to between 0 and the current
			// level's cost times StaminaTime. Example with cost 3 and StaminaTime 300: adding
			// 99999 gives 900, and any drop below 0 gives 0.
			var ConsumptionStamina = SaveData.instance.trainingList[ChangeLevelNum() - 1].stamina;

			SaveData.instance.data.trainingStaminaTimer += num;
			//最大時間を超えたら
			if(SaveData.instance.data.trainingStaminaTimer >= ConsumptionStamina * SaveData.StaminaTime){
				SaveData.instance.data.trainingStaminaTimer = ConsumptionStamina * SaveData.StaminaTime;
			}
		else if(SaveData.instance.data.trainingStaminaTimer <= 0){
				SaveData.instance.data.trainingStaminaTimer = 0;
			}
		}

		private void SetTrainingLife(){
				// Sets the gauge and particle at once, without easing, so the first frame already
				// matches the save. Skipped if any of these references is missing.
				if(SaveData.instance == null || SaveData.instance.data == null || SaveData.instance.trainingList == null || trainingLife == null || particlePos == null){
						return;
				}
		//現在の必要体力を取得し配列の範囲外でないかチェック
			var ConsumptionStamina = SaveData.instance.trainingList[ChangeLevelNum() - 1].stamina;

				//ゲージをセット
				trainingLife.fillAmount = SaveData.instance.data.trainingStaminaTimer / ((float)ConsumptionStamina * (float)SaveData.StaminaTime);
				particlePos.transform.localPosition = new Vector3(baseParticlePos * trainingLife.fillAmount,particlePos.transform.localPosition.y,particlePos.transform.localPosition.z);
		}

		private void OpenSuccessWindow(){

			// Stamina is added first, then the message depends on Video, which AddStamina reads
			// but does not clear. With Video, key 521 is shown and the success window opens at
			// once. A diamond purchase shows key 257 and anything else key 113; in those paths
			// InitStaminaAnimation decides when the window opens.
			AddStamina ();

			if (recoverySuccess != null) {
				
				if(Video){
					if(recoverySuccess != null){
						recoverySuccess.openFlag = true;
					}
					Video = false;
					recoveryLabel.text = LocalizationCustom.Get("521");
				}
				//ダイヤモンドで回復したのなら
				else if(BuyDiamondButton.GetCurrencyType(recoveryButton.itemType) == BuyDiamondButton.CurrencyType.Diamond){
					recoveryLabel.text = LocalizationCustom.Get("257");
				}else{
					recoveryLabel.text = LocalizationCustom.Get("113");
				}
			}
		}

		private void AddStamina(){

			// Video is static. When it is set, only RecoveryStaminaVideoValue units are added and
			// no animation plays; otherwise the timer is filled to the cap and the refill
			// animation starts.
			if(Video)
			{
					AddTrainingLife(DiamondShop.RecoveryStaminaVideoValue * SaveData.StaminaTime);
			}else{
					AddTrainingLife(99999 );
				//回復アニメ
				InitStaminaAnimation ();
			}
			
			// Clearing the flag lets Update open the recovery window again the next time stamina
			// runs out while the shop flag is set.
			StaminaWindowFlag = false;
		}

		private void CloseRecoveryWindow(){
		}

		#endregion
		
			//コインの数を所持コインラベルに入力して、一定時間だけ表示する
			public void PlayCoinNum(){
				// Restarts the 2.5-second display window; UpdateCoinNumLabel does the fading.
				coinNumDispTimer = CoinNumDispTime;
			}

			//所持コインラベル表示
			private void UpdateCoinNumLabel(){

				if (coinNumLabel == null || coinNumSprite == null) {
					return;
				}
				//ルーレットボタンが有効なら
				if (rouletteButton != null && rouletteButton.activeInHierarchy) {
					// While the roulette button is active, the counter is hidden and its fade-in
					// restarts from zero.
					coinNumSprite.alpha = 0;
					coinNumStartClearDsipTimer = 0;
					return;
				}

				if (coinNumDispTimer > 0) {
					coinNumDispTimer -= Time.deltaTime;
					if (coinNumDispTimer <= 0) {
						coinNumDispTimer = 0;
					}

					float f = 0;
					// Fade-in: during the first 0.5 s, while at least 2 s remain, alpha rises from
					// 0 to 1 along with coinNumStartClearDsipTimer.
					if (coinNumStartClearDsipTimer < CoinNumStartClearlyDispTime && coinNumDispTimer >= CoinNumClearlyDispTime) {
						coinNumStartClearDsipTimer += Time.deltaTime;
						f = coinNumStartClearDsipTimer / CoinNumStartClearlyDispTime;
					} else {
						var time = CoinNumStartClearlyDispTime;
						if(time <= 0){
							time = 0.001f;
						}
						// After the fade-in, alpha is the remaining time over 0.5 s. It stays at 1
						// or above until the last 0.5 s and then falls to 0; for example, 0.25 s
						// left gives 0.5.
						f = coinNumDispTimer / (time);
						// Keeping the fade-in timer in step means a PlayCoinNum call during the
						// fade-out resumes the fade-in from the current alpha. For example, at 0.3
						// s left it restarts from 0.6.
						coinNumStartClearDsipTimer = f * CoinNumStartClearlyDispTime;
					}

					coinNumSprite.alpha = f;
					coinNumLabel.text = SaveData.instance.data.coinNum + "";
				} else {
					coinNumSprite.alpha = 0;
					coinNumStartClearDsipTimer = 0;
				}

			}
			

		#region Unlock

					//アンロックリストを開く
				public void OpenUnlockWindow(){
					//左下にビハインドが配置されていない時 
					if (unlockWindow == null) {
			
									// With no unlock window, NoUnlockPlay runs instead.
									NoUnlockPlay ();
									return;
						}

						//対応するアンロックがなかったら
						Unlock call = null;
						// The first non-null entry whose level equals the current level is used;
						// if there is none, NoUnlockPlay runs.
						int leveled = ChangeLevelNum ();
						//リストを全探索し番号で該当アンロックを選ぶ
						foreach (var data in unlockList) {
								//連続したセーブデータがあるとnullが入るので
								if (data == null) {
										continue;
								}
								if (data.level == leveled) {
										call = data;
									break;
								}
						}

						//対応アンロック無しならこれ以下略
						if (call == null) {
								NoUnlockPlay();
					return;
			}
						
						//画像セット
				if(unlockWindowSprite != null){
					// spriteName is a localization key whose localized text is used as the sprite
					// name. The sprite is then resized to the entry's width and height.
					unlockWindowSprite.spriteName = LocalizationCustom.Get(call.spriteName);
					unlockWindowSprite.SetDimensions(call.spriteWidth,call.spriteHeight);
			}
						//コメントテキストセット
						unlockWindow.text = LocalizationCustom.Get (call.message);
						if (call.action != null) {
							call.action();
						}

						//アンロックの通知を表示する
						unlockWindow.Open ();

				}
				/// <summary>
				/// Opens the review window when DiamondShop.ReviewOpenID is above ReviewEndID and
				/// the level minus ReviewOpenFirsttimes is a multiple of ReviewOpenEverytimes. For
				/// example, first 2 and every 3 give levels 2, 5 and 8. Otherwise information
				/// dialog 5 opens.
				/// </summary>
				private void NoUnlockPlay(){
					bool play=false;
					//レビューが終わってないならチェックする｜|ﾟДﾟ)))ｶﾞﾀｯ
					if (DiamondShop.ReviewOpenID > DiamondShop.ReviewEndID 
						&& (ChangeLevelNum () - DiamondShop.ReviewOpenFirsttimes) % DiamondShop.ReviewOpenEverytimes == 0) {
						//ウィンドウ開く
								MainManager.instance.reviewWindow.Open ();
								play = true;
						}
						if (!play) {
						//情報コメント読み上げ
						MainManager.instance.OpenInformationDialog(5);
						}

				}

		#endregion

		//指
		//指の座標を元に戻す
		private void InitFinger(){
			if (playgroundFinger != null) {
				// Stored once at Start so UpdateFinger can reset to it each frame.
				playgroundFingerDefaultPos = playgroundFinger.gameObject.transform.localPosition;
			}
		}
		//指のアップデート処理
		private void UpdateFinger(){
		//指が設定されていなければ
			if(playgroundFinger == null){
				return;
			}
		//ボーダー表示を無視するために加減する値での初期化処理
			playgroundFinger.gameObject.transform.localPosition = playgroundFingerDefaultPos;
		//指の表示を管理
			playgroundFinger.gameObject.SetActive (PlaygroundFinger);
		//ボーダー表示ありきゃ補正する
			if (bannerAdBalance != null && bannerAdBalance.success) {
				// The position was reset to the default above before the banner offset is added,
				// so the offset is applied once instead of piling up every frame.
				playgroundFinger.gameObject.transform.localPosition += bannerAdBalance.differencePos;
			}
		}


		private void UpdateUnlockList(){
			//リストを全探索
			for(int i = 0, n = unlockList.Count; i < n; i++){
			
				//連続したセーブデータがあるとnullが入るので
				if(unlockList[i] == null){
					continue;
				}
			
				//先頭の着せ替えアンロックのレベルを設定する
					if(i == 0){
						// Only the first entry is changed: its level follows
						// DiamondShop.DressUpUnlockLevel every frame.
						unlockList[i].level = DiamondShop.DressUpUnlockLevel;
				}
			}
		}
		
		private void UpdateStaminaButton(){
			//着せ替えシーンはこの限りではない
			if (!dressUpFlag && staminaPlusButton != null) {
					var index = ChangeLevelNum () - 1;

					//体力が足りてる場合体力を+ボタンを消して変なガバやらん
					var hantei = false;
					// Bounds are checked before the row is read. When stamina covers the current
					// level's cost, the flag is cleared, so the plus button stays hidden until
					// Start or OpenRecoveryWindow sets it again.
					if (SaveData.instance != null && SaveData.instance.trainingList != null && SaveData.instance.trainingList.Count > index && index >= 0 && SaveData.instance.TrainingStamina >= SaveData.instance.trainingList [index].stamina) {
							hantei = true;
							StaminaWindowFlag = false;
					}


					staminaPlusButton.SetActive (StaminaWindowFlag && !hantei);
			}
		}

		#region StaminaAnimation

		//回復を開始する
		private void InitStaminaAnimation(){

			if(SaveData.instance == null || SaveData.instance.data == null){
				return;
			}

			//フリータイムなら
			if(SaveData.instance.data.strokeFreeTimer > 0){
				// During free time there is no count-up; the success window is flagged open at
				// once.
				if(recoverySuccess != null){
					recoverySuccess.openFlag = true;
				}
				return;
			}
				
			recoveryNum = SaveData.instance.trainingList[ChangeLevelNum() - 1].stamina;
			staminaAnimeFlag = true;
			recoveryCount = 0;
			animeCount = 0;
			// One step every 1/cost seconds, so the count-up aims at about one second; a cost of 4
			// gives 0.25 s steps.
			animeSpan = 1f / recoveryNum;
			if (particlePos != null) {
					particlePos.SetActive (true);
			}
			if (staminaParticle != null) {
				staminaParticle.Simulate (0);
				staminaParticle.Play();
			}
		}

		//回復アニメーション
		//アセット製作の関係上あまり長時間使用できない（放置すると回復仕切らずに終了する
		private void StaminaRecoveryAnimation(){
			
			if(!staminaAnimeFlag){
				return;
			}

			if(SaveData.instance == null){
				return;
			}

			// At most one step per frame, because animeCount is reset on each step, so low frame
			// rates stretch the animation. Each step shows recoveryCount, then eases the gauge 40%
			// toward count/recoveryNum.
			if (animeSpan <= animeCount) {

					//UIを加減する
					var point = recoveryCount / (float)recoveryNum;

					if (trainingLife != null) {
						trainingLife.fillAmount += (point - trainingLife.fillAmount) * 0.4f;
					}
					if(staminaNumLabel != null){
						staminaNumLabel.text = recoveryCount + "";
					}

					//終了フラグ
					recoveryCount++;

					//カウントリセット
					animeCount = 0;

					//最大時間に達したら
					if(recoveryCount >= SaveData.instance.TrainingStamina)
					{
							// Stops once the count reaches TrainingStamina. With 4 stamina the
							// label shows 0 to 3 before stopping, and Update then writes the real
							// value. The particles stop and the success window is flagged open.
							staminaAnimeFlag = false;
						if (particlePos != null) {
								particlePos.SetActive (false);
						}
						if (staminaParticle != null) {
							staminaParticle.Stop ();
						}
						//成功ウィンドウを開く
						if(recoverySuccess != null){
							recoverySuccess.openFlag = true;
						}
					}
			}

			//回復アニメ中はカウントを進める
			animeCount += Time.deltaTime;

		}
		#endregion
}
