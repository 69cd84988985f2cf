/*
 * Shows a timed sale package offer whose details are stored in PlayerPrefs through static
 * properties. Every frame, Update reads those stored values and the shared packageTimer. While the
 * timer is positive, it fills the title, price, percent, reward and countdown labels, points the
 * billing controller at the stored product, and places the offer button below any other visible
 * offer buttons. Once the timer is no longer positive, it closes the window and hides the button.
 * The Sale properties must be written before the timer runs, since Update parses SaleProductId on
 * every such frame.
 */
using UnityEngine;

public class PackageManager : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel priceLabel;
    public UILabel timerLabel;
    public UILabel timerLabel2;
    public UILabel coinLabel;
    public UILabel diamondLabel;
    public UILabel percentLabel;

    public GameObject coin;
    public GameObject diamond;

    public GameObject starterbutton;
    public GameObject packagebutton;
    public GameObject salebutton;
    public GameObject newpackagebutton;

	// 保存キー
	private const string SaleIdKey = "SaleIdKey";
	private const string SaleProductIdKey = "SaleProductIdKey";
	private const string SaleTitleJpKey = "SaleTitleJpKey";
	private const string SaleTitleEnKey = "SaleTitleEnKey";
	private const string SalecoinKey = "SalecoinKey";
	private const string SalediamondKey = "SalediamondKey";
    private const string SalePriceKey = "SalePriceKey";
    private const string SalePriceJpKey = "SalePriceJpKey";
	private const string SalePercentextKey = "SalePercentextKey";
    private const string SalePriceEnKey = "SalePriceEnKey";

    public Cross.Android.BillingControllerCustom billingControllerCustom;
    public BuyButtonController buyButtonController;

    public MessageWindow window;

    //スターターパックのタイマー位置
    private const float ButtonPosY = -75f;

	// プレイヤー情報プロパティ
	#region "Property"

	public static int SaleId
	{
		// Each property reads and writes its own PlayerPrefs key directly, so values persist
		// across sessions; unset keys read as 0 or an empty string.
		get { return PlayerPrefs.GetInt(SaleIdKey, 0); }
		set { PlayerPrefs.SetInt(SaleIdKey, value); }
	}

	public static string SaleProductId
	{
		get { return PlayerPrefs.GetString(SaleProductIdKey, string.Empty); }
		set { PlayerPrefs.SetString(SaleProductIdKey, value); }
	}

	public static string SaleTitleJp
	{
		get { return PlayerPrefs.GetString(SaleTitleJpKey, string.Empty); }
		set { PlayerPrefs.SetString(SaleTitleJpKey, value); }
	}

	public static string SaleTitleEn
	{
		get { return PlayerPrefs.GetString(SaleTitleEnKey, string.Empty); }
		set { PlayerPrefs.SetString(SaleTitleEnKey, value); }
    }

    public static int Salecoin
    {
        get { return PlayerPrefs.GetInt(SalecoinKey, 0); }
        set { PlayerPrefs.SetInt(SalecoinKey, value); }
    }

    public static int Salediamond
    {
        get { return PlayerPrefs.GetInt(SalediamondKey, 0); }
        set { PlayerPrefs.SetInt(SalediamondKey, value); }
    }

    public static int SalePrice
    {
        get { return PlayerPrefs.GetInt(SalePriceKey, 0); }
        set { PlayerPrefs.SetInt(SalePriceKey, value); }
    }

    public static string SalePriceJp
    {
        get { return PlayerPrefs.GetString(SalePriceJpKey, string.Empty); }
        set { PlayerPrefs.SetString(SalePriceJpKey, value); }
    }

    public static string SalePercentext
    {
        get { return PlayerPrefs.GetString(SalePercentextKey, string.Empty); }
        set { PlayerPrefs.SetString(SalePercentextKey, value); }
    }

    public static string SalePriceEn
    {
        get { return PlayerPrefs.GetString(SalePriceEnKey, string.Empty); }
        set { PlayerPrefs.SetString(SalePriceEnKey, value); }
    }
    #endregion

    void Update()
    {
        if (SaveData.instance.data.packageTimer > 0)
        {
            titleLabel.text = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? SaleTitleJp : SaleTitleEn;
            priceLabel.text = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? SalePriceJp : SalePriceEn;

            titleLabel.text = LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? SaleTitleJp : SaleTitleEn;
            // The stored text may carry a literal backslash-n sequence, which is turned into a
            // real line break here.
            percentLabel.text = SalePercentext.Replace("\\n", "\n");

            // Splits the remaining seconds into two-digit fields: 3725 seconds gives 1, then 62 %
            // 60 = 2, then 5, shown as 01:02:05.
            timerLabel2.text = ((int)(SaveData.instance.data.packageTimer / 60 / 60) % 60).ToString("00") + ":" + ((int)(SaveData.instance.data.packageTimer / 60) % 60).ToString("00") + ":" + ((int)(SaveData.instance.data.packageTimer) % 60).ToString("00");
            timerLabel.text = LocalizationCustom.Get("738", LocalizationCustom.LocalizeType.Normal) + timerLabel2.text + LocalizationCustom.Get("739", LocalizationCustom.LocalizeType.Normal);

            diamondLabel.text = "×" + Salediamond.ToString();

            // With coins in the pack, the coin and diamond icons sit side by side at x = 120 and
            // -120; without coins, the coin icon is hidden and the diamond is centred.
            if(Salecoin > 0)
            {
                coin.SetActive(true);
                coinLabel.text = "×" + Salecoin.ToString();
                coin.transform.localPosition = new Vector3(120, 78, 0);
                diamond.transform.localPosition = new Vector3(-120, 78, 0);
            }
            else
            {
                coin.SetActive(false);
                diamond.transform.localPosition = new Vector3(0, 78, 0);
            }

            // Counts how many of the three other offer buttons are currently shown; unassigned
            // references are skipped rather than counted.
            int push = 0;
            if (starterbutton != null && starterbutton.activeSelf)
            {
                push++;
            }
            if (packagebutton != null && packagebutton.activeSelf)
            {
                push++;
            }
            if (salebutton != null && salebutton.activeSelf)
            {
                push++;
            }

            // SaleProductId must hold the name of a BillingProductId member, since Enum.Parse
            // throws on any other text, including the empty default.
            billingControllerCustom.BillingProductId = (Cross.Android.BillingProductId)System.Enum.Parse(typeof(Cross.Android.BillingProductId), SaleProductId);

            Vector3 position;

            // On the Cage scene with roulette bonuses pending, the column starts 110 units lower,
            // at y = 190 instead of 300.
            if (RouletteManager.RouletteBonusCount > 0 && Application.loadedLevelName == "Cage")
            {
                position = new Vector3(190f, 190f);
            }
            else
            {
                position = new Vector3(190f, 300f);
            }
            position.y += push * ButtonPosY;
            newpackagebutton.transform.localPosition = position;
            newpackagebutton.SetActive(true);
        }
        else
        {
            window.Close();
            newpackagebutton.SetActive(false);
        }

    }

}
