/*
 * Row shape for a table of integer values keyed by Id.
 */
using SimpleSQL;
using UnityEngine;

public class Tbl_Data_Int
{
    [PrimaryKey]
    public int Id { get; set; }
    public int Data { get; set; }
}
