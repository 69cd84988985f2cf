/*
 * Stage row shape; only Game_Mode is marked as the primary key.
 */
using SimpleSQL;
using UnityEngine;


public class Tbl_Stage
{
    [PrimaryKey]
    public int Game_Mode { get; set; }
    public int Stage_Id { get; set; }
    public int Stage_Data { get; set; }
}
