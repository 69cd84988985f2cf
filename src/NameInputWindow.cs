/*
 * Runs a name-entry window that names the player, a cat (including a newborn one) or a guild,
 * depending on its serialized flags. Start either clears the field, or, for the player name, opens
 * the window only when no name has been entered yet. InitText then picks the localized title and
 * placeholder. The Open methods fill the field with the current name and open the window.
 * SaveUserName compares the field with nameWork: unchanged text saves nothing, and changed text
 * goes to the guild manager, the user record or the cat record, then save data is written.
 */
using UnityEngine;

/// <summary>
///名前入力ウィンドウ処理クラス
/// </summary>
public class NameInputWindow : MonoBehaviour {
	public UIInput inputName;
	public MessageWindow window;
	public UILabel titleText;
	public bool catNameFlag=false;
	public bool babyCatNameFlag=false;
	[SerializeField]
	private bool guildNameFlag=false;
	[SerializeField]
	private GuildManager guildManager;
	public HelpManager catHelpManager;
	public GameObject nameRandomButtom=null;

	/// <summary>
	/// Set only by OpenCatName and passed to UpdateName when a cat name is saved; -1 until a cat
	/// window has been opened.
	/// </summary>
	private int catNo=-1;
	private int identityNo=-1;

	private string[] nameList_jp={
		"バード", "ばーど", "ことり", "とり","もふもふ",
		"インコ","ピーちゃん","ぴよ","ピヨピヨ","ハッピー"};

	private string[] nameList_en={
		"bird", "Bird", "Birdy", "Sky", "love",
		"pio", "blue", "birds", "pio", "sky"};

	private string[] name2List_jp={
		"のお家", "のおうち", "小屋", "家","のおへや",
		"ランド","ハウス","のかご","ライフ","らいふ"};

	private string[] name2List_en={
		"life", "casa", "room", "world", "house", 
		"love", "home","land", "park", "cage"};

	/// <summary>
	/// Holds the name the window opened with, so SaveUserName can tell an edited name from an
	/// unchanged one.
	/// </summary>
	private string nameWork;

	public static bool AlreadyNameInputFlag
	{
		// A save that already holds a user name but has no key yet gets the key set to 1 here, so
		// that player counts as named.
		get
		{
			// こっそり移行する
			if(SaveData.instance != null && SaveData.instance.data != null && !string.IsNullOrEmpty(SaveData.instance.data.userName) && PlayerPrefs.GetInt(AlreadyNameInputFlag_SaveKey, 0)==0)
			{
				PlayerPrefs.SetInt(AlreadyNameInputFlag_SaveKey, 1);
			}
			
			return PlayerPrefs.GetInt(AlreadyNameInputFlag_SaveKey, 0) == 1;
		}
		// Writing does nothing; the flag changes only through PlayerPrefs, as in SaveUserName.
		private set
		{
		}
	}
	
	private const string AlreadyNameInputFlag_SaveKey = "AlreadyNameInputFlag";

	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start () {
		if(catNameFlag || guildNameFlag){
			//猫の名前入力の時は名前リセット
			nameWork=string.Empty;
			inputName.text = nameWork;
		}else{
			//フラグがより出ない場合はこの処理は無視
			if (AlreadyNameInputFlag || ((MainManager.instance.catFlag && Application.loadedLevelName != "Cage") || (MainManager.instance.catFlag && catHelpManager && !catHelpManager.HelpFlag))) {
				// Skipped when a name exists, or when there is a cat and either the scene is not
				// "Cage" or a help manager is present with its help not showing.
				return;
			} else {
				//名前の設定
				nameWork=string.Empty;
				inputName.text = nameWork;
				inputName.defaultText = LocalizationCustom.Get("477", LocalizationCustom.LocalizeType.Normal);
				//ランダム設定は重複しないように表示
				if(nameRandomButtom!=null){
					nameRandomButtom.SetActive(true);
				}
				// Sets openFlag rather than calling Open, so the field keeps the empty name set
				// above.
				window.openFlag = true;
			}
		}

		//初期化
		InitText ();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
	}
	
	/// <summary>
	/// Saves the name of the user.
	/// </summary>
	private void SaveUserName () {
		//猫の名前入力以外で名前を空にするとダメ
		if(catNameFlag==false && inputName.text==string.Empty)
			return;

		//ウィンドウを閉じる
		window.Close();

		// Empty input was already rejected above except for cat names; an unchanged name saves
		// nothing, but a newborn cat still reloads the scene with cat selection open.
		if(nameWork==inputName.text){
			//名前を決めない
			if(babyCatNameFlag){
				CatSelectWindow.CatSelectOpenFlag = true;
				SceneManager2.instance.Load(Application.loadedLevelName);
			}

		}else{
			if(guildNameFlag){
				//ギルド生成
				if(guildManager!=null){
					guildManager.GuildGen(inputName.text);
				}
			}else{
				//名前の更新

				if(!catNameFlag){
					//ユーザの名前
					SaveData.instance.data.userName = inputName.text;
					// The user status is refreshed after the new name is stored, and the key is
					// set so later Start calls skip the first-time window.
					MainManager.instance.InitUserStatus();
					PlayerPrefs.SetInt(AlreadyNameInputFlag_SaveKey, 1);
				}else{
					//猫の名前
					SaveData.instance.oRMAccess.UpdateName(ORMAccess.CategoryType.Cat, catNo, identityNo, inputName.text);
				}

				//データを保存しておく
				SaveData.instance.Save();

				//赤ちゃんに名前を付けた時の処理
				if(babyCatNameFlag){
					CatSelectWindow.CatSelectOpenFlag = true;
					SceneManager2.instance.Load(Application.loadedLevelName);
				}
			}
		}

	}
	
	/// <summary>
	/// Inits the text.
	/// </summary>
	private void InitText () {
		if(!catNameFlag){
			// With catNameFlag false, catFlag true and guildNameFlag false, the title comes from
			// key "473"; a guild window uses "474".
			inputName.defaultText = LocalizationCustom.Get("472", LocalizationCustom.LocalizeType.Normal);
			if(MainManager.instance.catFlag && !guildNameFlag){
				titleText.text = LocalizationCustom.Get("473", LocalizationCustom.LocalizeType.Normal);
			}else{
				titleText.text = LocalizationCustom.Get("474", LocalizationCustom.LocalizeType.Normal);
			}

		}else{
			inputName.defaultText = LocalizationCustom.Get("475", LocalizationCustom.LocalizeType.Normal);
			if(babyCatNameFlag){
				titleText.text = LocalizationCustom.Get("476", LocalizationCustom.LocalizeType.Normal);
			}else{
				titleText.text = LocalizationCustom.Get("477", LocalizationCustom.LocalizeType.Normal);
			}
		}
	}

	/// <summary>
	/// Open名前ウィンドウを開く
	/// </summary>
	public void Open () {
		//自分の名前開く時は以前の名前を表示させておく
		nameWork=SaveData.instance.data.userName;
		// Showing the current name means submitting it unchanged saves nothing.
		inputName.text = nameWork;
		//文言を切り替え
		InitText ();
		//ランダム設定は表示させない
		if(nameRandomButtom!=null){
			nameRandomButtom.SetActive(false);
		}
		//ウィンドウを開く
		window.Open();
	}
	/// <summary>
	/// Opens the cat name.
	/// </summary>
	/// <param name="name">Name.</param>
	public void OpenCatName (string name, int catNo, int identityNo) {
		this.catNo = catNo;
		this.identityNo = identityNo;
		nameWork=name;
		inputName.text = nameWork;
		//文言を切り替え
		InitText ();
		//ウィンドウを開く
		window.Open();
	}
	
	/// <summary>
	/// Opens the guild name.
	/// </summary>
	public void OpenGuildName () {
		//名前リセット
		nameWork=string.Empty;
		inputName.text = nameWork;
		//文言を切り替え
		InitText ();
		//ウィンドウを開く
		window.Open();
	}

	/// <summary>
	/// 名前のランダムを行うButtonが押された時に呼び出される
	/// </summary>
	public void Random () {
		if(LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal)){
			// The int Random.Range excludes its upper bound, so each index runs from 0 to
			// Length-1; the result joins one first word with one ending.
			inputName.text=nameList_jp[UnityEngine.Random.Range(0,nameList_jp.Length)]+name2List_jp[UnityEngine.Random.Range(0,name2List_jp.Length)];
		}else{
			inputName.text=nameList_en[UnityEngine.Random.Range(0,nameList_en.Length)]+name2List_en[UnityEngine.Random.Range(0,name2List_en.Length)];
		}
	}
}
