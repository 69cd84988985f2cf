/*
 * Picks one of five cat sprites at start and flips it between frames 4 and 5 every 0.75 seconds.
 * It deactivates itself unless ads are enabled and visit mode is off.
 */
using UnityEngine;

public class ChangeCat : MonoBehaviour {
    private int catnum;
    private float timer = 0;
    public UISprite cat;
    public Cross.Android.Ad.AdController ad;

	// Use this for initialization
	void Start () {
        // The int overload of Random.Range excludes its upper bound, so catnum is 1 to 5.
        catnum = Random.Range(1, 6);
        gameObject.SetActive(Cross.Android.Ad.AdManager.AdEnabled(ad.adSetting) && !VisitManager.VisitMode);
        
    }
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        if (timer > 0.75f) {
            if (timer > 1.5f) {
                timer = 0f;
            }
            cat.spriteName = "ad_cat" + catnum + "_5";
        } else {
            cat.spriteName = "ad_cat" + catnum + "_4";
        }
    }
}
