using UnityEngine;
using System;

using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// 猫ステータス画面
/// </summary>
public class CatStatusWindow : MonoBehaviour
{
	/// <summary>
	/// ケージマネージャー
	/// </summary>
	public CageManager cageManager;

	/// <summary>
	/// 猫絵：Status
	/// </summary>
	public CatManager iconSprite;

	/// <summary>
	/// リスト上の猫絵、CageManagerで移動させているため
	/// </summary>
	public CatIcon catIcon;

	public MessageWindow catStatusWindow;

	/// <summary>
	/// 名前入力ウィンドウ
	/// </summary>
	public NameInputWindow catNameInputWindow;

	/// <summary>
	/// タイトル文言
	/// </summary>
	public UILabel titleLabel;

	public UILabel catNameDesLabel;

	public UILabel strokeNumDesLabel;

	public UILabel eatNumDesLabel;

	/// <summary>
	/// 猫名
	/// </summary>
	public UILabel catNameLabel;

	/// <summary>
	/// いい子いい子された回数
	/// </summary>
	public UILabel strokeNumLabel;

	/// <summary>
	/// エサ貰った数
	/// </summary>
	public UILabel eatNumLabel;

	public UILabel noNameLabel;
	/// <summary>
	/// 愛情度：猫その１
	/// </summary>
	public UILabel loveDesLabel;
	/// <summary>
	/// 愛情度ゲージ
	/// </summary>
	public UISprite loveBarSprite;
	/// <summary>
	/// 愛情度MAXラベル
	/// </summary>
	public UILabel loveMaxLabel;
	/// <summary>
	/// 通常名称：文字Label, メッセージウィンドウを使用しているため
	/// </summary>
	public UILabel nameButtonLabel;

	/// <summary>
	/// 合成ボタン
	/// </summary>
	public UISprite mixButtonSprite;

	/// <summary>
	/// 通常猫種別：文字Label
	/// </summary>
	public UILabel breedLabel;

	/// <summary>
	/// 猫スキル
	/// </summary>
	public UILabel skillLabel;

	/// <summary>
	/// 赤ちゃんフラグ
	/// </summary>
	public Boolean babyFlag;

	/// <summary>
	/// 赤ちゃんのアイコンスプライト
	/// </summary>
	public UISprite babyIconSprite;

	/// <summary>
	/// 背景
	/// </summary>
	public UISprite background;

	/// <summary>
	/// 売却ボタン道具
	/// </summary>
	public GameObject sellButton;
	/// <summary>
	/// 売却ボタンスプライト
	/// </summary>
	public UISprite sellButtonSprite;
	/// <summary>
	/// 売却ボタン：文字Label
	/// </summary>
	public UILabel desLabel;
	/// <summary>
	/// 売却金額
	/// </summary>
	public UILabel numLabel;

	/// <summary>
	/// 売却ボタン：確認ウィンドウ
	/// </summary>
	public MessageWindow checkWindow;
	private const Int32 SellDiamond = 1;	//売却タイプ：ダイヤ (マスタ定数値)
	/// <summary>
	/// ダイヤアイコン
	/// </summary>
	public UISprite priceTypeSprite;
	
	/// <summary>
	/// 売却ボタン：
	/// </summary>
	public MessageWindow goodByeWindow;
	
	/// <summary>
	/// 売却時移動する道具
	/// </summary>
	public GameObject babyMove;
	/// <summary>
	/// 売却時移動するスケール
	/// </summary>
	public GameObject babyScale;
	/// <summary>
	/// さようなら時の赤ちゃん猫絵
	/// </summary>
	public CatManager babySprite;

	/// <summary>
	/// マイハウスの家
	/// </summary>
	public UISprite myHouseSprite;
	/// <summary>
	/// 別の人の家
	/// </summary>
	public UISprite otherHouseSprite;

	/// <summary>
	/// 別人宅ハート
	/// </summary>
	public GameObject heartObject;

	/// <summary>
	/// 赤ちゃんが売却時移動するマイハウスの時の開始地点
	/// </summary>
	public Vector3 babyStartPosMy;
	/// <summary>
	/// 赤ちゃんが売却時移動するマイハウスの時の終了地点
	/// </summary>
	public Vector3 babyEndPosMy;

	/// <summary>
	/// 赤ちゃんが売却時移動する別人宅の時の開始地点
	/// </summary>
	public Vector3 babyStartPosOther;
	/// <summary>
	/// 赤ちゃんが売却時移動する別人宅の時の終了地点
	/// </summary>
	public Vector3 babyEndPosOther;

	/// <summary>
	/// 別人宅ハートの開始地点
	/// </summary>
	public Vector3 heartStartPos;
	/// <summary>
	/// 別人宅ハートの終了地点
	/// </summary>
	public Vector3 heartEndPos;


	/// <summary>
	/// 通常猫マスタ
	/// </summary>
	public Mst_Cat catMst;
	/// <summary>
	/// 通常、猫のデコレーションかを区別しない
	/// </summary>
	public Tbl_User_Item catData;
	/// <summary>
	/// 猫スキルマスタ
	/// </summary>
	public Mst_Skill skillMst;
	/// <summary>
	/// 情報更新時間(秒)
	/// </summary>
	private const Single UpdateTime = 1f;
	/// <summary>
	/// 情報更新時間
	/// </summary>
	public Single updateTimer = UpdateTime;

	/// <summary>
	/// エフェクトボタン
	/// </summary>
	public UISprite effectButton;

	/// <summary>
	/// エフェクト外すチェック確認用
	/// </summary>
	public MessageWindow removeEffectCheckWindow;

	//スケールで使用
	private Vector3 houseScale;
	private const Single heartScaleUp = 1.2f;
	private const Single houseScaleTime = 0.35f;
	private const Single scaleTime = 0.5f;
	private const Single lookTime = 1.5f;
	private const Single moveTime = 2f;

	/// <summary>
	/// 売却金額
	/// </summary>
	private Int32 saleprice;
	/// <summary>
	/// 売却タイプ
	/// </summary>
	private Int32 saletype;

	// Use this for initialization
	void Awake ()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!this.catStatusWindow.openFlag)
		{
			return;
		}

		//1秒に一度
		if (this.updateTimer > 0f)
		{
			this.updateTimer -= Time.deltaTime;
			if (this.updateTimer <= 0f)
			{
				this.UpdateStatus();
			}
		}
	}

	/// <summary>
	/// データ状態更新
	/// </summary>
	private void UpdateStatus()
	{
		this.updateTimer = UpdateTime;

		//呼び出し元のcloneしか生成していないため、ファイルから読み直す
		this.catData = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, this.iconSprite.catNo, this.iconSprite.identityNo);
		if (this.catData != null)
		{
			this.catMst = SaveData.instance.SearchCat(this.catData.item_id);
			if (this.catMst != null)
			{
				breedLabel.text = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? this.catMst.name : this.catMst.name_en;
				skillLabel.text = SaveData.instance.GetSkillDescription(this.catMst.skill_id - 1);
				if (!String.IsNullOrEmpty(skillLabel.text))
				{
					skillLabel.text += "\n\n";
				}
				skillLabel.text += SaveData.instance.GetSkillDescription(this.catMst.skill_score_id - 1);
			}
			else
			{
				breedLabel.text = String.Empty;
			}

			this.catNameLabel.text = this.catData.name;
			//リストの方も同じ名前をつける
			if (this.catIcon)
			{
				this.catIcon.nameLabel.text = this.catData.name;
			}

			//名前が無い時は専用テキスト
			if (this.catNameLabel.text == String.Empty)
			{
				noNameLabel.gameObject.SetActive(true);
				noNameLabel.text = LocalizationCustom.Get("320", LocalizationCustom.LocalizeType.Button);
			}
			else
			{
				noNameLabel.gameObject.SetActive(false);
			}

			//いい子いい子・エサの回数
			if (this.catData.state01 > 0)
			{
				strokeNumLabel.text = this.catData.state01.ToString();
			}
			else
			{
				strokeNumLabel.text = "0";
			}
			if (this.catData.state02 > 0)
			{
				eatNumLabel.text = this.catData.state02.ToString();
			}
			else
			{
				eatNumLabel.text = "0";
			}

			//売却ボタン有効化
			if (this.catData.state03 == 0)
			{
				sellButtonSprite.spriteName = "frame_1_3";
			}
			else
			{
				sellButtonSprite.spriteName = "frame_1";
			}

			//愛情度ゲージ
			if (this.catMst != null)
			{
				Single loveFillAmount = CatManager.CheckLoveFillAmount(this.catData.state01, this.catData.state02, this.catData.item_id, this.catData.state03, this.catMst.need_stroke, this.catMst.need_eat);
				loveMaxLabel.gameObject.SetActive(loveFillAmount >= 1.0f);
				loveBarSprite.fillAmount = loveFillAmount;
			}

			//合成ボタン有効化
			if (this.babyFlag || loveBarSprite.fillAmount <= 0.8f)
			{
				mixButtonSprite.spriteName = "bt_mix_off";
			}
			else
			{
				mixButtonSprite.spriteName = "bt_mix_on";
			}

			//エフェクトボタン有効化
			if (this.catData.state09 > 0)
			{
				effectButton.spriteName = "frame_1_4";
			}
			else
			{
				effectButton.spriteName = "frame_1_6";
			}
			//猫マネに渡す
			this.iconSprite.ChangeEffect(this.catData.state09);
		}
		else
		{
#if (DEBUG || UNITY_EDITOR)
			Log.Comment("CatStatusWindow Data Not Found...");
#endif
		}
	}

	private void InitText(Int32 catNo)
	{
		titleLabel.text = LocalizationCustom.Get("321", LocalizationCustom.LocalizeType.Normal);
		catNameDesLabel.text = LocalizationCustom.Get("322", LocalizationCustom.LocalizeType.Normal);
		{
			//ステータスウィンドウ
			strokeNumDesLabel.text = LocalizationCustom.Get("323", LocalizationCustom.LocalizeType.Normal);
			eatNumDesLabel.text = LocalizationCustom.Get("324", LocalizationCustom.LocalizeType.Normal);
			loveDesLabel.text = LocalizationCustom.Get("325", LocalizationCustom.LocalizeType.Normal);
			nameButtonLabel.text = LocalizationCustom.Get("326", LocalizationCustom.LocalizeType.Normal);
		}

		if (this.babyFlag)		//赤ちゃん
		{
			background.SetDimensions(480, 630);
			
			sellButton.SetActive(true);
			
			desLabel.text = LocalizationCustom.Get("327", LocalizationCustom.LocalizeType.Button);
			this.saletype = SellDiamond;
			priceTypeSprite.spriteName = "diamond";
			this.saleprice = 1;
			numLabel.text = "+" + this.saleprice;
		}
		else			//通常
		{
			background.SetDimensions(480, 630);
			
			sellButton.SetActive(true);
			
			desLabel.text = LocalizationCustom.Get("327", LocalizationCustom.LocalizeType.Button);
			//売却で数値を使用するため、マスタだけ変更しても動作しない
			Mst_Cat mst = SaveData.instance.oRMAccessMst.GetMstCat(catNo);
			if (mst.sale_type == (Int32)SaleType.Coin)
			{
				priceTypeSprite.spriteName = "coin";
			}
			else if (mst.sale_type == (Int32)SaleType.Diamond)
			{
				priceTypeSprite.spriteName = "diamond";
			}
			this.saletype = mst.sale_type;
			this.saleprice = mst.sale_price;
			numLabel.text = "+" + mst.sale_price;
		}

		//赤ちゃん表示判定
		this.babyIconSprite.gameObject.SetActive(this.babyFlag);
	}

	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="catNo">Cat no.</param>
	/// <param name="identityNo"></param>
	/// <param name="scale">Scale.</param>
	/// <param name="catIcon">Cat icon.</param>
	public void Open(Int32 catNo, Int32 identityNo, Single scale, CatIcon catIcon)
	{
		this.babyFlag = (scale <= 0.8f);
		this.iconSprite.catNo = catNo;
		this.iconSprite.identityNo = identityNo;
		this.iconSprite.scale = scale;
		this.catIcon = catIcon;
		this.catIcon.SetNewSprite();
		this.InitText(catNo);
		this.UpdateStatus();
		this.catStatusWindow.Open();
	}

	/// <summary>
	/// 猫名入力窓用、入力確定時にui上の文言を変更すること
	/// </summary>
	private void OpenCatNameInputWindow()
	{
		this.catNameInputWindow.OpenCatName(this.catNameLabel.text, this.iconSprite.catNo, this.iconSprite.identityNo);
	}

	private void OpenCheckWindow()
	{
		if (this.catData.state03 == 0)
		{
			return;
		}
		checkWindow.text = LocalizationCustom.Get("328", LocalizationCustom.LocalizeType.Normal);
		checkWindow.openFlag = true;
	}

	/// <summary>
	/// 猫別れのお知らせ
	/// </summary>
	private void OepnGoodByeWindow()
	{
		//さよならの猫絵は最新のデータに更新するためステータスから絵を参照
		babySprite.catNo = iconSprite.catNo;
		babySprite.identityNo = iconSprite.identityNo;
		babySprite.scale = iconSprite.scale;
		this.goodByeWindow.openFlag = true;

		this.checkWindow.openFlag = false;
	}

	/// <summary>
	/// さようならのアニメーション開始
	/// </summary>
	private void StartGoodByeAnimation()
	{
		babySprite.CatMotion[(Int32)CatManager.MotionType.Look].motionTime = 999;
		babySprite.CatMotion[(Int32)CatManager.MotionType.Look].loop = true;
		babySprite.CatMotion[(Int32)CatManager.MotionType.Look].motionTime = 999;
		babySprite.CatMotion[(Int32)CatManager.MotionType.Look].loop = true;
		//赤ちゃん猫の絵はイメージ通り動かないので専用のモーションに戻す
		this.babySprite.ChangeMotion(CatManager.MotionType.None);
		this.babySprite.SetDirection(1f);
		this.babySprite.transform.localPosition = Vector3.zero;
		this.babySprite.transform.localPosition += Vector3.down * this.babySprite.GetScaleGap() / 2f;
		this.babySprite.iconFlag = true;
		this.babyMove.transform.localPosition = babyStartPosMy;
		this.babyScale.transform.localScale = Vector3.zero;

		//ステータスウィンドウの猫の拡大アニメ時間
		iTween.ScaleTo(this.babyScale, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "islocal", true, "time", scaleTime, "easetype", iTween.EaseType.easeOutBack, "oncompletetarget", this.gameObject, "oncomplete", "MoveCenterAnimation"));
		//オリジナルサイズに戻しつつ画面中央へ
		iTween.MoveTo(this.babyMove, iTween.Hash("x", this.babyEndPosMy.x, "y", this.babyEndPosMy.y, "islocal", true, "time", scaleTime, "easetype", iTween.EaseType.easeOutBack));

		//マイハウスの拡大アニメーション
		//大きさキープする
		this.houseScale = this.myHouseSprite.transform.localScale;
		iTween.ScaleTo(this.myHouseSprite.gameObject, iTween.Hash("x", this.houseScale.x * heartScaleUp, "y", this.houseScale.y * heartScaleUp, "z", this.houseScale.z * heartScaleUp, "islocal", true, "time", houseScaleTime, "easetype", iTween.EaseType.easeOutQuart, "oncompletetarget", this.gameObject, "oncomplete", "MyHouseScaleEnd"));
	}

	/// <summary>
	/// 中央に移動
	/// </summary>
	private void MoveCenterAnimation()
	{
		//赤ちゃん猫の絵はイメージ通り動かないので専用のモーションに戻す
		this.babySprite.ChangeMotion(CatManager.MotionType.Walk);
		this.babySprite.SetDirection(1f);

		iTween.MoveTo(this.babyMove, iTween.Hash("x", 0, "islocal", true, "time", moveTime, "easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "MoveLookAnimation"));
	}

	/// <summary>
	/// 見つける
	/// </summary>
	private void MoveLookAnimation()
	{
		this.babySprite.iconFlag = false;

		//赤ちゃん猫の絵はイメージ通り動かないので専用のモーションに戻す
		this.babySprite.ChangeMotion(CatManager.MotionType.Look);
		this.babySprite.SetDirection(1f);
		this.babySprite.CatMotion[(Int32)CatManager.MotionType.Look].motionTime = lookTime;
		this.babySprite.CatMotion[(Int32)CatManager.MotionType.Look].loop = true;

		//見つける時間(固定)
		iTween.ScaleTo(this.babyMove, iTween.Hash("x", 1f, "islocal", true, "time", lookTime, "easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "MoveOtherHouseAnimation"));
	}

	/// <summary>
	/// 別人の家へ移動
	/// </summary>
	private void MoveOtherHouseAnimation()
	{
		this.babySprite.iconFlag = true;

		//赤ちゃん猫の絵はイメージ通り動かないので専用のモーションに戻す
		this.babySprite.ChangeMotion(CatManager.MotionType.Walk);
		this.babySprite.SetDirection(1f);

		//マイハウス⇒別人家移動させる
		iTween.MoveTo(this.babyMove, iTween.Hash("x", this.babyStartPosOther.x, "y", this.babyStartPosOther.y, "islocal", true, "time", moveTime, "easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "ScaleAnimation"));
	}

	/// <summary>
	/// スケールアニメーション開始
	/// </summary>
	private void ScaleAnimation()
	{
		//さようならの絵は赤ちゃん猫の絵はイメージ通り動かないので専用のモーションに戻す
		this.babySprite.ChangeMotion(CatManager.MotionType.None);

		//縮小
		iTween.ScaleTo(this.babyScale, iTween.Hash("x", 0f, "y", 0f, "z", 0f, "islocal", true, "time", scaleTime, "easetype", iTween.EaseType.easeInBack, "oncompletetarget", this.gameObject, "oncomplete", "HeartAnimation"));
		//別人の家へ
		iTween.MoveTo(this.babyMove, iTween.Hash("x", this.babyEndPosOther.x, "y", this.babyEndPosOther.y, "islocal", true, "time", scaleTime, "easetype", iTween.EaseType.easeInBack));
	}

	/// <summary>
	/// さようならのハート開始
	/// </summary>
	private void HeartAnimation()
	{
		this.heartObject.SetActive(true);
		this.heartObject.transform.localPosition = this.heartStartPos;
		this.heartObject.transform.localScale = Vector3.zero;

		//拡大
		iTween.ScaleTo(this.heartObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "islocal", true, "time", scaleTime, "easetype", iTween.EaseType.easeOutBack, "oncompletetarget", this.gameObject, "oncomplete", "EndAnimation"));
		//上に移動
		iTween.MoveTo(this.heartObject, iTween.Hash("x", this.heartEndPos.x, "y", this.heartEndPos.y, "islocal", true, "time", scaleTime, "easetype", iTween.EaseType.easeOutBack));

		//別人の家の拡大アニメーション
		//大きさキープする
		this.houseScale = this.otherHouseSprite.transform.localScale;
		iTween.ScaleTo(this.otherHouseSprite.gameObject, iTween.Hash("x", this.houseScale.x * heartScaleUp, "y", this.houseScale.y * heartScaleUp, "z", this.houseScale.z * heartScaleUp, "islocal", true, "time", houseScaleTime, "easetype", iTween.EaseType.easeOutQuart, "oncompletetarget", this.gameObject, "oncomplete", "OtherHouseScaleEnd"));
	}

	/// <summary>
	/// 自分の家の縮小アニメーション
	/// </summary>
	private void MyHouseScaleEnd()
	{
		//もとに戻す
		iTween.ScaleTo(this.myHouseSprite.gameObject, iTween.Hash("x", this.houseScale.x, "y", this.houseScale.y, "z", this.houseScale.z, "islocal", true, "time", houseScaleTime, "easetype", iTween.EaseType.easeInQuart));
	}

	/// <summary>
	/// 別人の家の縮小アニメーション
	/// </summary>
	private void OtherHouseScaleEnd()
	{
		//もとに戻す
		iTween.ScaleTo(this.otherHouseSprite.gameObject, iTween.Hash("x", this.houseScale.x, "y", this.houseScale.y, "z", this.houseScale.z, "islocal", true, "time", houseScaleTime, "easetype", iTween.EaseType.easeInQuart));
	}

	/// <summary>
	/// さようならのアニメーション終了
	/// </summary>
	private void EndAnimation()
	{
		//売却クエリ発行
		this.BabySell();
	}

	/// <summary>
	/// 赤ちゃんを売却
	/// </summary>
	private void BabySell()
	{
		//売却 ＆ 売却購入履歴作成
		if (this.catData == null)
		{
#if (DEBUG || UNITY_EDITOR)
			Log.Comment("BabySell Skip Tbl_User_Cat");
#endif
			return;
		}

		//プレイ中以外は全数-1
		if (this.catData.use_flag == (Int32)ORMAccess.UseFlagType.Cage1)
		{
			CageManager.catNum--;
		}

		//赤ちゃんは数が減らないので、売却で-1する必要はない 猫は数が減る
		SaveData.instance.oRMAccess.UpdateDataItem(ORMAccess.CategoryType.Cat, this.catData.item_id, this.catData.state03, ORMAccess.UseFlagType.Sell);

		//売却後リストから探してはいないため、利用していないが、安全のためリフレッシュしておく
		SaveData.instance.LoadUserCat();

		//売却額を加算
		if(this.saletype == (Int32)SaleType.Coin)
		{
			SaveData.instance.data.coinNum += this.saleprice;
		}
		else if(this.saletype == (Int32)SaleType.Diamond)
		{
			SaveData.instance.data.diamondPoint += this.saleprice;
		}
		SaveData.instance.Save();

		//購入・売却履歴作成 個猫No
		JsonOperation jsonOperation = JsonManager.Create(URL.InsertUserAction, "device_id", Global.deviceId, "action_state01", ((Int32)(ObveZa.ORM.ORMAccess.TransactionType.Sell)).ToString(), "action_state02", this.catData.item_id.ToString(), "action_state03", this.catData.state03.ToString(), "action_category", "102", "app_ver", "1");
		
		jsonOperation.Start();

		//売却したらエフェクトを管理から外す。
		if(this.catData.state09 > 0)
		{
			SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, this.catData.item_id, this.catData.state03, 9, 0);
			SaveData.instance.oRMAccess.RemoveEffectNo(this.catData.state09);
		}
		
		//シーンを更新
		SceneManager2.instance.Load(Application.loadedLevelName);
	}

	private void CheckRemoveEffect()
	{
		if (this.catData.state09 > 0)
		{
			this.removeEffectCheckWindow.Open();
		}
	}

	/// <summary>
	/// デコレーションの猫からエフェクトを外す
	/// </summary>
	private void RemoveEffect()
	{
		if (this.catData.state09 > 0)
		{
			//エフェクト状態を外す
			SaveData.instance.oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, this.catData.item_id, this.catData.state03, 9, 0);

			//エフェクトから猫を除く
			SaveData.instance.oRMAccess.RemoveEffectNo(this.catData.state09);

			//ケージから外す (ケージから外した場合、まだ配置している最中にステータスからエフェクトを外したときに、もはやケージにいないのでエフェクトを外せなくなる)
			CageManager.CageCatsEffectUpdate(this.catData.item_id, this.catData.state03, 0);
			SceneManager2.instance.Load("Cage");

		}
	}
}
