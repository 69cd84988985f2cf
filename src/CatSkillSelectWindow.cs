/*
 * Chooses the cat whose skill the game will use and builds a vertical list of cat icons for
 * choosing one. On Start it takes the cage's cats and keeps those that pass
 * CatManager.CheckLoveMax. It then picks the cat remembered in PlayerPrefs, else one with state07
 * above zero, else the first. The pick goes into the static UseCat and to the skill button; if
 * there is no pick, both skill objects are hidden. Every frame, Update reads UseCat's cool-down
 * from SaveData to dim the button and show the time left. CreateCatIcon clones catIconBase for
 * each qualifying cage cat and stacks the clones downward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 猫スキル選択ウィンドウ
/// </summary>
public class CatSkillSelectWindow : MonoBehaviour
{
	#region 定数
	/// <summary>
	/// 行数
	/// </summary>
	private const Int32 Row = 1;
	/// <summary>
	/// X方向距離
	/// </summary>
	private const Single DistanceX = 0f;
	/// <summary>
	/// Y方向距離
	/// </summary>
	private const Single DistanceY = 140f;
	#endregion

	/// <summary>
	/// 猫アイコン
	/// </summary>
	public CatIcon catIconBase;

	/// <summary>
	/// 指定スキル猫選択ウィンドウ
	/// </summary>
	public MessageWindow catSelectWindow;

	/// <summary>
	/// 猫スキルボタン
	/// </summary>
	public GameObject catSkillObject;
	/// <summary>
	/// 猫スキルボタン
	/// </summary>
	public CatManager catSkillButton;

	/// <summary>
	/// ゲームで使用する猫データ
	/// </summary>
	public static Tbl_User_Item UseCat = null;

	private Boolean use = true;
	/// <summary>
	/// Set by CreateCatIcon so the icon list is built only once per component.
	/// </summary>
	private Boolean create;
	/// <summary>
	/// 愛情度MAXのみの表示
	/// </summary>
	private Boolean loveMaxOnly = true;

	/// <summary>
	/// クールタイム状態
	/// </summary>
	public Boolean coolTime;

	/// <summary>
	/// 残り時間
	/// </summary>
	public UILabel restTimeLabel;

	/// <summary>
	/// key 最後に選んだ猫のNo
	/// </summary>
	private const String SaveSkillCatNoKey = "SaveSkillCatNoKey";

	/// <summary>
	/// key 最後に選んだ猫のNo
	/// </summary>
	public Int32 SaveSkillCatNo
	{
		get
		{
			// -1 is returned when nothing is stored; CheckLoveMax treats it as no remembered cat.
			return PlayerPrefs.GetInt(SaveSkillCatNoKey, -1);
		}
		set
		{
			PlayerPrefs.SetInt(SaveSkillCatNoKey, value);
		}
	}

	/// <summary>
	/// key 最後に選んだ猫の個体識別番号
	/// </summary>
	private const String SaveSkillCatIdentityKey = "SaveSkillCatIdentityKey";

	/// <summary>
	/// key 最後に選んだ猫の個体識別番号
	/// </summary>
	public Int32 SaveSkillCatIdentity
	{
		get
		{
			return PlayerPrefs.GetInt(SaveSkillCatIdentityKey, -1);
		}
		set
		{
			PlayerPrefs.SetInt(SaveSkillCatIdentityKey, value);
		}
	}

	private Int32 cageNo;
	private Vector3 pos;
	private Vector3 scl;

	/// <summary>
	/// アイコンリスト
	/// </summary>
	public List<CatIcon> catIconList = new List<CatIcon>();

	// Use this for initialization
	void Start ()
	{
		// UseCat is static, so it is cleared here before a new pick is made.
		UseCat = null;
		Tbl_User_Item cat = null;

		//MAP最終ステージ以降クリア
		if (SaveData.instance.data.stageStars.Count >= 10 && use)
		{
			// Runs only once the save has at least ten stage-star entries and use is set.
			// Otherwise cat stays null and the skill UI is hidden.
			cat = this.CheckLoveMax();	//愛情度MAXチェック
		}

		if (cat == null)
		{
			//有効でない場合はメニュー用は破棄
			catSkillButton.gameObject.SetActive(false);
			catSkillObject.gameObject.SetActive(false);
		}
		else
		{
			//有効な場合はゲーム用を設定する
			CatSkillSelectWindow.UseCat = cat;		//ゲームで使う為の
			// The same cat is given to the skill button and kept in UseCat, so Update's cool-down
			// check follows the cat shown on the button.
			catSkillButton.SetCat(cat, true);		//メニュー管理
		}
	}

	/// <summary>
	/// 開く
	/// </summary>
	private void Open()
	{
		//生成
		this.CreateCatIcon();

		//猫選択画面を開く
		catSelectWindow.openFlag = true;
	}

	// Update is called once per frame
	void Update ()
	{
		if (this.catSkillButton == null || UseCat == null)
		{
			return;
		}

		catSelectWindow.text = LocalizationCustom.Get("319", LocalizationCustom.LocalizeType.Normal);

		Single skill_cool_time = 0.0f;
		if (CatSkillSelectWindow.UseCat != null)
		{
			// The cool-down is looked up by kind (item_id) and by individual (state03), so two
			// cats of the same kind cool down separately.
			skill_cool_time = SaveData.instance.GetSkillCoolTime(CatSkillSelectWindow.UseCat.item_id, CatSkillSelectWindow.UseCat.state03);
			this.coolTime = skill_cool_time > 0.0f;
		}
		else
		{
			this.coolTime = false;
		}

		// The button is drawn at half alpha while cooling down or when state07 is zero or below.
		this.catSkillButton.catSprite.alpha = (this.coolTime || CatSkillSelectWindow.UseCat.state07 <= 0) ? 0.5f : 1.0f;

		// Splits the seconds into hh:mm:ss. For example, 3725 s gives 1 hour, 62 % 60 = 2 minutes
		// and 5 seconds, shown as "01:02:05".
		String time = ((Int32)(skill_cool_time / 60.0f / 60.0f) % 60).ToString("00") + ":" + ((Int32)(skill_cool_time / 60.0f) % 60).ToString("00") + ":" + ((Int32)skill_cool_time % 60).ToString("00");
		this.restTimeLabel.text = this.coolTime ? time : String.Empty;
	}
	
	/// <summary>
	/// 愛情度MAXの猫からスキルに使う猫を選ぶ
	/// </summary>
	private Tbl_User_Item CheckLoveMax()
	{
		List<Tbl_User_Item> catList = CageManager.GetCageCats(this.cageNo);
		List<Tbl_User_Item> loveMaxCatList = new List<Tbl_User_Item>();

		Mst_Cat mst_cat = null;
		// With loveMaxOnly off, every cage cat is a candidate and the list is shared, not
		// filtered.
		if (loveMaxOnly)
		{
			for (Int32 i = 0, max = catList.Count; i < max; i++)
			{
				if (catList[i] == null)
				{
					continue;
				}

				//負のキャラは除外
				if (catList[i] != null && catList[i].use_flag == (Int32)ORMAccess.UseFlagType.Sell)
				{
					// Sold cats are never candidates.
					continue;
				}

				mst_cat = SaveData.instance.SearchCat(catList[i].item_id);
				if (CatManager.CheckLoveMax(catList[i].state01, catList[i].state02, catList[i].item_id, catList[i].state03, mst_cat.need_stroke, mst_cat.need_eat))
				{
					loveMaxCatList.Add(catList[i]);
				}
			}
		}
		else
		{
			loveMaxCatList = catList;
		}

		//バックアップした猫がいればそれを返す
		if (this.SaveSkillCatNo != -1 && this.SaveSkillCatIdentity != -1)
		{
			for (Int32 i = 0, max = loveMaxCatList.Count; i < max; i++)
			{
				if (loveMaxCatList[i] == null)
				{
					continue;
				}

				if (loveMaxCatList[i].item_id == this.SaveSkillCatNo && loveMaxCatList[i].state03 == this.SaveSkillCatIdentity)
				{
					return loveMaxCatList[i];
				}
			}
		}

		//初稼働可能猫が存在する場合はそれを返す
		for (Int32 i = 0, max = loveMaxCatList.Count; i < max; i++)
		{
			if (loveMaxCatList[i] == null)
			{
				continue;
			}
			if (loveMaxCatList[i].state07 > 0)
			{
				// A cat chosen here or in the next loop is written back to PlayerPrefs, so the
				// same cat is picked next time.
				this.SaveSkillCatNo = loveMaxCatList[i].item_id;
				this.SaveSkillCatIdentity = loveMaxCatList[i].state03;
				return loveMaxCatList[i];
			}
		}

		//先頭の猫を返す
		for (Int32 i = 0, max = loveMaxCatList.Count; i < max; i++)
		{
			if (loveMaxCatList[i] == null)
			{
				continue;
			}

			this.SaveSkillCatNo = loveMaxCatList[i].item_id;
			this.SaveSkillCatIdentity = loveMaxCatList[i].state03;
			return loveMaxCatList[i];
		}

		// Returned when there are no candidates or every entry is null.
		return null;
	}

	/// <summary>
	/// 猫アイコンの生成
	/// </summary>
	public void CreateCatIcon()
	{
		if (this.create)
		{
			return;
		}
		this.create = true;

		catIconList.Clear();

		CatIcon copyObj = null;								//コピーしたオブジェクトへのコンポーネント参照
		Single startX = 0f;									//最初のアイコン生成位置X
		Single startY = this.catIconBase.transform.localPosition.y;	//最初のアイコン生成位置Y

		this.catIconBase.gameObject.SetActive(true);

		//管理している猫を大別
		List<Tbl_User_Item> tmpCatList = CageManager.GetCageCats(this.cageNo);

		List<Mst_Cat> mstCatList = SaveData.instance.oRMAccessMst.GetMstCatAll();

		Tbl_User_Item cat = null;
		Boolean alreadyGet = false;
		// Walks the master list in order and, inside it, every cage cat of that kind. Icons
		// therefore come out grouped by master order, with one icon per owned individual.
		for (Int32 i = 0; i < mstCatList.Count; i++)
		{
			alreadyGet = false;
			cat = null;
			for (Int32 j = 0, max = tmpCatList.Count; j < max; j++)
			{
				if (tmpCatList[j] == null)
				{
					continue;
				}
				if (tmpCatList[j].item_id == mstCatList[i].id)
				{
					cat = tmpCatList[j];
					alreadyGet = true;

					// Passes the master position plus one as catNo. CheckAddCatIconList looks this
					// up by id in SaveData's cat master list.
					CheckAddCatIconList(copyObj, cat, i + 1, true, startX, startY);
				}
			}
		}

		this.catIconBase.gameObject.SetActive(false);
	}

	/// <summary>
	/// PlayerPrefsデータチェック及びアイコンリスト追加の最終チェック
	/// </summary>
	private void CheckAddCatIconList(CatIcon copy, Tbl_User_Item tbl_cat, Int32 catNo, Boolean openFlag, Single iconStartX, Single iconStartY)
	{
		Boolean cageFlag = true;
		Int32 index = -1;

		Mst_Cat mstCat = null;

		if (tbl_cat != null && tbl_cat.use_flag == (Int32)ORMAccess.UseFlagType.Sell)
		{
			return;
		}

		for (Int32 i = 0, max = SaveData.instance.mst_catList.Count; i < max; i++)
		{
			if (SaveData.instance.mst_catList[i].id == catNo)
			{
				// A cat is rejected only when its master stage_no is -1 and openFlag is false.
				// CreateCatIcon always passes true, so this check never rejects its calls.
				if (SaveData.instance.mst_catList[i].stage_no == -1 && !openFlag)
				{
					cageFlag = false;
				}
				else
				{
					cageFlag = true;
				}
				index = SaveData.instance.mst_catList[i].stage_no;
				mstCat = SaveData.instance.mst_catList[i];
				break;
			}
		}

		if (!cageFlag)
		{
			return;
		}

		//愛情度MAXのみ表示
		if (this.loveMaxOnly && !CatManager.CheckLoveMax(tbl_cat.state01, tbl_cat.state02, tbl_cat.item_id, tbl_cat.state03, mstCat.need_stroke, mstCat.need_eat))
		{
			return;
		}

		copy = UnityEngine.Object.Instantiate(this.catIconBase) as CatIcon;
		copy.transform.name = "CatIcon" + catNo;
		copy.transform.parent = catIconBase.transform.parent;
		copy.transform.localScale = catIconBase.transform.localScale;
		copy.transform.localEulerAngles = catIconBase.transform.localEulerAngles;

		//配置場所
		this.pos = catIconBase.transform.localPosition;
		// Each new icon sits DistanceY below the previous one. For example, with two icons already
		// listed, the third goes 280 below iconStartY.
		this.pos.y = iconStartY - DistanceY * this.catIconList.Count;
		copy.transform.localPosition = this.pos;

		copy.catManager.catNo = catNo;
		copy.catManager.iconFlag = true;
		copy.nameLabel.text = String.Empty;

		if (openFlag)
		{
			//個体識別番号
			copy.catManager.identityNo = tbl_cat.state03;
			// Appending the identity keeps the object names of two cats of the same kind distinct.
			copy.transform.name += "_" + copy.catManager.identityNo;

			//スケール
			if (tbl_cat.state04 > 0)
			{
				// state04 is read as a percentage. For example, 120 gives scale 1.2; a value of 0
				// or less keeps the template's scale.
				copy.catManager.scale = tbl_cat.state04 / 100.0f;
			}

			copy.useFlag = tbl_cat.use_flag;

			if(copy.useFlag == (Int32)ORMAccess.UseFlagType.Waiting)
			{
				// A waiting bird is shown as owned.
				copy.useFlag = (Int32)ORMAccess.UseFlagType.Get;
			}

			copy.nameLabel.text = tbl_cat.name;

			//赤ちゃん
			if (tbl_cat.state04 != 0 && tbl_cat.state04 < 90)
			{
				// The baby mark appears for a nonzero state04 below 90, such as 75.
				copy.babySprite.gameObject.SetActive(true);
			}
			//愛情度MAX個猫
			if (CatManager.CheckLoveMax(tbl_cat.state01, tbl_cat.state02, tbl_cat.item_id, tbl_cat.state03, mstCat.need_stroke, mstCat.need_eat))
			{
				copy.loveSprite.gameObject.SetActive(true);
				copy.loveMaxLabel.gameObject.SetActive(true);
			}
			else
			{
				copy.loveMaxLabel.gameObject.SetActive(false);
			}
			//愛情度バー
			copy.loveMeterSprite.fillAmount = CatManager.CheckLoveFillAmount(tbl_cat.state01, tbl_cat.state02, tbl_cat.item_id, tbl_cat.state03, mstCat.need_stroke, mstCat.need_eat);

			// The row and master records are kept on the icon so a later handler can read them
			// without another lookup.
			copy.item = tbl_cat;
			copy.mstCat = mstCat;
		}
		copy.gameObject.SetActive(true);

		// The list count drives the next icon's vertical offset, so it must grow only after the
		// icon is placed.
		this.catIconList.Add(copy);
	}
}
