/*
 * Runs the stage editor screen. It loads stage text saved in PlayerPrefs, builds a 9 by 11 grid
 * through CreateBlockManager, and each frame shows the panel, block and flower counts and the
 * remaining touches. It writes the grid back to stage text in two ways. ExportStage validates
 * before saving and opening the try window, while End saves without checks and loads stage
 * selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateStageModeManager : MonoBehaviour {
	public enum GameMode{
		Init,		//画面表示前の初期化
		Game,		//ゲーム中
		Clear,		//クリア
		Result,		//リザルト表示
		GameOver,	//ミス
		Miss,		//ミスによるダメージ演出中
		Stop,		//停止
		End
	};
	public static GameMode gameMode = GameMode.Init;
	private GameMode initMode;
	private List<Tbl_Stage> listStage;
	[SerializeField]
	private UILabel blockNumLabel;
	[SerializeField]
	private UILabel restTouchLabel;
	[SerializeField]
	private UIInput inputRestTouchLabel;
	[SerializeField]
	private MessageWindow inputRestTouchWindow;
	
	[SerializeField]
	private GameObject clearPanelNum;
	[SerializeField]
	private GameObject clearBlockNum;
	[SerializeField]
	private GameObject clearFlowerNum;
	
	[SerializeField]
	private UILabel clearPanelNumLabel;
	[SerializeField]
	private UILabel clearBlockNumLabel;
	[SerializeField]
	private UILabel clearFlowerNumLabel;
	
	private const string ReadCreateStageKey = "read_create_stage_key";
	public int restTouchTotal;

	private float restTouchValue;

	public float gametimer;

	public bool clearCondition;

	public CreateBlockManager blockManager;

	private bool gameOver = false;

	public UILabel errorLabel;

	public MessageWindow errorWindow;

	public MessageWindow tryMessageWindow;

	private static bool firstClearFlag = false;
	private int objBlock = 0;

	public static string createStageData;
	// Use this for initialization
	void Awake(){
		//広告が表示されている場合は非表示にする
		if(BannerObject.bannerviewCount > 0){
			BannerObject.bannerviewCount --;
			BannerObject.controller.Close();
		}

		gameMode = GameMode.Init;
		SendAction (true);
	}
	
	void Start(){
		string key = PlayerPrefs.GetString(ReadCreateStageKey,string.Empty);
		// Saved text is handed to StageData before the grid and touch count are read from it.
		if( key != string.Empty ){
			
			StageData.SetTryStageData(key);
		}

		BlocksInstantiate();

		// The touch total is stored as text, so int.Parse throws on a non-numeric value.
		restTouch = int.Parse(StageData.Get(
			WorldManager.GetStageNumber() - 1, 
			StageData.DataOffset.TouchTotal));
	}
	
	/// <summary>
	/// マス目位置を決める
	/// </summary>
	private void BlocksInstantiate(){
		// Nine columns match the nine characters per row written at export. Eleven rows leave nine
		// inner rows between the null outer rows.
		blockManager.numX = 9;
		blockManager.numY = 11;
	
		blockManager.StartCreate();
	}

	void Update(){
		if(CreateBlock.clearPanelNum > 0){
			clearPanelNum.SetActive(true);
			clearPanelNumLabel.text = "X" + CreateBlock.clearPanelNum.ToString();
		}else{
			clearPanelNum.SetActive(false);
		}

		if(CreateBlock.clearBlockNum > 0){
			clearBlockNum.SetActive(true);
			clearBlockNumLabel.text = "X" + CreateBlock.clearBlockNum.ToString();
		}else{
			clearBlockNum.SetActive(false);
		}

		if(CreateBlock.clearFlowerNum > 0){
			clearFlowerNum.SetActive(true);
			clearFlowerNumLabel.text = "X" + CreateBlock.clearFlowerNum.ToString();
		}else{
			clearFlowerNum.SetActive(false);
		}

		restTouchLabel.text = restTouch.ToString() ;
	}
	/// <summary>
	/// タッチ残り回数
	/// </summary>
	public float restTouch {
		get {
			return restTouchValue;
		}
		set {
			restTouchValue = value;
		}
	}
	/// <summary>
	///タッチ残り回数　更新
	/// </summary>
	private void UpdateRestTouch(){
	}
	
	/// <summary>
	/// 残タッチを減らす
	/// </summary>
	private void RestTouchDecrement(){
		restTouch--;
	}
	private void InitAnalytics(){
	}
	
	
	
	/// <summary>
	/// ステージ選択
	/// </summary>
	private void StageBack(){
		if(firstClearFlag ){
			firstClearFlag = false;
			StageMapManager.SetNextStageMotion();
		}
		StageSelectManager.ReadyWindowStartOpen = false;
		SceneManager2.instance.Load("StageSelect000");
	}
	
	/// <summary>
	/// 停止状態
	/// </summary>
	private void Stop(){
		gameMode = GameMode.Stop;
	}
	
	/// <summary>
	/// メニューから戻る
	/// </summary>
	private void CloseMenu(){
		gameMode = GameMode.Game;
	}
	
	private void SetResultFooterIconAd(List<GameObject> list,int percentage,int dispNum){
		// Random.Range on ints returns 0 to 99, so percentage 30 passes on 30 of the 100 values.
		// The first dispNum slots are then activated, nulls are skipped, and nothing is hidden.
		if(Random.Range(0,100) < percentage){
			for(int i=0,j=list.Count;i<j;i++){
				if(list[i] == null)
					continue;
				if(i < dispNum){
					list[i].SetActive(true);
				}
			}
		}
	}
	/// <summary>
	/// ステージをエクスポートする
	/// </summary>
	void ExportStage(){
		objBlock = 0;
		int total =
		CreateBlock.clearBlockNum +
		CreateBlock.clearFlowerNum + 
		CreateBlock.clearPanelNum;
		// Each inner row becomes nine quoted mode characters followed by +. A row with mode 23
		// only in column 4 gives "0000a0000"+.
		string bubbles = string.Empty;
		for(int i = 1;i < blockManager.numY -1;i++){
			bubbles += "\"";
			for(int j=0;j<blockManager.numX;j++){
				bubbles += CreateBlock.ModeString[blockManager.blocks[i,j].blockmode];
			}
			bubbles += "\"+\n";
		}

		// Fixed header lines surround the touch count. The top and bottom rows are written as nine
		// g characters, the ModeString entry for mode 12, since the grid keeps no cells there.
		string stageData = "\"5\",\n";

		stageData += "\"" + restTouch + "\",\n";
		stageData += "\"0\",\n";
		stageData += "\"1000\",\n";
		stageData += "\"2000\",\n";
		stageData += "\"0\",\n";
		stageData += "\"0\",\n";
		stageData += "\"0\",\"0\",\"0\",\n";
		stageData += "\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\n";
		stageData += "\"ggggggggg\"+\n";
		stageData += bubbles;
		stageData += "\"ggggggggg\",";

		// Checks run after the text is built but before anything is stored. A touch count of 0 or
		// less, no panel, block or flower at all, or a CheckClearBlock hit each show an error and
		// leave the saved data unchanged.
		if(restTouch <= 0){
			errorLabel.text = LocalizationCustom.Get("631",LocalizationCustom.LocalizeType.Normal);
			errorWindow.Open();
			return;
		}
		
		if(total <= 0){
			errorLabel.text = LocalizationCustom.Get("632",LocalizationCustom.LocalizeType.Normal);
			errorWindow.Open();
			return;
		}
		
		if(blockManager.CheckClearBlock()){
			errorLabel.text = LocalizationCustom.Get("633",LocalizationCustom.LocalizeType.Normal);
			errorWindow.Open();
			return;
		}

		// The same text goes to the static field, StageData and PlayerPrefs, so Start reloads it
		// next time.
		createStageData = stageData;

		StageData.SetTryStageData(stageData);
		PlayerPrefs.SetString(ReadCreateStageKey,stageData);
		StageModeManager.TryFlag = true;
		tryMessageWindow.Open();
	}

	private void End(){


		// Builds the same text as ExportStage but skips validation, so an empty or zero-touch
		// stage is still saved.
		string bubbles = string.Empty;
		for(int i = 1;i < blockManager.numY -1;i++){
			bubbles += "\"";
			for(int j=0;j<blockManager.numX;j++){
				bubbles += CreateBlock.ModeString[blockManager.blocks[i,j].blockmode];
			}
			bubbles += "\"+\n";
		}

		string stageData = "\"5\",\n";
		
		stageData += "\"" + restTouch + "\",\n";
		stageData += "\"0\",\n";
		stageData += "\"1000\",\n";
		stageData += "\"2000\",\n";
		stageData += "\"0\",\n";
		stageData += "\"0\",\n";
		stageData += "\"0\",\"0\",\"0\",\n";
		stageData += "\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\n";
		stageData += "\"ggggggggg\"+\n";
		stageData += bubbles;
		stageData += "\"ggggggggg\",";

		createStageData = stageData;
		StageData.SetTryStageData(stageData);
		PlayerPrefs.SetString(ReadCreateStageKey,stageData);

		SceneManager2.instance.Load("StageSelect000");
	}

	public void RestTouchWindowOpen(){
		inputRestTouchLabel.value = restTouch.ToString();
		inputRestTouchWindow.Open();
	}

	public void RestTouchWindowClose(){
		int value;
		// Input that is not an integer keeps the previous count, and the window closes either way.
		// Negative values are accepted here and rejected only at export.
		if(int.TryParse(inputRestTouchLabel.value, out value)){
			restTouch = value;
		}
		inputRestTouchWindow.Close();
	}

	public void SendActionTestStage(){
		SendAction(false);
	}
	public void SendAction(bool createStage){
		// Parameters alternate key then value. action_category is 1 on entering the editor and 2
		// from SendActionTestStage.
		List<string> param = new List<string>();
		param.Add("device_id");
		param.Add(Global.deviceId);
		//作製後テスト実施 = 2
		param.Add("action_category");
		string str = createStage ? "1" : "2";
		param.Add(str);

		param.Add("app_ver");
		param.Add("1");
		
		ObveZa.MonoBehaviour.WWW.Json.JsonOperation json = 
			ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create( 
			                   ObveZa.MonoBehaviour.WWW.Json.URL.InsertUserAction_2 ,
			                   param.ToArray()  );
		
		json.Start();	
	}
}
