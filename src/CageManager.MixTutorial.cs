/*
 * Runs the breeding ("mix") tutorial in the cage scene: a pointing finger walks the player through
 * numbered steps, each with a finger pose and an optional target object. InitMixTutorial decides
 * once, in Start, whether the tutorial applies and starts it at step 0. UpdateMixTutorial moves it
 * forward each frame on some state changes. UI callbacks move it forward through SetMixFinger.
 * Completion is kept in PlayerPrefs through MixTutorialFlag, and the static MixTutorialStart and
 * MixTutorialIndex hold the running state, so the step survives a reload of the scene. The steps
 * index into mixTutorialStateList, mixTutorialParentObjList and mixTutorialBackPanelList together.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class CageManager : MonoBehaviour
{
    /// <summary>
    /// Per-step tutorial text, built again on every read, with the same 11-entry layout as
    /// mixTutorialStateList. Steps 0, 4, 5 and 8 have text; an empty string marks a step that shows
    /// no message.
    /// </summary>
    private List<string> mixTutorialMessageList
    {
        get
        {
            List<string> message = new List<string>()
            {
                LocalizationCustom.Get("120", LocalizationCustom.LocalizeType.Normal),
                string.Empty,
                string.Empty,
                string.Empty,
                LocalizationCustom.Get("121", LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("122", LocalizationCustom.LocalizeType.Normal),
                string.Empty,
                string.Empty,
                LocalizationCustom.Get("123", LocalizationCustom.LocalizeType.Normal),
                string.Empty,
                string.Empty,
            };
            return message;
        }
    }

    /// <summary>
    /// Finger pose and message position for one tutorial step. It is a value type, so reading it
    /// from the list gives a copy.
    /// </summary>
    public struct TutorialState
    {
        public Vector3 fingerPos;
        public Vector3 fingerRot;
        public Vector3 messagePos;

        public TutorialState(Vector3 fingerPos, Vector3 fingerRot, Vector3 messagePos)
        {
            this.fingerPos = fingerPos;
            this.fingerRot = fingerRot;
            this.messagePos = messagePos;
        }
    }

    /// <summary>
    /// Persisted completion flag. A missing PlayerPrefs key reads as 0, so a fresh install counts
    /// as not finished.
    /// </summary>
    public static bool MixTutorialFlag
    {
        get { return (PlayerPrefs.GetInt(MixTutorialFlagKey) == 1) ? true : false; }
        set { PlayerPrefs.SetInt(MixTutorialFlagKey, value ? 1 : 0); }
    }

    /// <summary>
    /// Current step. Static, so UpdateMixTutorial and a reloaded scene see the step last set by
    /// SetMixFinger.
    /// </summary>
    public static int MixTutorialIndex;
    /// <summary>
    /// Set only when InitMixTutorial passes every start condition. Together with MixTutorialFlag it
    /// gates every other method here, so the tutorial stays dormant until Init has run once.
    /// </summary>
    private static bool MixTutorialStart = false;
    private const string MixTutorialFlagKey = "MixTutorialFlagKey";
    /// <summary>
    /// Overlay panel whose depth SetMixFinger raises above the background panel of the current
    /// step.
    /// </summary>
    [SerializeField]
    private UIPanel mixTutorialPanel;
    [SerializeField]
    private GameObject mixFinger;
    /// <summary>
    /// SetMixFinger moves this between its default parent and each step's target object.
    /// </summary>
    [SerializeField]
    private GameObject mixBreathMove;    //指自体は息する動き付きの子要素を表示する
    [SerializeField]
    private GameObject mixTutorialMessage;
    [SerializeField]
    private UILabel mixTutorialLabel;
    /// <summary>
    /// Original parent of mixBreathMove, captured before the first step so the breathing child can
    /// be put back when a step has no target object.
    /// </summary>
    private Transform mixDefaultFingerTranform;

    [SerializeField]
    private GameObject buyDiamondWindow;

    /// <summary>
    /// Indexed by step number 0 to 10. fingerRot z of 180 flips the finger to point the other way.
    /// Steps whose parent object is set still use fingerPos, as an offset inside the finger's own
    /// frame.
    /// </summary>
    public List<TutorialState> mixTutorialStateList = new List<TutorialState>()
    {
        new TutorialState ( new Vector3(-40f, -200f, 0f), new Vector3 (0f, 0f, 180f), new Vector3 (0f, 180f, 0f)),
        new TutorialState ( new Vector3(0f, -85f, 0f), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f)),
        new TutorialState ( new Vector3(0f, 0f, 0f), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f)),
        new TutorialState ( new Vector3(0f, -65f, 0f), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f)),
        new TutorialState ( new Vector3(0f, -70f, 0f), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 240f, 0f)),
        new TutorialState ( new Vector3(0f, -70f, 0f), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 250f, 0f)),
        new TutorialState ( new Vector3(0f, -245f, 0f), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f)),
        new TutorialState ( new Vector3(0f, -75f, 0f), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f)),
        new TutorialState ( new Vector3(0f, -75f, 0f), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 270f, 0f)),
        new TutorialState ( new Vector3(0f, 0f, 0f), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f)),
        new TutorialState ( new Vector3(0f, 0f, 0f), new Vector3 (0f, 0f, 0f), new Vector3 (0f, 0f, 0f)),
    };

    /// <summary>
    /// One entry per step. A null entry means the finger is placed by coordinates alone. Otherwise
    /// the breathing child is attached to that object. The list length is also the upper bound of
    /// valid step indices.
    /// </summary>
    [SerializeField]
    private List<GameObject> mixTutorialParentObjList = new List<GameObject>();
    /// <summary>
    /// Colliders that SetMagniBoxCollider switches off while the tutorial runs. Nothing in this
    /// file switches them back on.
    /// </summary>
    [SerializeField]
    private List<BoxCollider> enableMagniList = new List<BoxCollider>();

    // タブによって背景が出たり出なかったりする都合上、パネル深度でどの背景幅にするかを決めていく
    [SerializeField]
    private List<UIPanel> mixTutorialBackPanelList = new List<UIPanel>();

    /// <summary>
    /// Checks the start conditions in order and returns at the first that fails. Before any data
    /// checks it also marks the tutorial done for players who already bred (couplingFree or a
    /// non-zero state03). It then needs at least two cats and passing CheckLevel(3, false). Only
    /// then does it clear the flag, disable the colliders and show step 0.
    /// </summary>
    void InitMixTutorial()
    {
        if (VisitManager.VisitMode)
            return;

        // チュートリアルに必要そうなものの空判定
        if (catSelectWindow == null || catSelectWindow.header == null)
        {
            return;
        }
        if (SaveData.instance == null || SaveData.instance.data == null)
        {
            return;
        }

        //着せ替えシーン中
        if(DressUpScene)
        {
            return;
        }

        // The server-side free-breeding marker counts as completion and is written through to
        // PlayerPrefs.
        if (SaveData.instance.data.couplingFree == 1)
        {
            MixTutorialFlag = true;
            return;
        }

        // チュートリアル終了済みは抜ける
        if (MixTutorialFlag)
        {
            // The reverse sync: a locally finished tutorial also sets couplingFree on the save
            // data.
            if ( SaveData.instance != null && SaveData.instance.data != null)
            {
                SaveData.instance.data.couplingFree = 1;
            }
            return;
        }

        // 初期指設定のために取得しておく
        if (mixBreathMove != null)
        {
            // Must be captured before SetMixFinger(0) below, which relies on it to reparent the
            // breathing child.
            mixDefaultFingerTranform = mixBreathMove.transform.parent;
        }

        // Any owned cat with a non-zero state03 ends the tutorial for good. For example, a list
        // with state03 values [0, 2] returns here on the second entry.
        for (int i = 0, max = SaveData.instance.tbl_user_catList.Count; i < max; i++)
        {
            if (SaveData.instance.tbl_user_catList[i] == null)
            {
                continue;
            }

            if (SaveData.instance.tbl_user_catList[i].state03 != 0)
            {
                MixTutorialFlag = true;
                if (SaveData.instance != null && SaveData.instance.data != null)
                {
                    SaveData.instance.data.couplingFree = 1;
                }
                return;
            }
        }

        // Every non-null cat that reaches this loop has state03 equal to 0, so this only checks
        // for at least two non-null entries. The loop stops as soon as the second one is found.
        int havingCatNum = 0;
        bool tutorialStartFlag = false;
        bool coupligStartFlag = false;
        for (int k = 0, max = SaveData.instance.tbl_user_catList.Count; k < max; k++)
        {
            if (SaveData.instance.tbl_user_catList[k] == null)
            {
                continue;
            }

            if (SaveData.instance.tbl_user_catList[k].state03 == 0)
            {
                havingCatNum++;
                if(havingCatNum >= 2)
                {
                    coupligStartFlag = true;
                    break;
                }
            }
        }

        if(!coupligStartFlag)
        {
            return;
        }

        // Both conditions must hold. Two cats without the level leave MixTutorialStart false, and
        // the check is made again on the next InitMixTutorial.
        if (catSelectWindow.header.CheckLevel(3, false))
        {
            tutorialStartFlag = true;
            MixTutorialStart = true;
        }
        if(!tutorialStartFlag)
        {
            return;
        }

        // Writing false keeps the stored key explicit. The order matters: SetMagniBoxCollider and
        // SetMixFinger both return early unless the flag is false and MixTutorialStart is true.
        MixTutorialFlag = false;
        SetMagniBoxCollider();
        
        SetMixFinger(0);
    }

    /// <summary>
    /// Runs only while the tutorial is active. Null entries in the inspector list are skipped.
    /// </summary>
    private void SetMagniBoxCollider()
    {
        if (MixTutorialFlag || !MixTutorialStart)
        {
            return;
        }
        for (int i = 0, max = enableMagniList.Count; i < max; i++)
        {
            if (enableMagniList[i] == null)
            {
                continue;
            }
            enableMagniList[i].enabled = false;
        }
    }

    /// <summary>
    /// Called every frame from Update. It handles the two steps that move forward from polled state
    /// rather than from a UI callback.
    /// </summary>
    void UpdateMixTutorial()
    {
        if (MixTutorialFlag || !MixTutorialStart)
        {
            return;
        }

        // Step 6 waits for the purchase window to close. It then goes to step 8 if breeding
        // completed, and otherwise back to step 5. SetMixFinger changes MixTutorialIndex, so this
        // fires once per visit to step 6.
        if(MixTutorialIndex == 6)
        {
            if (buyDiamondWindow != null && !buyDiamondWindow.activeSelf && SaveData.instance != null)
            {
                if (SaveData.instance.couplingFinish)
                {
                    SetMixFinger(8);
                }
                else
                {
                    SetMixFinger(5);
                }
            }
        }

        //家族計画タブに移ったら指は該当箇所に移動
        if (MixTutorialIndex == 2 && mixTutorialParentObjList[3].GetComponent<BoxCollider>().enabled)
        {
            // Step 2 changes to step 3 once the step-3 target's collider becomes enabled, which
            // happens when its tab is shown.
            SetMixFinger(3);
        }
    }

    private void EffectCatSelect()
    {
        efcatWindow.SelectOpen();
    }

    /// <summary>
    /// String overload for UI event bindings that can pass only text. int.Parse throws on anything
    /// that is not an integer.
    /// </summary>
    private void SetMixFinger(string index)
    {
        SetMixFinger(int.Parse(index));
    }

    /// <summary>
    /// Moves the tutorial to a step. Some steps first redirect through a recursive call that
    /// re-runs every guard. The shown chains all end: 3 goes to 1, 1 may go to 0, 2 goes to 7 or 5.
    /// It then places the finger and breathing child, shows or hides the finger, and adjusts the
    /// overlay depth.
    /// </summary>
    private void SetMixFinger(int index)
    {
        if (MixTutorialFlag || !MixTutorialStart)
        {
            return;
        }

        // Indices at or beyond the parent list length are ignored, and MixTutorialIndex keeps its
        // old value.
        if (mixTutorialParentObjList == null || mixTutorialParentObjList.Count <= index)
        {
            return;
        }

        // Stored before the redirects. A redirect overwrites it again, so the final value is the
        // step actually shown.
        MixTutorialIndex = index;

        // Step 1 needs the menu window open and otherwise falls back to step 0. Step 2 jumps ahead
        // to 7 when breeding has finished, or to 5 when the cat window reports breeding is
        // possible. Step 3 goes back to 1 in that same case.
        if(MixTutorialIndex == 1)
        {
            if (menuWindow != null && !menuWindow.gameObject.activeSelf)
            {
                SetMixFinger(0);
                return;
            }
        }
        else if (MixTutorialIndex == 2)
        {
            if (catSelectWindow != null)
            {
                if(SaveData.instance != null && SaveData.instance.couplingFinish)
                {
                    SetMixFinger(7);
                    return;
                }
                if (catSelectWindow.CheckCoupling())
                {
                    SetMixFinger(5);
                    return;
                }
            }
        }
        else if (MixTutorialIndex == 3)
        {
            if(SaveData.instance != null)
            {
                if (catSelectWindow.CheckCoupling())
                {
                    SetMixFinger(1);
                    return;
                }
            }
        }


        //呼吸を初期化する
        if(mixDefaultFingerTranform != null)
        {
            // Every step starts from the default parent with unit scale and zero local pose.
            // Without this, the child would keep the transform it had under a previous step's
            // target object.
            mixBreathMove.transform.parent = mixDefaultFingerTranform;
            mixBreathMove.transform.localScale = Vector3.one;
            mixBreathMove.transform.localPosition = Vector3.zero;
            mixBreathMove.transform.localEulerAngles = Vector3.zero;
        }
        //親なしとその他だと動かし方が変わる
        if (mixTutorialParentObjList[index] == null)
        {
            // Coordinate-only step. When the banner ad layout is active, step 0 is shifted by the
            // banner offset because its target sits near the bottom edge.
            mixFinger.transform.localPosition = mixTutorialStateList[index].fingerPos;
            mixFinger.transform.localEulerAngles = mixTutorialStateList[index].fingerRot;
            if (bannerAdBalance != null && bannerAdBalance.success)
            {
                if(index == 0)
                {
                    mixFinger.transform.localPosition += bannerAdBalance.differencePos;
                }
            }
        }
        else
        {
            //親なしじゃないものは呼吸用指オブジェを動かす
            if (mixDefaultFingerTranform != null)
            {
                // Attaches the breathing child to this step's target so it follows that object.
                // Local scale, position and rotation are reset because the new parent's transform
                // differs.
                mixBreathMove.transform.parent = mixTutorialParentObjList[index].transform;
                mixBreathMove.transform.localScale = Vector3.one;
                mixBreathMove.transform.localPosition = Vector3.zero;
                mixBreathMove.transform.localEulerAngles = Vector3.zero;
            }


            mixFinger.transform.localPosition = mixTutorialStateList[index].fingerPos;
            mixFinger.transform.localEulerAngles = mixTutorialStateList[index].fingerRot; 

        }

        // Turning the finger off first and then on again restarts its activation. Steps 2 and 9
        // leave it hidden.
        mixFinger.SetActive(false);
        if (MixTutorialIndex != 2 && MixTutorialIndex != 9)   //指がないがメッセージだけは出るというのは違和感がある
        {
            mixFinger.SetActive(true);
        }
        //depth調整
        mixTutorialPanel.depth = 0;
        // Finds the back panel at the current step index. If it is active, the overlay goes one
        // depth above it; for example, a back panel at depth 20 gives 21. Inactive panels met
        // before that index reset the overlay to 0.
        for (int i = 0, max = mixTutorialBackPanelList.Count; i < max; i++)
        {
            if (mixTutorialBackPanelList[i] == null || mixTutorialPanel == null)
            {
                continue;
            }

            if (mixTutorialBackPanelList[i].gameObject.activeInHierarchy)
            {
                if (i == MixTutorialIndex)
                {
                    mixTutorialPanel.depth = mixTutorialBackPanelList[i].depth + 1;
                    break;
                }
            }
            else
            {
                mixTutorialPanel.depth = 0;
            }
        }
    }


}
