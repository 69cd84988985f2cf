// Own code: StageModeManager, the stage loop of the scene "Stage": the stage's limits and goals, the start, clear or game over, the result and what is saved.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a stage. Start reads the stage (WorldManager.GetStageData), builds the board, uses the
/// items chosen before play, spends a life and opens the MissionWindow; the scene's CountDown
/// sends "GameStart" when it reaches 0, and play begins with the tutorial. The stage is cleared
/// when every goal of the board (and the score goal) is met; touches or time running out before
/// that is a game over, except on a stage with no board goal (an endless event), which then ends
/// with its score. After a clear the touches left are spent as bonus line blocks; then the stars
/// and score are saved and the clear ResultWindow opens.
/// </summary>
public class StageModeManager : MonoBehaviour {

	/// <summary>The stage's treasure, given on its first clear.</summary>
	public class StageTreasureItem {
		public BuyDiamondWindow.Category category;
		public int id;
		public int num;

		public StageTreasureItem(BuyDiamondWindow.Category category, int id, int num) {
			this.category = category;
			this.id = id;
			this.num = num;
		}
	}

	enum GameMode {
		Init,		// カウントダウン前
		Game,		// ゲーム中
		Clear,		// クリア（残り手数のボーナス中）
		Result,		// リザルト表示
	}

	public static bool CreateFlag = false;			// ユーザーの作ったステージ
	public static bool TryFlag = false;				// エディタで作ったステージのお試し
	public static bool BattleFlag = false;
	public static bool GuildFlag = false;
	public static bool WeeklyEvent = false;
	public static bool AccumulationEventFlag = false;	// イベントのスコアを足していく
	public static string ProducerName = string.Empty;	// ユーザーステージの作者
	public static string Psid = string.Empty;			// ユーザーステージのid
	public static StageTreasureItem stageTreasureItem;

	// Fields of the stage record that StageData.DataOffset does not name
	const StageData.DataOffset ScoreStar2Offset = (StageData.DataOffset)3;
	const StageData.DataOffset ScoreStar3Offset = (StageData.DataOffset)4;
	const StageData.DataOffset ScoreStar1Offset = (StageData.DataOffset)5;
	const StageData.DataOffset ColorRestOffset = (StageData.DataOffset)10;
	const int ColorRestFields = 6;
	const float BonusInterval = 0.3f;	// 残り手数のボーナスの間隔

	public BlockManager blockManager;
	public TimeGauge timeGauge;
	public Score score;
	public MissionWindow missionWindow;
	public Tutorial tutorial;
	public ResultWindow clearWindow;
	public ResultWindow gameOverWindow;
	public List<UISprite> resultStars = new List<UISprite>();
	public LevelMeter levelMeter;		// クリアの星メーター（notStart: ステージの始めの星で始め、クリアで足した星を渡す）
	public UILabel restTouchLabel;

	public GameObject footerItem;
	public GameObject shuffleObject;
	public GameObject skillCatObject;
	public UISprite footerBackground;
	public UIPanel hammerPanel;
	public GameObject hammerObject;
	public UISprite hammerSprite;
	public UILabel restHammerText;

	public List<CallMethod> clearCallMethodList = new List<CallMethod>();

	[HideInInspector] public bool resultFlag;			// クリアかゲームオーバーで終わった
	[HideInInspector] public int restTouch;				// 残り手数
	[HideInInspector] public int scoreStar1;			// 星1つ（目標スコア、0 = なし）
	[HideInInspector] public List<int> colorRestTotals = new List<int>();	// 色ごとの消す残り
	[HideInInspector] public bool useHammerFlagValue;	// ハンマーを使う

	GameMode gameMode = GameMode.Init;
	int scoreStar2;
	int scoreStar3;
	bool touchStage;
	bool timeStage;
	bool boardGoal;
	float bonusTimer;
	bool firstClearFlag;

	/// <summary>An event is being played (no move-plus item then).</summary>
	public static bool CheckEvent() {
		return StageData.EndlessEventFlag || WeeklyEvent || BattleFlag || GuildFlag;
	}

	/// <summary>The bird that clearing the stage brings (mst_cat stage_no), or null.</summary>
	public static void InitMstCat(ref Mst_Cat mstCat, int stage) {
		mstCat = SaveData.instance.oRMAccessMst.GetMstCatStageCondition(stage);
	}

	void Start() {
		timeGauge.stageModeManager = this;
		blockManager.stageModeManager = this;

		int index = WorldManager.GetStageNumber() - 1;
		restTouch = int.Parse(WorldManager.GetStageData(index, StageData.DataOffset.TouchTotal));
		timeGauge.maxTime = float.Parse(WorldManager.GetStageData(index, StageData.DataOffset.Time), System.Globalization.CultureInfo.InvariantCulture);
		timeGauge.Init();
		touchStage = restTouch > 0;
		timeStage = timeGauge.maxTime > 0;
		timeGauge.gameObject.SetActive(timeStage);
		scoreStar1 = int.Parse(WorldManager.GetStageData(index, ScoreStar1Offset));
		scoreStar2 = int.Parse(WorldManager.GetStageData(index, ScoreStar2Offset));
		scoreStar3 = int.Parse(WorldManager.GetStageData(index, ScoreStar3Offset));
		colorRestTotals.Clear();
		for (int i = 0; i < ColorRestFields; i++) {
			colorRestTotals.Add(int.Parse(WorldManager.GetStageData(index, ColorRestOffset + i)));
		}

		blockManager.CreateStage();
		boardGoal = !BoardGoalCleared();
		UseStartItems();
		SpendLife();
		if (levelMeter != null) {
			levelMeter.Init();
		}
		gameMode = GameMode.Init;
		missionWindow.Open();
	}

	/// <summary>The CountDown's message at 0: play begins.</summary>
	void GameStart() {
		if (gameMode != GameMode.Init) {
			return;
		}
		gameMode = GameMode.Game;
		tutorial.Init();
	}

	/// <summary>After the board's Update, so an end is seen in the frame the board settles.</summary>
	void LateUpdate() {
		restTouchLabel.text = restTouch.ToString();
		restHammerText.text = SaveData.instance.data.hammerPoint.ToString();

		switch (gameMode) {
		case GameMode.Game:
			if (!blockManager.Idle) {
				break;
			}
			if (boardGoal && BoardGoalCleared() && score.currentValue >= scoreStar1) {
				Clear();
			} else if (OutOfPlay()) {
				if (!boardGoal && score.currentValue >= scoreStar1) {
					Clear();
				} else {
					GameOver();
				}
			}
			break;
		case GameMode.Clear:
			if (!blockManager.Idle) {
				break;
			}
			if (restTouch > 0) {
				bonusTimer -= Time.deltaTime;
				if (bonusTimer <= 0f) {
					bonusTimer = BonusInterval;
					restTouch--;
					blockManager.Bonus();
				}
			} else {
				Result();
			}
			break;
		}
	}

	/// <summary>The time gauge runs only while playing.</summary>
	public bool TimeGaugeStop() {
		return gameMode != GameMode.Game;
	}

	/// <summary>The board takes touches: playing, with touches and time left.</summary>
	public bool CanTouch() {
		return gameMode == GameMode.Game && !OutOfPlay();
	}

	bool OutOfPlay() {
		return (touchStage && restTouch <= 0) || (timeStage && timeGauge.restTime <= 0f);
	}

	bool BoardGoalCleared() {
		int colorRest = 0;
		for (int i = 0; i < colorRestTotals.Count; i++) {
			colorRest += colorRestTotals[i];
		}
		return colorRest <= 0 && blockManager.plateTotal <= 0 && blockManager.clearBlockExist <= 0
			&& blockManager.enemyTotal <= 0 && blockManager.flowerNeed <= 0 && blockManager.colorflowerNeed <= 0
			&& blockManager.ribbonTotal <= 0 && blockManager.loopPlateTotal <= 0 && blockManager.cloverNeed <= 0;
	}

	/// <summary>The items chosen before play are on the board: one of each is used up.</summary>
	void UseStartItems() {
		SaveData.PlayerData data = SaveData.instance.data;
		for (int i = 0; i < BlockManager.startCreateBlocks.Count; i++) {
			switch (BlockManager.startCreateBlocks[i]) {
			case BlockManager.Type.SameColorRelease:
				data.rainbowPoint = Mathf.Max(0, data.rainbowPoint - 1);
				break;
			case BlockManager.Type.Bomb:
				data.bombPoint = Mathf.Max(0, data.bombPoint - 1);
				break;
			case BlockManager.Type.CrossRelease:
				data.crossPoint = Mathf.Max(0, data.crossPoint - 1);
				break;
			case BlockManager.Type.Slow:
				data.slowPoint = Mathf.Max(0, data.slowPoint - 1);
				break;
			case BlockManager.Type.AddTime:
				data.movePlus = Mathf.Max(0, data.movePlus - 1);
				break;
			}
			data.itemUseTotal++;
		}
		BlockManager.startCreateBlocks.Clear();
	}

	/// <summary>A play costs a life unless it is free (free timer, free difficult stages, a try).</summary>
	void SpendLife() {
		bool free = TryFlag || SaveData.StageFreePlay
			|| (WorldManager.worldMode == WorldManager.Mode.Difficult && DiamondShop.DifficultStageFree);
		SaveData.StageFreePlay = false;
		if (!free && SaveData.instance.data.chancePoint > 0) {
			SaveData.instance.data.chancePoint--;
		}
		SaveData.instance.Save();
	}

	void Clear() {
		gameMode = GameMode.Clear;
		resultFlag = true;
		bonusTimer = BonusInterval;
		List<CallMethod> methods = new List<CallMethod>(clearCallMethodList);
		for (int i = 0; i < methods.Count; i++) {
			methods[i].Send();
		}
	}

	void GameOver() {
		gameMode = GameMode.Result;
		resultFlag = true;
		if (!TryFlag) {
			SaveData.instance.data.stageGameOverTotal++;
			SaveData.instance.Save();
		}
		gameOverWindow.Open();
	}

	void Result() {
		gameMode = GameMode.Result;
		int stars = 1;
		if (score.currentValue >= scoreStar2) {
			stars++;
		}
		if (score.currentValue >= scoreStar3) {
			stars++;
		}
		for (int i = 0; i < resultStars.Count; i++) {
			resultStars[i].spriteName = i < stars ? "result_star_1" : "result_star_2";
		}
		int starsBefore = WorldManager.getStageStarsNumAll();
		SaveResult(stars);
		clearWindow.Open();
		if (levelMeter != null) {
			levelMeter.AddHaveStar(WorldManager.getStageStarsNumAll() - starsBefore);
		}
	}

	/// <summary>Stars to the mode's list (Tbl_Stage) and the score; the first clear brings the treasure and the stage's bird.</summary>
	void SaveResult(int stars) {
		if (TryFlag) {
			return;
		}
		SaveData save = SaveData.instance;
		if (CreateFlag) {
			int id = int.Parse(Psid);
			Tbl_Stage stage = save.oRMAccess.LoadStageCreate(id);
			if (stage == null || stage.Stage_Data < stars) {
				save.oRMAccess.UpdateStageCreate(id, stars);
			}
			save.data.stageClearTotal++;
		} else if (StageData.EndlessEventFlag) {
			SendEventScore(score.currentValue);
			save.data.endressScore = Mathf.Max(save.data.endressScore, score.currentValue);
		} else {
			int stageNumber = WorldManager.GetStageNumber();
			List<int> stageStars = WorldManager.GetStageStars();
			while (stageStars.Count < stageNumber - 1) {
				stageStars.Add(0);
			}
			if (stageStars.Count == stageNumber - 1) {
				stageStars.Add(stars);
				firstClearFlag = true;
				FirstClear(stageNumber);
			} else if (stageStars[stageNumber - 1] < stars) {
				stageStars[stageNumber - 1] = stars;
			}
			if (WorldManager.worldMode == WorldManager.Mode.Normal) {
				List<Mst_Stage_Coin> coins = save.oRMAccessMst.GetMstStageCoinAll();
				for (int i = 0; i < coins.Count; i++) {
					if (coins[i].id == stageNumber) {
						save.data.coinNum += stars == 3 ? coins[i].star3 : stars == 2 ? coins[i].star2 : coins[i].star1;
					}
				}
			}
			save.data.stageClearTotal++;
		}
		save.oRMAccess.UpdateDataScore(score.currentValue);
		save.Save();
		if (WorldManager.worldMode == WorldManager.Mode.Event1 && !CreateFlag && !StageData.EndlessEventFlag) {
			// the stage event's ranking is by its stars
			EventRankingManager.SaveUserOldEventStarsNum();
		}
	}

	void FirstClear(int stageNumber) {
		if (stageTreasureItem != null) {
			BuyDiamondWindow.GetItem(stageTreasureItem.category, stageTreasureItem.id, stageTreasureItem.num, 0, true);
			stageTreasureItem = null;
		}
		if (WorldManager.worldMode == WorldManager.Mode.Normal) {
			Mst_Cat mstCat = null;
			InitMstCat(ref mstCat, stageNumber);
			if (mstCat != null) {
				BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, mstCat.image_id, 1, 0, true);
			}
		}
	}

	/// <summary>The endless event's score to its ranking (added up in an accumulation event).</summary>
	void SendEventScore(int value) {
		SaveData.PlayerData data = SaveData.instance.data;
		if (WeeklyEvent) {
			if (AccumulationEventFlag) {
				data.weeklyEventScore += value;
				value = data.weeklyEventScore;
			}
			WeeklyEventRankingManager.SaveUserEventData(value);
		} else if (!BattleFlag && !GuildFlag) {
			if (AccumulationEventFlag) {
				data.eventScore += value;
				value = data.eventScore;
			}
			EventRankingManager.SaveUserEventData(value);
		}
	}

	/// <summary>The hammer button: ready the hammer (one touched block goes) or put it back.</summary>
	void UseHammer() {
		if (gameMode != GameMode.Game) {
			return;
		}
		useHammerFlagValue = !useHammerFlagValue && SaveData.instance.data.hammerPoint > 0;
	}

	/// <summary>Back to the stage select; after a first clear the next stage opens there.</summary>
	void StageBack() {
		if (firstClearFlag) {
			firstClearFlag = false;
			if (WorldManager.GetStageNumber() < WorldManager.GetStageTotal()) {
				WorldManager.SetStageNumber(WorldManager.GetStageNumber() + 1);
				StageMapManager.SetNextStageMotion();
			}
		}
		StageSelectManager.ReadyWindowStartOpen = false;
		SceneManager2.instance.Load("StageSelect000");
	}

	/// <summary>Back to the stage select with the ready window of this stage open again.</summary>
	void Retry() {
		StageSelectManager.ReadyWindowStartOpen = true;
		SceneManager2.instance.Load("StageSelect000");
	}
}
