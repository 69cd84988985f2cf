/*
 * Picks the UIAtlas that holds a cat's sprites from its number. Numbers from 501 up go to fixed
 * dedicated atlases by range, and lower numbers pick from catAtlasList in groups of ten.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatAtlasList : MonoBehaviour {

    private const int AtlasInCatNum = 10;


    public UIAtlas shopAtlas;  // ショップ
    public UISprite normalSprite;

    public UIAtlas itemAtlas;   // 小物
    public UIAtlas animetionAtlas;   // アニメーション生成
    public UIAtlas collectionAtlas;   // 図鑑
    public UIAtlas localaizeAtlas;   // ローカライズ
    public UIAtlas atlasBirdSpecial1;
    public UIAtlas atlasBirdSpecial2;
    public UIAtlas atlasBirdSpecial3;
    public UIAtlas anotherColor;
    public List<UIAtlas> catAtlasList = new List<UIAtlas>();


    /// <summary>
    /// 猫のアトラスを取得
    /// </summary>
    /// <param name="catNo">猫No</param>
    /// <returns>猫のアトラス</returns>
    public UIAtlas GetAtlas(int catNo)
    {
        // This check runs before the range tests, so an empty list returns null even for numbers
        // that map to a dedicated atlas.
        if (catAtlasList == null || catAtlasList.Count <= 0) {
            return null;
        }
        
        if ( catNo >= 501 && catNo < 1001)
        {
            return anotherColor;
        }
        else if (catNo >= 1001 && catNo < 1011)
        {
            return atlasBirdSpecial1;
        }
        else if (catNo >= 1011 && catNo < 1021)
        {
            return atlasBirdSpecial2;
        }
        else if (catNo >= 1021 )
        {
            return atlasBirdSpecial3;
        }


        // Numbers 1 to 10 share index 0 and 11 to 20 share index 1; for example, 23 becomes 22 /
        // 10 = 2.
        catNo -= 1;
        catNo /= AtlasInCatNum;

        // Indexes past the list, or negative ones from numbers below zero, fall back to the first
        // atlas.
        if (catNo < 0 || catNo >= catAtlasList.Count) {
            return catAtlasList[0];
        }

        
        return catAtlasList[catNo];
    }
}
