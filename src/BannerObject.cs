/*
 * Counts every banner that starts, and keeps the ad controller of the most recently started one in
 * shared static fields.
 */
using UnityEngine;

public class BannerObject : MonoBehaviour {
    public static int bannerviewCount = 0;
    public static Cross.Android.Ad.AdController controller;

    void Start() {
        ++bannerviewCount;
        controller = gameObject.GetComponent<Cross.Android.Ad.AdController>();
    }
}
