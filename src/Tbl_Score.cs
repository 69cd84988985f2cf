/*
 * Score row shape; it has no primary key, and InsertTime is stored as a string.
 */
using SimpleSQL;
using UnityEngine;

public class Tbl_Score
{
    public int Score { get; set; }
    public string Name { get; set; }
    public string CountryCode { get; set; }
    public string InsertTime { get; set; }
}
