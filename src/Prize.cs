/*
 * Each frame it copies the assigned roulette entry into the UI: a sprite from its category and id
 * and an "x" count from its volume. The check sprite is kept fully transparent. Nothing is changed
 * until an entry is assigned.
 */
using UnityEngine;

public class Prize : MonoBehaviour {

    [SerializeField] private UISprite prizeSprite; //景品スプライト
    [SerializeField] private UILabel prizeNumLabel; //個数ラベル
    [SerializeField] private UISprite checkSprite; //チェック用

    public GachaTest.RouletteList roulette_list;

    void Start()
    {

    }

    void Update()
    {
        if (roulette_list == null)
        {
            return;
        }

        if (prizeSprite != null)
        {
            BuyDiamondWindow.SetSpriteName(prizeSprite, (BuyDiamondWindow.Category)roulette_list.e_cat, roulette_list.e_id, false);
        }

        if (prizeNumLabel != null)
        {
            prizeNumLabel.text = "x" + roulette_list.e_vol;
        }

        if (checkSprite != null)
        {
            checkSprite.alpha = 0;
        }
    }
    
	
}
