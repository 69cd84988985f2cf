/*
 * Row shape with a single id column and no primary key attribute.
 */
using SimpleSQL;
using UnityEngine;


public class Tbl_Utility
{
    public int id { get; set; }
}
