/*
 * Row shape that stores a device id string under an integer key.
 */
using SimpleSQL;
using UnityEngine;

public class tbl_device_id
{
    [PrimaryKey]
    public int id { get; set; }
    public string device_id { get; set; }
}
