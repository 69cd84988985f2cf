/*
 * Runs a prize wheel. A static list of rows is filtered by wheel id into slices, and the board,
 * pointer and cat are dropped into place. A spin then turns the board frame by frame until it
 * slows to a stop, and the item under the pointer is granted. TouchStart or TicketRouletStart
 * calls CreateTarget, and each fall tween counts into fallCount. When every tween has finished,
 * rouletteOkFlag enables the start button, and CatStart sets the stopping distance and turns on
 * rouletteFlag. Update then spins the board and tracks targetNo, and EnterItem grants that slice.
 * A play count and a cooldown timer that persist across sessions decide which wheel is used and
 * when it can be played again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

public class RouletteManager : MonoBehaviour {

    public CatManager catIconSprite;
    public MessageWindow getItemWindow;
    public MessageWindow getItemWindowfirst;
    public UISprite getItemSprite;
    public UISprite getItemSpritefirst;
    public UILabel getItemNumLabel;
    public UILabel getItemNumLabelfirst;
    public BoxCollider startButtonCollider;
    /// <summary>
    /// When true, every slice is drawn at the same width whatever its weight. The weights still
    /// decide the random pick in CatStart.
    /// </summary>
    public static bool DispPercentageEqualFlag = true;
    public GameObject baloon;
    public UILabel baloonLabel;
    public RouletteTarget targetBase;
    public UISprite finger;
    public GameObject board;
    public GameObject lastObj;

    /// <summary>
    /// Rebuilt in CreateTarget from the roulette_list rows whose r_id matches the wheel. Its
    /// indexes must line up with targetList, because Update uses the same i for both lists.
    /// </summary>
    public List<Category> categoryList = new List<Category>();
    [Serializable]
    public class Category {
        public int id = 1;
        public int r_id = 1;
        public BuyDiamondWindow.Category category = BuyDiamondWindow.Category.Diamond;
        public int itemId = 1;
        public int itemNum = 1;
        /// <summary>
        /// Copied from the row weight. It is read on a 0–100 scale, both for the random pick and
        /// for slice widths when slices are not equal.
        /// </summary>
        public float percentage = 0f;
    }

    public List<RouletteTarget> targetList = new List<RouletteTarget>();

    /// <summary>
    /// Static, so it is shared by every instance. It is loaded lazily through LoginBonus when it is
    /// null or empty.
    /// </summary>
    static public List<RouletteList> roulette_list = new List<RouletteList>();
    [Serializable]
    public class RouletteList
    {
        public int id;
        public int r_id;
        public string name;
        public int weight;
        public int e_cat;
        public int e_id;
        public int e_vol;
    }
    public static string RoulettePrize;
    /// <summary>
    /// The slice under the pointer, recomputed every frame while the wheel spins. EnterItem and
    /// GetItem grant this index.
    /// </summary>
    public int targetNo = 0;
    /// <summary>
    /// The index chosen by the weighted pick in CatStart.
    /// </summary>
    public int prizeNo = 0;
    public float randomPercentage = 0f;
    /// <summary>
    /// Degrees the board turns per frame, not per second.
    /// </summary>
    public float rotSpeed = 20f;
    /// <summary>
    /// The speed at spin start. Update uses it to switch the cat to walking once the speed falls
    /// below a third of it.
    /// </summary>
    public float rotSpeedBuff = 20f;
    /// <summary>
    /// Set by the rouletteFlag setter to -rotSpeed/rotFrame. With 20 and 300 this is about -0.0667,
    /// so deceleration takes 300 frames.
    /// </summary>
    public float minusSpeed = -0.1f;
    public float rotFrame = 300f;
    /// <summary>
    /// The total degrees of travel before deceleration begins.
    /// </summary>
    public float rotPrizeZ = 0f;
    /// <summary>
    /// Degrees travelled since CatStart, compared against rotPrizeZ.
    /// </summary>
    public float rotTotal = 0f;
    public bool minusStart = false;
    public float fingerRotZ = 0f;
    public float fingerTime = 0.2f;
    public float fingerMove = 25f;
    public float timeMin = 0.05f;
    public float moveMin = 10f;

    public bool RouletteFlag = false;

    private const string RouletteBonusCountKey = "RouletteBonusCountKey";
    public static bool RouletteBonusFlag = false;
    public const string RouletteTimerKey = "RouletteTimerKey";
    public static float RouletteTimer = 0f;
    /// <summary>
    /// Stored in PlayerPrefs with a default of 0. TouchStart maps 4, 3, 2 and 1 to wheel ids 1, 2,
    /// 3 and 4, and a count of 4 never waits for the timer.
    /// </summary>
    public static int RouletteBonusCount
    {
        set { PlayerPrefs.SetInt(RouletteBonusCountKey, value); }
        get { return PlayerPrefs.GetInt(RouletteBonusCountKey, 0); }
    }
    public NormalTweetButton tweetButton;
    public const string AndroidURL = "http://download.example/app";
    public const string iOSURL = "";
    public GameObject FirstRouletTimeobj;
    public const string FirstRouletTimerKey = "FirstRouletTimerKey";
    /// <summary>
    /// The storage is inverted: true is saved as 0, and a missing key reads as 0. The value is
    /// therefore true until it is explicitly set false.
    /// </summary>
    public static bool FirstRouletTimer
    {
        set { PlayerPrefs.SetInt(FirstRouletTimerKey, value ? 0 : 1); }
        get { return PlayerPrefs.GetInt(FirstRouletTimerKey, 0) == 0; }
    }
	// Use this for initialization
	void Start () {

        tweetButton.text = LocalizationCustom.Get("329", LocalizationCustom.LocalizeType.Normal);
        if (!string.IsNullOrEmpty(AndroidURL))
        {
            tweetButton.text += "\n\nAndroid\nhttp://download.example/app";
        }
        if (!string.IsNullOrEmpty(iOSURL))
        {
            tweetButton.text += "\n\niOS\n";
        }
        tweetButton.text += "\n\n#birdlife_game";

        // Hides the cat on the wheel when MainManager has catFlag off.
        if (!MainManager.instance.catFlag && catIconSprite != null)
        {
            catIconSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Setting true derives the deceleration from the current rotSpeed and records the start speed,
    /// so rotSpeed must be set first. Setting false only clears the flag.
    /// </summary>
    public bool rouletteFlag
    {
        set
        {
            RouletteFlag = value;
            if (value)
            {
                minusSpeed = -rotSpeed / rotFrame;
                rotSpeedBuff = rotSpeed;
            }
        }
        get
        {
            return RouletteFlag;
        }
    }

    public bool rouletteOkFlag = false;
    public bool createFlag = false;
    Vector3 pos, rot;
    /// <summary>
    /// Each falling piece starts at y = FallTop and tweens back to its own y over FallTime. Item
    /// pieces are staggered by FallDelay per index.
    /// </summary>
    const float FallTime = 2.0f;
    const float FallTop = 400f;
    const float FallDelay = 0.1f;

    Vector3 board3DRot = new Vector3(66f, 0f, 0f);
    Vector3 cat3DPos = new Vector3(0f, -62f, -1000f);
    Vector3 cat2DPos = new Vector3(0f, -145f, -1000f);
    Vector3 finger3DPos = new Vector3(-6f, 60f, 0f);
    Vector3 finger2DPos = new Vector3(-6f, 220f, 0f);
    Vector3 baloon3DPos = new Vector3(0f, -155f, 0f);
    Vector3 baloon2DPos = new Vector3(0f, -250f, 0f);
    /// <summary>
    /// Static and starting true, so the first Change3D call switches to the flat layout, and that
    /// layout persists across instances.
    /// </summary>
    static bool board3DFlag = true;
    public float distance = 65f;
	void Update () {

        // The balloon and the start collider are shown only when the drop has finished and no spin
        // is running.
        baloon.SetActive(!rouletteFlag && rouletteOkFlag);
        // The wheel button appears only in the "Cage" scene, with plays left, outside visit mode.
        rouletteButtonObject.SetActive(Application.loadedLevelName == "Cage" && RouletteBonusCount > 0 && !VisitManager.VisitMode);

        if (startButtonCollider != null)
        {
            startButtonCollider.enabled = !rouletteFlag && rouletteOkFlag;
        }
        baloonLabel.text = LocalizationCustom.Get("330", LocalizationCustom.LocalizeType.Normal);

        FirstRouletTimeobj.SetActive(false);
        // Counts 1–3 with a running timer show a grey countdown. Otherwise, including every count
        // of 4, the button is white and playable.
        if (RouletteBonusCount >= 1 && RouletteBonusCount <= 4)
        {
            if(RouletteBonusCount < 4 && RouletteTimer > 0f){
                FirstRouletTimeobj.SetActive( FirstRouletTimer );
                rouletteButtonSprite.color = Color.gray;
                // RouletteTimer is in seconds. For example, 3725 becomes hours (3725/3600)%60 = 1,
                // minutes 62%60 = 2 and seconds 5, which gives "1:02:05".
                rouletteButtonLabel.text = ((int)(RouletteTimer / 60f / 60f) % 60).ToString("0") + ":" +
                 ((int)(RouletteTimer / 60f) % 60).ToString("00") + ":" + ((int)RouletteTimer % 60).ToString("00");
                // A count of 1, the last wheel, gets its own icon.
                if(RouletteBonusCount == 1){
                    rouletteButtonSprite.spriteName = "roulette_icon_2";
                }else{
                    rouletteButtonSprite.spriteName = "roulette_icon";
                }
            }else{
                rouletteButtonSprite.color = Color.white;
                if(RouletteBonusCount == 1){
                    rouletteButtonSprite.spriteName = "roulette_icon_2";
                    rouletteButtonLabel.text = LocalizationCustom.Get("734", LocalizationCustom.LocalizeType.Normal);
                }else{
                    rouletteButtonSprite.spriteName = "roulette_icon";
                    // Shows the remaining count between two localized strings.
                    rouletteButtonLabel.text = LocalizationCustom.Get("711", LocalizationCustom.LocalizeType.Normal) 
                                            + RouletteBonusCount + LocalizationCustom.Get("712", LocalizationCustom.LocalizeType.Normal);
                }
                        
            }
        }
        loginWindow.text = LocalizationCustom.Get("332", LocalizationCustom.LocalizeType.Normal);
        // Everything below runs only while spinning.
        if (!rouletteFlag)
        {
            return;
        }
        // Vector3.back lowers z, so the board turns the same way each frame by rotSpeed degrees.
        board.transform.localEulerAngles += Vector3.back * rotSpeed;
        rotTotal += rotSpeed;
        // The angle is cut to one decimal, and 0 is treated as 360, so ang = 1 - rot_z/360 lies in
        // [0, 1). For example, z = 270 gives ang 0.25.
        double rot_z = ToRoundDown(board.transform.localEulerAngles.z, 1);
        if (rot_z == 0d) rot_z = 360d;
        float sliceStart = 0f;
        float sliceEnd = 0f;
        double ang = 1d - rot_z / 360d;
        float eq_rate = GetEqualPercentage(1f);
        int targetNo_old = targetNo;

        // Widths are accumulated exactly as in CreateTarget, so the highlighted slice matches the
        // drawn fill. The last end is forced to 1 so that rounding, or weights not adding up to
        // 100, leave no gap.
        for(int i = 0, ii = categoryList.Count; i < ii; i++){
            if(categoryList[i] == null){
                continue;
            }
            sliceStart = sliceEnd;

            if(DispPercentageEqualFlag){
                sliceEnd += eq_rate;
            }else{
                sliceEnd += categoryList[i].percentage / 100f;
            }
            if (i == ii - 1)
            {
                sliceEnd = 1.0f;
            }

            // On an exact boundary two slices match. The later one is processed last, so it keeps
            // targetNo.
            if (ang >= sliceStart && ang <= sliceEnd)
            {
                targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale * 1.5f;
                targetNo = i;
            }
            else
            {
                targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale;
            }

        }
        // On the first frame past rotPrizeZ, the board gets one extra turn of rotSpeed minus the
        // overshoot. For example, speed 20 with a total of 510 against 500 adds 10 degrees. From
        // then on the speed drops by minusSpeed every frame.
        if (rotTotal >= rotPrizeZ)
        {
            if (!minusStart)
            {
                minusStart = true;
                board.transform.localEulerAngles += Vector3.back * (rotSpeed - (rotTotal - rotPrizeZ));
            }
            rotSpeed += minusSpeed;
        }
        // At a stop the z angle is snapped to the truncated value used for the slice test, and
        // EnterItem shows and grants targetNo. rotSpeed is not reset here; CatStart sets it again.
        if (rotSpeed <= 0f)
        {
            rouletteFlag = false;
			rouletteOkFlag = false;
            rot = board.transform.localEulerAngles;
            rot.z = (float)rot_z;
            board.transform.localEulerAngles = rot;
            if (catIconSprite != null)
            {
                catIconSprite.ChangeMotion(CatManager.MotionType.Sleep);
            }
            EnterItem();
        }
        else if (catIconSprite != null && catIconSprite.motionType == CatManager.MotionType.Run && rotSpeed <= rotSpeedBuff / 3f)
        {
            catIconSprite.ChangeMotion(CatManager.MotionType.Walk);
            catIconSprite.SetDirection(1f);
        }

        // The pointer flicks whenever the slice changes, and faster spins give smaller, quicker
        // flicks. At speed 20, move 1.25 is clamped to 10 and time 0.01 to 0.05. Any speed under 1
        // counts as 1, giving 25 and 0.2.
        if (targetNo != targetNo_old)
        {
            float min = rotSpeed < 1f ? 1f : rotSpeed;
            float move = fingerMove / min;
            float time = fingerTime / min;
            if (time < timeMin)
            {
                time = timeMin;
            }
            if (move < moveMin)
            {
                move = moveMin;
            }
            iTween.RotateTo(finger.gameObject, iTween.Hash("z", fingerRotZ + move, "islocal", true, "time", time, "easetype", iTween.EaseType.easeOutBack, "oncompletetarget", gameObject, "oncomplete", "ReturnFinger"));
        }
	}
    /// <summary>
    /// Splits defaultValue evenly across the slices in equal mode. For example, 1 with 8 slices
    /// gives 0.125, and 100 gives 12.5. Otherwise it returns defaultValue unchanged.
    /// </summary>
    float GetEqualPercentage(float defaultValue)
    {
        float eq_rate = defaultValue;
        if (DispPercentageEqualFlag && categoryList != null && categoryList.Count > 0)
        {
            eq_rate = eq_rate / categoryList.Count;
        }
        return eq_rate;
    }
    /// <summary>
    /// Returns the pointer to the rest angle captured in CreateTarget, using the same timing rule
    /// as the flick.
    /// </summary>
    void ReturnFinger()
    {
        float min = rotSpeed < 1f ? 1f : rotSpeed;
        float time = fingerTime / min;
        if (time < timeMin)
        {
            time = timeMin;
        }
        iTween.RotateTo(finger.gameObject, iTween.Hash("z", fingerRotZ, "islocal", true, "time", time, "easetype", iTween.EaseType.easeOutBack));
    }

    /// <summary>
    /// Re-assigning through the setter recomputes minusSpeed after an inspector edit during a spin.
    /// </summary>
    void OnValidate()
    {
        if (rouletteFlag && rotSpeed > 0)
        {
            rouletteFlag = true;
        }
    }
    /// <summary>
    /// Runs twice per prize: once from EnterItem with false and once from EndFinish with true.
    /// Categories from Nuts to Furniture_Other are granted only on the true call, and all others
    /// only on the false call, so each prize is granted once.
    /// </summary>
    void GetItem(bool sceneLoadFlag)
    {
        bool dataFlag = categoryList[targetNo].category >= BuyDiamondWindow.Category.Nuts && categoryList[targetNo].category <= BuyDiamondWindow.Category.Furniture_Other;
        if (sceneLoadFlag != dataFlag) return;
        int last = BuyDiamondWindow.GetItem(
                            categoryList[targetNo].category,
                            categoryList[targetNo].itemId,
                            categoryList[targetNo].itemNum,
                            0,
                            true
                        );
        // The report sends last - itemNum as the amount before and last as the amount after,
        // together with the slice id and its weight.
        BuyDiamondWindow.SendUserItemsData((int)categoryList[targetNo].category,
             3, //カテゴリーを決め打ちで3（ダイヤ）に
            categoryList[targetNo].itemId,
            categoryList[targetNo].itemNum,
            last - categoryList[targetNo].itemNum,
            last,
            categoryList[targetNo].id,
            (int)categoryList[targetNo].percentage,
            SaveData.instance.data.diamondPoint
        );
    }
    /// <summary>
    /// Truncates toward zero at iDigits decimals. For example, 123.456 with 1 gives
    /// floor(1234.56)/10 = 123.4, and -1.25 gives ceiling(-12.5)/10 = -1.2.
    /// </summary>
    public static double ToRoundDown(double dValue, int iDigits)
    {
        double dCoef = System.Math.Pow(10, iDigits);
        return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef :
                            System.Math.Ceiling(dValue * dCoef) / dCoef;
    }
    /// <summary>
    /// Squashes the panel's y scale to 0 over half a second. EndFinish then hides the panels and
    /// runs the deferred grant.
    /// </summary>
    void EndAnime()
    {
        iTween.ScaleTo(activeFalseObject, iTween.Hash("y", 0, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "oncompletetarget", gameObject, "oncomplete", "EndFinish"));
    }
    void EndFinish()
    {
        activeFalseObject.SetActive(false);
        fillterPanelObject.SetActive(false);
        GetItem(true);
    }

    /// <summary>
    /// createFlag allows only one rebuild until EnterItem or TwitterSuccsess clears it. The drop
    /// animation below replays on every call, even without a rebuild.
    /// </summary>
    public void CreateTarget(int rouletteNum)
    {
        if (!createFlag)
        {

            createFlag = true;

            RouletteTarget clone = null;
            targetBase.gameObject.SetActive(true);
            fallCount = 0;
            // The pointer's resting angle is recorded here, and ReturnFinger uses it as the
            // target.
            fingerRotZ = finger.transform.localEulerAngles.z;
            for (int i = 0; i < targetList.Count; i++)
            {
                Destroy(targetList[i].gameObject);
            }
            targetList.Clear();
            // If no rows are loaded, the existing categoryList is kept as it is.
            if (roulette_list != null && roulette_list.Count > 0)
            {
                categoryList.Clear();
                Category category = null;
                for(int i = 0, ii = roulette_list.Count; i < ii; i++)
                {
                    if(roulette_list[i] == null){
                        continue;
                    }
                    if (rouletteNum != roulette_list[i].r_id)
                    {
                        continue;
                    }
                    category = new Category();
                    category.id = roulette_list[i].id;
                    category.r_id = roulette_list[i].r_id;
                    category.category = (BuyDiamondWindow.Category)roulette_list[i].e_cat;
                    category.itemId = roulette_list[i].e_id;
                    category.itemNum = roulette_list[i].e_vol;
                    category.percentage = roulette_list[i].weight;
                    categoryList.Add(category);
                }
            }

            float sliceStart = 0f;
            float sliceEnd = 0f;
            float eq_rate = GetEqualPercentage(1f);
            double deg = 0d;
            int ii2 = categoryList.Count;
            // Each clone's frame fill runs from 0 to its cumulative sliceEnd. Depth falls with the
            // index, so earlier slices draw on top and each one shows only its own band. Odd
            // slices are tinted.
            for (int i = 0; i < ii2; i++)
            {
                if (categoryList[i] == null)
                {
                    continue;
                }
                clone = UnityEngine.Object.Instantiate(targetBase) as RouletteTarget;
                clone.transform.parent = targetBase.transform.parent;
                clone.transform.localPosition = targetBase.transform.localPosition;
                clone.transform.localScale = targetBase.transform.localScale;
                clone.transform.localEulerAngles = targetBase.transform.localEulerAngles;
                sliceStart = sliceEnd;
                if(DispPercentageEqualFlag){
                    sliceEnd += eq_rate;
                }else{
                    sliceEnd += categoryList[i].percentage / 100f;
                }
                if (i == ii2 - 1)
                {
                    sliceEnd = 1.0f;
                }
                BuyDiamondWindow.SetSpriteName(clone.itemSprite, categoryList[i].category, categoryList[i].itemId, false);
                clone.frameSprite.depth = targetBase.frameSprite.depth - i - 1;
                clone.frameSprite.fillAmount = sliceEnd;
                if (i % 2 == 1)
                {
                    clone.frameSprite.color = new Color(188f / 255f, 244f / 255f, 1f);
                }
                clone.itemNum.text = "x" + categoryList[i].itemNum;
                // Places the icon at the slice's mid-angle plus 90 degrees, in radians, at radius
                // distance. For example, with 4 equal slices, slice 0 has its middle at 0.125,
                // which gives 135 degrees and about (-46, 46) at a distance of 65.
                deg = Math.PI * ((360f * (sliceStart + ((sliceEnd - sliceStart) / 2f))) + 90f) / 180f;
                pos.x = (float)Math.Cos(deg) * distance;
                pos.y = (float)Math.Sin(deg) * distance;
                pos.z = 0f;
                clone.itemObject.gameObject.transform.localPosition = pos;
                clone.gameObject.SetActive(true);
                targetList.Add(clone);
            }
            targetBase.gameObject.SetActive(false);
        }

        // Every FallTween adds one to fallCount. The items fall staggered by index, while the
        // board, pointer and cat fall at once.
        int ii3 = targetList.Count;
        for (int i = 0; i < ii3; i++)
        {
            if (targetList[i] == null)
            {
                continue;
            }
            FallTween(targetList[i].itemSprite.gameObject, (i+1)*FallDelay, iTween.EaseType.easeOutBounce);
            FallTween(targetList[i].itemNum.gameObject, (i+1)*FallDelay, iTween.EaseType.easeOutBounce);
        }
        FallTween(board.gameObject, 0f, iTween.EaseType.easeOutBack);
        FallTween(finger.gameObject, 0f, iTween.EaseType.easeOutBack);
        if (catIconSprite != null)
        {
            FallTween(catIconSprite.transform.parent.gameObject, 0f, iTween.EaseType.easeOutBack);
            catIconSprite.ChangeCatCage();
            catIconSprite.SetDefaultScale();
            catIconSprite.ChangeMotion(CatManager.MotionType.Sleep);
        }

        for (int i = 0, ii = targetList.Count; i < ii; i++)
        {
            if (targetList[i] == null)
            {
                continue;
            }
            targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale;
        }
    }
    /// <summary>
    /// The number of fall tweens still running. FallTweenEnd counts down, and the wheel becomes
    /// startable at zero.
    /// </summary>
    int fallCount = 0;
    /// <summary>
    /// Jumps the object up to FallTop and tweens it back to the y it had.
    /// </summary>
    void FallTween(GameObject target, float delay, iTween.EaseType easeType)
    {
        fallCount++;
        float y = target.transform.localPosition.y;
        pos = target.transform.localPosition;
        pos.y = FallTop;
        target.transform.localPosition = pos;
        iTween.MoveTo(target, iTween.Hash("y", y, "islocal", true, "time", FallTime, "delay", delay, "easetype", easeType, "oncompletetarget", gameObject, "oncomplete", "FallTweenEnd"));
    }
    void FallTweenEnd()
    {
        fallCount--;
        if (fallCount <= 0)
        {
            rouletteOkFlag = true;
        }
    }

    /// <summary>
    /// Starts a spin. rotSpeed is reset before rouletteFlag is set, because the setter derives
    /// minusSpeed from it.
    /// </summary>
    void CatStart()
    {
        if (catIconSprite != null)
        {
            catIconSprite.ChangeMotion(CatManager.MotionType.Run);
            catIconSprite.SetDirection(1);
        }
        rotSpeed = 20f;
        rouletteFlag = true;

        // Ticket spins cost nothing. Other spins use up one play, and the remaining count of 3, 2
        // or 1 starts the matching cooldown before the next play.
        if(!ticketRouletFlag){
            RouletteBonusCount--;
            switch(RouletteBonusCount){
                case 3:
                    RouletteTimer = DiamondShop.RouletTimer1;
                    break;
                case 2:
                    RouletteTimer = DiamondShop.RouletTimer2;
                    break;
                case 1:
                    RouletteTimer = DiamondShop.RouletTimer3;
                    break;
            }
        }
        // Weighted pick: a random value from 0 to 100 is checked against the running sum of
        // weights. For example, weights 50, 30 and 20 with a roll of 65 give sums 50 and 80, so
        // index 1 is chosen. The last sum is forced to 100, so any leftover lands there.
        randomPercentage = UnityEngine.Random.value * 100f;
        float num = 0f;
        float eq_rate = GetEqualPercentage(100f);
        for(int i = 0, ii = categoryList.Count; i < ii; i++)
        {
            if(categoryList[i] == null)
            {
                continue;
            }
            num += categoryList[i].percentage;

            if (i == ii - 1)
            {
                num = 100f;
            }

            if (randomPercentage < num)
            {
                if (DispPercentageEqualFlag)
                {
                    // In equal mode the stop falls at a uniform spot inside slice i. For example,
                    // with 4 slices and i = 1, that is 25–50 percent, or 90–180 degrees. Otherwise
                    // the roll itself times 3.6 gives the angle.
                    rotPrizeZ = ((float)i * eq_rate + (UnityEngine.Random.value * eq_rate)) * 3.6f;
                }
                else
                {
                    rotPrizeZ = randomPercentage * 3.6f;
                }

                prizeNo = i;
                break;
            }
        }
        // A fixed extra travel plus the current board angle is added, so the board turns a while
        // before slowing.
        rotPrizeZ += 230f + board.transform.localEulerAngles.z;
        rotTotal = 0f;
        minusStart = false;
    }
    public GameObject activeFalseObject;
    public GameObject fillterPanelObject;
    public GameObject rouletteButtonObject;
    public UISprite rouletteButtonSprite;
    public UILabel rouletteButtonLabel;
    public MessageWindow loginWindow;
    public MessageWindow FirstRouletTimerWindow;

    /// <summary>
    /// Toggles between the tilted and flat layouts. Board rotation and the pointer, balloon and cat
    /// positions all switch together.
    /// </summary>
    void Change3D()
    {
        board3DFlag = !board3DFlag;
        if(board3DFlag){
            board.transform.eulerAngles = board3DRot;
            finger.transform.localPosition = finger3DPos;
            baloon.transform.localPosition = baloon3DPos;
            if(catIconSprite != null){
                catIconSprite.transform.parent.transform.localPosition = cat3DPos;
            }
        }else{
            board.transform.eulerAngles = Vector3.zero;
            finger.transform.localPosition = finger2DPos;
            baloon.transform.localPosition = baloon2DPos;
            if(catIconSprite != null){
                catIconSprite.transform.parent.transform.localPosition = cat2DPos;
            }
        }
    }

    static bool UnityAdsOK = false;
    /// <summary>
    /// A wheel can be played at a count of 4, or at a count of 1–3 once the cooldown is over.
    /// Otherwise loginWindow opens instead.
    /// </summary>
    void TouchStart()
    {
        if(RouletteBonusCount >= 1){
            if((RouletteBonusCount == 4) || ( RouletteBonusCount <= 3
                && RouletteTimer <= 0f)){
                activeFalseObject.SetActive(true);
                activeFalseObject.transform.localScale = Vector3.one;
                fillterPanelObject.SetActive(true);
                board.transform.eulerAngles = Vector3.zero;

                lastObj.SetActive(false);
                int rouletteNum = 0;
                switch(RouletteBonusCount){
                    case 1:
                        lastObj.SetActive(true);
                        rouletteNum = 4;
                        break;
                    case 2:
                        rouletteNum = 3;
                        break;
                    case 3:
                        rouletteNum = 2;
                        break;
                    case 4:
                        rouletteNum = 1;
                        break;
                }

                // The wheel rows are loaded lazily, the first time any wheel is opened.
                if(roulette_list == null || roulette_list.Count <= 0)
                {
                    roulette_list = LoginBonus.DeserializeRouletteList<List<RouletteList>>();
                }
                ticketRouletFlag = false;
                CreateTarget(rouletteNum);
            }else{
                loginWindow.openFlag = true;
            }
        }
    }
    bool ticketRouletFlag = false;
    /// <summary>
    /// Opens wheel id 10 without using a play. The back key stays disabled until EnterItem.
    /// </summary>
    public void TicketRouletStart()
    {
        activeFalseObject.SetActive(true);
        activeFalseObject.transform.localScale = Vector3.one;
        fillterPanelObject.SetActive(true);
        board.transform.eulerAngles = Vector3.zero;

        lastObj.SetActive(false);


        if(roulette_list == null || roulette_list.Count <= 0)
        {
            roulette_list = LoginBonus.DeserializeRouletteList<List<RouletteList>>();
        }
        ticketRouletFlag = true;
        AndroidBackButtonCustom.noBackKeyFlag = true;
        CreateTarget(10);
    }
    /// <summary>
    /// Clears the cooldown first, so that the retried TouchStart passes its timer check.
    /// </summary>
    void UnityAdsResult()
    {
        UnityAdsOK = true;
        RouletteTimer = 0f;
        loginWindow.openFlag = false;
        TouchStart();
    }
    /// <summary>
    /// Clearing createFlag forces CreateTarget to rebuild wheel 2, even if a wheel was already
    /// built.
    /// </summary>
    void TwitterSuccsess()
    {
        activeFalseObject.SetActive(true);
        activeFalseObject.transform.localScale = Vector3.one;
        fillterPanelObject.SetActive(true);
        board.transform.eulerAngles = Vector3.zero;
        createFlag = false;
        getItemWindowfirst.Close();
        CreateTarget(2);
    }
    /// <summary>
    /// Shows and grants the slice under the pointer. Clearing createFlag lets the next CreateTarget
    /// rebuild the wheel.
    /// </summary>
    void EnterItem()
    {
        BuyDiamondWindow.SetSpriteName(getItemSprite, categoryList[targetNo].category, categoryList[targetNo].itemId, false);
        getItemNumLabel.text = "x" + categoryList[targetNo].itemNum;
        getItemWindow.openFlag = true;
        GetItem(false);
        UnityAdsOK = false;
        createFlag = false;

        AndroidBackButtonCustom.noBackKeyFlag = false;
    }
}
