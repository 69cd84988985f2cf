/*
 * Runs a prize wheel: it builds wheel slices from a table of rows, drops the parts onto the
 * screen, spins and slows the board, picks a prize and grants it. CreateTarget turns roulette_list
 * into categoryList and one RouletteTarget per slice. When all drop tweens finish, rouletteOkFlag
 * lets the start button work; CatStart then picks a stopping distance. Update rotates the board
 * each frame, highlights the slice under the pointer, slows down after that distance and, at zero
 * speed, draws one item from the slice's weights. EnterItem and EndFinish both call GetItem, and
 * the item's category decides which of the two calls hands it over. A server load can replace the
 * built-in table and reset the shown price.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Stores;
using Firebase.Analytics;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// Attached to the wheel screen; much of its state (price, pay item, table, display mode) is static
/// and so shared by every instance.
/// </summary>
public class CollectionRoulette : MonoBehaviour {
	/// <summary>
	/// When true, every slice is drawn and hit-tested with the same width (1 / slice count); when
	/// false, each slice uses its percentage / 100.
	/// </summary>
	public static bool DispPercentageEqualFlag = true;

	public CatManager catIconSprite;
	public MessageWindow getItemWindow;
	public MessageWindow getItemWindowfirst;
	public UISprite getItemSprite;
	public UISprite getItemSpritefirst;
	public UILabel getItemNumLabel;
	public UILabel getItemNumLabelfirst;
	public BoxCollider startButtonCollider;
	public GameObject baloon;
	public UILabel baloonLabel;

	/// <summary>
	/// One entry per slice, sorted by p_id; index i matches targetList[i] and the slice range that
	/// Update tests.
	/// </summary>
	public List<Category> categoryList = new List<Category>();
	public List<RouletteTarget> targetList = new List<RouletteTarget>();

	public static bool RouletteBonusFlag = false;
	public RouletteTarget targetBase;
	public UISprite finger;
	public GameObject board;
	/// <summary>
	/// Index of the slice whose range contains the board angle in the latest frame; after the stop
	/// it is the winning slice.
	/// </summary>
	public int targetNo;
	/// <summary>
	/// Slice chosen by the random draw in CatStart; Update decides the result from targetNo
	/// instead.
	/// </summary>
	public int prizeNo;
	/// <summary>
	/// Index into the winning Category's parallel lists (p_weight, category, itemId, itemNum).
	/// </summary>
	public int pieceListNo;
	/// <summary>
	/// Degrees the board turns per frame; CatStart resets it to 20 and it falls by minusSpeed once
	/// rotTotal passes rotPrizeZ.
	/// </summary>
	public float rotSpeed = 20.0f;
	/// <summary>
	/// Speed at spin start; a third of it is the point where the cat switches from running to
	/// walking.
	/// </summary>
	public float rotSpeedBuff = 20.0f;
	/// <summary>
	/// Amount added to rotSpeed each frame while slowing: with speed 20 and rotFrame 300 it is
	/// about -0.0667, so the board stops after 300 frames.
	/// </summary>
	public float minusSpeed = -0.1f;
	public static string RoulettePrize;
	public float randomPercentage;
	/// <summary>
	/// Degrees the board must turn before it begins slowing; set in CatStart.
	/// </summary>
	public float rotPrizeZ;
	public float rotFrame = 300.0f;
	/// <summary>
	/// Degrees turned since the spin started.
	/// </summary>
	public float rotTotal;
	/// <summary>
	/// Keeps the single extra correction step in Update from running more than once per spin.
	/// </summary>
	public bool minusStart;

	/// <summary>
	/// Resting z angle of the pointer, read in CreateTarget; the pointer kicks away from it and
	/// tweens back.
	/// </summary>
	public float fingerRotZ;
	public float fingerTime = 0.2f;
	public float fingerMove = 25.0f;
	public float timeMin = 0.05f;
	public float moveMin = 10.0f;

	/// <summary>
	/// Setting true also derives minusSpeed from the current rotSpeed and stores that speed in
	/// rotSpeedBuff, so rotSpeed must be set before this flag.
	/// </summary>
	public bool rouletteFlag
	{
		get
		{
			return RouletteFlag;
		}
		set
		{
			RouletteFlag = value;
			if (value)
			{
				minusSpeed = -rotSpeed/rotFrame;
				rotSpeedBuff = rotSpeed;
			}
		}
	}
	/// <summary>
	/// Serialized backing field; writing it directly skips the setter, leaving minusSpeed and
	/// rotSpeedBuff unchanged.
	/// </summary>
	public bool RouletteFlag;

	public NormalTweetButton tweetButton;

	/// <summary>
	/// Cost per spin, read from the row with piece_id 0 (its weight column).
	/// </summary>
	public static int RoulettePrice = 300;
	/// <summary>
	/// Currency category of that same row (its e_cat column).
	/// </summary>
	public static int PayItem = 1;
	public UILabel priceLabel;

	public float distance = 65;
	const int DefaultRoulettePrice = 300;
	Vector3 pos,rot;
	
	public bool rouletteOkFlag;
	/// <summary>
	/// Static, so the 2D/3D layout toggle is shared across instances.
	/// </summary>
	static bool board3DFlag = true;
	Vector3 board3DRot = new Vector3(66, 0, 0);
	Vector3 cat3DPos = new Vector3(0.0f,-62.0f,-1000.0f);
	Vector3 cat2DPos = new Vector3(0.0f,-145.0f,-1000.0f);
	Vector3 finger3DPos = new Vector3(-6.0f,60 ,0.0f);
	Vector3 finger2DPos = new Vector3(-6.0f, 220, 0.0f);
	Vector3 baloon3DPos = new Vector3(0.0f,-155,0.0f);
	Vector3 baloon2DPos = new Vector3(0.0f,-250,0.0f);
	
	public BuyDiamondButton collectionRouletteButton;
	static bool UnityAdsOK = false;
	/// <summary>
	/// FallTime is the tween length in seconds, FallTop the local y every part starts from, and
	/// FallDelay the extra wait per slice.
	/// </summary>
	const float FallTime = 2.0f;
	const float FallTop = 400;
	const float FallDelay = 0.1f;
	/// <summary>
	/// Number of drop tweens still running; rouletteOkFlag turns true when it reaches zero.
	/// </summary>
	int fallCount;
	public UILabel coinNum;

	public GameObject activeFalseObject;
	public GameObject fillterPanelObject;
	public bool createFlag;
	public GameObject rouletteButtonObject;
	public UILabel rouletteButtonLabel;

	public MessageWindow loginWindow;

	//ガチャのロックの場所
	public GameObject gachaLock;
	public UISprite payItemSprite;
	/// <summary>
	/// False until a row with piece_id 0 has set the price; UpdateGachaPrice keeps looking every
	/// frame until then.
	/// </summary>
	bool LoadGachaPriceFlag = false;
	#region RouletteList（データクラス）
	/// <summary>
	/// One table row. piece_id 0 is the price row, rows sharing a positive piece_id form one slice,
	/// and a negative piece_id marks a stand-by slice used only when the matching positive slice is
	/// missing. weight is the slice weight, piece_weight the item weight inside the slice,
	/// e_cat/e_id/e_vol the item category, id and amount.
	/// </summary>
	[Serializable]
	public class RouletteList 
	{
		public int id;
		public int gacca_id;
		public int piece_id;
		public int piece_weight;
		public string name;
		public int weight;
		public int e_cat;
		public int e_id;
		public int e_vol;
	}

	/// <summary>
	/// Shape of the server response parsed in LoadCollectionRouletteSuccess.
	/// </summary>
	[Serializable]
	public class LoadRouletteList
	{
		public List<RouletteList> gacca_list = new List<RouletteList>();
	}
	#region （JSON用データ一覧）
	/// <summary>
	/// Built-in table used until a server list replaces it; it is static, so the replacement
	/// persists for later instances.
	/// </summary>
	public static List<RouletteList> roulette_list = new List<RouletteList>()
	{                              
		new RouletteList(){id = 0 ,gacca_id = 1 ,weight = 300 ,piece_id = 0 ,piece_weight = -1 ,name = "ガチャ価格"        ,e_cat = 1  ,e_id = -1,e_vol = -1},
		new RouletteList(){id = 1 ,gacca_id = 1 ,weight = 5   ,piece_id = 1 ,piece_weight = 30 ,name = "コレクション"    ,e_cat = 73 ,e_id = 5 ,e_vol = 0},
		new RouletteList(){id = 2 ,gacca_id = 1 ,weight = 5   ,piece_id = 1 ,piece_weight = 25 ,name = "コレクション"    ,e_cat = 73 ,e_id = 6 ,e_vol = 0},
		new RouletteList(){id = 3 ,gacca_id = 1 ,weight = 5   ,piece_id = 1 ,piece_weight = 15 ,name = "コレクション"    ,e_cat = 73 ,e_id = 7 ,e_vol = 0},
		new RouletteList(){id = 4 ,gacca_id = 1 ,weight = 5   ,piece_id = 1 ,piece_weight = 10 ,name = "コレクション"    ,e_cat = 73 ,e_id = 8 ,e_vol = 0},
		new RouletteList(){id = 5 ,gacca_id = 1 ,weight = 45  ,piece_id = 2 ,piece_weight = -1 ,name = "コイン"            ,e_cat = 1  ,e_id = -1,e_vol = 150},
		new RouletteList(){id = 6 ,gacca_id = 1 ,weight = 5   ,piece_id = 3 ,piece_weight = 15 ,name = "コレクション"    ,e_cat = 73 ,e_id = 15,e_vol = 0},
		new RouletteList(){id = 7 ,gacca_id = 1 ,weight = 5   ,piece_id = 3 ,piece_weight = 10 ,name = "コレクション"    ,e_cat = 73 ,e_id = 16,e_vol = 0},
		new RouletteList(){id = 8 ,gacca_id = 1 ,weight = 5   ,piece_id = 3 ,piece_weight = 10 ,name = "コレクション"    ,e_cat = 73 ,e_id = 17,e_vol = 0},
		new RouletteList(){id = 9 ,gacca_id = 1 ,weight = 5   ,piece_id = 3 ,piece_weight = 10 ,name = "コレクション"    ,e_cat = 73 ,e_id = 18,e_vol = 0},
		new RouletteList(){id = 10,gacca_id = 1 ,weight = 5   ,piece_id = 3 ,piece_weight = 35 ,name = "コレクション"    ,e_cat = 73 ,e_id = 14,e_vol = 0},
		new RouletteList(){id = 11,gacca_id = 1 ,weight = 15  ,piece_id = 4 ,piece_weight = -1 ,name = "コイン"            ,e_cat = 1  ,e_id = -1,e_vol = 300},
		new RouletteList(){id = 12,gacca_id = 1 ,weight = 1   ,piece_id = 5 ,piece_weight = 20 ,name = "コレクション"    ,e_cat = 73 ,e_id = 19,e_vol = 0},
		new RouletteList(){id = 13,gacca_id = 1 ,weight = 20  ,piece_id = 6 ,piece_weight = -1 ,name = "ハート"            ,e_cat = 5  ,e_id = -1,e_vol = 3},
		new RouletteList(){id = 14,gacca_id = 1 ,weight = 1   ,piece_id = 7 ,piece_weight = 20 ,name = "コレクション"    ,e_cat = 73 ,e_id = 20,e_vol = 0},
		new RouletteList(){id = 15,gacca_id = 1 ,weight = 8   ,piece_id = 8 ,piece_weight = -1 ,name = "チーズ"            ,e_cat = 21 ,e_id = -1,e_vol = 1},
		new RouletteList(){id = 16,gacca_id = 1 ,weight = 5   ,piece_id = -1,piece_weight = -1 ,name = "チーズ"            ,e_cat = 21 ,e_id = -1,e_vol = 1},
		new RouletteList(){id = 17,gacca_id = 1 ,weight = 5   ,piece_id = -3,piece_weight = -1 ,name = "チーズ"            ,e_cat = 21 ,e_id = -1,e_vol = 1},
		new RouletteList(){id = 18,gacca_id = 1 ,weight = 1   ,piece_id = -5,piece_weight = -1 ,name = "チーズ"            ,e_cat = 21 ,e_id = -1,e_vol = 2},
		new RouletteList(){id = 19,gacca_id = 1 ,weight = 1   ,piece_id = -7,piece_weight = -1 ,name = "チーズ"            ,e_cat = 21 ,e_id = -1,e_vol = 2},
		new RouletteList(){id = 20,gacca_id = 1 ,weight = 5   ,piece_id = 1 ,piece_weight = 10 ,name = "コレクション"    ,e_cat = 73 ,e_id = 21,e_vol = 0},
		new RouletteList(){id = 21,gacca_id = 1 ,weight = 5   ,piece_id = 1 ,piece_weight = 10 ,name = "コレクション"    ,e_cat = 73 ,e_id = 22,e_vol = 0},
		new RouletteList(){id = 22,gacca_id = 1 ,weight = 5   ,piece_id = 3 ,piece_weight = 10 ,name = "コレクション"    ,e_cat = 73 ,e_id = 23,e_vol = 0},
		new RouletteList(){id = 23,gacca_id = 1 ,weight = 5   ,piece_id = 3 ,piece_weight = 10 ,name = "コレクション"    ,e_cat = 73 ,e_id = 24,e_vol = 0},
		new RouletteList(){id = 24,gacca_id = 1 ,weight = 1   ,piece_id = 5 ,piece_weight = 20 ,name = "コレクション"    ,e_cat = 73 ,e_id = 25,e_vol = 0},
		new RouletteList(){id = 25,gacca_id = 1 ,weight = 1   ,piece_id = 5 ,piece_weight = 20 ,name = "コレクション"    ,e_cat = 73 ,e_id = 26,e_vol = 0},
		new RouletteList(){id = 26,gacca_id = 1 ,weight = 1   ,piece_id = 5 ,piece_weight = 20 ,name = "コレクション"    ,e_cat = 73 ,e_id = 27,e_vol = 0},
		new RouletteList(){id = 27,gacca_id = 1 ,weight = 1   ,piece_id = 5 ,piece_weight = 20 ,name = "コレクション"    ,e_cat = 73 ,e_id = 28,e_vol = 0},
		new RouletteList(){id = 28,gacca_id = 1 ,weight = 1   ,piece_id = 7 ,piece_weight = 20 ,name = "コレクション"    ,e_cat = 73 ,e_id = 29,e_vol = 0},
		new RouletteList(){id = 29,gacca_id = 1 ,weight = 1   ,piece_id = 7 ,piece_weight = 20 ,name = "コレクション"    ,e_cat = 73 ,e_id = 30,e_vol = 0},
		new RouletteList(){id = 30,gacca_id = 1 ,weight = 1   ,piece_id = 7 ,piece_weight = 20 ,name = "コレクション"    ,e_cat = 73 ,e_id = 31,e_vol = 0},
		new RouletteList(){id = 31,gacca_id = 1 ,weight = 1   ,piece_id = 7 ,piece_weight = 20 ,name = "コレクション"    ,e_cat = 73 ,e_id = 32,e_vol = 0},
	};
	#endregion
	#endregion
	LoadRouletteList loadRouletteList;
	
	/// <summary>
	/// One slice. p_weight, category, itemId and itemNum are parallel lists, one entry per table
	/// row merged into the slice, and the first entry supplies the slice's icon and count.
	/// </summary>
	[Serializable]
	public class Category 
	{
		public int id = 1;				//ルーレットのid
		public int r_id = 1;			//ルーレットのガチャid
		public int p_id = -1;			//ルーレットのピースid
		public List<int> p_weight = new List<int>(); //ピースの重み
		public List<BuyDiamondWindow.Category> category = new List<BuyDiamondWindow.Category>();
		public List<int> itemId = new List<int>();
		public List<int> itemNum = new List<int>();
		/// <summary>
		/// Taken from the weight of the first row of the slice, not normalised; it is divided by
		/// 100 only where slice widths are computed.
		/// </summary>
		public float percentage;		// ガチャの出現確率
		
	}


	// Use this for initialization
	void Start()
	{
		tweetButton.text = LocalizationCustom.Get("329", LocalizationCustom.LocalizeType.Normal);
		
		tweetButton.text += "\n\nAndroid\nhttp://app.example/s/download";
		tweetButton.text += "\n\n#birdlife_game";
		
		// 猫の設定は有効じゃないなら、猫のゲームオブジェクトを非表示する
		if(MainManager.instance.catFlag == false && catIconSprite != null)
			catIconSprite.gameObject.SetActive(false);

		// The request runs on its own; the price loop below reads whatever roulette_list holds at
		// this moment.
		LoadCollectionRoulette();
		//価格を設定
		for(int i = 0, max = roulette_list.Count; i < max; i++)
		{
			// Only the first row with piece_id 0 counts; if none exists the label keeps its scene
			// text.
			if(roulette_list[i] == null) continue;
			if(roulette_list[i].piece_id == 0 ) 
			{
				RoulettePrice = roulette_list[i].weight;
				PayItem = roulette_list[i].e_cat;
				priceLabel.text = RoulettePrice.ToString();
				break;
			}
		}


	}

	/// <summary>
	/// Runs every frame, including the label refresh and price check; the spin logic below runs
	/// only while rouletteFlag is set.
	/// </summary>
	void Update()
	{
		// The start button can be pressed only when no spin is running and the drop animation has
		// finished.
		if (startButtonCollider != null) startButtonCollider.enabled = !rouletteFlag && rouletteOkFlag;
		baloonLabel.text = LocalizationCustom.Get("330", LocalizationCustom.LocalizeType.Normal);
		rouletteButtonLabel.text = LocalizationCustom.Get("331", LocalizationCustom.LocalizeType.Normal);
		loginWindow.text = LocalizationCustom.Get("332", LocalizationCustom.LocalizeType.Normal);

		//価格を見る
		UpdateGachaPrice();
		if(coinNum != null) coinNum.text = SaveData.instance.data.coinNum.ToString();
		if(rouletteFlag == false)
			return;
		//ボードを回す
		board.transform.localEulerAngles += Vector3.back*rotSpeed;
		// rotTotal counts real degrees, unlike the euler angle, which wraps at 360.
		rotTotal += rotSpeed;
		//0.x
		double z = ToRoundDown(board.transform.localEulerAngles.z,1);
		if(z==0) z=360;
		// rotama = 1 - z/360 turns the angle into a 0..1 position, which is compared with
		// cumulative slice ends; with 4 equal slices z = 270 gives 0.25.
		float total = 0;
		float now = 0;
		//0～1の数値にする
		double rotama = 1 - z/360;
		//基本確率の設定
		float dispPercentageEqualValue = GetEqualPercentage(1.0f);
		//現在のターゲット確認
		int temporary = targetNo;
		// Both bounds are inclusive, so at a boundary such as 0.25 both neighbours match and the
		// later slice wins because the loop keeps going.
		for(int i = 0, max = categoryList.Count; i < max; i++)
		{
			if(categoryList[i] == null) continue;
			now = total;
			//確率の比較に同じ値を入れているか確認する
			if(DispPercentageEqualFlag)
			{
				total += dispPercentageEqualValue;
			}
			else
			{
				total += (float)categoryList[i].percentage/100;
			}
			// The last slice always ends at 1, so rounding or uneven percentages cannot leave a
			// gap at the top.
			if(i == max-1) total = 1;
			//ターゲットが合っていたら
			if(rotama>=now && rotama<=total)
			{
				// The slice under the pointer is shown at 1.5 times the template's item scale; all
				// others return to the template scale.
				targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale*1.5f;
				targetNo = i;
			}
			else
			{
				targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale;
			}
		}
		//回転数
		if(rotTotal >= rotPrizeZ)
		{
			//一度だけ最終回転調整
			if(!minusStart)
			{
				// On the first frame past rotPrizeZ the board turns one more step of rotSpeed
				// minus the overshoot (rotTotal - rotPrizeZ), then slowing starts.
				minusStart = true;
				board.transform.localEulerAngles += Vector3.back*(rotSpeed - (rotTotal-rotPrizeZ));
			}
			//減算
			rotSpeed+=minusSpeed;
		}
		//終了
		if(rotSpeed <= 0)
		{
			// The setter does nothing else on false; clearing rouletteOkFlag keeps the button off
			// until the next CreateTarget drop finishes.
			rouletteFlag = false;
			rouletteOkFlag = false;
			rot = board.transform.localEulerAngles;
			// Snaps the board to the truncated angle used for this frame's hit test, so the shown
			// slice matches targetNo.
			rot.z = (float)z;
			board.transform.localEulerAngles = rot;
			if(catIconSprite != null) catIconSprite.ChangeMotion(CatManager.MotionType.Sleep);

			//確率を出す
			int max = 0;
			// Sum of item weights in the winning slice.
			for(int i = 0, imax = categoryList[targetNo].p_weight.Count; i < imax; i++)
			{
				max += categoryList[targetNo].p_weight[i];
			}
			//当選アイテムを抽選
			pieceListNo = 0;
			for(int i = 0, imax = categoryList[targetNo].p_weight.Count; i < imax; i++)
			{
				// Random.Range(int, int) excludes its upper bound. Weights 30,25,15,10 (sum 80):
				// item 0 wins if the draw in 0..79 is under 30; otherwise the limit becomes 50 and
				// item 1 wins with a draw under 25, and so on, which keeps each item's chance
				// proportional to its weight. If no item wins, pieceListNo stays 0, as it does for
				// single-entry slices.
				if(categoryList[targetNo].p_weight[i] > UnityEngine.Random.Range(0,max))
				{
					pieceListNo = i;
					break;
				}
				else
				{
					max -= categoryList[targetNo].p_weight[i];
				}
			}
			// Shows the prize and makes the first GetItem call.
			EnterItem();
		}
		else if(catIconSprite != null && catIconSprite.motionType == CatManager.MotionType.Run && rotSpeed <= rotSpeedBuff/3)
		{
			// Once speed falls to a third of the start speed, a running cat changes to walking.
			catIconSprite.ChangeMotion(CatManager.MotionType.Walk);
			catIconSprite.SetDirection(1f);
		}
		//target更新時のfinger回転
		if(targetNo != temporary)
		{
			// Speeds under 1 count as 1. At speed 20 the kick is 25/20 = 1.25 degrees, raised to
			// moveMin 10, and its time 0.2/20 = 0.01 s, raised to timeMin 0.05; near the stop it
			// is the full 25 degrees over 0.2 s.
			float rotSpeedClamp = rotSpeed < 1.0f ? 1.0f : rotSpeed;
			float move = fingerMove/rotSpeedClamp;
			float time = fingerTime/rotSpeedClamp;
			if(time < timeMin) time = timeMin;
			if(move < moveMin) move = moveMin;
			// Each slice change kicks the pointer away from its rest angle; ReturnFinger runs when
			// the kick completes.
			iTween.RotateTo(finger.gameObject,iTween.Hash("z",fingerRotZ+move,"islocal",true,"time",time,"easetype",iTween.EaseType.easeOutBack,"oncompletetarget",gameObject,"oncomplete","ReturnFinger"));
		}
	}

	/// <summary>
	/// Returns defaultValue split evenly over the slices when equal display is on and the list is
	/// non-empty; otherwise defaultValue unchanged. Callers pass 1 for 0..1 fractions and 100 for
	/// percent.
	/// </summary>
	float GetEqualPercentage(float defaultValue)
	{
		float ret = defaultValue;
		if(DispPercentageEqualFlag && categoryList != null && categoryList.Count > 0)
		{
			ret = ret/categoryList.Count;
		}
		return ret;
	}

	/// <summary>
	/// fingerを戻す
	/// </summary>
	void ReturnFinger()
	{
		// Uses the same speed-scaled duration and minimum as the kick in Update.
		float rotSpeedClamp = rotSpeed < 1.0f ? 1.0f : rotSpeed;
		float time = fingerTime/rotSpeedClamp;
		if(time < timeMin) time = timeMin;
		
		iTween.RotateTo(finger.gameObject,iTween.Hash("z",fingerRotZ,"islocal",true,"time",time,"easetype",iTween.EaseType.easeOutBack));
	}

	/// <summary>
	/// Runs in the editor when a value changes; setting the property again during a spin recomputes
	/// minusSpeed and rotSpeedBuff from the edited rotSpeed.
	/// </summary>
	void OnValidate()
	{
		if(rouletteFlag && rotSpeed > 0)
		{
			rouletteFlag = true;
		}
	}

	/// <summary>
	/// 重複処理されないようにする
	/// </summary>
	/// <param name="sceneLoadFlag">シーン開始時はtrue</param>
	void GetItem(bool sceneLoadFlag)
	{
		// Items whose category casts to 31..69 are handed over on the call from EndFinish (true);
		// all others on the call from EnterItem (false). The other call returns at once, so each
		// prize is granted only once.
		bool coinFlag = (int)categoryList[targetNo].category[pieceListNo] >= 31 && (int)categoryList[targetNo].category[pieceListNo] <= 69;
		if(sceneLoadFlag != coinFlag) {
			return;
		}
		//受け渡し
		int pendId = BuyDiamondWindow.GetItem(categoryList[targetNo].category[pieceListNo],categoryList[targetNo].itemId[pieceListNo],categoryList[targetNo].itemNum[pieceListNo],0,true);
		//データ送信
		float all = 0.0f;
		// Sum of slice percentages, each truncated to int; it is the denominator of the chance
		// sent below.
		for(int i = 0, imax = categoryList.Count; i < imax; i++)
		{
			all += (int)categoryList[i].percentage;
		}
		float wAll = 0.0f;
		for(int i = 0, imax = categoryList[targetNo].p_weight.Count; i < imax; i++)
		{
			wAll += (float)categoryList[targetNo].p_weight[i];
		}
		float per = 0.0f;
		// Slices built from rows with piece_weight -1 give a non-positive wAll and use the slice
		// chance alone.
		if(wAll > 0)
		{
			// Chance in tenths of a percent: with percentage 5, all 100 and item weight 30 of 80,
			// 5/100 * 0.375 * 1000 = 18.75, sent as 18.
			per = categoryList[targetNo].percentage/all*(categoryList[targetNo].p_weight[pieceListNo]/wAll)*1000;
		}
		else
		{
			per = categoryList[targetNo].percentage/all*1000;

		}
		// Sends the grant record, including the row id of the item (slice id + pieceListNo), the
		// computed chance and the spin price.
		BuyDiamondWindow.SendUserItemsData((int)categoryList[targetNo].category[pieceListNo],5,categoryList[targetNo].itemId[pieceListNo],categoryList[targetNo].itemNum[pieceListNo],pendId,PayItem,categoryList[targetNo].id+pieceListNo,(int)per,RoulettePrice);
	}

	/// <summary> 小数点以下を切捨て </summary>
	public static double ToRoundDown(double dValue, int iDigits) 
	{
		// Truncates toward zero at iDigits decimals: 123.456 with 1 digit gives floor(1234.56)/10
		// = 123.4, and -1.25 uses Ceiling to give -1.2.
		double dCoef = System.Math.Pow(10, iDigits);
		
		return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef :
			System.Math.Ceiling(dValue * dCoef) / dCoef;
	}

	/// <summary>
	/// エンド処理
	/// </summary>
	void EndAnime()
	{
		// Flattens the panel on its y axis over 0.5 s, then EndFinish hides it.
		iTween.ScaleTo(activeFalseObject,iTween.Hash("y",0,"islocal",true,"time",0.5f,"easetype",iTween.EaseType.easeInBack,"oncompletetarget",gameObject,"oncomplete","EndFinish"));
	}
	/// <summary>
	/// Hides the wheel panels after the closing tween, then makes the second GetItem call.
	/// </summary>
	void EndFinish()
	{
		activeFalseObject.SetActive(false);
		fillterPanelObject.SetActive(false);
		GetItem(true);
	}


	/// <summary>
	/// ターゲットを設定する
	/// </summary>
	public void CreateTarget(int rouletteNum)
	{
		// When createFlag is false, slices and targets are rebuilt from the table; either way the
		// drop animation and cat reset run again.
		if(createFlag == false)
		{
			// The template must be active while it is cloned, since each clone is activated only
			// after setup; it is hidden again at the end.
			RouletteTarget pObj = null;
			//プリハブを有効化
			targetBase.gameObject.SetActive(true);
			//アニメ初期化計算
			fallCount = 0;
			fingerRotZ = finger.transform.localEulerAngles.z;
			
			//リセット
			for(int i = 0; i < targetList.Count; i++)
			{
				// Old target objects are destroyed before the list is cleared, so no orphans stay
				// in the scene.
				Destroy(targetList[i].gameObject);
			}
			targetList.Clear();
			//ガチャリスト作成（本来はデータベースから取得）
			if(roulette_list != null && roulette_list.Count > 0)
			{
				//リセット
				categoryList.Clear();
				Category cat = null;
				int num = -1;
				//コレクション取得済みか確認する
				bool collectionFlag = SaveData.instance != null && SaveData.instance.collectionNumList != null;
				// Rows for other gacca_ids, the price row, stand-by rows, collection items whose
				// count at index e_id-1 is above zero, and cats already owned are all left out
				// before slices are built.
				for(int i = 0, max = roulette_list.Count; i < max; i++)
				{
					//中身チェック
					if(roulette_list[i] == null) continue;
					//指定したガチャではなかったら処理を終了する
					if(rouletteNum != roulette_list[i].gacca_id) continue;
					//価格表示は除外する
					if(roulette_list[i].piece_id == 0) continue;
					//次のガチャか、12～13倍率表示なら除外する
					if(roulette_list[i].piece_id < 0) continue;
					//コレクション取得していたら、次のアイテムは抽選に加えない
					if(collectionFlag && roulette_list[i].e_cat == (int)BuyDiamondWindow.Category.collection && roulette_list[i].e_id-1 >= 0 && SaveData.instance.collectionNumList.Count > roulette_list[i].e_id-1 && SaveData.instance.collectionNumList[roulette_list[i].e_id-1] > 0) continue;
					//持ってる猫は除外する
					if(roulette_list[i].e_cat == (int)BuyDiamondWindow.Category.cat)
					{
						//この猫を持っていたら処理を終了する
						bool catFlag = false;
						// A cat row is dropped if any owned cat has the same item_id as its e_id.
						for(int j = 0, jmax = SaveData.instance.tbl_user_catList.Count; j < jmax; j++ )
						{
							if(SaveData.instance.tbl_user_catList[j] == null) continue;
							if(SaveData.instance.tbl_user_catList[j].item_id == roulette_list[i].e_id)
							{
								catFlag = true;
								break;
							}
						}
						if(catFlag) continue;
					}
					//新規の確率データ作成
					cat = new Category();
					//リストにないかチェクする
					num = -1;
					// Rows with the same piece_id merge into one slice; num is the index of an
					// existing slice or -1.
					for(int j = 0, jmax = categoryList.Count; j < jmax; j++)
					{
						//中身チェック
						if(categoryList[j] == null) continue;
						//同じp_idがあったら
						if(roulette_list[i].piece_id == categoryList[j].p_id)
						{
							num = j;
							break;
						}
					}
					//なかったら追加
					if(num == -1)
					{
						//新規追加
						cat.id = roulette_list[i].id;
						cat.r_id = roulette_list[i].gacca_id;
						cat.p_id = roulette_list[i].piece_id;
						cat.p_weight.Add(roulette_list[i].piece_weight);
						cat.category.Add((BuyDiamondWindow.Category)roulette_list[i].e_cat);
						cat.itemId.Add(roulette_list[i].e_id);
						cat.itemNum.Add(roulette_list[i].e_vol);
						cat.percentage = roulette_list[i].weight;
						//確率リストにいれる
						categoryList.Add(cat);
					}
					//あるなら追加
					else
					{
						// A merged row's own weight column is ignored; only its piece_weight and
						// item values are added.
						categoryList[num].p_weight.Add(roulette_list[i].piece_weight);
						categoryList[num].category.Add((BuyDiamondWindow.Category)roulette_list[i].e_cat);
						categoryList[num].itemId.Add(roulette_list[i].e_id);
						categoryList[num].itemNum.Add(roulette_list[i].e_vol);
					}
				}
			}
			//12,13倍率を各piece_xのeに代入
			for(int i = 0, max = roulette_list.Count; i < max; i++)
			{
				if(roulette_list[i] == null) continue;
				// A stand-by row with piece_id -n becomes slice p_id n only when no slice with
				// p_id n survived the filters. With the built-in table, if all piece 1 collection
				// items are owned, row 16 becomes slice 1 with weight 5.
				if(roulette_list[i].piece_id < 0) 
				{
					bool replace = false;
					for(int j = 0, jmax = categoryList.Count; j < jmax; j++)
					{
						//中身チェック
						if(categoryList[j] == null) continue;
						//同じpieceがあったら
						if(-categoryList[j].p_id == roulette_list[i].piece_id)
						{
							replace = true;
							break;
						}
					}
					if(replace == false)
					{
						//新規追加
						Category cat2 = new Category();
						cat2.id = roulette_list[i].id;
						cat2.r_id = roulette_list[i].gacca_id;
						cat2.p_id = roulette_list[i].piece_id*-1;
						cat2.p_weight.Add(roulette_list[i].piece_weight);
						cat2.category.Add((BuyDiamondWindow.Category)roulette_list[i].e_cat);
						cat2.itemId.Add(roulette_list[i].e_id);
						cat2.itemNum.Add(roulette_list[i].e_vol);
						cat2.percentage = roulette_list[i].weight;
						//確率リストにいれる
						categoryList.Add(cat2);
					}
				}
			}
			//ターゲットの表示順
			categoryList.Sort((cat1, cat2) => {
				// Ascending p_id sets the order of slices around the board and so the ranges
				// Update tests.
				return cat1.p_id - cat2.p_id;
			});
			
			//ターゲット作成
			float start = 0.0f;
			float end = 0.0f;
			float dispPercentageEqualValue = GetEqualPercentage(1.0f);
			double angle = 0;
			//生成
			for(int i = 0, max = categoryList.Count; i < max; i++)
			{
				//中身チェック
				if(categoryList[i] == null) continue;
				// Each target is a clone of the template under the same parent, with the same
				// transform.
				pObj = Instantiate(targetBase);
				pObj.transform.parent = targetBase.transform.parent;
				pObj.transform.localPosition = targetBase.transform.localPosition;
				pObj.transform.localScale = targetBase.transform.localScale;
				pObj.transform.localEulerAngles = targetBase.transform.localEulerAngles;
				//全部を100%にしていたら普通に計算する
				start = end;
				if(DispPercentageEqualFlag)
				{
					end = start+dispPercentageEqualValue;
				}
				else
				{
					end = start+(float)categoryList[i].percentage/100;
				}
				//最後は1になるようにする
				if(i == max -1) end = 1;
				//見た目処理
				BuyDiamondWindow.SetSpriteName(pObj.itemSprite,categoryList[i].category[0],categoryList[i].itemId[0],true);
				// Each later target gets a lower depth and fills to its cumulative end, so it
				// shows only past the slices drawn above it.
				pObj.frameSprite.depth = targetBase.frameSprite.depth-i-1;
				
				pObj.frameSprite.fillAmount = end;
				// Every second slice is tinted white.
				if(i%2==1) 
					pObj.frameSprite.color = new Color(1,1,1);
				// Amount label from the first item entry; a zero or negative amount shows no text.
				pObj.itemNum.text = categoryList[i].itemNum[0]>0?"x"+categoryList[i].itemNum[0]:"";
				//移動処理
				angle = 360* (start + (end - start)/2) + 90;
				//ラジアン計算用
				angle = ( angle * Math.PI  ) / 180;	
				//サイズ分ずらす
				pos.x = (float)Math.Cos(angle) * distance;
				pos.y = (float)Math.Sin(angle) * distance;
				pos.z = 0;
				// Only the icon object moves; the target root keeps the template position.
				pObj.itemObject.gameObject.transform.localPosition = pos;
				pObj.gameObject.SetActive(true);
				//生成したターゲットを保持する
				{
					targetList.Add(pObj);
				}
			}
			//プリハブを非表示に
			targetBase.gameObject.SetActive(false);
		}
		//回るアイテムを落下させる
		for(int i = 0, max = targetList.Count; i < max; i++)
		{
			// Slice i starts (i+1) * 0.1 s after the board, so with 4 slices the last begins at
			// 0.4 s.
			if(targetList[i] == null) continue;
			FallTween(targetList[i].itemSprite.gameObject,(i+1)*FallDelay,iTween.EaseType.easeOutBounce);
			FallTween(targetList[i].itemNum.gameObject,(i+1)*FallDelay,iTween.EaseType.easeOutBounce);
		}
		//その他のパーツ
		FallTween(board.gameObject,0,iTween.EaseType.easeOutBack);
		// Board, pointer and cat drop at once with a back ease; slices bounce in after them.
		FallTween(finger.gameObject,0,iTween.EaseType.easeOutBack);
		if(catIconSprite != null)
		{
			// Resets the cat to its cage, default scale and sleep pose before the spin.
			FallTween(catIconSprite.transform.parent.gameObject,0,iTween.EaseType.easeOutBack);
			//初期化
			catIconSprite.ChangeCatCage();
			catIconSprite.SetDefaultScale();
			catIconSprite.ChangeMotion(CatManager.MotionType.Sleep);
		}
		// Clears any 1.5x highlight left from the previous spin.
		for(int i = 0, max = targetList.Count; i < max; i++) {
			if(targetList[i] == null) continue;
			targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale;
		}
	}

	/// <summary>
	/// Lifts the object to y = FallTop and tweens it back to its current y, counting the tween so
	/// FallTweenEnd can tell when all are done.
	/// </summary>
	void FallTween(GameObject target,float delay,iTween.EaseType easeType)
	{
		fallCount++;
		float y = target.transform.localPosition.y;
		pos = target.transform.localPosition;
		// The target y is read before the jump, so the tween returns the object to where it was.
		pos.y = FallTop;
		target.transform.localPosition = pos;
		iTween.MoveTo(target,iTween.Hash("y",y,"islocal",true,"time",FallTime,"delay",delay,"easetype",easeType,"oncompletetarget",gameObject,"oncomplete","FallTweenEnd"));
	}

	/// <summary>
	/// Called by iTween as each drop finishes; at zero the wheel becomes ready to spin.
	/// </summary>
	void FallTweenEnd()
	{
		fallCount--;
		if(fallCount <= 0)
		{
			rouletteOkFlag = true;
		}
	}

	/// <summary>
	/// Starts a spin: sets the cat running, resets speed, picks the prize slice and the stopping
	/// distance.
	/// </summary>
	void CatStart()	
	{
		//ネコアイコンアニメスタート
		if(catIconSprite != null)
		{
			catIconSprite.ChangeMotion(CatManager.MotionType.Run);
			catIconSprite.SetDirection(1f);
		}
		// Speed is set before rouletteFlag so the setter derives minusSpeed = -20/300 and
		// rotSpeedBuff = 20.
		rotSpeed = 20.0f;
		rouletteFlag = true;
		RouletteBonusFlag = false;
		// A number in 0..100 compared with cumulative slice percentages; the last slice counts as
		// 100 so any leftover range still picks a slice.
		randomPercentage = UnityEngine.Random.value*100;
		float total = 0;
		//基本確率の設定
		float dispPercentageEqualValue = GetEqualPercentage(100.0f);
		
		// The draw always uses the real percentages, even when slices are shown with equal width.
		for(int i = 0, max = categoryList.Count; i < max; i++)
		{
			if(categoryList[i] == null) continue;
			total += categoryList[i].percentage;
			//最後は確実に超えようにしておく
			if(i == max-1) total = 100;
			if(randomPercentage < total)
			{
				//全部を100%にしていたら普通に計算する
				if(DispPercentageEqualFlag)
				{
					// With equal display the stop point is a random spot inside slot i of width
					// 100/count percent, times 3.6 to get degrees: with 4 slices and i = 2 it is
					// 180..270 degrees.
					rotPrizeZ = ((float)i*dispPercentageEqualValue+UnityEngine.Random.value*dispPercentageEqualValue)*3.6f;
				}
				else
				{
					// Otherwise the drawn percent itself becomes the angle, matching widths of
					// percentage/100.
					rotPrizeZ = randomPercentage*3.6f;
				}
				prizeNo = i;
				break;
			}
		}
		// Adds 230 degrees of run-up and the board's current angle.
		rotPrizeZ += 230 + board.transform.localEulerAngles.z;
		rotTotal = 0;
		minusStart = false;
	}

	/// <summary>
	/// ボードの3D化
	/// </summary>
	void Change3D()
	{
		// Flips the shared layout flag, then applies the matching preset board tilt and pointer,
		// balloon and cat positions.
		board3DFlag = !board3DFlag;
		if(board3DFlag)
		{
			board.transform.eulerAngles = board3DRot;
			finger.transform.localPosition = finger3DPos;
			baloon.transform.localPosition = baloon3DPos;
			if(catIconSprite != null) {
				catIconSprite.transform.parent.transform.localPosition = cat3DPos;
			}
		}
		else
		{
			board.transform.eulerAngles = Vector3.zero;
			finger.transform.localPosition = finger2DPos;
			baloon.transform.localPosition = baloon2DPos;
			if(catIconSprite != null) {
				catIconSprite.transform.parent.transform.localPosition = cat2DPos;
			}
		}
	}


	#region 回転ボタンの挙動
	/// <summary>
	/// Shows the wheel panels, clears the board rotation and builds gacha 1.
	/// </summary>
	void TouchStart()
	{
		activeFalseObject.SetActive(true);
		activeFalseObject.transform.localScale = Vector3.one;
		fillterPanelObject.SetActive(true);
		board.transform.eulerAngles = Vector3.zero;
		CreateTarget(1);
	}
	#endregion

	#region 回転ボタンの挙動
	/// <summary>
	/// Runs the normal spin setup, then closes the loading window.
	/// </summary>
	void UnityAdsResult()
	{
		UnityAdsOK = true;
		TouchStart();
		//ロードウインドウを閉じる
		loginWindow.openFlag = false;
	}
	#endregion


	#region ツイッター成功後の挙動
	/// <summary>
	/// Forces a rebuild with gacha 2 after the first prize window closes.
	/// </summary>
	void TwitterSuccsess()
	{
		activeFalseObject.SetActive(true);
		activeFalseObject.transform.localScale = Vector3.one;
		fillterPanelObject.SetActive(true);
		board.transform.eulerAngles = Vector3.zero;
		createFlag = false;
		getItemWindowfirst.Close();
		CreateTarget(2);
		
	}
	#endregion

	/// <summary>
	/// 当選アイテムの表示
	/// </summary>
	void EnterItem()
	{
		// Fills the result window from the winning slice and item entry; amounts of zero or less
		// show no count.
		BuyDiamondWindow.SetSpriteName(getItemSprite,categoryList[targetNo].category[pieceListNo],categoryList[targetNo].itemId[pieceListNo],false);
		getItemNumLabel.text = categoryList[targetNo].itemNum[pieceListNo]>0?"x"+categoryList[targetNo].itemNum[pieceListNo]:"";
		
		getItemWindow.openFlag = true;
		// Grants items outside the 31..69 category range now; the rest wait for EndFinish.
		GetItem(false);
	}

	/// <summary>
	/// json受け取って、ルーレットを作成
	/// </summary>
	void LoadCollectionRoulette()
	{
		// Query is flat name/value pairs: the device id is sent under the name device_id.
		List<string> query = new List<string>();
		// クエリを整理してリスト化する
		query.Add("device_id");
		query.Add(Global.deviceId);
		var jo = JsonManager.Create(URL.LoadGaccaList, LoadCollectionRouletteSuccess, LoadCollectionRouletteFailure, null, query.ToArray());
		jo.Start();
	}
	
	
	/// <summary>
	/// Parses the response into LoadRouletteList; a null result or null list goes to the failure
	/// handler.
	/// </summary>
	private void LoadCollectionRouletteSuccess(JsonOperation jo)
	{
		loadRouletteList = jo.GetJson<LoadRouletteList>();

		//エラーだったら初期値
		if(loadRouletteList == null || loadRouletteList.gacca_list == null)
		{
			LoadCollectionRouletteFailure(jo);
			return;
		}
		//成功したら
		if(loadRouletteList != null && loadRouletteList.gacca_list.Count > 0)
		{
			if(roulette_list != null || roulette_list.Count > 0)
			{
				roulette_list.Clear();
			}
			// The server list replaces the built-in table for every instance; an empty list leaves
			// the old table in place.
			roulette_list = loadRouletteList.gacca_list;
			// Clearing the flag makes UpdateGachaPrice read the price again from the new list on
			// the next frame.
			LoadGachaPriceFlag = false;
			RouletteBonusFlag = true;
		}
	}
	
	/// <summary>
	/// Does nothing, so the table in use stays unchanged.
	/// </summary>
	private void LoadCollectionRouletteFailure(ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
	{
		
	}

	void OpenCollectionRouletteWindow()
	{
		// The buy window opens only once a price row has been read.
		if(!LoadGachaPriceFlag) return;

		// Index 19 of BuyDiamondButton.itemList receives the spin price and currency before the
		// window opens.
		int i = 19;
		if(BuyDiamondButton.itemList[i] != null)
		{
			BuyDiamondButton.itemList[i].itemPrice = RoulettePrice;
			// PayItem 1 maps to currency value 1; every other pay item maps to 0.
			BuyDiamondButton.itemList[i].currency = (BuyDiamondButton.CurrencyType)(PayItem==1?1:0);
			payItemSprite.spriteName = BuyDiamondWindow.SetSpriteName(payItemSprite,(BuyDiamondWindow.Category)PayItem,-1,false);
			collectionRouletteButton.OpenBuyWindow();
		}
	}

	/// <summary>
	/// ガチャ価格表示
	/// </summary>
	void UpdateGachaPrice()
	{
		// Called from Update each frame, but it scans only until a price row is found; a table
		// with no piece_id 0 row is rescanned every frame.
		if(!LoadGachaPriceFlag)
		{
			for(int i = 0, max = roulette_list.Count; i < max; i++)
			{
				if(roulette_list[i] == null) continue;
				if(roulette_list[i].piece_id == 0 ) 
				{
					RoulettePrice = roulette_list[i].weight;
					PayItem = roulette_list[i].e_cat;
					priceLabel.text = "x" + RoulettePrice.ToString();
					// Here the label gets an "x" prefix, unlike the plain number written in Start.
					LoadGachaPriceFlag = true;
					break;
				}
			}
		}
	}


}
