/*
 * Keeps one device id string in row id 1 of tbl_device_id, using the same persistent
 * single-instance pattern as ORMAccess. The caller chooses between insert and update, and reads
 * return an empty string when there is no manager or no row.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using SimpleSQL;

public class ORMAccessDeviceId : MonoBehaviour 
{
    public SimpleSQLManager dbManager;
    private static bool objCreated = false;

    void Awake()
    {
        if (!objCreated)
        {
            DontDestroyOnLoad(gameObject);
            objCreated = true;
        }
        else Destroy(gameObject);
    }

    /// <summary>
    /// Inserts with a fixed id of 1. It does not check whether that row already exists.
    /// </summary>
    public void InsertDeviceId(string deviceId)
    {
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = "insert into tbl_device_id (id, device_id) values (1, ?);";
        dbManager.Execute(queryCommand, deviceId);
    }

    /// <summary>
    /// Changes nothing if row 1 has not been inserted yet.
    /// </summary>
    public void UpdateDeviceId(string deviceId)
    {
        if (dbManager == null)
        {
            return;
        }

        string queryCommand = " Update tbl_device_id set device_id = ? where id = 1;";
        dbManager.Execute(queryCommand, deviceId);
    }

    /// <summary>
    /// Returns an empty string when there is no manager or no stored row, so callers cannot tell a
    /// missing id from an empty one.
    /// </summary>
    public string GetDeviceId()
    {
        if (dbManager == null)
        {
            return string.Empty;
        }

        string queryCommand = " SELECT * FROM tbl_device_id where id = 1;";
        List<tbl_device_id> item = dbManager.Query<tbl_device_id>(queryCommand);
        if (item.Count >= 1)
        {
            return item[0].device_id;
        }

        return string.Empty;
    }
}
