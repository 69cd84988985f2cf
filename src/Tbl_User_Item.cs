/*
 * Row shape for a user-item table with ten generic integer state columns and a name.
 */
using SimpleSQL;
using UnityEngine;


public class Tbl_User_Item
{
    /// <summary>
    /// Only category_id is marked as the key, although each row also has its own item_id.
    /// </summary>
    [PrimaryKey]
    public int category_id { get; set; }
    public int item_id { get; set; }
    public int use_flag { get; set; }
    public int state01 { get; set; }
    public int state02 { get; set; }
    public int state03 { get; set; }
    public int state04 { get; set; }
    public int state05 { get; set; }
    public int state06 { get; set; }
    public int state07 { get; set; }
    public int state08 { get; set; }
    public int state09 { get; set; }
    public int state10 { get; set; }
    public string name { get; set; }
}
