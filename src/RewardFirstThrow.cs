/*
 * Holds a JSON operation field and two public string constants, an install-registration endpoint
 * and an install key, for other code to read.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class RewardFirstThrow : MonoBehaviour {

    private ObveZa.MonoBehaviour.WWW.Json.JsonOperation operation;


    //各URL
    //初回起動時データ登録
    public const string URL_INSERT_CF_APP_INSTALL_DATA = "http://203.0.113.10:8080/CFReward/rest/user/insert_install_info";

    //共通キー設定
    //インストール時のキー
    public const string INSERT_CF_APP_INSTALL_KEY = "com.obveza.firstlogin";

}
