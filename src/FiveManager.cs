using UnityEngine;
using System.Collections.Generic;

public class FiveManager : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		//広告を使う場合
		FiveAdConfig config = new FiveAdConfig("YOUR_FIVE_APP_ID");  //fiveSSP管理画面のアプリIDを指定します
		// Only formats added here can be loaded later.
		config.formats = new HashSet<FiveAdFormat>();  //必要広告フォーマットを追加します
		config.formats.Add(FiveAdFormat.INTERSTITIAL_PORTRAIT); //インタースティシャル：縦
		config.formats.Add(FiveAdFormat.INTERSTITIAL_LANDSCAPE); //インタースティシャル：横
		config.formats.Add(FiveAdFormat.IN_FEED); //インフィード
		config.formats.Add(FiveAdFormat.W320_H180); //320x180（横）デフォルト16:9
		config.isTest = false;  //商用の場合は必ずfalseにしてください
		
		// The ad object is looked up by the name "FiveAdObject" in the scene.
		FiveAd.Initialize(config, GameObject.Find("FiveAdObject"));
		FiveAd.EnableLoading(true);
		// Ads play muted.
		FiveAd.EnableSound(false);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
