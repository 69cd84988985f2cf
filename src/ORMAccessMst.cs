/*
 * Gives read access to the game's master-data SQLite tables through dbManager, and refreshes the
 * shipped database file when its version goes up. Awake keeps a single instance across scene loads
 * with a static flag. It then compares the DBver constant with the "DBVer" value in PlayerPrefs;
 * when the stored value is lower, it saves the new version and has FileCopy overwrite the database
 * file with the bytes of the database TextAsset. Single-row getters return the first match or
 * null. List getters return an empty list, except in the race, decoration and effect regions,
 * where they return null. Nested enums name numeric codes, and the classes after them give the row
 * shapes.
 */
using SimpleSQL;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;

//マスタデータベースへのアクセス
public class ORMAccessMst : MonoBehaviour
{
	/// <summary>
	/// Raising this above the stored value triggers one overwrite on the next Awake. For example,
	/// with a stored value of 52 and 53 here, the copy runs and 53 is saved; the next launch sees
	/// 53 and skips it. A fresh install reads the default of 1, so the copy runs.
	/// </summary>
	private const int DBver = 53;

    private const string FileUnit = ".bytes";
    /// <summary>
    /// Source of the bytes written by FileCopy; its name with FileUnit appended gives the target
    /// file name.
    /// </summary>
    public TextAsset database = null;

	public SimpleSQLManager dbManager = null;

	static bool objCreated = false;

	void Awake ()
	{
		//生成を１つに限る
		//その後別でオブジェクトをインスタンス化させている
		//MasterDataのみ例外で、シーンのロード後破棄されない。マスタデータだけはなくなると大変なので、いいかなと思ってる
		if (!objCreated) {
			DontDestroyOnLoad (this.gameObject);
			objCreated = true;
		} else {
			Destroy (this.gameObject);
		}

		// The version is saved before the copy, and FileCopy catches its own errors, so a failed
		// copy is not tried again on the next launch. A duplicate instance also reaches this
		// check, but by then the first instance has already saved the version.
		if (PlayerPrefs.GetInt ("DBVer", 1) < DBver) {
			PlayerPrefs.SetInt ("DBVer", DBver);

			string path = string.Empty;
			// Replace changes every occurrence of "files" in the path, so a path ending in
			// "/files" becomes one ending in "/DB".
			path = Application.persistentDataPath.Replace("files", "DB");
			string filePath = path + "/" + database.name + FileUnit;
			FileCopy (filePath, database.bytes);
		}
	}

	/// <summary>
	/// Uses dbManager without checking it for null, unlike GetMstCatAll, so it must be set before
	/// this is called. The "?" is bound to catid.
	/// </summary>
	public Mst_Cat GetMstCat (int catid)
	{
		string queryString = " SELECT * FROM mst_cat where id = ?";
		List<Mst_Cat> rows = dbManager.Query<Mst_Cat> (queryString, catid);

		if (rows.Count >= 1) {
			return rows [0];
		}
		return null;
	}

	public List<Mst_Cat> GetMstCatAll ()
	{
		if (dbManager == null) {
			return new List<Mst_Cat> ();
		}
		string queryString = " SELECT * FROM mst_cat";
		List<Mst_Cat> rows = dbManager.Query<Mst_Cat> (queryString);

		if (rows.Count >= 1) {
			return rows;
		}
		return new List<Mst_Cat> ();
	}

	public List<Mst_Cat> GetMstCatStageCondition ()
	{
		// The literal 0 is appended, giving "stage_no >= 0", so rows whose stage_no is negative
		// are left out.
		string queryString = " SELECT * FROM mst_cat WHERE stage_no >= " + 0;
		List<Mst_Cat> rows = dbManager.Query<Mst_Cat> (queryString);

		if (rows.Count >= 1) {
			return rows;
		}
		return new List<Mst_Cat> ();
	}

	/// <summary>
	/// stageNo is appended into the SQL as text, so -3 yields "stage_no = -3". Only the first
	/// matching row is returned.
	/// </summary>
	public Mst_Cat GetMstCatStageCondition (int stageNo)
	{
		string queryString = " SELECT * FROM mst_cat WHERE stage_no = " + stageNo;
		List<Mst_Cat> rows = dbManager.Query<Mst_Cat> (queryString);

		if (rows.Count >= 1) {
			return rows [0];
		}
		return null;
	}

	/// <summary>
	/// Same filter as the overload above, but it returns every matching row.
	/// </summary>
	public List<Mst_Cat> GetMstCatStageConditionAll (int stageNo)
    {
		string queryString = " SELECT * FROM mst_cat WHERE stage_no = " + stageNo;
		List<Mst_Cat> rows = dbManager.Query<Mst_Cat> (queryString);

		if (rows.Count >= 1) {
			return rows;
		}
		return new List<Mst_Cat> ();
	}

	public Mst_Level GetMstLevel (int level)
	{
		string queryString = " SELECT * FROM mst_level where id = ?";
		List<Mst_Level> rows = dbManager.Query<Mst_Level> (queryString, level);

		if (rows.Count >= 1) {
			return rows [0];
		}
		return null;
	}
		
	public List<Mst_Level> GetMstLevelAll ()
	{
		if (dbManager == null) {
			return new List<Mst_Level> ();
		}
		// Rows come back sorted by id, so list order follows the ids.
		string queryString = " SELECT * FROM mst_level order by id asc";
		List<Mst_Level> rows = dbManager.Query<Mst_Level> (queryString);

		if (rows.Count >= 1) {
			return rows;
		}
		return new List<Mst_Level> ();
	}

	public List<Mst_Skill> GetMstSkillAll ()
	{
		if (dbManager == null) {
			return new List<Mst_Skill> ();
		}
		string queryString = " SELECT * FROM mst_skill order by id asc";
		List<Mst_Skill> rows = dbManager.Query<Mst_Skill> (queryString);

		if (rows.Count >= 1) {
			return rows;
		}
		return new List<Mst_Skill> ();
	}

	public Mst_Skill GetMstSkill (int id)
	{
		string queryString = " SELECT * FROM mst_skill where id = ?";
		List<Mst_Skill> rows = dbManager.Query<Mst_Skill> (queryString, id);

		if (rows.Count >= 1) {
			return rows [0];
		}
		return null;
	}

	public List<Mst_Mix> GetMstMixAll ()
	{
		if (dbManager == null) {
			return new List<Mst_Mix> ();
		}
		string queryString = " SELECT * FROM mst_mix order by id asc";
		List<Mst_Mix> rows = dbManager.Query<Mst_Mix> (queryString);

		if (rows.Count >= 1) {
			return rows;
		}
		return new List<Mst_Mix> ();
	}

	public Mst_Mix GetMstMix (int id)
	{
		string queryString = " SELECT * FROM mst_mix where id = ?";
		List<Mst_Mix> rows = dbManager.Query<Mst_Mix> (queryString, id);

		if (rows.Count >= 1) {
			return rows [0];
		}
		return null;
	}

	public List<Mst_Stage_Coin> GetMstStageCoinAll ()
	{
		if (dbManager == null) {
			return new List<Mst_Stage_Coin> ();
		}
		string queryString = " SELECT * FROM mst_stage_coin order by id asc";
		List<Mst_Stage_Coin> rows = dbManager.Query<Mst_Stage_Coin> (queryString);

		if (rows.Count >= 1) {
			return rows;
		}
		return new List<Mst_Stage_Coin> ();
	}

	public Mst_Training GetMstTraining (int id)
	{
		string queryString = " SELECT * FROM mst_training where id = ?";
		List<Mst_Training> rows = dbManager.Query<Mst_Training> (queryString, id);

		if (rows.Count >= 1) {
			return rows [0];
		}
		return null;
	}
		
	public List<Mst_Training> GetMstTrainingAll ()
	{
		if (dbManager == null) {
			return new List<Mst_Training> ();
		}
		string queryString = " SELECT * FROM mst_training order by id asc";
		List<Mst_Training> rows = dbManager.Query<Mst_Training> (queryString);

		if (rows.Count >= 1) {
			return rows;
		}
		return new List<Mst_Training> ();
	}
    public Mst_Collection GetMstCollection(int id)
    {
        string queryString = " SELECT * FROM mst_collection where id = ?";
        List<Mst_Collection> rows = dbManager.Query<Mst_Collection>(queryString, id);

        if (rows.Count >= 1)
        {
            return rows[0];
        }
        return null;
    }

    public List<Mst_Collection> GetMstCollectionAll()
    {
        if (dbManager == null)
        {
            return new List<Mst_Collection>();
        }
        string queryString = " SELECT * FROM mst_collection order by id asc";
        List<Mst_Collection> rows = dbManager.Query<Mst_Collection>(queryString);

        if (rows.Count >= 1)
        {
            return rows;
        }
        return new List<Mst_Collection>();
    }

    /// <summary>
    /// Writes only when the file already exists; FileMode.Create truncates it, so the whole byte
    /// array replaces the old contents. If the file is absent, nothing is written. Exceptions are
    /// logged and not rethrown.
    /// </summary>
    public void FileCopy(string path, byte[] bytes)
    {
        try
        {
            if (File.Exists(path))
            {
                var fs = new FileStream(path, FileMode.Create, System.IO.FileAccess.Write);
                fs.Write(bytes, 0, bytes.Length);
                fs.Close();
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            Debug.Log("データベース読み込み失敗");
        }
    }

        #region race
    public Mst_Race_Rival GetRaceMst_Rival(int id)
    {
        if (dbManager == null)
        {
            return null;
        }
        string queryString = " SELECT * FROM mst_race_rival where id = ? ";
        List<Mst_Race_Rival> rows = dbManager.Query<Mst_Race_Rival>(queryString, id);

        if (rows.Count >= 1)
        {
            return rows[0];
        }
        return null;
    }

    /// <summary>
    /// The database picks up to three random rivals for the given difficulty. Anything other than
    /// three rows gives null, so a difficulty with only two rivals always returns null.
    /// </summary>
    public List<Mst_Race_Rival> GetRaceMst_RivalList(int difficult)
    {
        if (dbManager == null)
        {
            return null;
        }
        string queryString = " SELECT * FROM mst_race_rival where difficult = ? ORDER BY RANDOM() LIMIT 3";
        List<Mst_Race_Rival> rows = dbManager.Query<Mst_Race_Rival>(queryString, difficult);

        if (rows.Count >= 3)
        {
            return rows;
        }
        return null;
    }

    /// <summary>
    /// Looks up a single accessory row by its type code, id and level together.
    /// </summary>
    public Mst_Accessory GetRaceMst_Paramater(int type, int id, int level)
    {
        if (dbManager == null)
        {
            return null;
        }
        string queryString = " SELECT * FROM mst_accessory where type = ? and id = ? and level = ?";
        List<Mst_Accessory> rows = dbManager.Query<Mst_Accessory>(queryString, type, id, level);

        if (rows.Count >= 1)
        {
            return rows[0];
        }
        return null;
    }

    /// <summary>
    /// Adds up speed, stamina, guts and gluttonous over head (type 15), face (type 17) and body
    /// (type 16). Levels above 10 are clamped to 10 before lookup, and there is no lower bound. A
    /// slot with no matching row adds nothing. For example, head speed 3, no face row and body
    /// speed 2 give speed 5. On the returned object, type, id and level stay 0.
    /// </summary>
    public Mst_Accessory GetRaceMst_ParamaterAll(int head_id,int head_level, int face_id, int face_level, int body_id, int body_level)
    {
        if (dbManager == null)
        {
            return null;
        }
        Mst_Accessory temp = new Mst_Accessory();

        if(head_level > 10)
        {
            head_level = 10;
        }

        if (face_level > 10)
        {
            face_level = 10;
        }

        if (body_level > 10)
        {
            body_level = 10;
        }

        Mst_Accessory data = GetRaceMst_Paramater(15,head_id,head_level);
        if(data != null)
        {
            temp.speed += data.speed;
            temp.stamina += data.stamina;
            temp.guts += data.guts;
            temp.gluttonous += data.gluttonous;
        }

        data = GetRaceMst_Paramater(17, face_id, face_level);
        if (data != null)
        {
            temp.speed += data.speed;
            temp.stamina += data.stamina;
            temp.guts += data.guts;
            temp.gluttonous += data.gluttonous;
        }

        data = GetRaceMst_Paramater(16, body_id, body_level);
        if (data != null)
        {
            temp.speed += data.speed;
            temp.stamina += data.stamina;
            temp.guts += data.guts;
            temp.gluttonous += data.gluttonous;
        }

        return temp;
    }
    #endregion

    #region 背景装飾
    public List<Mst_Decoration> GetDecorationList()
    {
        if (dbManager == null)
        {
            return null;
        }
        // Loads rows that are not deleted, plus any row whose event_id equals
        // EventRankingManager.EventDesignNo, even if it is deleted. The number is concatenated
        // into the SQL. Results are sorted by sort_id.
        string queryString = " SELECT * FROM mst_decoration where delete_flag = 0 or event_id = " 
                                + EventRankingManager.EventDesignNo + " order by sort_id asc";
        List<Mst_Decoration> rows = dbManager.Query<Mst_Decoration>(queryString);

        if (rows.Count >= 1)
        {
            return rows;
        }
        // An empty result gives null here rather than an empty list, so callers must check for it.
        return null;
    }

    /// <summary>
    /// Ignores delete_flag and event_id, so deleted and event rows are included.
    /// </summary>
    public List<Mst_Decoration> GetDecorationListAll()
    {
        if (dbManager == null)
        {
            return null;
        }
        string queryString = " SELECT * FROM mst_decoration order by sort_id asc";
        List<Mst_Decoration> rows = dbManager.Query<Mst_Decoration>(queryString);

        if (rows.Count >= 1)
        {
            return rows;
        }
        return null;
    }

    public Mst_Decoration GetDecorationData(int id)
    {
        if (dbManager == null)
        {
            return null;
        }
        string queryString = " SELECT * FROM mst_decoration where "
                                + " id = ?";

        List<Mst_Decoration> rows = dbManager.Query<Mst_Decoration>(queryString, id);

        if (rows.Count >= 1)
        {
            return rows[0];
        }
        return null;
    }

    #endregion

    #region エフェクト
    public List<Mst_Effect> GetEffectList()
    {
        if (dbManager == null)
        {
            return null;
        }
        string queryString = " SELECT * FROM mst_effect order by id asc";
        List<Mst_Effect> rows = dbManager.Query<Mst_Effect>(queryString);

        if (rows.Count >= 1)
        {
            return rows;
        }
        return null;
    }

    public Mst_Effect GetEffectData(int id)
    {
        if (dbManager == null)
        {
            return null;
        }
        string queryString = " SELECT * FROM mst_effect where "
                                + " id = ?";

        List<Mst_Effect> rows = dbManager.Query<Mst_Effect>(queryString, id);

        if (rows.Count >= 1)
        {
            return rows[0];
        }
        return null;
    }
    #endregion

    #region スキル3種類
    /// <summary>
    /// Each member has an explicit value, so reordering members does not change the numbers.
    /// </summary>
    public enum SkillType
    {
        Random = 1,
        Choose = 2,
        Score = 3
    }
    #endregion

    #region スキルブロック
    public enum SkillBlock
    {
        One = 1,
        Plus = 2,
        LineY = 3,
        LineX = 4,
        Bomb = 5
    }
    #endregion

    #region ゲット条件
    public enum ConditionType
    {
        Stage = 1,
    }
    #endregion

    #region 購入アイテム種類
    public enum ItemType
    {
        Diamond = 1,
        Coin = 2
    }
    #endregion

    #region 特別ステージ番号
    /// <summary>
    /// All values are negative, so a stage_no equal to any of them is left out by the "stage_no
    /// &gt;= 0" query above.
    /// </summary>
    public enum SpecialStageNo
    {
        EventOnly = -1,
        Purchase = -2,
        Mix = -3,
        StageStart = -4,
        StageContinue = -5,
        Badge = -6,
        Love = -7,
        Diamond = -8,
        Invite = -9,
        Gacha = -10,
        Collection = -11,
        SpecialEvent = -12,
    }
    #endregion
}

#region テーブル

#region 猫マスタ
/// <summary>
/// Row of mst_cat. Each condition_patternsN column is paired with its condition_patternsN_value
/// column.
/// </summary>
public class Mst_Cat
{
    [PrimaryKey]
    public int id { get; set; }
    public string name { get; set; }
    public string name_en { get; set; }
    public int image_id { get; set; }
    public int pattern_id { get; set; }
    public int size { get; set; }
    public int need_stroke { get; set; }
    public int need_eat { get; set; }
    public int skill_id { get; set; }
    public int skill_score_id { get; set; }
    public int skill_value { get; set; }
    public int stage_no { get; set; }
    public int condition_patterns1 { get; set; }
    public int condition_patterns1_value { get; set; }
    public int condition_patterns2 { get; set; }
    public int condition_patterns2_value { get; set; }
    public int condition_patterns3 { get; set; }
    public int condition_patterns3_value { get; set; }
    public string description { get; set; }
    public string detail { get; set; }
    public int price_type { get; set; }
    public int price { get; set; }
    public int sale_type { get; set; }
    public int sale_price { get; set; }
}
#endregion


#region レベル
public class Mst_Level
{
    [PrimaryKey]
    public int id { get; set; }
    public int star { get; set; }
    public int item_type { get; set; }
    public int item_num { get; set; }
}
#endregion

#region マッチスキル
public class Mst_Skill
{
    [PrimaryKey]
    public int id { get; set; }
    public int type { get; set; }
    public int change { get; set; }
    public int block { get; set; }
    public int power { get; set; }
    public int time { get; set; }
    public string description { get; set; }
    public string description_en { get; set; }
}
#endregion

#region ミックス
public class Mst_Mix
{
    [PrimaryKey]
    public int id { get; set; }
    public int probability1 { get; set; }
    public int probability2 { get; set; }
    public int probability3 { get; set; }
    public int probability4 { get; set; }
    public int probability5 { get; set; }
    public int born_id1 { get; set; }
    public int born_id2 { get; set; }
    public int born_id3 { get; set; }
    public int born_id4 { get; set; }
    public int born_id5 { get; set; }
}
#endregion

#region ステージコイン数量
public class Mst_Stage_Coin
{
    [PrimaryKey]
    public int id { get; set; }
    public int star1 { get; set; }
    public int star2 { get; set; }
    public int star3 { get; set; }
}
#endregion

#region トレーニング
public class Mst_Training
{
    [PrimaryKey]
    public int id { get; set; }
    public int exp { get; set; }
    public int stamina { get; set; }
    public int item_type { get; set; }
    public int item_num { get; set; }
}
#endregion

#region コレクション
public class Mst_Collection
{
    [PrimaryKey]
    public int id { get; set; }
    public int condition { get; set; }
    public int condition_value { get; set; }
    public string description { get; set; }
}
#endregion

#region レース対戦ネコ
/// <summary>
/// The difficult column is the filter used by GetRaceMst_RivalList.
/// </summary>
public class Mst_Race_Rival
{
    [PrimaryKey]
    public int id { get; set; }
    public int difficult { get; set; }
    public int cpu_level { get; set; }
    public int head_item { get; set; }
    public int clothes_item { get; set; }
    public int face_item { get; set; }
    public int speed { get; set; }
    public int gluttonous { get; set; }
    public int stamina { get; set; }
    public int guts { get; set; }
}
#endregion

#region 装飾マスタ
/// <summary>
/// The delete_flag, event_id and sort_id columns used by the queries above have no property here,
/// so queries filter and sort on them but do not load them.
/// </summary>
public class Mst_Decoration
{
    [PrimaryKey]
    public int id { get; set; }
    public string name_jp { get; set; }
    public string name { get; set; }
    public int price_type { get; set; }
    public int price { get; set; }
    public int sale_type { get; set; }
    public int sale_price { get; set; }
    public int size_x { get; set; }
    public int size_y { get; set; }
    public int collider_x { get; set; }
    public int collider_y { get; set; }
    public int collider_size_x { get; set; }
    public int collider_size_y { get; set; }
    public int wallYTopGap { get; set; }
    public int wallYUnderGap { get; set; }
    public int wallXLeftGap { get; set; }
    public int wallXRightGap { get; set; }
    public int appealRibbon { get; set; }
    public int sound { get; set; }
    public int animation { get; set; }
}
#endregion

#region 演出マスタ
public class Mst_Effect
{
    [PrimaryKey]
    public int id { get; set; }
    public string name_jp { get; set; }
    public string name { get; set; }
    public int price_type { get; set; }
    public int price { get; set; }
}
#endregion

#region アクセサリ
/// <summary>
/// Only type is marked as the key, but GetRaceMst_Paramater matches on type, id and level together.
/// </summary>
public class Mst_Accessory
{
    [PrimaryKey]
    public int type { get; set; }
    public int id { get; set; }
    public int level { get; set; }
    public int speed { get; set; }
    public int gluttonous { get; set; }
    public int stamina { get; set; }
    public int guts { get; set; }
}
#endregion

#region セール
/// <summary>
/// start_time and end_time are mapped as DateTime, unlike the int and string columns elsewhere.
/// </summary>
public class Mst_Sale
{
    [PrimaryKey]
    public int id { get; set; }
    public int active_flag { get; set; }
    public int scene { get; set; }
    public int sales_img { get; set; }
    public string item_info { get; set; }
    public int before { get; set; }
    public int after { get; set; }
    public int conditions_1 { get; set; }
    public int conditions_1_num { get; set; }
    public int conditions_2 { get; set; }
    public int conditions_2_num { get; set; }
    public int forcing { get; set; }
    public int need_ver { get; set; }
    public int sale_time { get; set; }
    public string title_jp { get; set; }
    public string title_en { get; set; }
    public System.DateTime start_time { get; set; }
    public System.DateTime end_time { get; set; }
}

#endregion
#endregion
