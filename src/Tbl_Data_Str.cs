/*
 * Row shape for a table of string values keyed by Id.
 */
using SimpleSQL;
using UnityEngine;

public class Tbl_Data_Str
{
    [PrimaryKey]
    public int Id { get; set; }
    public string Data { get; set; }
}
