/*
 * Holds fixed achievement tables for each progress category and shows them in a scrolling list of
 * recycled UI frames. The static half maps a category to its table by enum value, reads current
 * progress from SaveData and CatManager, and keeps a saved id per category that marks how far the
 * player has advanced through that table. CreateAchieve flattens the unlocked rows into
 * achieveAllDirect, with cleared but unclaimed rows first, then rows not yet cleared, then claimed
 * rows, and clones at most Limit frames from a template. Switch fills the frames from topIndex
 * onward, and on each Update in the Cage scene it moves frames that scroll past limitTop or
 * limitBottom to the opposite end of the column. InitClipRange has to run before InitPanel, which
 * writes the cached clip range back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class AchieveManager : MonoBehaviour
{
    /// <summary>
    /// One achievement row: the threshold a progress count must reach, and the reward given as an
    /// item category, item id and quantity.
    /// </summary>
    [Serializable]
    public class Achieve
    {
        /// <summary>
        /// Position within its own category table, starting at 0; compared with the saved id from
        /// GetAchieveSaveId to decide whether the row is unlocked and whether its reward was taken.
        /// </summary>
        public int id;
        public AchieveType achieveType;
        public BuyDiamondWindow.Category itemCategory;
        public int itemId;
        /// <summary>
        /// Quantity of the reward item; SetAchieveFrameContents shows it as "x" followed by this
        /// number.
        /// </summary>
        public int itemNum;
        /// <summary>
        /// Threshold compared with GetAchieveConditionNum for the same type; the row counts as
        /// cleared once progress is greater than or equal to it.
        /// </summary>
        public int conditionNum;

        public Achieve(
                int id, 
                AchieveType achieveType, 
                BuyDiamondWindow.Category itemCategory, 
                int itemId, int itemNum, 
                int conditionNum)
        {
            this.id = id;
            this.achieveType = achieveType;
            this.itemCategory = itemCategory;
            this.itemId = itemId;
            this.itemNum = itemNum;
            this.conditionNum = conditionNum;
        }
    }


    /// <summary>
    /// Values double as indexes into AchieveAll, so the order here must match the order of the
    /// lists there.
    /// </summary>
    public enum AchieveType
    {
        Stroke,
        Eat,
        Love,
        LoginDay,
        CatNum,
        StageNum,
        StageClear,
        StageGameOver,
        ItemUse,
        Level,
        PlayTime,
        Badge,
        /// <summary>
        /// Count of real categories; loops run from 0 to Max - 1, and GetAchieveList returns null
        /// for Max because AchieveAll holds only that many lists.
        /// </summary>
        Max,
    }


    /// <summary>
    /// Filter used by CreateAchieveFrameListType: Visible keeps rows not yet cleared, Clear keeps
    /// cleared rows whose reward is not taken, Get keeps cleared rows already taken.
    /// </summary>
    public enum AchieveState
    {
        Visible,
        Clear,
        Get,
    }


    /// <summary>
    /// Each table is kept in ascending conditionNum order with ids 0, 1, 2 and so on, which
    /// CheckAchieve's early exit and the saved-id unlock logic both depend on.
    /// </summary>
    public static List<Achieve> StrokeAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 10),
        new Achieve(1, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 30),
        new Achieve(2, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 100),
        new Achieve(3, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 300),
        new Achieve(4, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 3, 1, 500),
        new Achieve(5, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 1000),
        new Achieve(6, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 1500),
        new Achieve(7, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 3000),
        new Achieve(8, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 5000),
        new Achieve(9, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 7500),
        new Achieve(10, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 10000),
        new Achieve(11, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 15000),
        new Achieve(12, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 25000),
        new Achieve(13, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 40000),
        new Achieve(14, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 60000),
        new Achieve(15, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 85000),
        new Achieve(16, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 115000),
        new Achieve(17, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 150000),
        new Achieve(18, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 200000),
        new Achieve(19, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 300000),
        new Achieve(20, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 400000),
        new Achieve(21, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 500000),
        new Achieve(22, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 1000000),
        new Achieve(23, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 1500000),
        new Achieve(24, AchieveType.Stroke, BuyDiamondWindow.Category.Diamond, 1, 1, 3000000),
    };

    //猫を食べる
    public static List<Achieve> EatAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 3),
        new Achieve(1, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 10),
        new Achieve(2, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 50),
        new Achieve(3, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 100),
        new Achieve(4, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 300),
        new Achieve(5, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 1000),
        new Achieve(6, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 2000),
        new Achieve(7, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 5000),
        new Achieve(8, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 10000),
        new Achieve(9, AchieveType.Eat, BuyDiamondWindow.Category.Diamond, 1, 1, 30000),
    };

    //誰かに好かれた
    public static List<Achieve> LoveAchieveList = new List<Achieve>()
    {
    };

    //とりまゲームを続けた
    public static List<Achieve> LoginDayAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.LoginDay, BuyDiamondWindow.Category.LifeUp, 1, 3, 3),
        new Achieve(1, AchieveType.LoginDay, BuyDiamondWindow.Category.Cross, 1, 1, 7),
        new Achieve(2, AchieveType.LoginDay, BuyDiamondWindow.Category.Hammer, 1, 1, 14),
        new Achieve(3, AchieveType.LoginDay, BuyDiamondWindow.Category.Bomb, 1, 1, 30),
        new Achieve(4, AchieveType.LoginDay, BuyDiamondWindow.Category.Rainbow, 1, 1, 50),
        new Achieve(5, AchieveType.LoginDay, BuyDiamondWindow.Category.Diamond, 1, 10, 100),
    };

    //飼った猫の数
    public static List<Achieve> CatNumAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.CatNum, BuyDiamondWindow.Category.Bomb, 1, 1, 3),
        new Achieve(1, AchieveType.CatNum, BuyDiamondWindow.Category.Rainbow, 1, 1, 5),
        new Achieve(2, AchieveType.CatNum, BuyDiamondWindow.Category.Cross, 1, 1, 10),
        new Achieve(3, AchieveType.CatNum, BuyDiamondWindow.Category.LifeUp, 1, 3, 15),
        new Achieve(4, AchieveType.CatNum, BuyDiamondWindow.Category.Diamond, 1, 5, 20),
    };

    //クリアしたステージの数
    public static List<Achieve> StageNumAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.StageNum, BuyDiamondWindow.Category.Rainbow, 1, 1, 30),
        new Achieve(1, AchieveType.StageNum, BuyDiamondWindow.Category.Cross, 1, 1, 50),
        new Achieve(2, AchieveType.StageNum, BuyDiamondWindow.Category.LifeUp, 1, 3, 100),
        new Achieve(3, AchieveType.StageNum, BuyDiamondWindow.Category.Bomb, 1, 1, 150),
        new Achieve(4, AchieveType.StageNum, BuyDiamondWindow.Category.Diamond, 1, 5, 200),
        new Achieve(5, AchieveType.StageNum, BuyDiamondWindow.Category.Diamond, 1, 5, 250),
        new Achieve(6, AchieveType.StageNum, BuyDiamondWindow.Category.Diamond, 1, 5, 300),
    };

    //ステージクリアした回数
    public static List<Achieve> StageClearAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.StageClear, BuyDiamondWindow.Category.Cross, 1, 1, 50),
        new Achieve(1, AchieveType.StageClear, BuyDiamondWindow.Category.Bomb, 1, 1, 100),
        new Achieve(2, AchieveType.StageClear, BuyDiamondWindow.Category.Rainbow, 1, 1, 300),
        new Achieve(3, AchieveType.StageClear, BuyDiamondWindow.Category.LifeUp, 1, 3, 500),
        new Achieve(4, AchieveType.StageClear, BuyDiamondWindow.Category.Hammer, 1, 1, 1000),
    };

    //ステージ失敗した回数
    public static List<Achieve> StageGameOverAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.StageGameOver, BuyDiamondWindow.Category.Hammer, 1, 1, 30),
        new Achieve(1, AchieveType.StageGameOver, BuyDiamondWindow.Category.LifeUp, 1, 3, 50),
        new Achieve(2, AchieveType.StageGameOver, BuyDiamondWindow.Category.Bomb, 1, 1, 100),
        new Achieve(3, AchieveType.StageGameOver, BuyDiamondWindow.Category.Cross, 1, 1, 300),
    };

    //アイテム使用
    public static List<Achieve> ItemUseAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.ItemUse, BuyDiamondWindow.Category.LifeUp, 1, 3, 5),
        new Achieve(1, AchieveType.ItemUse, BuyDiamondWindow.Category.Bomb, 1, 1, 10),
        new Achieve(2, AchieveType.ItemUse, BuyDiamondWindow.Category.Cross, 1, 1, 30),
        new Achieve(3, AchieveType.ItemUse, BuyDiamondWindow.Category.Rainbow, 1, 1, 50),
        new Achieve(4, AchieveType.ItemUse, BuyDiamondWindow.Category.Hammer, 1, 1, 75),
        new Achieve(5, AchieveType.ItemUse, BuyDiamondWindow.Category.Bomb, 1, 1, 100),
        new Achieve(6, AchieveType.ItemUse, BuyDiamondWindow.Category.Cross, 1, 1, 300),
        new Achieve(7, AchieveType.ItemUse, BuyDiamondWindow.Category.Rainbow, 1, 1, 500),
        new Achieve(8, AchieveType.ItemUse, BuyDiamondWindow.Category.Hammer, 1, 1, 1000),
    };

    //レベルアップ
    public static List<Achieve> LevelAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.Level, BuyDiamondWindow.Category.Bomb, 1, 1, 10),
        new Achieve(1, AchieveType.Level, BuyDiamondWindow.Category.Cross, 1, 1, 15),
        new Achieve(2, AchieveType.Level, BuyDiamondWindow.Category.Rainbow, 1, 1, 30),
        new Achieve(3, AchieveType.Level, BuyDiamondWindow.Category.LifeUp, 1, 3, 50),
        new Achieve(4, AchieveType.Level, BuyDiamondWindow.Category.Hammer, 1, 1, 70),
    };

    //プレイ時間(hour)
    public static List<Achieve> PlayTimeAchieveList = new List<Achieve>()
    {
        new Achieve(0, AchieveType.PlayTime, BuyDiamondWindow.Category.LifeUp, 1, 3, 3),
        new Achieve(1, AchieveType.PlayTime, BuyDiamondWindow.Category.Bomb, 1, 1, 10),
        new Achieve(2, AchieveType.PlayTime, BuyDiamondWindow.Category.Cross, 1, 1, 30),
        new Achieve(3, AchieveType.PlayTime, BuyDiamondWindow.Category.Rainbow, 1, 1, 50),
        new Achieve(4, AchieveType.PlayTime, BuyDiamondWindow.Category.Hammer, 1, 1, 75),
        new Achieve(5, AchieveType.PlayTime, BuyDiamondWindow.Category.Bomb, 1, 1, 100),
        new Achieve(6, AchieveType.PlayTime, BuyDiamondWindow.Category.Cross, 1, 1, 300),
        new Achieve(7, AchieveType.PlayTime, BuyDiamondWindow.Category.Rainbow, 1, 1, 500),
        new Achieve(8, AchieveType.PlayTime, BuyDiamondWindow.Category.Hammer, 1, 1, 1000),
    };

    //バッジ獲得数
    public static List<Achieve> BadgeAchieveList = new List<Achieve>()
    {
    };


    //すべてのアチーブメント
    public static List<List<Achieve>> AchieveAll = new List<List<Achieve>>() 
    { 
        StrokeAchieveList, 
        EatAchieveList, 
        LoveAchieveList, 
        LoginDayAchieveList, 
        CatNumAchieveList, 
        StageNumAchieveList, 
        StageClearAchieveList, 
        StageGameOverAchieveList, 
        ItemUseAchieveList, 
        LevelAchieveList,
        PlayTimeAchieveList, 
        BadgeAchieveList, 
    };


    /// <summary>
    /// Returns the row whose threshold equals conditionNum exactly, or null. It walks the table in
    /// order, skipping lower thresholds and stopping at the first higher one. With Stroke and 30 it
    /// skips 10 and returns id 1; with 50 it skips 10 and 30, meets 100 and returns null; a value
    /// above every threshold also gives null. A count that jumps past a threshold without equalling
    /// it therefore matches nothing.
    /// </summary>
    public static Achieve CheckAchieve(AchieveType achieveType, int conditionNum)
    {
        List<Achieve> achieveList = GetAchieveList(achieveType);
        for (int i = 0, len = achieveList.Count; i < len; i++)
        {
            if (conditionNum > achieveList[i].conditionNum)
            {
                continue;
            }
            else if (conditionNum == achieveList[i].conditionNum)
            {
                return achieveList[i];
            }
            else if (conditionNum < achieveList[i].conditionNum)
            {
                return null;
            }
        }

        return null;
    }


    /// <summary>
    /// Looks up a category's table by casting the enum to an index into AchieveAll; null when that
    /// index is past the end, as for Max.
    /// </summary>
    public static List<Achieve> GetAchieveList(AchieveType achieveType)
    {
        int achieveTypeNum = (int)achieveType;
        if (AchieveAll == null || AchieveAll.Count <= 0 || AchieveAll.Count <= achieveTypeNum) { return null; }
        return AchieveAll[achieveTypeNum];
    }


    /// <summary>
    /// Reads the saved progress id for a category from SaveData. Rows with a lower id are treated
    /// as claimed and the row equal to it as the current one; a type without a case gives 0.
    /// </summary>
    public static int GetAchieveSaveId(AchieveType achieveType)
    {
        switch(achieveType)
        {
        case AchieveType.Stroke:     return SaveData.instance.data.strokeAchieveId;
        case AchieveType.Eat:        return SaveData.instance.data.eatAchieveId;
        case AchieveType.Love:       return SaveData.instance.data.loveAchieveId;
        case AchieveType.LoginDay:   return SaveData.instance.data.loginDayAchieveId;
        case AchieveType.CatNum:     return SaveData.instance.data.catNumAchieveId;
        case AchieveType.StageNum:   return SaveData.instance.data.stageNumAchieveId;
        case AchieveType.StageClear: return SaveData.instance.data.stageClearAchieveId;
        case AchieveType.StageGameOver: return SaveData.instance.data.stageGameOverAchieveId;
        case AchieveType.ItemUse:    return SaveData.instance.data.itemUseAchieveId;
        case AchieveType.Level:      return SaveData.instance.data.levelAchieveId;
        case AchieveType.PlayTime:   return SaveData.instance.data.playTimeAchieveId;
        case AchieveType.Badge:      return SaveData.instance.data.badgeAchieveId;
        default: return 0;
        }
    }


    /// <summary>
    /// Writes the saved progress id for a category; a type without a case, such as Max, leaves
    /// SaveData unchanged.
    /// </summary>
    public static void SetAchieveSaveId(AchieveType achieveType, int id)
    {
        switch(achieveType)
        {
        case AchieveType.Stroke:     SaveData.instance.data.strokeAchieveId = id;        break;
        case AchieveType.Eat:        SaveData.instance.data.eatAchieveId = id;           break;
        case AchieveType.Love:       SaveData.instance.data.loveAchieveId = id;          break;
        case AchieveType.LoginDay:   SaveData.instance.data.loginDayAchieveId = id;      break;
        case AchieveType.CatNum:     SaveData.instance.data.catNumAchieveId = id;        break;
        case AchieveType.StageNum:   SaveData.instance.data.stageNumAchieveId = id;      break;
        case AchieveType.StageClear: SaveData.instance.data.stageClearAchieveId = id;    break;
        case AchieveType.StageGameOver: SaveData.instance.data.stageGameOverAchieveId = id; break;
        case AchieveType.ItemUse:    SaveData.instance.data.itemUseAchieveId = id;       break;
        case AchieveType.Level:      SaveData.instance.data.levelAchieveId = id;         break;
        case AchieveType.PlayTime:   SaveData.instance.data.playTimeAchieveId = id;      break;
        case AchieveType.Badge:      SaveData.instance.data.badgeAchieveId = id;         break;
        }
    }


    //アチーブメントの条件の文を取得（ラベルにセットもする）
    public static string SetAchieveConditionText(AchieveType achieveType, UILabel label)
    {
        // Stays empty for a type without a case, so the label is then blanked.
        string text = string.Empty;
        switch(achieveType)
        {
        case AchieveType.Stroke:     text = LocalizationCustom.Get("289", LocalizationCustom.LocalizeType.Normal); break;
        case AchieveType.Eat:        text = LocalizationCustom.Get("290", LocalizationCustom.LocalizeType.Normal); break;
        case AchieveType.Love:       text = LocalizationCustom.Get("291", LocalizationCustom.LocalizeType.Normal); break;
        case AchieveType.LoginDay:   text = LocalizationCustom.Get("292", LocalizationCustom.LocalizeType.Normal); break;
        case AchieveType.CatNum:     text = LocalizationCustom.Get("293", LocalizationCustom.LocalizeType.Normal); break;
        case AchieveType.StageNum:   text = LocalizationCustom.Get("294", LocalizationCustom.LocalizeType.Normal); break;
        case AchieveType.StageClear: text = LocalizationCustom.Get("295", LocalizationCustom.LocalizeType.Normal); break;
        case AchieveType.StageGameOver: text = LocalizationCustom.Get("296", LocalizationCustom.LocalizeType.Normal); break;
        case AchieveType.ItemUse:    text = LocalizationCustom.Get("297", LocalizationCustom.LocalizeType.Normal); break;
        case AchieveType.Level:      text = LocalizationCustom.Get("298", LocalizationCustom.LocalizeType.Normal); break;
        case AchieveType.PlayTime:   text = LocalizationCustom.Get("299", LocalizationCustom.LocalizeType.Normal); break;
        case AchieveType.Badge:      text = LocalizationCustom.Get("300", LocalizationCustom.LocalizeType.Normal); break;
        }

        label.text = text;

        return text;
    }


    //アチーブメントの条件数を取得
    public static int GetAchieveConditionNum(AchieveType achieveType)
    {
        // Current progress for a category, read from CatManager counters or SaveData totals;
        // StageNum is the number of entries in stageStars and CatNum the number of entries in
        // tbl_user_catList. Unmatched types give 0.
        switch(achieveType)
        {
        case AchieveType.Stroke:     return CatManager.StrokeNum;
        case AchieveType.Eat:        return CatManager.EatNum;
        case AchieveType.Love:       return CatManager.LoveMaxNum;
        case AchieveType.LoginDay:   return SaveData.instance.data.totalLoginDay;
        case AchieveType.CatNum:     return SaveData.instance.tbl_user_catList.Count;
        case AchieveType.StageNum:   return SaveData.instance.data.stageStars.Count;
        case AchieveType.StageClear: return SaveData.instance.data.stageClearTotal;
        case AchieveType.StageGameOver: return SaveData.instance.data.stageGameOverTotal;
        case AchieveType.ItemUse:    return SaveData.instance.data.itemUseTotal;
        case AchieveType.Level:      return SaveData.instance.data.level;
        // The cast binds to playTime before the division, treating it as seconds and giving whole
        // hours rounded down: 7199 becomes 1 and 7200 becomes 2.
        case AchieveType.PlayTime:   return (int)SaveData.instance.data.playTime / 3600;
        case AchieveType.Badge:      return SaveData.instance.data.badgeNum;
        default: return 0;
        }
    }


    /// <summary>
    /// Upper bound on how many frames are ever cloned; rows beyond it are shown only by recycling
    /// frames while scrolling.
    /// </summary>
    const int Limit = 20;
    /// <summary>
    /// Number of frames cloned so far; nothing here resets it, so Limit caps the frames over all
    /// rebuilds together.
    /// </summary>
    int limit = 0;
    /// <summary>
    /// Frame count from the previous build. CreateAchieveFrameListType counts it down once per
    /// listed row and clones only after it drops below zero, so a rebuild reuses existing frames.
    /// Example: 5 frames and now 7 rows: rows 1 to 5 take it from 5 to 0, row 6 drops it to -1 and
    /// gets a clone, and row 7 gets one too.
    /// </summary>
    int frameListCount = 0;


    /// <summary>
    /// Cloned frames in creation order; Switch sorts its own array copy by height and leaves this
    /// list as it is.
    /// </summary>
    public List<AchieveBase> achieveFrameList = new List<AchieveBase>();
    /// <summary>
    /// Every unlocked row in display order; the row at topIndex is shown in the highest frame.
    /// </summary>
    public List<Achieve> achieveAllDirect = new List<Achieve>();

    /// <summary>
    /// Vertical spacing between frames; negative so each next frame sits lower.
    /// </summary>
    const float DistanceY = -95f;
    Vector3 pos, scl;
    /// <summary>
    /// Step from one frame to the next: added to the lowest frame to place a frame below it,
    /// subtracted from the highest to place one above it.
    /// </summary>
    Vector3 offset = new Vector3(0f, DistanceY);
    /// <summary>
    /// Panel local position at the previous Switch call, used to find the scroll direction.
    /// </summary>
    Vector3 oldPnaelPosition = new Vector3();

    public AchieveBase achieveBase;
    public MessageWindow achieveWindow;
    public MessageWindow getItemWindow;
    public UISprite getItemSprite;

    /// <summary>
    /// Rows cleared but not yet claimed; only the Clear pass can add to it, and the NEW marks show
    /// it.
    /// </summary>
    int clearNotGetNum = 0;
    
    //NEWマークとカウント数表示
    public List<GameObject> achieveNumObjectList;
    /// <summary>
    /// The marker objects above are shown only when clearNotGetNum is above 0, and these labels get
    /// its value; null entries in either list are skipped.
    /// </summary>
    public List<UILabel> achieveNumLabelList;

    void Awake()
    {

    }

    /// <summary>
    /// Builds the list only in the Cage scene; the clip range is cached first so InitPanel can
    /// restore it later.
    /// </summary>
    void Start()
    {
        if (Application.loadedLevelName == "Cage")
        {
            // Starting with no frames means the first build clones one frame per row, up to Limit.
            achieveFrameList.Clear();
            InitClipRange();
            CreateAchieve();
        }
    }

    void Update()
    {
        if (Application.loadedLevelName == "Cage")
        {
            // Runs each frame with immediate false, so Switch returns early unless the panel moved
            // vertically since the last call; the label text below is also set every frame.
            Switch(false);
            getItemWindow.text = LocalizationCustom.Get("301", LocalizationCustom.LocalizeType.Normal);
        }
    }


    //アチーブメント生成
    public void CreateAchieve()
    {
        // Cleared because CreateAchieveFrameListType appends; without it a rebuild would list
        // every row twice.
        achieveAllDirect.Clear();
        CreateAchieveFrameListAll();
        // The template stays hidden; only its clones are shown.
        achieveBase.gameObject.SetActive(false);

        // Stored after the build so the next rebuild knows how many frames already exist.
        frameListCount = achieveFrameList.Count;

        //ゲット可能ならば色変え
        Switch(true);

    }

    /// <summary>
    /// Three passes over all categories give the display order: every cleared unclaimed row first,
    /// then rows not cleared, then claimed rows; within a pass rows follow category order and then
    /// id. The NEW count is reset first so it covers this build only.
    /// </summary>
    void CreateAchieveFrameListAll()
    {
        clearNotGetNum = 0;
        for (int i = 0, len = (int)AchieveType.Max; i < len; i++)
        {
            CreateAchieveFrameListType((AchieveType)i, AchieveState.Clear);
        }
        for (int i = 0, len = (int)AchieveType.Max; i < len; i++)
        {
            CreateAchieveFrameListType((AchieveType)i, AchieveState.Visible);
        }
        for (int i = 0, len = (int)AchieveType.Max; i < len; i++)
        {
            CreateAchieveFrameListType((AchieveType)i, AchieveState.Get);
        }
    }

    /// <summary>
    /// Appends the rows of one category that pass the state filter to achieveAllDirect, clones
    /// frames as needed, then refreshes the NEW marks with the running count.
    /// </summary>
    void CreateAchieveFrameListType(AchieveType achieveType, AchieveState achieveState)
    {
        List<Achieve> achieveList = GetAchieveList(achieveType);
        AchieveBase copy = null;

        // Rows are read in id order and the loop stops at the first id above the saved id, so a
        // category shows its claimed rows plus the single current row. With saved id 2, rows 0 and
        // 1 count as claimed, row 2 is current, and row 3 onward is left out.
        for (int i = 0, len = achieveList.Count; i < len; i++)
        {
            //未達成は表示を終了する
            if (achieveList[i].id > GetAchieveSaveId(achieveList[i].achieveType)) { break; }

            //各条件数
            float conditionNum = GetAchieveConditionNum(achieveList[i].achieveType);

            //条件数が達成していればクリア
            bool bClear = conditionNum >= achieveList[i].conditionNum;

            //IDでgetFlagを掴むので入れ替わったらgetFlagを false に戻す。
            bool bFlag = achieveList[i].id < GetAchieveSaveId(achieveList[i].achieveType);

            // The pass depends on bClear and bFlag together: a claimed row whose progress is below
            // its threshold again still lands in Visible, since that pass checks only bClear.
            if (achieveState == AchieveState.Visible)
            {
                if (bClear) { continue; }
            }
            else if (achieveState == AchieveState.Clear)
            {
                if (!bClear || bFlag)
                {
                    continue;
                }
            } 
            else if (achieveState == AchieveState.Get)
            {
                if (!bClear || !bFlag)
                { 
                    continue;
                }
            }

            //クリアしたけど受け取っていないものをカウント
            if (bClear && !bFlag) { clearNotGetNum++; }

            //開始位置
            if (frameListCount >= 0) { frameListCount--; } 

            // A clone is made only while under Limit and once the reused frames are used up;
            // otherwise the row is still listed and reaches the screen through recycling.
            if (limit < Limit && frameListCount < 0)
            {
                copy = (AchieveBase)Instantiate(achieveBase);
                // Names count from 1 in creation order.
                copy.transform.name = "Achieve" + (achieveFrameList.Count + 1);
                copy.transform.parent = achieveBase.transform.parent;
                copy.transform.localScale = achieveBase.transform.localScale;
                copy.transform.localEulerAngles = achieveBase.transform.localEulerAngles;

                pos = achieveBase.transform.localPosition;
                // Places each clone one step lower than the last: the third clone, made when the
                // list holds 2, gets the template's y minus 190.
                pos.y += DistanceY * achieveFrameList.Count;
                copy.transform.localPosition = pos;
                copy.gameObject.SetActive(true);
                achieveFrameList.Add(copy);
                limit++;
            }

            // Every row that passes the filter is listed, whether or not it got its own frame.
            achieveAllDirect.Add(achieveList[i]);
        }

        // Runs after each category, so the marks hold the full count once the last Get pass ends.
        for (int i = 0, len = achieveNumObjectList.Count; i < len; i++)
        {
            if (achieveNumObjectList[i] == null) { continue; }
            achieveNumObjectList[i].SetActive(clearNotGetNum > 0);
        }

        for (int i = 0, len = achieveNumLabelList.Count; i < len; i++)
        {
            if (achieveNumLabelList[i] == null) { continue; }
            achieveNumLabelList[i].text = clearNotGetNum.ToString();
        }
    }

    /// <summary>
    /// Fills one frame with an achievement: reward sprite and quantity, condition text, capped
    /// progress, stamp or get button, and the clear and get flags stored on the frame.
    /// </summary>
    public void SetAchieveFrameContents(AchieveBase copy, AchieveManager.Achieve achieve)
    {
        if (achieve == null || copy == null) { return; }

        //移り変わる場合はgetItemをリセットする
        if (copy.achieve != achieve) { copy.getItem = false; }

        bool bClear = false;
        bool bFlag = false;
        int num = 0;
        int conditionNum = 0;

        copy.achieve = achieve;

        //カテゴリを変換
        BuyDiamondWindow.SetSpriteName(copy.itemSprite, achieve.itemCategory, achieve.itemId, false);
        //数表示
        copy.itemLabel.text = "x" + achieve.itemNum;

        // Writes the category's condition text straight into the frame's label.
        SetAchieveConditionText(achieve.achieveType, copy.conditionLabel);

        conditionNum = GetAchieveConditionNum(achieve.achieveType);
        bClear = conditionNum >= achieve.conditionNum;
        // Progress is capped at the threshold: 45 strokes against 30 shows "30/30", while 12
        // against 30 shows "12/30".
        num = bClear ? achieve.conditionNum : conditionNum;

        copy.conditionNumLabel.text = num + "/" + achieve.conditionNum;

        //IDでgetFlagを掴むので入れ替わったらgetFlagを false に戻す。
        bFlag = achieve.id < GetAchieveSaveId(achieve.achieveType);

        // Inside this branch bClear is true, so only bFlag decides: a claimed row shows the
        // get_stamp at 60 by 60 and loses its quantity label, an unclaimed one keeps the reward
        // sprite at 50 by 50.
        if (bClear)
        {
            if (!bClear || bFlag)
            {
                // Replaces the sprite name set by SetSpriteName above, so that call has to come
                // first.
                copy.itemSprite.spriteName = "get_stamp";
                copy.itemSprite.transform.localPosition = new Vector3(4f, 0f, 0f);
                copy.itemSprite.SetDimensions(60, 60);
            }
            else
            {
                copy.itemSprite.SetDimensions(50, 50);
                copy.itemSprite.transform.localPosition = new Vector3(-20f, 0f, 0f);
            }

            if (!bClear || bFlag)
            {
                copy.itemLabel.text = string.Empty;
            }
        }
        else
        {
            // Rows not yet cleared use the same size and position as cleared unclaimed ones.
            copy.itemSprite.SetDimensions(50, 50);
            copy.itemSprite.transform.localPosition = new Vector3(-20f, 0f, 0f);
        }

        // The get button shows only for a row that is cleared and not yet claimed.
        copy.getButton.SetActive(bClear && !bFlag);
        copy.getButtonLabel.text = LocalizationCustom.Get("302", LocalizationCustom.LocalizeType.Button);

        copy.clearFlag = bClear;
        copy.getFlag = bFlag;

        copy.clearSprite.gameObject.SetActive(bClear);


        // Cat rewards are drawn black until cleared, and their z is set 10 below the template's z,
        // replacing the 0 written by the branches above.
        if (achieve.itemCategory == BuyDiamondWindow.Category.Cat)
        {
            copy.itemSprite.color = bClear ? Color.white : Color.black;
            pos = copy.itemSprite.transform.localPosition;
            //テクスチャの都合上、Zの位置を任意に変更
            pos.z = achieveBase.transform.localPosition.z - 10f;
            copy.itemSprite.transform.localPosition = pos;
        }
        else
        {
            // Colour is reset because a frame can last have shown a cat reward in black.
            copy.itemSprite.color = Color.white;
        }
    }


    /// <summary>
    /// Rebuilds the whole list through CreateAchieve; the passed frame must hold a non-null achieve
    /// because its type is read. The parameter hides the achieveBase field inside this method.
    /// </summary>
    public void InsertAchieveFrameList(AchieveBase achieveBase)
    {
        Achieve achieve = achieveBase.achieve;

        List<Achieve> achieveList = GetAchieveList(achieve.achieveType);

        CreateAchieve();
    }


    /// <summary>
    /// Recycles frames as the panel scrolls and then refills them from achieveAllDirect. immediate
    /// true forces a refill without any movement, as CreateAchieve and Open use it.
    /// </summary>
    public void Switch(bool immediate)
    {
        if (achieveAllDirect == null || achieveFrameList == null || achieveFrameList.Count <= 0 
            || panel == null || limitTop == null || limitBottom == null) { return; }
        Vector3 delta = panel.transform.localPosition - oldPnaelPosition;
        oldPnaelPosition = panel.transform.localPosition;
        // The position is stored before this check, so movement is measured from the last call
        // even when it returns here.
        if (delta.y == 0f && !immediate) { return; }


        AchieveBase[] achieveFrames = new AchieveBase[achieveFrameList.Count];
        for (int i = 0, len = achieveFrameList.Count; i < len; i++)
        {
            if (achieveFrameList[i] == null) { continue; }
            // An inactive frame ends the whole call, so frames are refilled only when every
            // non-null frame is active.
            if (!achieveFrameList[i].gameObject.activeSelf) { return; }
            achieveFrames[i] = achieveFrameList[i];
        }

        // Repeats once per frame so a large scroll can move several frames in one call.
        for (int r = 0, max = achieveFrameList.Count; r < max; r++)
        { 
            GameObject top = null;
            GameObject bottom = null;
            for (int i = 0, len = achieveFrameList.Count; i < len; i++)
            {
                if (achieveFrameList[i] == null) { continue; }
                // Finds the highest and the lowest frame by local y.
                if (top == null || top.transform.localPosition.y < achieveFrameList[i].transform.localPosition.y)
                {
                    top = achieveFrameList[i].gameObject;
                }
                if (bottom == null || bottom.transform.localPosition.y > achieveFrameList[i].transform.localPosition.y)
                {
                    bottom = achieveFrameList[i].gameObject;
                }
            }

            if (top == null || bottom == null) { return; }

            // Moving up with rows left below the last frame: once the top frame is above limitTop
            // in world space it goes just under the bottom frame and topIndex grows. Example: with
            // 20 frames and 30 rows this allows moves until topIndex is 10, where 30 > 10 + 20
            // fails.
            if (achieveAllDirect.Count > topIndex + max && delta.y > 0f)
            {
                if (top.transform.position.y > limitTop.transform.position.y)
                {
                    top.transform.localPosition = bottom.transform.localPosition + offset;
                    topIndex++;
                    continue;
                }
            }
            
            // Moving down: once the bottom frame is below limitBottom it goes just above the top
            // frame and topIndex shrinks, never below 0.
            if (0 < topIndex && delta.y < 0f)
            {
                if (bottom.transform.position.y < limitBottom.transform.position.y)
                {
                    bottom.transform.localPosition = top.transform.localPosition - offset;
                    topIndex--;
                }
            }
        }


        if (achieveFrames != null || achieveFrames.Length > 0)
        {
            // Sorts the array copy by local y, highest first, so its order matches the screen
            // order.
            for (int j = 0, jLen = achieveFrameList.Count; j < jLen; j++)
            {
                for (int i = 0, len = jLen - 1; i < len; i++)
                {
                    if (achieveFrames[i] == null || achieveFrames[i + 1] == null) { continue; }
                    if (achieveFrames[i].transform.localPosition.y > achieveFrames[i + 1].transform.localPosition.y) { continue; }
                    AchieveBase achieveFrame = achieveFrames[i];
                    achieveFrames[i] = achieveFrames[i + 1];
                    achieveFrames[i + 1] = achieveFrame;
                }
            }


            // Rows are assigned from topIndex downward; frames past the last row keep whatever
            // they showed before.
            int index = topIndex;
            int achieveAllDirectLen = achieveAllDirect.Count;

            for (int i = 0, len = achieveFrames.Length; i < len; i++)
            {
                if (achieveAllDirectLen <= index) { break; }
                if (achieveFrames[i] == null || !achieveFrames[i].gameObject.activeSelf) { continue; }
                SetAchieveFrameContents(achieveFrames[i], achieveAllDirect[index]);
                index++;
            }
        }
    }

    Vector4 clipRange;

    /// <summary>
    /// Caches the panel's clip range; must run before InitPanel, which writes it back.
    /// </summary>
    public void InitClipRange()
    {
        clipRange = panel.clipRange;
    }

    /// <summary>
    /// Index in achieveAllDirect of the row shown in the highest frame; Switch changes it by one
    /// per recycled frame.
    /// </summary>
    int topIndex = 0;
    /// <summary>
    /// Returns the scroll to its start: topIndex 0, panel at local (0, 0, -100) and the cached clip
    /// range. The stored panel position becomes zero, so the next Switch sees no vertical change.
    /// </summary>
    public void InitPanel()
    {
        topIndex = 0;
        oldPnaelPosition = new Vector3();
        panel.transform.localPosition = Vector3.back * 100f;
        panel.clipRange = clipRange;
    }

    /// <summary>
    /// Refills the frames before opening and does nothing if the window is already open.
    /// </summary>
    public void Open()
    {
        if (!achieveWindow.openFlag)
        {
            Switch(true);
            achieveWindow.Open();
        }
    }

    [SerializeField] UIPanel panel;
    /// <summary>
    /// Compared in world space: a frame whose world y passes above limitTop or below limitBottom is
    /// moved to the other end of the column.
    /// </summary>
    [SerializeField] GameObject limitTop;
    [SerializeField] GameObject limitBottom;
}
