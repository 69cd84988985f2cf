/*
 * Reads the player's user, hamster and item rows from a local SQLite database through the
 * SimpleSQLManager held in dbManager. Awake keeps only the first instance alive across scene loads
 * and destroys any later copy, using a static flag. Each getter checks dbManager first and returns
 * an empty result when it is null, then runs a full-table SELECT. The three classes at the end
 * give the row shapes that the queries fill.
 */
using SimpleSQL;
using System.Collections.Generic;
using UnityEngine;


// ハムスターデータベースへのアクセス
public class ORMAccessHamster : MonoBehaviour
{
	public SimpleSQLManager dbManager = null;
    /// <summary>
    /// Static, so one flag serves every instance; once it is set, each later Awake destroys its own
    /// GameObject.
    /// </summary>
    private static bool objCreated = false;

    // Use this for initialization
	void Awake()
    {
        //MasterDataの方でInstanceされるのでここではInstanceされない
        if (!objCreated)
        {
            // Keeps this first instance, and its dbManager reference, alive when scenes change.
            DontDestroyOnLoad(this.gameObject);
            objCreated = true;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// A null dbManager gives a default user with zero and null fields, but an empty table gives
    /// null, so callers must handle both. Only the first row is used.
    /// </summary>
    public tbl_user GetUser()
    {
        if(dbManager == null)
        {
            return new tbl_user();
        }

        string queryString = " SELECT * FROM tbl_user;";
        List<tbl_user> userLists = dbManager.Query<tbl_user>(queryString);

        //ユーザーデータはこの時点で作成される
        if(userLists.Count >= 1)
        {
            return userLists[0];
        }

        return null;
    }

    /// <summary>
    /// Returns an empty list, never null, both when dbManager is missing and when the table has no
    /// rows.
    /// </summary>
    public List <tbl_user_hamster> GetHamsterList()
    {
        if (dbManager == null)
        {
            return new List<tbl_user_hamster>();
        }

        string queryString = " SELECT * FROM tbl_user_hamster;";
        List<tbl_user_hamster> hamsterLists = dbManager.Query<tbl_user_hamster>(queryString);

        if (hamsterLists.Count >= 1)
        {
            return hamsterLists;
        }

        return new List<tbl_user_hamster>();
    }

    /// <summary>
    /// Reads the tbl_user_item table but fills tbl_user_item_old objects, so only the columns that
    /// match that class's properties are loaded.
    /// </summary>
    public List<tbl_user_item_old> GetItemList()
    {
        if(dbManager == null)
        {
            return new List<tbl_user_item_old>();
        }

        string queryString = " SELECT * FROM tbl_user_item;";
        List<tbl_user_item_old> itemLists = dbManager.Query<tbl_user_item_old>(queryString);

        if (itemLists.Count >= 1)
        {
            return itemLists;
        }

        return new List<tbl_user_item_old>();
    }
}

// ハムスター
public class tbl_user_hamster
{
    [PrimaryKey]
    public int _id { get; set; }
    public int hamster_id { get; set; }
    public int cage_id { get; set; }
    public string hamster_name { get; set; }
}

// アイテム
public class tbl_user_item_old
{
    [PrimaryKey]
    public int _id { get; set; }
    public int item_id { get; set; }
    public int cage_id {get; set;}
    public int position_x { get; set; }
    public int position_y { get; set; }
    public int is_active { get; set; }
}

// ユーザー

public class tbl_user
{
    [PrimaryKey]
    public int _id { get; set; }
    public string user_name { get; set; }
    public int user_current_coin { get; set; }
    public int user_current_cash { get; set; }
    public int user_current_experi { get; set; }
    public int user_current_level { get; set; }
    public int user_current_param05 { get; set; }
    public int user_current_param06 { get; set; }
    public int user_current_param07 { get; set; }
    public int user_current_param08 { get; set; }
    public int user_current_param09 { get; set; }
    public int user_current_param10 { get; set; }
    public int user_current_param11 { get; set; }
    public int user_current_param12 { get; set; }
    public int user_total_play_time { get; set; }
}
