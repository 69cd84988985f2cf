// Own code: WheelGame, the wheel mini-game: balls (WheelTarget) thrown at a turning wheel, a prize (PrizeList) for sticking them all.
using System;
using System.Collections.Generic;
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// The wheel game. Its prizes per mode come from the server (URL.LoadWheelGameList). A game gives
/// ballNum balls, thrown one at a time at the turning wheel: a ball that hits the wheel sticks in
/// it and turns with it, one that hits a ball already stuck ends the game. Sticking every ball
/// wins one prize, drawn by weight.
/// </summary>
public class WheelGame : MonoBehaviour {
	/// <summary>The game's kind: its index in GameInformationList.</summary>
	public enum GameMode {
		Normal,
	}

	/// <summary>One mode's prizes: the rows with piece_id above 0 (weight, e_cat, e_id, e_vol).</summary>
	[Serializable]
	public class GameInformation {
		public List<GachaTest.RouletteList> roulette_list = new List<GachaTest.RouletteList>();
	}

	/// <summary>The server's reply.</summary>
	[Serializable]
	public class LoadGameInformation {
		public List<GameInformation> game_information_list = new List<GameInformation>();
	}

	/// <summary>Each mode's prizes, as last loaded from the server.</summary>
	public static List<GameInformation> GameInformationList = new List<GameInformation>();

	/// <summary>How fast a thrown ball flies up (local units a second).</summary>
	public const float PlayerSpeed = 1000f;

	public GameMode gameMode;
	public MessageWindow gameWindow;		// the wheel, the balls and the prize list
	public Transform wheel;					// turns; stuck balls become its children
	public Collider wheelCollider;
	public float rotSpeed = 120f;			// 回転速度（度/秒）
	public WheelTarget targetBase;			// ball template, at the throwing point
	public int ballNum = 5;					// balls a game
	public MessageWindow successWindow;
	public UISprite getItemSprite;
	public UILabel getItemNumLabel;
	public MessageWindow missWindow;

	private List<WheelTarget> targetList = new List<WheelTarget>();			// every ball of this game
	private List<WheelTarget> targetPlayerList = new List<WheelTarget>();	// thrown, not landed yet
	private WheelTarget nextTarget;			// waiting to be thrown
	private int restNum;					// balls not made yet
	private int successNum;
	private bool playFlag;

	/// <summary>True when mode's prizes are loaded.</summary>
	public static bool CheckInformation(GameMode mode) {
		int index = (int)mode;
		return GameInformationList != null && index < GameInformationList.Count && GameInformationList[index] != null
			&& GameInformationList[index].roulette_list != null && GameInformationList[index].roulette_list.Count > 0;
	}

	/// <summary>Starts a game, loading the prizes first when they are not loaded.</summary>
	public void Open() {
		if(CheckInformation(gameMode)) {
			GameStart();
			return;
		}
		JsonOperation jo = JsonManager.Create(URL.LoadWheelGameList, LoadSuccess, "device_id", Global.deviceId);
		jo.Start();
	}

	private void LoadSuccess(JsonOperation jo) {
		LoadGameInformation load = jo.GetJson<LoadGameInformation>();
		if(load == null || load.game_information_list == null) {
			return;
		}
		GameInformationList = load.game_information_list;
		if(CheckInformation(gameMode)) {
			GameStart();
		}
	}

	/// <summary>Clears the last game's balls, opens the game and readies the first ball.</summary>
	private void GameStart() {
		for(int i = 0; i < targetList.Count; i++) {
			Destroy(targetList[i].gameObject);
		}
		targetList.Clear();
		targetPlayerList.Clear();
		successNum = 0;
		restNum = ballNum;
		playFlag = true;
		gameWindow.Open();
		SetNextTarget();
	}

	/// <summary>A new ball at the throwing point, or none when all are made.</summary>
	private void SetNextTarget() {
		nextTarget = null;
		if(restNum <= 0) {
			return;
		}
		targetBase.gameObject.SetActive(true);
		WheelTarget target = Instantiate(targetBase);
		target.transform.parent = targetBase.transform.parent;
		target.transform.localScale = targetBase.transform.localScale;
		target.transform.localPosition = targetBase.transform.localPosition;
		targetBase.gameObject.SetActive(false);
		target.wheelGame = this;
		target.player = true;
		target.ready = false;
		target.shoot = false;
		targetList.Add(target);
		nextTarget = target;
		restNum--;
	}

	/// <summary>The throw (a tap): the waiting ball flies up and the next one is readied.</summary>
	public void Shoot() {
		if(!playFlag || nextTarget == null) {
			return;
		}
		nextTarget.ready = true;
		nextTarget.shoot = true;
		targetPlayerList.Add(nextTarget);
		SetNextTarget();
	}

	void Update() {
		if(playFlag) {
			wheel.localEulerAngles += Vector3.forward * rotSpeed * Time.deltaTime;
		}
	}

	/// <summary>A thrown ball has landed.</summary>
	public void RemoveTargetPlayer(WheelTarget target) {
		targetPlayerList.Remove(target);
	}

	/// <summary>The ball hit the wheel: it sticks and turns with it. The last one wins the game.</summary>
	public void Success(WheelTarget target) {
		if(!playFlag) {
			return;
		}
		target.player = false;
		target.transform.parent = wheel;
		target.SetNeedleAnime();
		successNum++;
		if(successNum >= ballNum) {
			Clear();
		}
	}

	/// <summary>The ball hit a stuck ball: the game is lost.</summary>
	public void Miss(WheelTarget target) {
		if(!playFlag) {
			return;
		}
		playFlag = false;
		missWindow.Open();
	}

	/// <summary>Every ball stuck: one prize drawn by weight is granted, saved and shown.</summary>
	private void Clear() {
		playFlag = false;
		List<GachaTest.RouletteList> list = GameInformationList[(int)gameMode].roulette_list;
		int total = 0;
		for(int i = 0; i < list.Count; i++) {
			if(list[i] != null && list[i].piece_id > 0) {
				total += list[i].weight;
			}
		}
		int draw = UnityEngine.Random.Range(0, total);
		GachaTest.RouletteList prize = null;
		for(int i = 0; i < list.Count; i++) {
			if(list[i] == null || list[i].piece_id <= 0) {
				continue;
			}
			prize = list[i];
			draw -= list[i].weight;
			if(draw < 0) {
				break;
			}
		}
		BuyDiamondWindow.Category category = (BuyDiamondWindow.Category)prize.e_cat;
		BuyDiamondWindow.GetItem(category, prize.e_id, prize.e_vol, 0, true);
		BuyDiamondWindow.SetSpriteName(getItemSprite, category, prize.e_id, false);
		getItemNumLabel.text = prize.e_vol > 0 ? "x" + prize.e_vol : string.Empty;
		successWindow.Open();
	}
}
