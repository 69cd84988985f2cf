/*
 * Reads and writes the game's local SQLite save data through a SimpleSQLManager set in the
 * Inspector, and returns defaults when that manager is missing. The tables are stage progress,
 * integer and string key-value data, scores, and Tbl_User_Item, which holds every owned cat and
 * item. Each user-item row is found by category_id, item_id and state03, where state03 tells apart
 * copies of one item, and use_flag records where the row sits: sold, mating, unplaced or placed.
 * Most state columns mean different things per category, such as position, cooldown or scale, so
 * callers must pass values in the layout each update expects.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using SimpleSQL;

/// <summary>
/// Persists across scene loads, and later copies destroy themselves, so the first instance and its
/// dbManager serve the whole session.
/// </summary>
public class ORMAccess : MonoBehaviour
{
    /// <summary>
    /// Values are stored as category_id, so renumbering an entry breaks existing saves. Numbering
    /// starts at 1, and Head (15) to Face (17) form the range that GetEquipAccesoryList queries.
    /// </summary>
    public enum CategoryType
    {
        Cat = 1,    //猫
        Bed,      //寝床
        Bowl,     //食器
        Pool,     //プール
        Ground,   //庭
        Toy,      //着せ替え
        Food,     //餌
        BackGround,   //背景
        Fence,    //柵
        Hurdle,   //ハードル
        Decoration,   //装飾
        Wheel,    //回転車
        Slide,    //滑り台
        Swing,    //ブランコ
        Head, //頭
        Clothes, //体
        Face,  //顔
        Perch, //止まり木
        Sale, //売却物
        Stamp, //スタンプ
        Effect,//エフェクト
        Max, //最大値
    }

    /// <summary>
    /// Stored in use_flag. Queries use -5 to leave out sold rows, -1 for owned but unplaced items,
    /// and 0 for placed items.
    /// </summary>
    public enum UseFlagType
    {
        Sell = -5,              //売却済み
        CouplingEnd = -4,       //交配終了
        Coupling = -3,          //交配中
        Waiting = -2,           //交配待ち
        Get = -1,               //未配置
        Cage1 = 0,              //配置中
    }

    /// <summary>
    /// Written into state05 by UpdatePosition and by the five-argument UpdateDataItem.
    /// </summary>
    public enum State05Type
    {
        NotUse = 0,
        Use = 1,
        LastUse = 2,
    }

    /// <summary>
    /// IdentityNo (3) and Scale (4) line up with state03, which every item query matches as the
    /// identity number, and with state04, which InsertDataItem fills with a cat's scale. SkillTime
    /// (6) and SkillUnlock (7) match the columns that UpdateSkillRestTime and UnlockSkill write.
    /// </summary>
    public enum StateType
    {
        Stroke = 1,
        Eat = 2,
        IdentityNo = 3,
        Scale = 4,
        CoupleTime = 5,             //交配残時間
        SkillTime = 6,              //スキル発動残時間
        SkillUnlock = 7,            //スキル解放
        FeelingTime = 8,            //情緒更新残時間
        Effect = 9,                 //エフェクト
    }

    public SimpleSQLManager dbManager;
    /// <summary>
    /// Static, so it is shared by every instance and is never reset during the session.
    /// </summary>
    private static bool objCreated = false;
	void Awake () {
        if (!objCreated)
        {
            DontDestroyOnLoad(gameObject);
            objCreated = true;
        }
        else Destroy(gameObject);
    }

    #region Tbl_Stage
    /// <summary>
    /// Returns the first row for the mode and stage. When there is no row or no manager, it returns
    /// a new Tbl_Stage with default fields, never null.
    /// </summary>
    public Tbl_Stage GetStage(int gamemode, int stageid)
    {
        if (dbManager == null)
        {
            return new Tbl_Stage();
        }

        string queryCommand = " SELECT * FROM Tbl_Stage where Game_Mode = ? and Stage_id = ?";
        List<Tbl_Stage> stage = dbManager.Query<Tbl_Stage>(queryCommand,gamemode,stageid);
        if (stage.Count >= 1)
        {
            return stage[0];
        }

        return new Tbl_Stage();
    }
    /// <summary>
    /// Always returns a list. It is empty when there is no manager or no row.
    /// </summary>
    public List<Tbl_Stage> GetStageList(int gamemode)
    {
        if (dbManager == null)
        {
            return new List<Tbl_Stage>();
        }

        string queryCommand = " SELECT * FROM Tbl_Stage where Game_Mode = ?";
        List<Tbl_Stage> stages = dbManager.Query<Tbl_Stage>(queryCommand,gamemode);
        if (stages.Count >= 1)
        {
            return stages;
        }

        return new List<Tbl_Stage>();
    }

    /// <summary>
    /// Upsert: it updates Stage_Data if the row exists, or inserts one otherwise. The insert
    /// depends on the table's column order being Game_Mode, Stage_Id, Stage_Data.
    /// </summary>
    public void UpdateStage(int gamemode,int stage,int stagestatus)
    {
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " SELECT * FROM Tbl_Stage where Game_Mode = ? and Stage_Id = ? ";
        List<Tbl_Stage> item = dbManager.Query<Tbl_Stage>(queryCommand, gamemode, stage);
        if (item.Count > 0)
        {
            queryCommand = " Update Tbl_Stage set Stage_Data = ?  Where   Game_Mode = ? and Stage_Id = ?";
            dbManager.Execute(queryCommand, stagestatus, gamemode, stage);
        }
        else
        {
            queryCommand = " INSERT INTO Tbl_Stage VALUES(?, ?, ?);";
            dbManager.Execute(queryCommand, gamemode, stage, stagestatus);
        }
    }

    /// <summary>
    /// Removes every stage row in every game mode, including the created stages stored under mode
    /// 100.
    /// </summary>
    public void DeleteStage()
    {
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " delete from Tbl_Stage";
        dbManager.Execute(queryCommand);
    }

    /// <summary>
    /// The int mode is put straight into the SQL text, so the query takes no parameters.
    /// </summary>
    public void DeleteStageType(int gamemode)
    {
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " delete from Tbl_Stage where Game_Mode = " + gamemode;
        dbManager.Execute(queryCommand);
    }

    #endregion Tbl_Stage

    #region Tbl_Data
    /// <summary>
    /// Returns every key-value row in ascending Id order, or an empty list.
    /// </summary>
    public List<Tbl_Data_Int> GetDataInt()
    {
        if (dbManager == null)
        {
            return new List<Tbl_Data_Int>();
        }

        string queryCommand = " SELECT * FROM Tbl_Data_Int order by Id asc";
        List<Tbl_Data_Int> db = dbManager.Query<Tbl_Data_Int>(queryCommand);
        if (db.Count >= 1)
        {
            return db;
        }

        return new List<Tbl_Data_Int>();
    }

    /// <summary>
    /// Returns a new default object when the Id is absent, so callers cannot tell a missing key
    /// from a stored default.
    /// </summary>
    public Tbl_Data_Int GetDataInt(int id)
    {
        if (dbManager == null)
        {
            return new Tbl_Data_Int();
        }

        // Reads Tbl_Data_Int, like the list overload and the writers.
        string queryCommand = " SELECT * FROM Tbl_Data_Int Where ID = ?";
        List<Tbl_Data_Int> db = dbManager.Query<Tbl_Data_Int>(queryCommand, id);
        if (db.Count >= 1)
        {
            return db[0];
        }

        return new Tbl_Data_Int();
    }

    /// <summary>
    /// Only updates. If the Id has no row, nothing changes, so the caller must use InsertDataInt2
    /// for a new key.
    /// </summary>
    public void UpdateDataInt2(int id, int data)
    {
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_Data_Int set Data = ?  Where Id = ?;";
        dbManager.Execute(queryCommand, data, id);
    }
    /// <summary>
    /// Positional insert into (Id, Data). It does not check for an existing Id first.
    /// </summary>
    public void InsertDataInt2(int id, int data)
    {
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " INSERT INTO Tbl_Data_Int VALUES(?, ?);";
        dbManager.Execute(queryCommand, id, data);
    }
    #endregion Tbl_Data

    #region Tbl_Data_Str
    /// <summary>
    /// Same pattern as the integer table, but the Data values are strings.
    /// </summary>
    public List<Tbl_Data_Str> GetDataStr()
    {
        if (dbManager == null)
        {
            return new List<Tbl_Data_Str>();
        }

        string queryCommand = " SELECT * FROM Tbl_Data_Str order by Id asc";
        List<Tbl_Data_Str> db = dbManager.Query<Tbl_Data_Str>(queryCommand);
        if (db.Count >= 1)
        {
            return db;
        }

        return new List<Tbl_Data_Str>();
    }

    public Tbl_Data_Str GetDataStr(int id)
    {
        if (dbManager == null)
        {
            return new Tbl_Data_Str();
        }

        string queryCommand = " SELECT * FROM Tbl_Data_Str Where ID = ?";
        List<Tbl_Data_Str> db = dbManager.Query<Tbl_Data_Str>(queryCommand, id);
        if (db.Count >= 1)
        {
            return db[0];
        }

        return new Tbl_Data_Str();
    }

    /// <summary>
    /// Like UpdateDataInt2, this affects no row when the Id has not been inserted yet.
    /// </summary>
    public void UpdateDataStr2(int id, string data)
    {
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_Data_Str set Data = ?  Where Id = ?";
        dbManager.Execute(queryCommand, data, id);
    }
    public void InsertDataStr2(int id, string data)
    {
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " INSERT INTO Tbl_Data_Str VALUES(?, ?);";
        dbManager.Execute(queryCommand, id, data);
    }
    #endregion Tbl_Data_Str

    #region Tbl_Score
    /// <summary>
    /// Sorted by score from high to low, so index 0 is the best entry.
    /// </summary>
    public List<Tbl_Score> GetDataScore()
    {
        if (dbManager == null)
        {
            return new List<Tbl_Score>();
        }

        string queryCommand = " SELECT * FROM Tbl_Score order by Score desc ";
        List<Tbl_Score> db = dbManager.Query<Tbl_Score>(queryCommand);
        if (db.Count >= 1)
        {
            return db;
        }

        return new List<Tbl_Score>();
    }

    /// <summary>
    /// Despite the name, this always adds a new row and never overwrites one. It needs
    /// SaveData.instance to be loaded, because it reads the user name from it.
    /// </summary>
    public void UpdateDataScore(int score)
    {
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " INSERT INTO Tbl_Score VALUES(?, ?, ?, ?);";
        // The timestamp uses local time in a zero-padded year-first format, so sorting it as text
        // matches time order.
        dbManager.Execute(queryCommand, score, SaveData.instance.data.userName, Global.country, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
    }
    #endregion Tbl_Score

    /// <summary>
    /// データ挿入
    /// </summary>
    /// <param name="categoryType">カテゴリID</param>
    /// <param name="itemNo">アイテムID</param>
    /// <param name="state01">状態01</param>
    /// <param name="state02">状態02</param>
    /// <param name="identityNo">識別番号</param>
    /// <param name="state04">状態04</param>
    /// <param name="state05">状態05</param>
    /// <param name="state06">状態06</param>
    /// <param name="state07">状態07</param>
    /// <param name="state08">状態08</param>
    /// <param name="state09">状態09</param>
    /// <param name="state10">状態10</param>
    /// <param name="useFlagType">使用フラグ</param>
    public int InsertDataItem(CategoryType categoryType, int itemNo, int state01, int state02, int identityNo, int state04, 
        int state05, int state06, int state07, int state08, int state09, int state10, UseFlagType useFlagType)
    {
        // Returns -1 without writing anything when there is no manager. Otherwise it returns
        // itemNo, which is not a generated row id.
        if (dbManager == null)
        {
            return -1;
        }

        // Cats get derived fields: a state04 of 0 or 100 is replaced with a size-based scale from
        // the cat master data.
        if (categoryType == CategoryType.Cat)
        {
            if (state04 == 0 || state04 == 100)
            {
                var mstData = SaveData.instance.oRMAccessMst.GetMstCat(itemNo);
                state04 = MainManager.NewHamsterScale(mstData.size);
            }

            // Counted before the insert, so the first copy of a cat item gets state06 = 0 and
            // every later copy gets 1. For example, with two existing rows for item 7, the third
            // gets 1. Sold rows still count.
            state06 = GetCatTypeNumFirst(itemNo) == 0 ? 0 : 1;
        }



        // Thirteen parameters fill fourteen columns, because the fourth column is a fixed literal.
        // The order must match the table layout, with identityNo landing in state03.
        string queryCommand = " INSERT INTO Tbl_User_Item VALUES(?, ?, ?, '', ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
        dbManager.Execute(queryCommand, (int)categoryType, itemNo, useFlagType, state01, state02, identityNo,
            state04, state05, state06, state07, state08, state09, state10);

        return itemNo;
    }

    /// <summary>
    /// データ更新
    /// 使用、非使用切り替え用
    /// </summary>
    /// <param name="categoryType">カテゴリID</param>
    /// <param name="catNo">アイテムID</param>
    /// <param name="useFlagType">使用フラグ</param>
    public void UpdateDataItem(CategoryType categoryType, int catNo, int identityNo , UseFlagType useFlagType)
    {
        //接続してない場合は処理しない
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_User_Item set use_flag = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        dbManager.Execute(queryCommand, (int)useFlagType, catNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// データ更新
    /// 使用、非使用切り替え用(アイテム１種でまとめて使用する物)
    /// </summary>
    public void UpdateDataItem(CategoryType categoryType, int catNo, int identityNo, UseFlagType useFlagType,State05Type state05Type)
    {
        //接続してない場合は処理しない
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_User_Item set use_flag = ?, state05 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        dbManager.Execute(queryCommand, (int)useFlagType, (int)state05Type, catNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// データ更新
    /// 装飾品用
    /// </summary>
    public void UpdateDataItem(CategoryType categoryType, int catNo, int identityNo, UseFlagType useFlagType, int x, int y, int f)
    {
        //接続してない場合は処理しない
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_User_Item set use_flag = ?, state01 = ?, state02 = ?, state05 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        dbManager.Execute(queryCommand, (int)useFlagType,x,y,f, catNo, (int)categoryType, identityNo);
    }


    /// <summary>
    /// There is no state03 filter, so every row of this item and category gets the same flag, and
    /// itemNum is written into state01.
    /// </summary>
    public void UpdateDataItem(CategoryType categoryType, int catNo, UseFlagType useFlagType, int itemNum)
    {
        //接続してない場合は処理しない
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_User_Item set use_flag = ?, state01 = ? WHERE item_id = ? and category_id = ?";
        dbManager.Execute(queryCommand, (int)useFlagType, itemNum, catNo, (int)categoryType);
    }

    /// <summary>
    /// stateNo selects the column by appending to "state0", so stateNo 5 targets state05. The
    /// method adds value, then reads the column back. For example, state05 = 3 and value 2 gives 5.
    /// It returns -1 when there is no manager or the row is not found.
    /// </summary>
    public int AddDataState(CategoryType categoryType, int itemNo,int identityNo, int stateNo, int value)
    {
        //接続してない場合は処理しない
        if (dbManager == null)
        {
            return -1;
        }

        // The increment happens inside SQL, so the stored value is used rather than a cached copy.
        string queryCommand = " Update Tbl_User_Item set state0" + stateNo + " = state0" + stateNo + " + ? WHERE item_id = ? and category_id = ? and state03 = ?";
        dbManager.Execute(queryCommand, value, itemNo, (int)categoryType,identityNo);

        queryCommand = "select state0" + stateNo + " as id from Tbl_User_Item where item_id = ? and category_id = ? and state03 = ?";

        var isCatch = false;
        // The alias "id" maps the chosen column onto Tbl_Utility.id. isCatch reports whether a
        // record was read.
        Tbl_Utility james = dbManager.QueryFirstRecord<Tbl_Utility>(out isCatch, queryCommand,itemNo, (int)categoryType, identityNo);
        if (isCatch == true)
        {
            return james.id;
        }

        return -1;
    }

    /// <summary>
    /// Same column selection as AddDataState, but it overwrites instead of adding.
    /// </summary>
    public void UpdateDataState(CategoryType categoryType, int itemNo, int identityNo, int stateNo, int value)
    {
        //接続してない場合は処理しない
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_User_Item set state0" + stateNo + " = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        dbManager.Execute(queryCommand, value, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// The added state04 match narrows the update further. If the stored scale differs, no row
    /// changes.
    /// </summary>
    public void UpdateDataState(CategoryType categoryType, int itemNo, int identityNo,int state04, int stateNo, int value)
    {
        //接続してない場合は処理しない
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_User_Item set state0" + stateNo + " = ? WHERE item_id = ? and category_id = ? and state03 = ? and state04 = ?";
        dbManager.Execute(queryCommand, value, itemNo, (int)categoryType, identityNo, state04);
    }

    /// <summary>
    /// ハムスターの名前更新用
    /// </summary>
    public void UpdateName(CategoryType categoryType, int itemNo,int identityNo, string name)
    {
        //接続してない場合は処理しない
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_User_Item set name = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        dbManager.Execute(queryCommand, name, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// 対象装飾品の位置を変更する
    /// </summary>
    public void UpdatePosition(CategoryType categoryType, int itemNo,int identityNo,Vector2 pos,ORMAccess.State05Type state05Type)
    {
        //接続してない場合は処理しない
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_User_Item set state01 = ?, state02 = ?, state05 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        dbManager.Execute(queryCommand, (int)pos.x, (int)pos.y, (int)state05Type, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// 配置用装飾アイテムのクールタイム更新
    /// </summary>
    public void UpdateRestTime(CategoryType categoryType, int itemNo, int identityNo, int restTime, UseFlagType useFlagType)
    {
        //接続してない場合は処理しない
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_User_Item set state05 = ?, use_flag = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        dbManager.Execute(queryCommand, restTime,(int)useFlagType, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// ハムスター専用
    /// </summary>
    public void UpdateSkillRestTime(CategoryType categoryType, int itemNo, int identityNo, int restTime)
    {
        //接続してない場合は処理しない
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_User_Item set state06 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        dbManager.Execute(queryCommand, restTime, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// ハムスター専用
    /// スキルを解放する
    /// </summary>
    public void UnlockSkill(CategoryType categoryType, int itemNo, int identityNo)
    {
        //接続してない場合は処理しない
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update Tbl_User_Item set state07 = 1 WHERE item_id = ? and category_id = ? and state03 = ?";
        dbManager.Execute(queryCommand, itemNo, (int)categoryType, identityNo);
    }

    /// <summary>
    /// データ取得
    /// </summary>
    /// <param name="categoryID">カテゴリ</param>
    /// <param name="itemId">アイテムID</param>
    public Tbl_User_Item GetDataItem(CategoryType categoryID,int itemId,int identifer)
    {
        if (dbManager == null)
        {
            return null;
        }

        string queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id = " + (int)categoryID +
                                " and item_id = " + itemId + " and state03 = " + identifer + " limit 1";
        List<Tbl_User_Item> db = dbManager.Query<Tbl_User_Item>(queryCommand);
        if (db != null && db.Count >= 1)
        {
            return db[0];
        }

        return null;
    }

    /// <summary>
    /// データ取得
    /// </summary>
    /// <param name="categoryID">カテゴリ</param>
    public List<Tbl_User_Item> GetDataItemList(CategoryType categoryID)
    {
        if (dbManager == null)
        {
            return new List<Tbl_User_Item>();
        }

        string queryCommand = string.Empty;

        // Cat rows keep sold entries and sort by identity number within each item. Other
        // categories leave out sold rows.
        if (categoryID == CategoryType.Cat)
        {
            queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id = " + (int)categoryID + " order by item_id , state03 asc ";
        }
        else
        {
            queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id = " + (int)categoryID + " and use_flag != -5 order by item_id asc ";
        }

        List<Tbl_User_Item> db = dbManager.Query<Tbl_User_Item>(queryCommand);
        if (db.Count >= 1)
        {            
            return db;
        }

        return new List<Tbl_User_Item>();
    }

    /// <summary>
    /// Matches one exact use_flag. The category_id sort has no effect, since only one category is
    /// selected.
    /// </summary>
    public List<Tbl_User_Item> GetDataItemList(CategoryType categoryID, UseFlagType useFlagType)
    {
        if (dbManager == null)
        {
            return new List<Tbl_User_Item>();
        }

        string queryCommand = " SELECT * FROM Tbl_User_Item WHERE use_flag = " + (int)useFlagType + " and category_id = " + (int)categoryID +
                                            " order by category_id asc, item_id asc ";

        List<Tbl_User_Item> db = dbManager.Query<Tbl_User_Item>(queryCommand);
        if (db.Count >= 1)
        {
            return db;
        }

        return new List<Tbl_User_Item>();
    }

    /// <summary>
    /// Returns the lowest item_id with this flag, or -1 when none exists.
    /// </summary>
    public int GetDataItemOneId(CategoryType categoryID,UseFlagType useFlagType)
    {
        var list = GetDataItemList(categoryID,useFlagType);

        if (list.Count >= 1)
        {
            return list[0].item_id;
        }

        return -1;
    }

    public int GetDataItemRandomOneId(CategoryType categoryID, UseFlagType useFlagType)
    {
        var list = GetDataItemList(categoryID, useFlagType);

        if (list.Count >= 1)
        {
            // The integer Random.Range excludes its upper bound, so a list of 3 gives index 0, 1
            // or 2.
            return list[UnityEngine.Random.Range(0, list.Count)].item_id;
        }

        return -1;
    }

    /// <summary>
    /// Returns null, not an empty object, when no row has this flag.
    /// </summary>
    public Tbl_User_Item GetDataItemOne(CategoryType categoryID, UseFlagType useFlagType)
    {
        var list = GetDataItemList(categoryID, useFlagType);

        if (list.Count >= 1)
        {
            return list[0];
        }

        return null;
    }

    /// <summary>
    /// Has the same filter as GetDataItem but no limit. It returns the first row, or null.
    /// </summary>
    public Tbl_User_Item GetDataItemOne(CategoryType categoryType, int catNo, int identityNo)
    {
        if (dbManager == null)
        {
            return null;
        }

        string queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id = " + (int)categoryType +
                             " and item_id = " + catNo + " and state03 = " + identityNo +
                                            " order by category_id asc, item_id asc ";

        List<Tbl_User_Item> db = dbManager.Query<Tbl_User_Item>(queryCommand);
        if (db.Count >= 1)
        {
            return db[0];
        }

        return null;
    }

    /// <summary>
    /// Returns null when there is no manager, but an empty list when no rows match, so callers must
    /// handle both.
    /// </summary>
    public List<Tbl_User_Item> GetDataItemList(CategoryType categoryType, int catNo)
    {
        if (dbManager == null)
        {
            return null;
        }

        string queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id = " + (int)categoryType +
                             " and item_id = " + catNo +
                                            " order by category_id asc, item_id asc ";

        List<Tbl_User_Item> db = dbManager.Query<Tbl_User_Item>(queryCommand);
        if (db.Count >= 1)
        {
            return db;
        }

        return new List<Tbl_User_Item>();
    }

    //ハムスター専用
    #region Hamster Only

    public List<Tbl_User_Item> GetCatList()
    {
        if (dbManager == null)
        {
            return null;
        }

        string queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id = " + (int)ORMAccess.CategoryType.Cat + " and use_flag != -5 " +
                            " order by item_id asc, state03 asc ";

        List<Tbl_User_Item> db = dbManager.Query<Tbl_User_Item>(queryCommand);
        if (db.Count >= 1)
        {
            return db;
        }

        return new List<Tbl_User_Item>();
    }

    /// <summary>
    /// Like GetCatList, but keeps only rows whose state09 is 0.
    /// </summary>
    public List<Tbl_User_Item> GetCatListNoEffect()
    {
        if (dbManager == null)
        {
            return null;
        }

        string queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id = " + (int)ORMAccess.CategoryType.Cat + " and use_flag != -5" + 
                                " and state09 = 0 order by item_id asc, state03 asc ";

        List<Tbl_User_Item> db = dbManager.Query<Tbl_User_Item>(queryCommand);
        if (db.Count >= 1)
        {
            return db;
        }

        return new List<Tbl_User_Item>();
    }

    /// <summary>
    /// GROUP BY gives one row per cat item_id. SQLite chooses which row of the group supplies the
    /// other columns.
    /// </summary>
    public List<Tbl_User_Item> GetCatTypeList()
    {
        if (dbManager == null)
        {
            return null;
        }

        string queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id = " + (int)CategoryType.Cat + 
                                " group by item_id order by category_id asc, item_id asc ";

        List<Tbl_User_Item> db = dbManager.Query<Tbl_User_Item>(queryCommand);
        if (db.Count >= 1)
        {
            return db;
        }

        return new List<Tbl_User_Item>();
    }
    /// <summary>
    /// Counts every row for the cat item, including sold ones. InsertDataItem uses this count to
    /// decide state06.
    /// </summary>
    public int GetCatTypeNumFirst(int catNo)
    {
        if (dbManager == null)
        {
            return 0;
        }

        string queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id = " + (int)CategoryType.Cat +
            " and item_id = " + catNo;

        List<Tbl_User_Item> db = dbManager.Query<Tbl_User_Item>(queryCommand);
        return db.Count;
    }

    /// <summary>
    /// Treats a cat as adult when state04 is above 80 or equal to -1. For example, 81 counts and 80
    /// does not. Sold cats are left out.
    /// </summary>
    public List<Tbl_User_Item> GetCatTypeNum(int catNo)
    {
        if (dbManager == null)
        {
            return new List<Tbl_User_Item>();
        }

        string queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id = " + (int)CategoryType.Cat +
            " and item_id = " + catNo + " and (state04 > 80 or state04 =-1) and use_flag != -5";

        var db = dbManager.Query<Tbl_User_Item>(queryCommand);
        return db;
    }

    /// <summary>
    /// Uses the same adult rule as GetCatTypeNum, but across every cat item.
    /// </summary>
    public int GetCatAdultNum()
    {
        if (dbManager == null)
        {
            return 0;
        }

        string queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id = " + (int)CategoryType.Cat + " and (state04 > 80 or state04 =-1) and use_flag != -5";

        List<Tbl_User_Item> db = dbManager.Query<Tbl_User_Item>(queryCommand);
        return db.Count;
    }

    /// <summary>
    /// Runs the same grouped query as GetCatTypeList.
    /// </summary>
    public List<Tbl_User_Item> GetCatTypeNum()
    {
        if (dbManager == null)
        {
            return null;
        }

        string queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id = " + (int)CategoryType.Cat +
                                " group by item_id order by category_id asc, item_id asc ";
                                
        List<Tbl_User_Item> db = dbManager.Query<Tbl_User_Item>(queryCommand);
        if (db.Count >= 1)
        {
            return db;
        }

        return new List<Tbl_User_Item>();
    }

    /// <summary>
    /// Returns owned, unplaced items in the Head to Face categories (15 to 17).
    /// </summary>
    public List<Tbl_User_Item> GetEquipAccesoryList()
    {
        if (dbManager == null)
        {
            return null;
        }

        string queryCommand = " SELECT * FROM Tbl_User_Item WHERE category_id >= " + (int)ORMAccess.CategoryType.Head +
                                                            " and category_id <= " + (int)ORMAccess.CategoryType.Face +
                                                            " and use_flag = " + (int)ORMAccess.UseFlagType.Get +
                                                            " order by category_id asc";

        List<Tbl_User_Item> db = dbManager.Query<Tbl_User_Item>(queryCommand);
        if (db.Count >= 1)
        {
            return db;
        }

        return new List<Tbl_User_Item>();
    }
    #endregion Hamster Only


    /// <summary>
    /// Removes every owned item and cat row.
    /// </summary>
    public void DeleteUserItem()
    {
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " delete from Tbl_User_Item";
        dbManager.Execute(queryCommand);
    }

    /// <summary>
    /// Stores created stages under a fixed Game_Mode of 100. Returns true only when a new row was
    /// inserted, and false on update or when there is no manager.
    /// </summary>
    public bool UpdateStageCreate(int stage, int stagestatus)
    {
        if (dbManager == null)
        {
            return false;
        }

        string queryCommand = " SELECT * FROM Tbl_Stage where Game_Mode = 100 and Stage_Id = ? ";
        List<Tbl_Stage> item = dbManager.Query<Tbl_Stage>(queryCommand,stage);
        if (item.Count > 0)
        {
            queryCommand = " Update Tbl_Stage set Stage_Data = ?  Where   Game_Mode = 100 and Stage_Id = ?";
            dbManager.Execute(queryCommand, stagestatus,stage);
            return false;
        }
        else
        {
            queryCommand = " INSERT INTO Tbl_Stage VALUES(100, ?, ?);";
            dbManager.Execute(queryCommand, stage, stagestatus);
            return true;
        }
    }

    /// <summary>
    /// Returns null when the created stage does not exist.
    /// </summary>
    public Tbl_Stage LoadStageCreate(int stage)
    {
        if (dbManager == null)
        {
            return null;
        }

        string queryCommand = " SELECT * FROM Tbl_Stage where Game_Mode = 100 and Stage_Id = ? ";
        List<Tbl_Stage> item = dbManager.Query<Tbl_Stage>(queryCommand, stage);
        if (item.Count > 0)
        {
            return item[0];
        }

        return null;
    }

    /// <summary>
    /// Has no dbManager null check, unlike the other methods. Matches on item, category and identity
    /// number, so only this row gets these values.
    /// </summary>
    public void UpdateDataItemOrder(Tbl_User_Item item)
    {
        if (item == null)
        {
            return;
        }

        // Leaves state04, state05 and name unchanged. Item, category and state03 serve only as the
        // key.
        string queryCommand = " Update Tbl_User_Item set use_flag = ?, state01 = ?, state02 = ?, state06 = ?, state07 = ?, state08 = ?, state09 = ?, state10 = ? WHERE item_id = ? and category_id = ? and state03 = ?";
        dbManager.Execute(queryCommand, item.use_flag, item.state01, item.state02, item.state06, item.state07, item.state08, item.state09, item.state10, item.item_id, item.category_id, item.state03);
    }

    /// <summary>
    /// 配置されている装飾品の数を取得
    /// </summary>
    public int GetDecorationNum(int item_id)
    {
        if (dbManager == null)
        {
            return 0;
        }

        string queryCommand = " select * from Tbl_User_Item WHERE category_id = " + (int)CategoryType.Decoration
                                                                + " and item_id = ? and use_flag = -1";
        List<Tbl_User_Item> item = dbManager.Query<Tbl_User_Item>(queryCommand,item_id);
        if (item != null)
        {
            return item.Count;
        }

        return 0;
    }

    /// <summary>
    /// 対象装飾品の数(使用中、非使用中含む)
    /// </summary>
    public int GetDecorationNumAll(int item_id)
    {
        if (dbManager == null)
        {
            return 0;
        }

        string queryCommand = " select * from Tbl_User_Item WHERE category_id = " + (int)CategoryType.Decoration
                                                                + " and item_id = ? and use_flag != -5";
        List<Tbl_User_Item> item = dbManager.Query<Tbl_User_Item>(queryCommand, item_id);
        if (item != null)
        {
            return item.Count;
        }

        return 0;
    }

    /// <summary>
    /// These unplaced rows are the ones that UpdateDecorationSale can mark as sold.
    /// </summary>
    public List<Tbl_User_Item> GetDecorationSaleTarget(int item_id)
    {
        if (dbManager == null)
        {
            return null;
        }

        string queryCommand = " select * from Tbl_User_Item WHERE category_id = " + (int)CategoryType.Decoration
                                                                + " and item_id = ? and use_flag = -1";
        List<Tbl_User_Item> item = dbManager.Query<Tbl_User_Item>(queryCommand, item_id);
        if (item != null)
        {
            return item;
        }

        return null;
    }

    /// <summary>
    /// Changes a row only while it is unplaced (-1). Placed or already sold rows stay as they are.
    /// </summary>
    public void UpdateDecorationSale(int item_id,int identityNo)
    {
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " UPDATE Tbl_User_Item SET use_flag = -5 where category_id = " + (int)CategoryType.Decoration
                                                                + " and item_id = ? and use_flag = -1 and state03 = ?";
        dbManager.Execute(queryCommand, item_id, identityNo);
    }

    /// <summary>
    /// Matches regardless of use_flag, so sold rows can be returned too.
    /// </summary>
    public Tbl_User_Item GetDecorationItem(int item_id, int identityNo)
    {
        if (dbManager == null)
        {
            return null;
        }

        string queryCommand = " select * from Tbl_User_Item WHERE category_id = " + (int)CategoryType.Decoration
                                                                + " and item_id = ? and state03 = ?";
        List<Tbl_User_Item> item = dbManager.Query<Tbl_User_Item>(queryCommand, item_id, identityNo);
        if (item != null && item.Count > 0)
        {
            return item[0];
        }

        return null;
    }

    /// <summary>
    /// 対象エフェクトの数(使用中、非使用中含む)
    /// </summary>
    public int GetEffectNumAll(int item_id)
    {
        if (dbManager == null)
        {
            return 0;
        }

        string queryCommand = " select * from Tbl_User_Item WHERE category_id = " + (int)CategoryType.Effect
                                                                + " and item_id = ? and use_flag != -5";
        List<Tbl_User_Item> item = dbManager.Query<Tbl_User_Item>(queryCommand, item_id);
        if (item != null)
        {
            return item.Count;
        }

        return 0;
    }

    /// <summary>
    /// Returns the identity number of the first placed (Cage1) effect row of this item, or 0 when
    /// none is placed.
    /// </summary>
    public int GetEffectIdentifer(int item_id)
    {
        string queryCommand = " select * from Tbl_User_Item WHERE item_id = ? and category_id = " + (int)CategoryType.Effect + " and use_flag = " + (int)UseFlagType.Cage1;
        var item = dbManager.Query<Tbl_User_Item>(queryCommand, item_id);
        if (item != null && item.Count > 0)
        {
            return item[0].state03;
        }
        return 0;
    }

    /// <summary>
    /// Sends the placed effect back to unplaced. When none is placed, the identity number is 0, and
    /// only a row with state03 = 0 would change.
    /// </summary>
    public void RemoveEffectNo(int item_id)
    {
        int identifer = GetEffectIdentifer(item_id);

        string queryCommand = " Update Tbl_User_Item SET use_flag = " + (int)UseFlagType.Get + " WHERE item_id = ? and category_id = " + (int)ORMAccess.CategoryType.Effect + " and state03 = ?";
        dbManager.Execute(queryCommand, item_id, identifer);
    }
}
