/*
 * Animates one pet sprite and runs its behaviour as a timed state machine. catMotion holds one
 * Motion row per MotionType, indexed by the enum's integer value, giving frame suffixes, frame
 * interval, duration and follow-up motion. ChangeMotion resets timers through Init and binds a
 * per-motion MoveAction in SetMoveAction; each Update runs that action, steps frames, clamps the
 * pet inside the wall bounds and derives depth from height. When time runs out, UpdateMotionTime
 * follows the row's follow-up or, from idle, tries the furniture reached through cageManager
 * before choosing a random motion. Touch handlers switch between held and stroked, and strokes and
 * meals update shared totals, stored counts, achievements and love.
 */
using UnityEngine;
using System.Collections.Generic;

//猫さん
public class CatManager : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance rather than per pet. StrokeNum and EatNum each rise by one per
    /// counted stroke or meal, except in zoom-out mode, and are passed to
    /// AchieveManager.CheckAchieve as running totals. LoveMaxNum rises once each time a pet crosses
    /// its love threshold inside CheckLove.
    /// </summary>
    public static int StrokeNum = -1;
    public static int EatNum = -1;
    public static int LoveMaxNum = 0;

    /// <summary>
    /// Shared across all instances. CheckHaveItem decrements it each time it opens the furniture
    /// shop tab, and this class never raises it again, so with the starting value of 2 the shop is
    /// pushed open at most twice in total.
    /// </summary>
    public static int CheckHaveItemCount = 2;       //アイテムを持ってないかチェックする回数

    /// <summary>
    /// Thresholds that CheckLoveMax compares with thisStrokeNum and thisEatNum. ChangeInfo
    /// overwrites both with the values it is given, so these defaults apply only until ChangeInfo
    /// is first called.
    /// </summary>
    public int strokeLoveNum = 10000;   //撫で度のNeed
    public int eatLoveNum = 500;        //食事データのNeed

    /// <summary>
    /// One row of the motion table. UpdateMotion and SetMoveAction read the sprite frames and
    /// timing, UpdateMotionTime reads the follow-up, and SetMoveAction binds the per-frame
    /// MoveAction delegate.
    /// </summary>
    [System.Serializable]
    public class Motion
    {
        public string motionName;               //モーションの名前
        /// <summary>
        /// Seconds each frame stays on screen before UpdateMotion advances spriteIndex. For
        /// example, 0.25 with two suffixes swaps the frames four times a second.
        /// </summary>
        public float changeTime;                //画像の変更時間の間隔
        /// <summary>
        /// Base duration in seconds. SetMoveAction copies it into the instance field motionTime and
        /// adds up to half again when motionTimeRandom is set.
        /// </summary>
        public float motionTime;                //モーションの時間
        public bool motionTimeRandom;           //モーションの時間はランダムか？
        /// <summary>
        /// When false, UpdateMotion stops on the last suffix instead of wrapping to the first, and
        /// frame stepping stays stopped until the motion is restarted.
        /// </summary>
        public bool loop;                       //画像のループ再生

        /// <summary>
        /// Read when the timer expires. RandomType makes UpdateMotionTime try the furniture checks
        /// or a random idle motion; any other value is switched to directly.
        /// </summary>
        public MotionType nextMotionType;       //次のモーションタイプ

        /// <summary>
        /// Suffixes that ChangeSprite appends to ImageName plus catNo; for example "_4" with catNo
        /// 3 gives "bird_3_4". The list must not be empty, because index 0 is read as soon as a
        /// motion starts.
        /// </summary>
        public List<string> spriteNameList;     //？？？を追加した猫№_画像№の名前リスト

        /// <summary>
        /// Bound by SetMoveAction on each motion change and invoked every frame by UpdateMove.
        /// While it is null, motionTimer does not advance, so the motion ends only through some
        /// other call such as a tween callback or UpdateCatch.
        /// </summary>
        public System.Action MoveAction;        //猫を動かす処理

        public Animator animator;               //Animatorのコンポーネント
    }
    /// <summary>
    /// One row per MotionType in declaration order, 37 in all, because every lookup indexes this
    /// list with (int)motionType. Inserting, removing or reordering a row without doing the same to
    /// the enum makes every motion use the wrong row. Each instance builds its own list, and some
    /// methods overwrite row fields (MoveAction, ChaseToy's motionTime, the touch rows'
    /// nextMotionType); those changes stay for this pet.
    /// </summary>
    protected List<Motion> catMotion = new List<Motion>(){
        new Motion(){
            // Row 0 (Stroke) swaps its two frames every 0.25 s for a fixed 1 s, then follows None
            // back to the idle row at index 30.
            motionName = "なでなで",
            changeTime = 0.25f,
            motionTime = 1f,
            motionTimeRandom = false, loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_4", "_5",
            },
        },
        new Motion(){
            motionName = "食べる",
            changeTime = 0.25f,
            motionTime = 2.5f,
            motionTimeRandom = true, loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_8", "_9",
            },
        },
        new Motion(){
            motionName = "起きる",
            changeTime = 0.5f,
            motionTime = 0.5f,
            motionTimeRandom = true, loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_13",
            },
        },
        new Motion(){
            motionName = "お腹なでなで",
            changeTime = 0.25f,
            motionTime = 1f,
            motionTimeRandom = false, loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_4", "_5",
            },
        },
        new Motion(){
            motionName = "水飲み",
            changeTime = 0.25f,
            motionTime = 2.5f,
            motionTimeRandom = true, loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_25", "_26",
            },
        },
        new Motion(){
            motionName = "お散歩",
            changeTime = 0.25f,
            motionTime = 2f,
            motionTimeRandom = false, loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>(){
                "_22", "_23",
            },
        },
        new Motion(){
            motionName = "怒る",
            changeTime = 0.5f,
            motionTime = 1f,
            motionTimeRandom = true, loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_19",
            },
        },
        new Motion(){
            motionName = "タッチされた場所へ歩く",
            changeTime = 0.1f,
            motionTime = 1.2f,
            motionTimeRandom = false, loop = true,
            nextMotionType = MotionType.Chirp,
            spriteNameList = new List<string>() {
                "_2", "_3",
            },
        },
        new Motion(){
            motionName = "タッチされた場所へ走る",
            changeTime = 0.125f,
            motionTime = 1.2f,
            motionTimeRandom = false, loop = true,
            nextMotionType = MotionType.Chirp,
            spriteNameList = new List<string>() {
                "_6", "_7",
            },
        },
        new Motion(){
            motionName = "おもちゃを見てる",
            changeTime = 0.5f,
            motionTime = 1f,
            motionTimeRandom = false, loop = true,
            nextMotionType = MotionType.ChaseToy,
            spriteNameList = new List<string>() {
                "_18",
            },
        },
        new Motion(){
            motionName = "おもちゃを追いかける",
            changeTime = 0.1f,
            motionTime = 1.5f,
            motionTimeRandom = false, loop = true,
            nextMotionType = MotionType.Peck,
            spriteNameList = new List<string>() {
                "_16", "_20",
            },
        },
        new Motion(){
            motionName = "ハードルを飛び越える",
            changeTime = 0.125f,
            motionTime = 9999f,
            motionTimeRandom = false, loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_7", "_6",
            },
        },
        new Motion(){
            motionName = "満腹怒り",
            changeTime = 0.5f,
            motionTime = 1f,
            motionTimeRandom = true, loop = false,
            nextMotionType = MotionType.FatNone,
            spriteNameList = new List<string>() {
                "_20",
            },
        },
        new Motion(){
            motionName = "満腹立ち",
            changeTime = 1f,
            motionTime = 2f,
            motionTimeRandom = true, loop = false,
            nextMotionType = MotionType.FatWalk,
            spriteNameList = new List<string>() {
                "_14",
            },
        },
        new Motion(){
            motionName = "満腹歩き",
            changeTime = 0.2f,
            motionTime = 2f,
            motionTimeRandom = true, loop = true,
            nextMotionType = MotionType.FatNone,
            spriteNameList = new List<string>() {
                "_15", "_16",
            },
        },
        new Motion(){
            motionName = "滑車回す",
            changeTime = 0.2f,
            motionTime = 2.9f,
            motionTimeRandom = true, loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_14", "_15",
            },
        },
        new Motion(){
            motionName = "目がまわる",
            changeTime = 1f,
            motionTime = 2f,
            motionTimeRandom = false, loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_27",
            },
        },
        new Motion(){
            motionName = "家に戻る",
            changeTime = 1f,
            motionTime = 9f,
            motionTimeRandom = false, loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_10",
            },
        },
        new Motion(){
            motionName = "滑り台を滑る",
            changeTime = 4f,
            motionTime = 4f,
            motionTimeRandom = false, loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_24",
            },
        },
        new Motion(){
            motionName = "ブランコ",
            changeTime = 1f,
            motionTime = 10f,
            motionTimeRandom = false, loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_1",
            },
        },
        new Motion(){
            motionName = "薬",
            changeTime = 2f,
            motionTime = 2f,
            motionTimeRandom = false, loop = false,
            nextMotionType = MotionType.Stroke,
            spriteNameList = new List<string>() {
                "_18",
            },
        },
        new Motion(){
            motionName = "飛ぶ",
            changeTime = 0.1f,
            motionTime = 10f,
            motionTimeRandom = true, loop = true,
            nextMotionType = MotionType.FlyEnd,
            spriteNameList = new List<string>() {
                "_6", "_7",
            },
        },
        new Motion(){
            motionName = "飛び終わったあと戻る",
            changeTime = 0.1f,
            motionTime = 2f,
            motionTimeRandom = true, loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_2", "_3",
            },
        },
        new Motion(){
            motionName = "止まり木に止まる",
            changeTime = 0.5f,
            motionTime = 1f,
            motionTimeRandom = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_2",
            },
        },
        new Motion(){
            motionName = "止まり木から降りる",
            changeTime = 0.5f,
            motionTime = 1f,
            motionTimeRandom = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_17",
            },
        },
        new Motion(){
            motionName = "止まり木で後ろを向く",
            changeTime = 0.5f,
            motionTime = 2f,
            motionTimeRandom = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_17",
            },
        },
        new Motion(){
            motionName = "止まり木で首を傾げる",
            changeTime = 0.5f,
            motionTime = 2f,
            motionTimeRandom = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_18",
            },
        },
        new Motion(){
            motionName = "止まり木で鳴く",
            changeTime = 0.5f,
            motionTime = 0.8f,
            motionTimeRandom = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_24",
            },
        },
        new Motion(){
            motionName = "ボールつつく",
            changeTime = 0.15f,
            motionTime = 2f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_14", "_15",
            },
        },
        new Motion(){
            motionName = "掴まれとる",
            changeTime = 1f,
            motionTime = 0f,
            motionTimeRandom = false,
            loop = false,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_21",
            },
        },
        new Motion(){
            motionName = "立ち姿",
            changeTime = 1f,
            motionTime = 2f,
            motionTimeRandom = true,
            loop = false,
            nextMotionType = MotionType.RandomType,
            spriteNameList = new List<string>() {
                "_1",
            },
        },
        new Motion(){
            motionName = "きょろきょろ",
            changeTime = 1f,
            motionTime = 2f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_2",
            },
        },
        new Motion(){
            motionName = "歩く",
            changeTime = 0.15f,
            motionTime = 1f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_2", "_3",
            },
        },
        new Motion(){
            motionName = "走る",
            changeTime = 0.125f,
            motionTime = 1f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_6", "_7",
            },
        },
        new Motion(){
            motionName = "眠る",
            changeTime = 0.75f,
            motionTime = 9f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.WakeUp,
            spriteNameList = new List<string>() {
                "_11", "_12",
            },
        },
        new Motion(){
            motionName = "かきかき",
            changeTime = 0.2f,
            motionTime = 2f,
            motionTimeRandom = true,
            loop = true,
            nextMotionType = MotionType.None,
            spriteNameList = new List<string>() {
                "_22", "_23",
            },
        },
        new Motion(){
            motionName = "飛ぶので画面外へ移動",
            changeTime = 0.1f,
            motionTime = 3.5f,
            motionTimeRandom = false,
            loop = true,
            nextMotionType = MotionType.Fly,
            spriteNameList = new List<string>() {
                "_2", "_3",
            },
        },
    };

    /// <summary>
    /// Returns the live list, not a copy, so a caller that edits a row changes this pet's behaviour
    /// too.
    /// </summary>
    public List<Motion> CatMotion
    {
        get { return catMotion; }
    }

    /// <summary>
    /// The integer values double as indices into catMotion. Max (37) marks the end of the table and
    /// is the wrap point for ChangeMotionNext. RandomType, after Max, has no row, so it may only
    /// appear as a nextMotionType and never as the current motion.
    /// </summary>
    public enum MotionType
    {
        Stroke = 0,                     //撫で
        Eat,                            //食べる
        WakeUp,                         //起きる
        StrokeStomach,                  //お腹なでなで
        DrinkWater,                     //水のみ
        Stroll,                         //お散歩
        Angry,                          //怒る
        TouchWalk,                      //タッチされた場所へ歩く
        TouchRun,                       //タッチされた場所へ走る
        SeeToy,                         //おもちゃを見る
        ChaseToy,                       //おもちゃを追いかける
        Hurdle,                         //ハードルを飛び越える
        FatAngry,                       //満腹時の怒る
        FatNone,                        //満腹時の立ち姿
        FatWalk,                        //満腹時の歩き
        Wheel,                          //滑車回す
        GiveUp,                         //目がぐるぐる
        House,                          //寝床へ移動
        Slide,                          //滑り台
        Swing,                          //ブランコ
        Medicine,                       //薬飲み
        Fly,                            //飛ぶ
        FlyEnd,                         //飛び終わり
        ParchStart,                     //止まり木に止まる
        ParchEnd,                       //止まり木から降りる
        Back,                           //止まり木で後ろを向く
        Puzzled,                        //止まり木で首を傾げる
        Chirp,                          //	止まり木で鳴く
        Peck,                           //ボールつつく
        Catch,                          //つかむ
        /// <summary>
        /// Idle row 30. Its nextMotionType is RandomType, which is where the furniture checks and
        /// random choices start.
        /// </summary>
        None,                           //なし
        Look,                           //きょろきょろ
        Walk,                           //歩く
        Run,                            //走る
        Sleep,                          //眠る
        Scratch,                        //カキカキ
        /// <summary>
        /// Last row (36). ChangeMotionRandom draws from 30 to 36 inclusive, so adding a value after
        /// this one also changes the random pool.
        /// </summary>
        FlyStart,                       //画面外へ移動（飛ぶとき用）

        Max,
        RandomType,                     //ランダムでモーションを変える
    }
    /// <summary>
    /// The current row index. Change it through ChangeMotion so that timers, frame and MoveAction
    /// are reset together; assigning it directly skips all of that.
    /// </summary>
    public MotionType motionType = MotionType.None;

    /// <summary>
    /// Selects the atlas, forms every sprite name and chooses the chirp clip. Together with
    /// identityNo it identifies this pet in save data, cage lists and icon lists.
    /// </summary>
    public int catNo = 3;               //何番の猫か
    public int identityNo = 3;          //識別番号
    /// <summary>
    /// Backing value of the scale property. Assigning this field directly skips SetDefaultScale, so
    /// the transform and catScaleHalf keep the old size.
    /// </summary>
    public float Scale = 1.0f;          //拡大縮小

    public UIPanel panel;                       //自身のパネル
    public UISprite catSprite;                  //スプライト

    public UISprite heartSprite;                //ハートスプライト
    public UISprite fukidasiSprite;             //吹き出しスプライト
    public UISprite feelingSprite;              //体調スプライト

    public BoxCollider boxCollider;             //自身のボックスコライダー
    public CageManager cageManager;             //CageManagerを参照
    public Mst_Cat data;

    public const int CatMax = 27;               //いる猫の最大数

    /// <summary>
    /// Converts the touch position to world space in UpdateCatch while the pet is held.
    /// </summary>
    public new Camera camera;                   //カメラ（撫でている時に画像の移動に使用）
    public GameObject objectEffect;             //表示するエフェクトオブジェクト

    [SerializeField]
    private GameObject catScale;                //拡大縮小するオブジェクト

    /// <summary>
    /// Falls back to this object on first read when nothing is assigned. Scale is applied to this
    /// object, and its x scale feeds the offset helpers such as GetScaleGap and the reward popups.
    /// </summary>
    public GameObject CatScale
    {
        get
        {
            if (catScale == null)
            {
                catScale = this.gameObject;
            }
            return catScale;
        }
    }

    /// <summary>
    /// For icon instances, Update only runs UpdateMotion, Start does nothing, and a long press
    /// opens the status window instead of grabbing the pet.
    /// </summary>
    public bool iconFlag = false;               //アイコンかどうか
    public bool nostatusFlag = false;           //ステータスウィンドウを開かない
    /// <summary>
    /// When set, facing is applied by mirroring animationScaleObject instead of flipping the
    /// sprite. Update then skips UpdateMotion and UpdateHurdle, UpdateSlide skips its scripted
    /// path, and strokes feed training stamina instead of counters.
    /// </summary>
    public bool animationFlag = false;          //アニメーションで動かしてるかどうか

    public GameObject animationScaleObject;     //アニメーションの拡大縮小オブジェクト
    public GameObject animationNormalObject;    //アニメーションの回転オブジェクト

    /// <summary>
    /// Skips scaling and the random start in Start, the depth update in UpdateMove, effect creation
    /// and the release-to-idle step in InitOnEnable.
    /// </summary>
    public bool moveIconFlag = false;           //エディットカウンターのアイコンかどうか
    /// <summary>
    /// Update puts the position back to where it was at the start of the frame, so motions play in
    /// place. It also suppresses effects and makes idle timeouts go straight to a random motion
    /// without the furniture checks.
    /// </summary>
    public bool posStopFlag = false;            //止まり木から降りたとき用

    public const int StrokeTiredNum = 500;

    /// <summary>
    /// Per-pet counts, taken from ORMAccess.AddDataState results or given to ChangeInfo. CheckLove
    /// compares them with strokeLoveNum and eatLoveNum.
    /// </summary>
    public int thisStrokeNum = 0;               //この猫の撫で度
    public int thisEatNum = 0;                  //この猫の食事度

    /// <summary>
    /// Once true, CheckLove does nothing. LoveMaxNum therefore rises at most once per pet while
    /// this instance keeps the flag; ChangeInfo can clear it again.
    /// </summary>
    public bool loveMax = false;                //愛情度マックス
    public TrainingLevelManager trainingLevelManager;

    public CollectionManager collectionManager;

    /// <summary>
    /// Produces the same naming pattern as the sprite frames from two numbers; for example (3, 4)
    /// gives "bird_3_4".
    /// </summary>
    public static string GetImageName(int catNo, int imageNo)
    {
        return ImageName + catNo + "_" + imageNo;
    }

    public const string ImageName = "bird_";

    /// <summary>
    /// Wheel frame number sent to WheelManager.SpriteChange. SetMoveAction starts it at 3, and
    /// UpdateWheelMotionTime toggles it between 2 and 3.
    /// </summary>
    private int index = 1;
    /// <summary>
    /// Duration of the current motion after SetMoveAction adds its random extra. motionTimer counts
    /// up to it, and prevMotionTimer keeps the previous frame's value so movement can trim the
    /// final step.
    /// </summary>
    public float motionTime = 0f;           //行動の時間
    public float motionTimer = 0f;          //行動の時間計測用
    /// <summary>
    /// Sub-timer for repeating effects inside a motion: eat and drink sounds every 0.6 s and head
    /// turns in UpdateLook. Init does not reset it, so it carries over between motions.
    /// </summary>
    public float motionDeltaTimer = 0f;     //行動の細かい時間計測用
    public float prevMotionTimer = 0f;      //前のmotionTimer
    /// <summary>
    /// Time since the last frame swap. When a non-looping motion reaches its last frame, this is
    /// parked at changeTime so UpdateMotion stops advancing.
    /// </summary>
    public float changeTimer = 0f;          //次の変化の時間になったら
    public int spriteIndex = 0;             //spriteNameListの配列番号
    /// <summary>
    /// Movement in units per second, applied by UpdateWalkRun, UpdateFly and UpdateFlyEnd. The
    /// velocity setters fill it before ChangeMotion, and it also decides facing.
    /// </summary>
    public Vector3 velocity;                //向かっていく方向

    /// <summary>
    /// Motions that ChangeMotionRandomParch picks from while parchFlag is set. It is read by random
    /// index, so it needs at least one entry for perching to continue.
    /// </summary>
    public List<MotionType> parchMotion;    //止まり木に止まったときのランダムなモーションタイプ

    //つかんでいるか
    public bool catchFlag = false;
    //寝る時間
    public bool bedSleepFlag = false;
    //おもちゃで遊んでいるか
    public bool toyFlag;
    //おもちゃを見ているか
    public bool toySeeFlag;
    //ハードルを飛び越えている最中か
    public bool hurdleFlag = false;
    //水を飲んでいるか
    public bool drinkWaterFlag;
    //滑車を回してるか
    public bool wheelFlag = false;
    //太り度がMAXか
    public bool fatFlag = false;
    //寝床に移動するときの食べた数
    public int fatCount = 0;
    //止まり木に止まっているか
    public bool parchFlag = false;
    //滑っているかどうか
    public bool slideFlag = false;
    //滑車の画像変更タイマー
    private float changeTimerWheel = 0f;
    //ブランコに乗っているか
    public bool swingFlag = false;

    //ブランコのスイッチを切り替えるタイマー
    public float dangleJumpTimer;

    //自分が決めている立つ位置
    public float catPosZ = 0;

    //猫の画像の大きさと拡大の値を合わせたもの
    private float catScaleX;
    //拡大縮小率
    private float catDefaultScaleX;

    //更新前の位置
    private Vector3 beforePos;

    //表示するエフェクトの番号
    int effectNo = -1;
    //番号に変化があるかどうか
    bool changeFlag = false;

    /// <summary>
    /// Set in SetVelocityflyStart. When true, the pet exits to the right, flies back leftwards at
    /// height 220 and re-enters from the left edge; when false, every stage is mirrored.
    /// </summary>
    bool flyLeft = true;
    /// <summary>
    /// Horizontal speed in units per second while leaving the screen in UpdateFlyStart. In that
    /// stage the velocity field only sets facing.
    /// </summary>
    float outVelocity = 100f;

    /// <summary>
    /// Extra bottom margin passed to InitWall in the Cage scene. With wallY 400, the lowest allowed
    /// centre is -300 plus catScaleHalf.
    /// </summary>
    public float WallYUnderGap = 100f;

    /// <summary>
    /// Upper share of the random extra time; a 2 s row with motionTimeRandom lasts between 2 and 3
    /// s.
    /// </summary>
    private const float RandomMotionTimeRatio = 0.5f;
    /// <summary>
    /// SetRandomVelocity uses these four constants: each axis is drawn from -25 to 25, and non-zero
    /// values are then pushed 25 further from zero, giving a size between 25 and 50 (or exactly 0)
    /// before the multiplier.
    /// </summary>
    private const float MaxSpeedX = 25.0f;
    private const float MaxSpeedY = 25.0f;
    private const float MinSpeedX = 25.0f;
    private const float MinSpeedY = 25.0f;
    /// <summary>
    /// Touch targets farther away than this make SetTouchVelocity run instead of walk.
    /// </summary>
    private const float DistanceRun = 250.0f;
    /// <summary>
    /// Fixed walking speed toward the bed for a full pet; only the direction comes from the bed
    /// offset.
    /// </summary>
    private const float FatWaklSpeed = 50f;
    /// <summary>
    /// Crossing speed in units per second during flight. It is also reused as the x position at
    /// which leaving and crossing end on cage size 0.
    /// </summary>
    private const float FlySpeed = 300.0f;
    /// <summary>
    /// UpdateLook flips facing every motionTime / LookNum seconds, which gives about four turns per
    /// look.
    /// </summary>
    private const float LookNum = 4.0f;
    /// <summary>
    /// Depth range used by UpdateMove: z runs from catPosZ at y = WallY down to catPosZ - DepthMax
    /// at y = -WallY.
    /// </summary>
    public const float DepthMax = 100f;
    private Touch touch;
    /// <summary>
    /// Half extents of the movement area that InitWall uses in the Cage scene. WallX also sets the
    /// flight exit at -300 and the slide's final leftward speed.
    /// </summary>
    public const float WallX = 240f;
    public const float WallY = 400f;

    /// <summary>
    /// Top margin passed to InitWall. A non-zero value switches the top clamp to use the unscaled
    /// half width.
    /// </summary>
    public const float WallYTopGap = 80f;

    /// <summary>
    /// The bounds actually used by CheckCollisionWall. Only InitWall sets them, so they stay zero
    /// until it runs.
    /// </summary>
    private float wallX;
    private float wallY;
    private float wallYTopGap = 0f;
    private float wallYUnderGap = 0f;
    private Vector3 pos;
    private Vector3 scl;
    /// <summary>
    /// Set once in Awake; CheckSound plays sounds only when it is true.
    /// </summary>
    private bool cageSceneFlag;
    /// <summary>
    /// Seconds a press has lasted in TouchEventStationary. It is reset whenever a touch path is
    /// blocked or handled.
    /// </summary>
    private float count;
    /// <summary>
    /// How long a press must be held before it turns into grabbing the pet.
    /// </summary>
    private const float CatchLimit = 0.5f;

    //壁の判定をしないか
    public bool nonWall;

    /// <summary>
    /// True while the heart tween runs; it stops HeartTweenStart from restarting a heart already on
    /// screen.
    /// </summary>
    private bool heartFlag;
    private float heartTimer = 0f;
    /// <summary>
    /// UpdateHeart sets alpha to 1.2 - t / 0.8 × 0.5, so the heart fades from 1.2 to 0.7 over the
    /// 0.8 s tween before HeartTweenEnd hides it.
    /// </summary>
    private const float HeartAlphaInit = 1.2f;
    private const float HeartAlphaMinus = 0.5f;
    /// <summary>
    /// Half the scaled sprite width, recomputed by SetDefaultScale and InitWall. The wall clamps
    /// keep the pet's centre this far inside the left, right and bottom edges.
    /// </summary>
    public float catScaleHalf;
    private float percentage;
    private const float HeartTime = 0.8f;
    private const float HeartMoveY = 20f;

    /// <summary>
    /// Chance out of 100 per check, tested as Random.Range(0, 100) &lt; 50 after the overlap test
    /// passes. The other percentage constants work the same way.
    /// </summary>
    private const int EatPercentage = 50;
    /// <summary>
    /// Eating spot relative to the bowl: 40 to the side the pet came from and 60 above.
    /// </summary>
    private const float EatDisplacePosX = 40f;
    private const float EatDisplacePosY = 60f;

    /// <summary>
    /// When another pet already uses the bed, CheckFat shifts the spot by a random integer from 10
    /// to 29 on each axis; the integer Random.Range excludes its upper bound.
    /// </summary>
    private const int SleepPercentage = 50;
    private const int SleepDisplacePosXMin = 10;
    private const int SleepDisplacePosYMin = 10;
    private const int SleepDisplacePosXMax = 30;
    private const int SleepDisplacePosYMax = 30;

    /// <summary>
    /// Where a pet reappears when it leaves the bed: 100 to the right and 30 below. The y value is
    /// also reused as a -30 x offset for reward popups.
    /// </summary>
    private const float bedOutDisplacePosX = 100f;
    private const float bedOutDisplacePosY = -30f;

    private const int ToyPercentage = 50;
    /// <summary>
    /// SetTouchVelocityToy stops 30 short of the toy horizontally and 50 above it, each scaled
    /// through GetGap.
    /// </summary>
    private const float ToyDisplacePosX = 30f;
    private const float ToyDisplacePosY = 50f;

    private const int DrinkWaterPercentage = 50;
    /// <summary>
    /// Drinking spot relative to the water: 82 to the right and 58 below, whichever side the pet
    /// came from.
    /// </summary>
    private const float DrinkWaterDisplacePosX = 82f;
    private const float DrinkWaterDisplacePosY = -58f;

    private const int HurdlePercentage = 50;
    /// <summary>
    /// Shift applied in SetMoveAction when the pet leaves the hurdle motion.
    /// </summary>
    private const float HurdleDisPosX = -155f;

    private const int WheelPercentage = 50;
    /// <summary>
    /// Wheel seat relative to the wheel: 67 to either side and 7 up. WheelDisPos lifts the pet 7
    /// when it leaves the wheel and lowers it in SetWheel and SetGiveUp.
    /// </summary>
    private const float WheelOffsetX = 67f;
    private const float WheelOffsetY = 7f;
    private const float WheelDisPos = 7f;

    /// <summary>
    /// Number of meals in fatCount before CheckFat puts the pet into the full state.
    /// </summary>
    private const int FatMaxCount = 5;

    public UISprite exclamationSprite;                  //！マークスプライト

    /// <summary>
    /// Restarted from the beginning each time SetExclamationLabel shows the mark.
    /// </summary>
    public TweenPosition exclamationTweenPosition;
    /// <summary>
    /// When false, UpdateMotion holds the current frame. The hurdle jump clears it while it shows a
    /// fixed frame, and Init and InitHurdle set it again.
    /// </summary>
    bool animeFlag = true;                              //アニメーションで表示するかどうか

    /// <summary>
    /// Per-pet animator that plays the hurdle jump. Its controller is copied from
    /// cageManager.hurdleAnimator on each jump.
    /// </summary>
    [SerializeField]
    private Animator hurdleAnimator;                    //ハードルのアニメーションさせるアニメーター
    private AnimatorStateInfo hurdleAnimInfo;               //ハードルのアニメーション情報

    private const int SlidePercentage = 50;

    /// <summary>
    /// Scripted start point relative to the slide. SlideDisPos is the shift applied after an
    /// animator-driven slide ends, and SlideAngryDisPosY drops the pet when the slide is taken away
    /// mid-ride.
    /// </summary>
    private const float SlideStartOffsetX = 140f;
    private const float SlideStartOffsetY = -40f;
    private const float SlideDisPosX = -235.7f;
    private const float SlideDisPosY = -62f;
    private const float SlideAngryDisPosY = -40f;
    /// <summary>
    /// Frame counter for the walk and climb phases in UpdateSlide; InitSlide resets it.
    /// </summary>
    int slideMotionindex = 0;                          //スライダーで滑ってるモーションのindex
    float slideMotionTimer = 0f;                       //スライダーで滑ってるモーションの更新タイマー

    private const int SwingPercentage = 50;

    private const float SwingStartOffsetX = 0f;
    private const float SwingStartOffsetY = 0f;
    /// <summary>
    /// Shift applied in SetMoveAction when a motion other than Swing starts while swingFlag is
    /// still set.
    /// </summary>
    private const float SwingDisPos = -60f;

    /// <summary>
    /// Parent saved before the pet is reparented onto the swing, and restored by UpdateSwing when
    /// the ride ends.
    /// </summary>
    private Transform baseparent;                       //元の親

    /// <summary>
    /// Refreshed from SaveData every frame by UpdateFeeling, and read by CheckDisease,
    /// CheckHaveItem and GetFeelingType.
    /// </summary>
    SaveData.FeelingType feelingType;                   //機嫌の種類

    /// <summary>
    /// Popup offsets for the coin and experience shown by CheckFeelingExp.
    /// </summary>
    private const float FeelingExpAndCoinOffsetX = 30f;
    private const float FeelingExpAndCoinOffsetY = 60f;

    [SerializeField]
    private BuyDiamondButton medicineButton;            //薬ボタン

    /// <summary>
    /// Medicine sprite tilt and tween path. SetMedicineAnime mirrors the x values and the tilt when
    /// the pet sprite is flipped.
    /// </summary>
    private const float MedicineRotZ = 8f;
    private static Vector3 StartMedicinePos = new Vector3(100f, 100f, 0f);
    private static Vector3 EndMedicinePos = new Vector3(70f, 70f, 0f);
    [SerializeField]
    private UISprite medicineSprite;                    //薬スプライト
    [SerializeField]
    private TweenPosition medicineTween;                //薬TweenPosition
    [SerializeField]
    private ParticleSystem medicineParticle;            //パーティクル

    private const int ParchPercentage = 50;         //止まり木に止まる確率

    private const float ParchDisplacePosX = 82f;
    private const float ParchDisplacePosY = -58f;

    private const int BallPercentage = 50;

    /// <summary>
    /// Filled each frame from the swing's animator while a ride is running.
    /// </summary>
    private AnimatorStateInfo swingAnimInfo;    //ブランコのアニメーション情報

    //外に出させる処理
    public float scale
    {
        get { return Scale; }
        // Assigning rescales at once: SetDefaultScale sets the local scale and recomputes
        // catScaleHalf. For example, 0.8 on a sprite 100 wide gives catScaleHalf 40.
        set
        {
            Scale = value;
            SetDefaultScale();
        }
    }

    void Awake()
    {
        // Cached once for CheckSound.
        cageSceneFlag = (Application.loadedLevelName == "Cage") ? true : false;
    }

    // Use this for initialization
    void Start()
    {
        //アイコンだったら
        if (iconFlag)
        {
            // Icons are set up in InitOnEnable instead, which Unity runs before Start.
            return;
        }

        // Loads this pet's atlas before any motion draws a frame from it.
        ChangeAtlas(catNo, identityNo);
        if (!moveIconFlag)
        {
            SetDefaultScale();          //表示している猫の大きさの調整

            // Sets the baseline that ChangeMotion compares against, so the random pick is judged
            // against None and, if it differs, restarts its frame sequence.
            motionType = MotionType.None;
            ChangeMotionRandom();       //ランダムで動くようにする
        }

        // Bounds are set before the first clamp. Outside the Cage scene, InitWall() leaves them at
        // zero unless the four-argument overload has already set them.
        InitWall();                 //壁紙の値を設定する
        CheckCollisionWall();

        InitFeeling();
    }

    void OnEnable()
    {
        InitOnEnable();
    }
    /// <summary>
    /// Runs on every enable. Icons reload their atlas and start either idle or a random motion;
    /// non-icon pets that are not edit icons are released from any hold and set back to idle. All
    /// of them then re-read their base depth.
    /// </summary>
    public void InitOnEnable()
    {
        if (iconFlag)
        {
            //ICONの猫情報を入れ書き出し
            ChangeAtlas(catNo, identityNo);
            //移動しない猫だったら
            if (!moveIconFlag)
            {
                //表示している猫の大きさの調整
                SetDefaultScale();

                if (animationFlag)
                {
                    ChangeMotion(MotionType.None);
                }
                else
                {
                    ChangeMotionRandom();       //ランダムで動くようにする
                }
            }
        }
        //猫小屋に移動しない猫だったら
        else if (!moveIconFlag)
        {
            InitStationary();           //触られてどうしようもなくて固まる処理の初期化
        }

        //猫小屋の場合は猫小屋親オブジェクトからZ値を取得
        SetDefaultPosZ();
    }

    /// <summary>
    /// Base depth for UpdateMove and UpdateCatch: the cage's catBase z inside a cage, otherwise
    /// this object's own z at the time of the call.
    /// </summary>
    private void SetDefaultPosZ()
    {
        //猫小屋
        if (cageManager != null)
        {
            catPosZ = cageManager.catBase.transform.localPosition.z;
        }
        //猫小屋じゃない場合
        else
        {
            catPosZ = this.gameObject.transform.localPosition.z;
        }
    }

    /// <summary>
    /// The unscaled width is read from catSprite only while catDefaultScaleX is still 0, then
    /// reused, so later changes to the sprite's width are not picked up.
    /// </summary>
    public void SetDefaultScale()
    {
        if (catDefaultScaleX == 0)
        {
            catDefaultScaleX = catSprite.width;
        }

        catScaleX = catDefaultScaleX;
        // Reads through the scale property, which returns Scale.
        scl = Vector3.one * scale;
        CatScale.transform.localScale = scl;

        // For example, a width of 100 at scale 0.8 gives catScaleHalf 40.
        catScaleHalf = catDefaultScaleX * scale * 0.5f;
        // Icons size their collider to width / scale with zero depth; for example, 100 / 0.8 gives
        // 125.
        if (boxCollider != null && iconFlag)
        {
            scl = Vector3.one * (catDefaultScaleX / scale);
            scl.z = 0f;
            boxCollider.size = scl;
        }
    }

    //初期化
    void Init(bool differentMotion)
    {
        // Called by both ChangeMotion overloads. The motion timer always restarts; the frame
        // index, frame timer and exclamation mark reset only when the type changes, so re-entering
        // the same motion keeps the current frame.
        motionTimer = 0f;
        animeFlag = true;

        //モーションが違ったら
        if (differentMotion)
        {
            spriteIndex = 0;
            changeTimer = 0f;
            SetExclamationLabel(false);
        }

        // Redraws before SetMoveAction, which may move the pet or even switch to another motion.
        ChangeSprite();         //画像を変える

        SetMoveAction();        //行動を設定する
    }

    public void Update()
    {
        // In animation mode, the inner object's x scale is set to -1 whenever the outer object is
        // mirrored, and to +1 otherwise.
        if (animationFlag && animationNormalObject != null && animationScaleObject != null)
        {
            scl = Vector3.one;
            if (animationScaleObject.transform.localScale.x < 0)
            {
                scl.x = -scl.x;
            }
            animationNormalObject.transform.localScale = scl;
        }

        // Recorded before anything moves the pet, so posStopFlag can undo this frame's movement at
        // the end.
        beforePos = this.transform.localPosition;

        // Applies an effect change requested through ChangeEffect, one Update after the request.
        UpdateSetEffect();

        //猫がアイコンのときの更新
        if (iconFlag)
        {
            // Icons only step frames; no movement, walls, touch or mood logic runs for them.
            UpdateMotion();
            return;
        }

        //つか固まる状態だったら
        if (catchFlag)
        {
            // While the pet is held, only the drag runs. The rotation is cleared in case the slide
            // climb left the pet tilted.
            UpdateCatch();
            transform.localEulerAngles = Vector3.zero;
            return;
        }

        //普通の猫
        UpdateMove();       //お互いを認識して、離れて行動するようにする
        // Slide, heart and swing updates run after the motion's action, so they see any motion
        // change that action made this frame.
        UpdateSlide();      //滑り台の時間
        UpdateHeart();      //ハートの感情
        UpdateSwing();      //ブランコ
        if (!animationFlag)
        {
            UpdateMotion();     //モーションを更新する
            UpdateHurdle();     //ハードルを飛び越えるアニメーションの更新
        }

        if (posStopFlag)
        {
            this.transform.localPosition = beforePos;
        }

        // Runs last, so a sick mood overrides any motion set earlier in the frame.
        UpdateFeeling();
    }

    //画像を変更する
    void UpdateMotion()
    {
        // Steps frames on a timer. With changeTime 0.25 and {"_4","_5"}, the index goes 0→1 at
        // 0.25 s and back to 0 at 0.5 s when loop is set. Without loop it stays on the last
        // suffix, and changeTimer is parked at changeTime so the outer test fails until Init
        // resets it.
        int motionNo = (int)motionType;
        //画像を変更するタイマーが終わってなかったら
        if (animeFlag && changeTimer < catMotion[motionNo].changeTime)
        {
            changeTimer += Time.deltaTime;      //タイマーを更新
            //画像を変更する時間になったら
            if (changeTimer >= catMotion[motionNo].changeTime)
            {
                //spriteNameTableの番号を上げる
                spriteIndex++;
                changeTimer = 0f;

                //滑車のSEだったら
                if (motionType == MotionType.Wheel && spriteIndex == 1)
                {
                    // The wheel sound plays once per frame cycle, when index 1 is reached.
                    MainManager.instance.PlaySound(MainManager.SoundType.Wheel);
                }

                //画像を繰り返す猫の情報だったら
                if (spriteIndex >= catMotion[motionNo].spriteNameList.Count)
                {
                    // Looping rows wrap to the first suffix; single-frame rows simply redraw
                    // suffix 0.
                    if (catMotion[motionNo].loop)
                    {
                        spriteIndex = 0;
                    }
                    else
                    {
                        // Non-looping rows stay on the last suffix, and the parked timer blocks
                        // further steps.
                        spriteIndex = catMotion[motionNo].spriteNameList.Count - 1;
                        changeTimer = catMotion[motionNo].changeTime;
                    }
                }

                ChangeSprite();     //画像を変える
            }
        }
    }

    //猫の動きを変える
    public void ChangeMotion()
    {
        // Restarts the current motion without counting it as a change: the timer and MoveAction
        // are reset and the frame index is kept, with no sound, wheel reset or animator hook.
        Init(false);
    }

    //猫の動きを変える
    public void ChangeMotion(MotionType motionType)
    {
        // Compared before the assignment below; Init uses it to decide whether to restart the
        // frame sequence.
        bool differentMotion = (this.motionType != motionType);

        // Checks the old motion: whenever the pet was on the wheel, the wheel shows frame 1 again.
        // This needs cageManager.
        if (this.motionType == MotionType.Wheel)
        {
            changeTimerWheel = 0f;
            cageManager.wheel.SpriteChange(1);
        }

        // The sound is chosen from the incoming motion before it is stored.
        CheckSound(motionType);
        this.motionType = motionType;
        //猫の動きを変える
        Init(differentMotion);

        // Hook for subclasses, called after the new motion is fully set up; it does nothing here.
        ChangeAnimator();
    }

    protected virtual void ChangeAnimator()
    {
    }

    /// <summary>
    /// モーションのタイプでサウンドを鳴らす
    /// </summary>
    /// <param name="motionType"></param>
    private void CheckSound(MotionType motionType)
    {
        // No sound without a MainManager, or outside the Cage scene.
        if (MainManager.instance == null)
        {
            return;
        }
        if (!cageSceneFlag)
        {
            return;
        }
        // Only WakeUp, ChaseToy and Chirp make a sound here; every other motion is silent.
        switch (motionType)
        {
            //起きる
            case MotionType.WakeUp:
                MainManager.instance.PlaySound(MainManager.SoundType.WakeUp);
                break;
            //おもちゃを追いかける
            case MotionType.ChaseToy:
                MainManager.instance.PlaySound(MainManager.SoundType.Ball);
                break;
            //鳴く
            case MotionType.Chirp:
                PlayChirp();
                break;
        }
    }

    /// <summary>
    /// アトラスを変更
    /// </summary>
    /// <param name="catNo">猫No</param>
    /// <param name="identityNo">識別No</param>
    public void ChangeAtlas(int catNo, int identityNo)
    {
        // Stores the identity and swaps the atlas before redrawing, because the frame name depends
        // on catNo. MainManager.instance must exist.
        this.catNo = catNo;
        this.identityNo = identityNo;

        catSprite.atlas = MainManager.instance.catAtlasList.GetAtlas(catNo);
        ChangeSprite();

    }

    /// <summary>
    /// 猫の撫で度と食事度を更新する
    /// </summary>
    /// <param name="strokeNum">撫で度</param>
    /// <param name="eatNum">食事度</param>
    public void ChangeInfo(int strokeNum, int eatNum, int needStrokeNum, int needEatNum)
    {
        //猫の撫で度と食事度を更新する
        thisStrokeNum = strokeNum;
        //猫の食事度を更新する
        thisEatNum = eatNum;
        // Needs are replaced along with the counts, and loveMax is recomputed from scratch. Unlike
        // CheckLove, this can set it back to false, and it never raises LoveMaxNum.
        strokeLoveNum = needStrokeNum;
        eatLoveNum = needEatNum;

        //愛情度がマックスになっているか
        loveMax = CheckLoveMax(thisStrokeNum, thisEatNum, catNo, identityNo, strokeLoveNum, eatLoveNum);
    }

    public void ChangeEffect(int effectNo)
    {
        // Only records the request. changeFlag is set only when the number differs, and
        // UpdateSetEffect acts on it in the next Update; a second call before then with the old
        // number cancels the request.
        changeFlag = (this.effectNo != effectNo) ? true : false;
        this.effectNo = effectNo;
    }

    public void UpdateSetEffect()
    {
        // Nothing happens until ChangeEffect flags a change, and the flag is consumed at once.
        if (!changeFlag)
        {
            return;
        }
        changeFlag = false;

        if (objectEffect != null)
        {
            Destroy(objectEffect);
            objectEffect = null;
        }
        // Any existing effect is destroyed first. A new one is loaded from Resources as "Bird_Ef_"
        // plus the number only when the number is above 0 and the pet is neither an edit icon nor
        // position-locked; 0 or below just clears the effect.
        if (!moveIconFlag && !posStopFlag && effectNo > 0)
        {
            GameObject effect = (GameObject)Instantiate(UnityEngine.Resources.Load("Bird_Ef_" + effectNo));

            // Parented under the sprite with identity position and scale, so it follows the pet's
            // position.
            effect.transform.parent = catSprite.transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;

            objectEffect = effect;
        }
    }

    /// <summary>
    /// Resets the scale, then shows a random pet from cage 0. With an empty cage it shows catNo 1
    /// with identityNo 0 and returns false.
    /// </summary>
    public bool ChangeCatCage()
    {
        //デフォルトを代入していく
        int catNo = 1;
        int identityNo = 0;
        int cageNo = 0;

        scale = 1f;

        //小屋の猫情報を持ってくる
        List<Tbl_User_Item> catList = CageManager.GetCageCats(cageNo);
        if (catList.Count > 0)
        {
            //ランダムで猫情報を取得
            int no = UnityEngine.Random.Range(0, catList.Count);
            // The integer Random.Range excludes its upper bound, so every index from 0 to Count -
            // 1 can be chosen. SetCat is called with change false here, so ChangeAtlas below does
            // the redraw.
            SetCat(catList[no], false);
            catNo = this.catNo;
            identityNo = this.identityNo;
        }

        ChangeAtlas(catNo, identityNo);     //小屋にいる猫を変える

        return (catList.Count > 0);
    }
    /// <summary>
    /// Shows the given pet; null is rejected with false and leaves everything unchanged.
    /// </summary>
    public bool ChangeCatCage(Tbl_User_Item cat)
    {
        if (cat == null)
        {
            return false;
        }

        SetCat(cat, false);

        ChangeAtlas(catNo, identityNo);     //小屋にいる猫を変える

        return true;
    }


    /// <summary>
    /// 小屋にその猫がいるかどうかチェックする
    /// </summary>
    /// <param name="cageNo"></param>
    /// <param name="catNo"></param>
    /// <param name="identityNo"></param>
    /// <returns></returns>
    public static bool CheckCageCat(int cageNo, int catNo, int identityNo)
    {
        // Linear search of the cage list that matches item_id to catNo and state03 to identityNo,
        // skipping null entries; false when nothing matches or the list is empty.
        List<Tbl_User_Item> catList = CageManager.GetCageCats(cageNo);

        for (int i = 0, size = catList.Count; i < size; i++)
        {
            if (catList[i] == null)
            {
                continue;
            }
            //捜す猫の猫№と名前の№が一致していたら
            if (catList[i].item_id == catNo && catList[i].state03 == identityNo)
            {
                return true;     //ループ強制終了
            }
        }

        return false;
    }

    public void SetCat(Tbl_User_Item item, bool change)
    {
        // The identity comes from item_id and state03. state04 is a percentage scale: 80 gives
        // 0.8, and 0 or less means 1. With change false only the fields and scale are set, and
        // nothing is redrawn until ChangeAtlas runs.
        catNo = item.item_id;
        identityNo = item.state03;

        if (item.state04 > 0)
        {
            scale = item.state04 / 100f;
        }
        else
        {
            scale = 1f;
        }

        if (change)
        {
            ChangeAtlas(catNo, identityNo);
            SetDefaultScale();
        }
    }

    public void SetEffect(int itemNo)
    {
        // Stores the effect number in state slot 9 of this pet's record, updates the cage's cached
        // copy, then queues the visual change for the next Update.
        SaveData.instance.oRMAccess.UpdateDataState(
            ORMAccess.CategoryType.Cat, catNo, identityNo, 9, itemNo
            );

        CageManager.CageCatsEffectUpdate(catNo, identityNo, itemNo);

        ChangeEffect(itemNo);
    }

    //スプライトを、今のspriteNameListの№の画像に変更する
    public void ChangeSprite()
    {
        //画像を変える
        catSprite.spriteName = ImageName + catNo + catMotion[(int)motionType].spriteNameList[spriteIndex];
    }

    //ランダムなモーションにする
    public void ChangeMotionRandom()
    {
        // The integer Range(30, 37) yields 30 to 36 with equal chance: None, Look, Walk, Run,
        // Sleep, Scratch or FlyStart. Drawing None again simply restarts the idle wait.
        MotionType motionType = (MotionType)UnityEngine.Random.Range(30, 37);
        ChangeMotion(motionType);
    }

    public void ChangeMotionRandomParch()
    {
        // Random pick from the inspector list; an empty list throws here.
        int randNum = UnityEngine.Random.Range(0, parchMotion.Count);
        MotionType motionType = parchMotion[randNum];

        if (motionType == MotionType.Run)
        {
            // The perch tweens leave the pet at scale 1.1, so running off the perch resets it to 1
            // first.
            transform.localScale = Vector3.one;
        }

        ChangeMotion(motionType);
    }

    public void ChangeMotionNext()
    {
        // Steps to the next enum value and wraps past FlyStart (36) to None, or to FatNone while
        // fatFlag is set; for example, Scratch (35) becomes FlyStart.
        int motionType = (int)this.motionType + 1;
        if (motionType >= (int)MotionType.Max)
        {
            if (!fatFlag)
            {
                motionType = (int)MotionType.None;
            }
            else
            {
                motionType = (int)MotionType.FatNone;
            }
        }
        ChangeMotion((MotionType)motionType);
    }

    //行動（猫同士は離れた状態で行動させて、触られたら固まったり行動が変化する）
    protected void UpdateMove()
    {
        // Drives the bound action and then derives depth from height.
        int motionNo = (int)motionType;

        //行動メソッドの中身が指定されていたら
        if (catMotion[motionNo].MoveAction != null)
        {
            // Saved before the increment, so the movement methods can compute how much of this
            // frame still fits inside motionTime.
            prevMotionTimer = motionTimer;
            motionTimer += Time.deltaTime;          //行動タイマー更新
            // The action may call ChangeMotion, which rebinds actions and resets motionTimer
            // within this same call.
            catMotion[motionNo].MoveAction();       //行動メソッドの内容を実行する
        }

        if (!moveIconFlag)
        {
            pos = this.gameObject.transform.localPosition;      //自分の位置を取得
            pos.z = catPosZ;
            // Depth follows height: z = catPosZ + (y - 400) / 800 × 100. So y = 400 keeps catPosZ,
            // y = 0 gives catPosZ - 50, and y = -400 gives catPosZ - 100.
            pos.z += (pos.y - WallY) / (WallY * 2) * DepthMax;
            this.gameObject.transform.localPosition = pos;      //更新した位置を代入
        }
    }

    //移動するときの行動変更
    public void SetMoveAction()
    {
        // Called from Init on every motion start. It copies the timing, updates the toy and water
        // flags, undoes the placement of any furniture motion being left, and binds the row's
        // MoveAction.
        int motionNo = (int)motionType;

        //値設定
        motionTime = catMotion[motionNo].motionTime;            //行動時間
        if (catMotion[motionNo].motionTimeRandom)               //行動時間にランダムを入れる
        {
            // Adds 0 to 50% extra; Sleep's 9 s becomes anything from 9 to 13.5 s.
            motionTime += UnityEngine.Random.Range(0f, motionTime * RandomMotionTimeRatio);
        }

        //おもちゃで遊ぶフラグ
        toyFlag = (motionType == MotionType.Stroll) ? true : false;
        // These flags follow the motion alone, so other pets' counts in CheckBallCat and
        // CheckDrinkWaterCat see them cleared as soon as the motion changes.
        toySeeFlag = (motionType == MotionType.SeeToy || motionType == MotionType.ChaseToy) ? true : false;
        drinkWaterFlag = (motionType == MotionType.DrinkWater) ? true : false;

        //寝ているモーション以外なら移動する処理を戻す
        if (bedSleepFlag && motionType != MotionType.Sleep && motionType != MotionType.WakeUp)
        {
            // Leaving the bed for anything other than Sleep or WakeUp: the pet reappears 100 right
            // and 30 below the bed, flipped, with its collider and sprite back. The bed's End runs
            // only when no other pet still sleeps in it. cageManager must be set here.
            bedSleepFlag = false;

            //ほかの猫が小屋に入っていなかったら
            if (!cageManager.CheckBedSleepCat())
            {
                cageManager.bed.End();
            }
            this.gameObject.transform.localPosition = cageManager.bed.transform.localPosition + new Vector3(bedOutDisplacePosX, bedOutDisplacePosY, 0);
            SetDirection(UIBasicSprite.Flip.Horizontally);
            boxCollider.enabled = true;
            catSprite.enabled = true;
        }

        //滑車を回してるかどうか
        if (wheelFlag && motionType != MotionType.Wheel)
        {
            // Frees the wheel for other pets and lifts this pet by 7 off the seat.
            wheelFlag = false;
            cageManager.wheel.useFlag = false;
            this.gameObject.transform.localPosition += new Vector3(0f, WheelDisPos, 0f);
        }

        //　滑り台のアニメーションが終わってたらアニメーションを戻す
        if (slideFlag && animationFlag && motionType != MotionType.Slide && motionType != MotionType.Angry)
        {
            // Only animator-driven slides need this shift. Leaving for Angry skips it, because
            // UpdateSlide applies its own offset in that case.
            this.gameObject.transform.localPosition += new Vector3(SlideDisPosX, SlideDisPosY, 0);
        }

        // Set after the exit check above, so that check sees the value from the previous motion;
        // hurdleFlag and swingFlag follow the same order below.
        slideFlag = (motionType == MotionType.Slide) ? true : false;        //　滑り台を滑るフラグ

        //ハードルを飛び越えるアニメーションから戻ってたら
        if (hurdleFlag && motionType != MotionType.Hurdle)
        {
            //元の位置に戻す
            this.gameObject.transform.localPosition += new Vector3(HurdleDisPosX, 0, 0);

            //元に戻す処理
            hurdleFlag = false;
            // The pet has just been shifted 155 left; the hurdle sprite is switched back
            // afterwards.
            cageManager.ChangeHurdleSprite();
        }

        // Set again only when the new motion is the hurdle jump itself.
        hurdleFlag = (motionType == MotionType.Hurdle) ? true : false;        //　ハードルを飛び越えるフラグ

        //ブランコのアニメーションが終わってたらアニメーションを戻す
        if (swingFlag && motionType != MotionType.Swing)
        {
            // Leaving the swing this way drops the pet 60. UpdateSwing clears swingFlag before its
            // own exit, so its placement is not shifted again.
            this.gameObject.transform.localPosition += new Vector3(0f, SwingDisPos, 0f);

            swingFlag = false;
            cageManager.ChangeSwingSprite();
        }

        // Set again only when the new motion is the swing ride itself.
        swingFlag = (motionType == MotionType.Swing) ? true : false;
        //各行動の初期化処理
        switch (motionType)
        {
            // Motions that only wait for their timer and then follow the row's nextMotionType.
            case MotionType.WakeUp:
            case MotionType.Stroll:
            case MotionType.Angry:
            case MotionType.SeeToy:
            case MotionType.Hurdle:
            case MotionType.FatAngry:
            case MotionType.FatNone:
            case MotionType.GiveUp:
            case MotionType.Slide:
            case MotionType.Swing:
            case MotionType.Medicine:
            case MotionType.Back:
            case MotionType.Puzzled:
            case MotionType.Chirp:
            case MotionType.Peck:
            case MotionType.None:
            case MotionType.Sleep:
            case MotionType.Scratch:
                catMotion[motionNo].MoveAction = UpdateMotionTime;
                break;
            //滑車
            case MotionType.Wheel:
                // Starts the wheel at frame 3; UpdateWheelMotionTime then alternates 2 and 3.
                index = 3;
                cageManager.wheel.SpriteChange(index);
                catMotion[motionNo].MoveAction = UpdateWheelMotionTime;
                break;
            case MotionType.Stroke:
            case MotionType.StrokeStomach:
                // Strokes use the same timer as the rows above, plus the heart popup.
                HeartTweenStart();          //ハートを表示する
                catMotion[motionNo].MoveAction = UpdateMotionTime;
                break;
            case MotionType.Eat:
                catMotion[motionNo].MoveAction = UpdateEat;
                break;
            case MotionType.DrinkWater:
                catMotion[motionNo].MoveAction = UpdateDrinkWater;
                break;
            case MotionType.Look:
                catMotion[motionNo].MoveAction = UpdateLook;
                break;
            case MotionType.Walk:
                catMotion[motionNo].MoveAction = UpdateWalkRun;
                // Walking uses speed multiplier 1; running below uses 4.
                SetRandomVelocity(1);
                break;
            case MotionType.FatWalk:
                catMotion[motionNo].MoveAction = UpdateWalkRun;
                // When the bed is hidden this switches straight to Sleep, which re-enters this
                // method.
                SetVelocityBed();      //寝床に移動させる（たっている座標、速度、向きを設定）
                break;
            case MotionType.Run:
                //走り出す瞬間にランダムにしたら移動している時間が短くなるため無理やりParchFlagをfalseにしてｗ
                parchFlag = false;
                catMotion[motionNo].MoveAction = UpdateWalkRun;
                SetRandomVelocity(4);
                break;
            // Touch motions keep the velocity that SetTouchVelocity stored before calling
            // ChangeMotion.
            case MotionType.TouchWalk:
            case MotionType.TouchRun:
                catMotion[motionNo].MoveAction = UpdateWalkRun;
                break;
            //おもちゃを追いかける
            case MotionType.ChaseToy:
                // Sets no velocity of its own, so the chase moves with whatever velocity holds,
                // normally the value left by SetTouchVelocityToy.
                catMotion[motionNo].MoveAction = UpdateWalkRun;
                break;
            case MotionType.House:
                catMotion[motionNo].MoveAction = UpdateBedSleep;
                break;
            // Each flight stage sets its velocity after binding its action. SetVelocityflyStart
            // may switch to a random motion instead, which rebinds everything.
            case MotionType.FlyStart:
                catMotion[motionNo].MoveAction = UpdateFlyStart;
                SetVelocityflyStart();
                break;
            case MotionType.Fly:
                catMotion[motionNo].MoveAction = UpdateFly;
                SetVelocityfly();
                break;
            case MotionType.FlyEnd:
                catMotion[motionNo].MoveAction = UpdateFlyEnd;
                SetVelocityflyEnd();
                break;
            //止まり木から降りる
            case MotionType.ParchEnd:
                // ParchEnd binds no action, so its timer never runs; the tween chain started here
                // ends it.
                AnimationParchEnd();
                break;
            // ParchStart and Catch get no action: tweens drive a perching pet, and UpdateCatch
            // drives a held one.
            default:
                catMotion[motionNo].MoveAction = null;
                break;
        }
    }

    //ランダムな速度になるようにする
    void SetRandomVelocity(float multiple)
    {
        //速度を作成（25.0000 xy）
        velocity = new Vector3(UnityEngine.Random.Range(-MaxSpeedX, MinSpeedX), UnityEngine.Random.Range(-MaxSpeedY, MinSpeedY), 0);

        // Example: a draw of 10 on x becomes 35, and -3 on y becomes -28. Run then multiplies by 4
        // × scale, giving (140, -112) at scale 1. A draw of exactly 0 stays 0 on that axis.
        if (velocity.x > 0)
        {
            velocity.x += MaxSpeedX;
        }
        else if (velocity.x < 0)
        {
            velocity.x -= MaxSpeedX;
        }
        if (velocity.y > 0)
        {
            velocity.y += MaxSpeedY;
        }
        else if (velocity.y < 0)
        {
            velocity.y -= MaxSpeedY;
        }

        //倍率をかける
        velocity *= multiple * scale;
        // Faces the horizontal direction of travel.
        SetDirection(velocity.x);
    }

    //何かしらのタッチをして動く。タッチ位置までの速度と方向を設定
    //cagemanager.UpdateTouch から呼び出し
    public void SetTouchVelocity(Vector3 touchPos, bool checkLoveMax = false)
    {
        MotionType motionType;

        //猫のZ値を合わせる
        touchPos.z = this.gameObject.transform.localPosition.z;

        // Distance is measured with matching z, so only the on-screen offset counts. Targets more
        // than 250 away run and nearer ones walk. Both rows last a fixed 1.2 s, so velocity =
        // offset / 1.2 arrives exactly on the touch point; for example, 300 to the right gives 250
        // units per second.
        float distance = Vector3.Distance(touchPos, this.gameObject.transform.localPosition);
        pos = touchPos - this.gameObject.transform.localPosition;

        //距離が離れたら
        if (distance > DistanceRun)
        {
            motionType = MotionType.TouchRun;
        }
        else
        {
            motionType = MotionType.TouchWalk;
        }

        // Writes Chirp into this pet's row as the arrival follow-up; the value stays there for
        // later touches.
        if (checkLoveMax)
        {
            catMotion[(int)motionType].nextMotionType = MotionType.Chirp;
        }

        //モーションの時間でタッチした場所へ着く速度にする
        velocity = pos / catMotion[(int)motionType].motionTime;

        // Faces the touch point before the motion starts.
        SetDirection(velocity.x);

        //モーションを変える
        ChangeMotion(motionType);
    }

    //おもちゃで遊ぶ
    public void SetTouchVelocityToy(Vector3 touchPos)
    {
        MotionType motionType;

        //猫のZ値を合わせる
        touchPos.z = this.gameObject.transform.localPosition.z;

        // gap is +1 when the toy is to the right and -1 otherwise. The target is pulled 30 back
        // toward the pet and raised 50, each scaled by GetGap; for example, an x scale of 0.8
        // gives GetGap 0.9 and an offset of 27.
        float gap = (touchPos.x - transform.localPosition.x > 0) ? 1f : -1f;
        touchPos.x -= ToyDisplacePosX * GetGap(CatScale.transform.localScale.x, 0.5f) * gap;
        touchPos.y += ToyDisplacePosY * GetGap(CatScale.transform.localScale.y, 0.5f);

        float distance = Vector3.Distance(touchPos, this.gameObject.transform.localPosition);
        pos = touchPos - this.gameObject.transform.localPosition;

        //おもちゃを追いかける用にする（0.3秒で着く速度）
        motionType = MotionType.ChaseToy;
        // Overwrites this pet's ChaseToy row, so every later chase, including one reached from
        // SeeToy's timeout, lasts 0.3 s. velocity = offset / 0.3 then reaches the toy spot in 0.3
        // s.
        catMotion[(int)motionType].nextMotionType = MotionType.Peck;
        catMotion[(int)motionType].motionTime = 0.3f;
        velocity = pos / catMotion[(int)motionType].motionTime;

        SetDirection(gap);

        //モーションを変える
        ChangeMotion(motionType);
        // Cleared after ChangeMotion, because Init clears the mark only when the motion type
        // changes.
        SetExclamationLabel(false);
    }

    public void SetVelocityBed()
    {
        //寝床が表示されていたら
        if (cageManager.bed.itemSprite.gameObject.activeInHierarchy)
        {
            // With the bed visible, only the direction to it is kept; the speed is then fixed at
            // 50.
            Vector3 targetpos = cageManager.bed.transform.localPosition;   //寝床のpos

            MotionType motionType;

            //猫のZ値を合わせる
            targetpos.z = this.gameObject.transform.localPosition.z;
            pos = targetpos - this.gameObject.transform.localPosition;

            motionType = MotionType.FatWalk;

            //寝床の方向へ行く速度にする
            velocity = pos / catMotion[(int)motionType].motionTime;

            // Normalising drops the distance, so the walk lasts the row's 2 to 3 s at 50 units per
            // second, whether or not it reaches the bed.
            velocity = velocity.normalized * FatWaklSpeed;

            SetDirection(velocity.x);
        }
        else
        {
            // With the bed hidden, the full state is dropped and the pet sleeps where it stands.
            ChangeMotion(MotionType.Sleep);
            fatFlag = false;
            fatCount = 0;
        }
    }

    //飛ぶ処理（画面外へ）
    public void SetVelocityflyStart()
    {
        //小は立ち姿に戻して返す
        if (SaveData.instance.data.cagesize > 0)
        {
            // On cage sizes above 0, a pet with x strictly between 0 and 480 takes a random motion
            // instead of flying. ChangeMotionRandom may draw FlyStart again and re-enter this
            // method.
            if (transform.localPosition.x > 0)
            {
                if (transform.localPosition.x < 480)
                {
                    ChangeMotionRandom();
                    return;
                }
            }
        }
        // Reads the shared pos field, which holds whatever another method stored there last, so
        // the exit side depends on that value rather than on a fresh read of the transform.
        flyLeft = pos.x > 0;
        // Only the direction of pos matters below, since the result is normalised.
        if (flyLeft)
        {
            //小
            if (SaveData.instance.data.cagesize == 0)
            {
                pos = Vector3.right * 1000;
            }
            //中
            else if (SaveData.instance.data.cagesize == 1)
            {
                pos = Vector3.right * 1200;
            }
        }
        else
        {
            pos = Vector3.left * 1000;
        }

        MotionType motionType;
        motionType = MotionType.FlyStart;

        //画面外の方向へ行く速度にする
        velocity = pos / catMotion[(int)motionType].motionTime;
        // The speed of 80 only sets facing; UpdateFlyStart moves the pet at outVelocity instead.
        velocity = velocity.normalized * WallYTopGap;

        SetDirection(velocity.x);
    }

    //飛ぶ処理（飛ぶとき）
    public void SetVelocityfly()
    {
        // Lifts the pet to height 220 before the crossing; the size is reduced to 0.9 below.
        transform.localPosition = new Vector3(
            transform.localPosition.x,
            220,
            transform.localPosition.z
            );
        // A pet that left on the right now crosses leftwards; otherwise it crosses rightwards.
        if (flyLeft)
        {
            pos = Vector3.left * FlySpeed;
        }
        else
        {
            //小
            if (SaveData.instance.data.cagesize == 0)
            {
                pos = Vector3.right * FlySpeed;
            }
            //中
            else if (SaveData.instance.data.cagesize == 1)
            {
                pos = Vector3.right * 960;
            }
        }
        MotionType motionType;
        motionType = MotionType.Fly;

        //少し飛んでいる高さを低くして、小さく見せる
        this.gameObject.transform.localScale = Vector3.one * 0.9f;
        //飛ぶ方向へ行く速度にする
        velocity = pos / catMotion[(int)motionType].motionTime;
        velocity = velocity.normalized * FlySpeed;

        SetDirection(velocity.x);
    }

    //飛ぶ処理（飛ぶの終わり）
    public void SetVelocityflyEnd()
    {
        MotionType motionType;
        // Re-entry from the opposite side at height 25: x = -315 when the crossing went left,
        // otherwise 315 on cage size 0 or 795 on size 1, moving inwards at 80 units per second.
        if (flyLeft)
        {
            pos = Vector3.right * FlySpeed;
            transform.localPosition = new Vector3(
                -315,
                25,
                transform.localPosition.z
                );
        }
        else
        {
            pos = Vector3.left * FlySpeed;

            //小
            if (SaveData.instance.data.cagesize == 0)
            {
                transform.localPosition = new Vector3(
                    315,
                    25,
                    transform.localPosition.z
                    );
            }
            //中
            else if (SaveData.instance.data.cagesize == 1)
            {
                transform.localPosition = new Vector3(
                    795,
                    25,
                    transform.localPosition.z
                    );
            }
        }
        motionType = MotionType.FlyEnd;

        // Restores normal size after the reduced flight scale.
        this.gameObject.transform.localScale = Vector3.one;

        //戻る方向へ行く速度にする
        velocity = pos / catMotion[(int)motionType].motionTime;
        velocity = velocity.normalized * WallYTopGap;

        SetDirection(velocity.x);
    }

    public void SetDirection(UIBasicSprite.Flip flip)
    {
        // Maps Nothing to -1 and any other flip to +1 for the float overload, so Horizontally
        // produces the flipped sprite.
        SetDirection(flip == UIBasicSprite.Flip.Nothing ? -1f : 1f);
    }

    //向きを設定する
    public void SetDirection(float velX)
    {
        // A positive velX makes the outer object's x scale negative in animation mode, or flips
        // the sprite horizontally otherwise. Exactly 0 is treated like a negative value.
        if (animationFlag)
        {
            if (animationScaleObject != null)
            {
                scl = animationScaleObject.transform.localScale;
                if (velX > 0)
                {
                    scl.x = -Mathf.Abs(scl.x);
                }
                else
                {
                    scl.x = Mathf.Abs(scl.x);
                }
                animationScaleObject.transform.localScale = scl;
            }
        }
        else
        {
            //velXが0より大きいなら右向き、0以下ならば左向き
            if (velX > 0)
            {
                catSprite.flip = UIBasicSprite.Flip.Horizontally;
            }
            else
            {
                catSprite.flip = UIBasicSprite.Flip.Nothing;
            }
        }
    }

    //時間が経過したら行動を変更する
    void UpdateMotionTime()
    {
        // Shared timeout handler that most MoveActions call after their per-frame work.
        int motionNo = (int)motionType;

        if (motionTimer >= motionTime)
        {
            //ランダムタイプだったら
            if (catMotion[motionNo].nextMotionType == MotionType.RandomType)
            {
                // From a RandomType row: perched pets pick a perch motion, and position-locked
                // pets a random one. Others try each furniture check in turn and fall back to
                // random only if all decline. The chain short-circuits, so the first check that
                // starts something wins and the later ones are not tried that frame.
                if (parchFlag)
                {
                    ChangeMotionRandomParch();
                }
                else if (posStopFlag)
                {
                    ChangeMotionRandom();
                }
                else if (!CheckFat() && !CheckEat() && !CheckSleep() && !CheckDrinkWater() && !CheckHurdle() && !CheckWheel() && !CheckDangleToy() && !CheckSlide() && !CheckSwing() && !CheckParch() && !CheckBall())
                {
                    ChangeMotionRandom();
                }
            }
            else if (!fatFlag || !CheckFat())
            {
                //おもちゃを追いかけた時にボールの位置を猫の近くまでさせる
                if (catMotion[motionNo].nextMotionType == MotionType.ChaseToy)
                {
                    // Before a chase starts, the toy is sent off in a random direction.
                    cageManager.toy.stationaryMove.RandomBallVelocity();
                }

                // Reached only if the pet is not full, or CheckFat declined. A full pet
                // overlapping a visible bed goes into the House motion instead of this row's
                // follow-up.
                ChangeMotion(catMotion[motionNo].nextMotionType);
            }
        }
    }

    //散歩（キョロキョロ）
    void UpdateLook()
    {
        //見る時間がマックスになってたら
        motionDeltaTimer += Time.deltaTime;
        // Turns around every motionTime / 4 seconds; a 2 s look gives turns 0.5 s apart. The
        // sub-timer carries over from earlier motions, so the first turn may come early.
        if (motionDeltaTimer >= motionTime / LookNum)
        {
            //左右反転を逆にする
            if (catSprite.flip == UIBasicSprite.Flip.Nothing)
            {
                catSprite.flip = UIBasicSprite.Flip.Horizontally;
            }
            else
            {
                catSprite.flip = UIBasicSprite.Flip.Nothing;
            }
            motionDeltaTimer = 0;
        }

        UpdateMotionTime();     //時間が経ったら行動を変更する
    }

    //速度の向きに移動する処理
    void UpdateWalkRun()
    {
        pos = this.gameObject.transform.localPosition;      //自分の位置を取得（左下に原点）

        //時間を設定する用
        float useTime = Time.deltaTime;

        //次の行動にタイマーがいったらズレを戻してそのタイマーの時間にする
        //つまり、　80.00001　と来る値を　80　にして返す
        if (motionTimer >= motionTime)
        {
            // On the frame where the timer passes motionTime, only the time still left is used.
            // For example, motionTime 1.2, previous 1.18 and current 1.21 give 0.02 s instead of
            // 0.03, so total travel is velocity × motionTime and touch targets are hit exactly.
            useTime = motionTime - prevMotionTimer;
        }

        pos += velocity * useTime;  //速度の向きに移動する
        this.gameObject.transform.localPosition = pos;      //移動した位置を代入

        // Clamping follows movement, so a target outside the bounds leaves the pet at the edge.
        CheckCollisionWall();       //壁の判定

        UpdateMotionTime();         //時間が経過したら行動を変更する
    }

    //食べる処理
    void UpdateEat()
    {
        //一定時間で音を鳴らす用
        motionDeltaTimer += Time.deltaTime;
        // Chewing sound every 0.6 s.
        if (motionDeltaTimer >= 0.6f)
        {
            MainManager.instance.PlaySound(MainManager.SoundType.EatFood);
            motionDeltaTimer = 0;
        }

        //餌入れがつかまれていたら怒る
        if ((cageManager != null) && (cageManager.bowl != null) && (cageManager.bowl.stationaryMove != null))
        {
            // If the bowl is being dragged, the meal ends at once with an angry motion (the full
            // variant when fatFlag is set) and a cry, and the reward and timeout below are
            // skipped.
            if (cageManager.bowl.stationaryMove.catchFlag)
            {
                //満腹時なら
                if (fatFlag)
                {
                    ChangeMotion(MotionType.FatAngry);
                }
                else
                {
                    ChangeMotion(MotionType.Angry);
                }

                MainManager.instance.PlaySound(MainManager.SoundType.Cry);
                return;
            }
        }

        //食べ終わったらコインと経験値を与える
        if (trainingLevelManager && motionTimer >= motionTime)
        {
            // Rewards appear when the meal ends: a coin 30 right and a level point 30 left, both
            // 60 up and scaled by the pet's x scale, so 0.8 gives (24, 48) and (-24, 48). The
            // timer test is true on only one frame, because UpdateMotionTime then switches away.
            Vector3 posOffset1 = new Vector3(bedOutDisplacePosY, EatDisplacePosY, 0) * CatScale.transform.localScale.x;
            Vector3 posOffset2 = new Vector3(30, EatDisplacePosY, 0) * CatScale.transform.localScale.x;
            trainingLevelManager.GiveCoin(1, this.transform.localPosition + posOffset2, CatScale.transform.localScale, true);
            trainingLevelManager.AddLevelPoint(1, true, this.transform.localPosition + posOffset1, CatScale.transform.localScale);
        }
        UpdateMotionTime();     //時間が経過したら行動を変更する
    }

    void UpdateBedSleep()
    {
        //経過時間
        motionDeltaTimer += Time.deltaTime;

        //寝床が場外にいったら
        if ((cageManager != null) && (cageManager.bed != null) && (cageManager.bed.stationaryMove != null))
        {
            // If the bed disappears while the pet is inside, the pet is shown again, made
            // touchable and set idle. bedSleepFlag is cleared before ChangeMotion, so
            // SetMoveAction's bed exit does not move it out beside the bed.
            if (!cageManager.bed.gameObject.activeInHierarchy)
            {
                bedSleepFlag = false;
                boxCollider.enabled = true;
                catSprite.enabled = true;

                //立ち姿にする
                ChangeMotion(MotionType.None);

                //ほかの猫が小屋に入っていなかったら
                if (!cageManager.CheckBedSleepCat())
                {
                    cageManager.bed.End();
                }
            }
        }
        UpdateMotionTime();     //時間が経過したら行動を変更する
    }

    void UpdateDrinkWater()
    {
        //一定時間で音を鳴らす用
        motionDeltaTimer += Time.deltaTime;
        if (motionDeltaTimer >= 0.6f)
        {
            MainManager.instance.PlaySound(MainManager.SoundType.DrinkWater);
            motionDeltaTimer = 0;
        }

        //水入れがつかまれていたら怒る
        if ((cageManager != null) && (cageManager.pool != null) && (cageManager.pool.stationaryMove != null))
        {
            // Same interruption as eating, but triggered when the water is dragged; the angry
            // variant is again chosen by fatFlag.
            if (cageManager.pool.stationaryMove.catchFlag)
            {
                //満腹時なら
                if (!fatFlag)
                {
                    ChangeMotion(MotionType.Angry);
                }
                else
                {
                    ChangeMotion(MotionType.FatAngry);
                }

                MainManager.instance.PlaySound(MainManager.SoundType.Cry);
                return;
            }
        }
        UpdateMotionTime();     //時間が経過したら行動を変更する
    }

    //画面外へ移動する処理
    void UpdateFlyStart()
    {
        pos = this.gameObject.transform.localPosition;      //自分の位置を取得（左下に原点）

        //時間を設定する用
        float useTime = Time.deltaTime;

        int motionNo = (int)motionType;

        // Moves sideways at 100 units per second until off screen: x ≥ 300 on cage size 0 or ≥ 795
        // on size 1 when leaving right, and x ≤ -300 when leaving left. The timer is never
        // consulted, so only these positions end this stage.
        if (flyLeft)
        {
            pos.x += outVelocity * useTime;
            //小
            if (SaveData.instance.data.cagesize == 0)
            {
                if (pos.x >= FlySpeed)
                {
                    ChangeMotion(catMotion[motionNo].nextMotionType);
                    return;
                }
            }
            //中
            else if (SaveData.instance.data.cagesize == 1)
            {
                //画面外に行ったら
                if (pos.x >= 795f)
                {
                    ChangeMotion(catMotion[motionNo].nextMotionType);
                    return;
                }
            }
        }
        else
        {
            pos.x -= outVelocity * useTime;
            //画面外に行ったら
            if (pos.x <= -WallX - 60)
            {
                ChangeMotion(catMotion[motionNo].nextMotionType);
                return;
            }
        }
        // Skipped on the exit frame, because Fly places the pet itself.
        this.gameObject.transform.localPosition = pos;      //移動した位置を代入
    }

    //飛ぶ処理
    void UpdateFly()
    {
        //時間を設定する用
        motionDeltaTimer += Time.deltaTime;
        if (motionDeltaTimer >= 0.6f)
        {
            motionDeltaTimer = 0;
        }

        pos = this.gameObject.transform.localPosition;      //自分の位置を取得（左下に原点）

        //時間を設定する用
        float useTime = Time.deltaTime;

        //次の行動にタイマーがいったらズレを戻してそのタイマーの時間にする
        //つまり、　80.00001　と来る値を　80　にして返す
        if (motionTimer >= motionTime)
        {
            // Same end-of-time trim as in UpdateWalkRun. This stage never switches on the timer,
            // though, so the trim only limits movement once time runs past motionTime.
            useTime = motionTime - prevMotionTimer;
        }

        pos += velocity * useTime;  //速度の向きに移動する
        this.gameObject.transform.localPosition = pos;      //移動した位置を代入

        int motionNo = (int)motionType;

        // Ends on position, not time: leftward crossings stop at x ≤ -300, rightward ones at 300
        // on cage size 0 or 795 on size 1.
        if (flyLeft)
        {
            //画面外に行ったら
            if (pos.x <= -WallX - 60)
            {
                ChangeMotion(catMotion[motionNo].nextMotionType);
                return;
            }
        }
        else
        {
            //小
            if (SaveData.instance.data.cagesize == 0)
            {
                if (pos.x >= FlySpeed)
                {
                    ChangeMotion(catMotion[motionNo].nextMotionType);
                    return;
                }
            }
            //中
            else if (SaveData.instance.data.cagesize == 1)
            {
                //画面外に行ったら
                if (pos.x >= 795f)
                {
                    ChangeMotion(catMotion[motionNo].nextMotionType);
                    return;
                }
            }
        }
    }

    //飛ぶ処理
    void UpdateFlyEnd()
    {
        //時間を設定する用
        motionDeltaTimer += Time.deltaTime;
        if (motionDeltaTimer >= 0.6f)
        {
            motionDeltaTimer = 0;
        }

        pos = this.gameObject.transform.localPosition;      //自分の位置を取得（左下に原点）

        //時間を設定する用
        float useTime = Time.deltaTime;

        //次の行動にタイマーがいったらズレを戻してそのタイマーの時間にする
        //つまり、　80.00001　と来る値を　80　にして返す
        if (motionTimer >= motionTime)
        {
            useTime = motionTime - prevMotionTimer;
        }

        pos += velocity * useTime;  //速度の向きに移動する
        this.gameObject.transform.localPosition = pos;      //移動した位置を代入

        // Unlike the two earlier flight stages, this one ends on the timer, after 2 to 3 s,
        // through the row's follow-up None.
        UpdateMotionTime();     //時間が経過したら行動を変更する
    }

    void UpdateCatch()
    {
        //飛んでいる時とおもちゃを見ている時は何もしない
        if (motionType == MotionType.Fly || motionType == MotionType.SeeToy)
        {
            // Flying or toy-watching pets are left where they are even while marked as held.
            return;
        }

        pos = Vector3.zero;

        //指が画面に触れていたら
        bool check = false;
        // Only the first touch is followed; without any touch the pet is released through
        // InitStationary, which also restores idle.
        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            pos = touch.position;            //タッチ位置を代入
            check = true;
        }

        //タッチしている場合
        if (check)
        {
            //つかんでいる位置に画像を移動させる（タッチした位置を画面の原点調整してから代入）
            this.gameObject.transform.position = camera.ScreenToWorldPoint(pos);

            //消える現象が起こるのを防ぐために、Z値を猫の立っている範囲に収める
            pos = this.gameObject.transform.localPosition;
            // Depth is forced to twice catPosZ after the world placement, keeping the dragged pet
            // in a fixed depth band.
            pos.z = catPosZ * 2;
            this.gameObject.transform.localPosition = pos;
        }
        else
        {
            InitStationary();
        }

        // Clamps the dragged or released pet inside the bounds.
        CheckCollisionWall();   //はみ出さないように壁の判定
    }

    //猫が壁紙からはみ出さないようにWall（壁）関連で使用する計算値を初期化する
    public void InitWall()
    {
        // Only the Cage scene gets the default bounds (240, 400, top 80, bottom WallYUnderGap).
        // Elsewhere the four-argument overload must be called, or the bounds stay as they were.
        if (Application.loadedLevelName == "Cage")
        {
            InitWall(WallX, WallY, WallYTopGap, WallYUnderGap);
        }
    }

    //猫が壁紙からはみ出さないようにWall（壁）関連で使用する計算値を初期化する
    public void InitWall(float wallX, float wallY, float wallYTopGap, float wallYUnderGap)
    {
        this.wallX = wallX;                 //壁左右のX座標（猫のサイズ半分以上画像がはみ出ないように移動する）
        this.wallY = wallY;                 //壁上下のY座標（猫のサイズ半分以上画像がはみ出ないように移動する）
        this.wallYTopGap = wallYTopGap;     //壁上部の差をとる（なんとなくかっこわるいので触った場所を寝ている猫のデータが小屋からはみ出ないようにする）
        this.wallYUnderGap = wallYUnderGap;   //壁下部の差をとる（なんとなくかっこわるいので触った場所を寝ている猫のデータが小屋からはみ出ないようにする）

        // Needs catDefaultScaleX, which only SetDefaultScale fills; with it still 0, the clamps
        // allow the centre right up to the walls.
        catScaleHalf = catDefaultScaleX * scale * 0.5f;  //表示する壁の関係で調整したコライダー範囲

        // Pets below scale 1 get 16 more top margin whenever a top gap is used.
        if (wallYTopGap != 0 && scale < 1f)                    //ベット用
        {
            this.wallYTopGap += 16f;
        }
    }

    //猫は大きい値を入れて設定している。つまり、猫が表示される位置など気にしていないということ
    //そこで、猫の画像が壁にめり込まないように場所を調整していく
    public void CheckCollisionWall()
    {
        if (nonWall)
        {
            return;
        }

        // Clamps the centre: with wallX 240 and catScaleHalf 50, x stays within -190..190, or
        // -190..670 when the wider right wall applies.
        pos = this.gameObject.transform.localPosition;  //触ったりした場所を代入し、計算で使用する

        //動かせる範囲はWall関連の変数を極端に小さくすることで調整する

        //左右を制限する壁（左壁、右壁）
        if (pos.x <= -wallX + catScaleHalf)            //CheckCollisionWallが呼ばれるたびpos.xの値が↑で戻ってしまう　のをx軸マイナス処理だけ制限させる
        {
            pos.x = -wallX + catScaleHalf;
        }

        // The right wall moves out to three times wallX (720 by default) when visiting with the
        // drag collider enabled, or at home on cage size 1.
        if (((VisitManager.VisitMode) && (cageManager.dragcollider.enabled)) ||
            (!VisitManager.VisitMode && SaveData.instance.data.cagesize == 1))
        {
            if (pos.x >= ((wallX * 3) - catScaleHalf))
            {
                pos.x = (wallX * 3) - catScaleHalf;
            }
        }
        else if (pos.x >= wallX - catScaleHalf)
        {
            pos.x = wallX - catScaleHalf;
        }

        //上下を制限する壁（上壁、下壁）
        if (pos.y <= -wallY + catScaleHalf + wallYUnderGap)            //CheckCollisionWallが呼ばれるたびpos.xの値が↑で戻ってしまう　のをx軸マイナス処理だけ制限させる
        {
            pos.y = -wallY + catScaleHalf + wallYUnderGap;
        }
        else if (wallYTopGap != 0)
        {
            // With a top gap, the top limit uses the unscaled half width: 400 - 50 - 80 = 270 for
            // a sprite 100 wide at any scale. The bottom limit is -400 + catScaleHalf +
            // wallYUnderGap, which is -250 for a half width of 50 and a gap of 100.
            if (pos.y >= wallY - (catDefaultScaleX / 2) - (wallYTopGap))
            {
                pos.y = wallY - (catDefaultScaleX / 2) - (wallYTopGap);
            }
        }
        else if (pos.y >= wallY - catScaleHalf)
        {
            pos.y = wallY - catScaleHalf;
        }

        this.gameObject.transform.localPosition = pos;      //更新した値を代入
    }

    /// <summary>
    /// 押し続けたときのイベント
    /// </summary>
    void TouchEventStationary()
    {
        //すでに固まっていたら（リターン）」
        //つかんでいないしつかむ猫がないか
        //他の箇所を押しているか
        if (catchFlag || swingFlag || CheckCatchAll() || cageManager == null || cageManager.CheckEmptyCollisionCatch() || cageManager.CheckItemCatch() || CheckCatSelectWindowOpen() || hurdleFlag)
        {
            // Any blocking condition resets the hold timer, so a later hold starts from zero.
            // Blocking conditions are: this or another pet already held, riding the swing or the
            // hurdle, a grab on empty space or an item, an open selection window, or no cage.
            count = 0;
            return;
        }
        // At 60 frames per second, about 30 consecutive frames of holding reach the 0.5 s limit.
        count += Time.deltaTime;
        if (count >= CatchLimit)
        {

            SetStationary();
        }
    }


    /// <summary>
    /// 猫選択肢ウィンドウが開いているかどうか
    /// </summary>
    /// <returns></returns>
    private bool CheckCatSelectWindowOpen()
    {
        // Icons ignore the open window, so they stay tappable while it is shown.
        return (cageManager.CheckWindowOpen() && !iconFlag);
    }

    //触られたときの処理
    void SetStationary()
    {
        // Icons open the status window instead of being grabbed, unless there is no cage or
        // nostatusFlag is set.
        count = 0;
        //アイコンだったら
        if (iconFlag)
        {
            //猫ステータスウィンドウを表示する
            //nostatusFlagが立っていない　＋　育成演出中でない
            if (cageManager && !nostatusFlag)
            {
                cageManager.OpenCatStatusWindow(catNo, identityNo, scale);
            }
        }
        else
        {
            // Grabbing makes the pet half transparent, drops the perch state and resets the scale,
            // because the perch tweens enlarge the pet.
            catchFlag = true;
            catSprite.alpha = 0.5f;
            //止まり木フラグを戻す
            parchFlag = false;
            //小屋時で小さい場合があるため、つかまれたときは戻す
            transform.localScale = Vector3.one;
            //つかんでいる画像に変更する
            ChangeMotion(MotionType.Catch);

            MainManager.instance.PlaySound(MainManager.SoundType.AnimalCatch);
        }
    }

    //触れていないとき、　掴まれている時
    void InitStationary()
    {
        // Plays the release sound only if the pet was actually held. Every non-icon pet then
        // returns to idle (FatNone while full), which interrupts whatever motion was running,
        // including on disable and enable.
        count = 0;

        if (!iconFlag)
        {
            if (catchFlag)
            {
                MainManager.instance.PlaySound(MainManager.SoundType.AnimalRelease);
            }

            catchFlag = false;
            catSprite.alpha = 1f;

            //触っている間はOnパーツが呼ばれ続けるため、つかんだり、なでなでしていないものの色を戻してやる

            if (!fatFlag)
            {
                ChangeMotion(MotionType.None);
            }
            else
            {
                ChangeMotion(MotionType.FatNone);
            }
        }
    }

    //一定時間触っられたら着きや登を止めるように画像とフラグを変更（ButtonEvent関連のメソッドからも変更させる）
    void CancelStationary()
    {
        // Turns a press into a stroke; icons are left alone.
        count = 0;

        if (!iconFlag)
        {
            SetStroke();
        }
    }

    void OnDisable()
    {
        // The hurdle animator is reset before the motion goes back to idle, while hurdleFlag still
        // shows that a jump was running.
        InitHurdle();

        InitStationary();
    }

    /// <summary>
    /// A press on a pet that is not in a stroke-blocking motion strokes it at once;
    /// TouchEventStationary may later turn the same press into a grab.
    /// </summary>
    void TouchEventDown()
    {
        //無でられているか、つかんでいる猫があるか
        //他の箇所を押しているか
        if (CheckStroke() || cageManager == null || cageManager.CheckEmptyCollisionCatch() || CheckCatSelectWindowOpen())
        {
            return;
        }

        //小鳥をつかむ処理をキャンセルさせる
        CancelStationary();
    }

    /// <summary>
    /// Moving a finger strokes as well, but not while any pet is held or an item is grabbed.
    /// </summary>
    void TouchEventMove()
    {
        //触っている猫がいるかつ、つかんでいる猫がいるか
        //無でられているか、つかんでいる猫があるか
        //他の箇所を押しているか
        if (CheckCatchAll() || CheckStroke() || cageManager == null || cageManager.CheckEmptyCollisionCatch() || cageManager.CheckItemCatch() || CheckCatSelectWindowOpen())
        {
            return;
        }

        //小鳥をつかむ処理をキャンセルさせる
        CancelStationary();
    }

    /// <summary>
    /// Release returns the pet to idle unless it is in a stroke-blocking motion or a window is
    /// open. Unlike the down and move handlers, an open window blocks icons here too.
    /// </summary>
    void TouchEventUp()
    {
        //無でられているか、つかんでいる猫があるか
        //他の箇所を押しているか
        if (CheckStroke() || cageManager == null || cageManager.CheckEmptyCollisionCatch() || cageManager.CheckWindowOpen())
        {
            return;
        }

        //初期状態に変更する
        InitStationary();
    }

    //自分がつかんでいて、他の猫もつかんでいるかどうか
    public bool CheckCatchAll()
    {
        // True when any active pet in the cage list, this one included, is held; false when there
        // is no cage.
        if (cageManager == null)
        {
            return false;
        }

        List<CatManager> catList = cageManager.GetCatManagerList();
        for (int i = 0; i < catList.Count; i++)
        {
            if (!catList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            if (catList[i].catchFlag)
            {
                return true;
            }
        }
        return false;
    }

    //触りの処理
    void SetStroke()
    {
        //つかんでいるオブジェクトを初期化する
        if (cageManager != null)
        {
            // Drops any furniture the cage is holding, then releases this pet before deciding what
            // the touch means.
            cageManager.InitStationaryNotCat();
        }

        catchFlag = false;       //つかむフラグを解除
        catSprite.alpha = 1f;    //画像を戻す

        // A sick pet opens the medicine purchase instead of reacting to the touch.
        if (CheckDisease())
        {
            return;
        }

        // While CheckHaveItem's tutorial condition holds, a mood that asks for a missing wheel,
        // water or food opens the shop on that tab. The checks run in that order, and at most one
        // fires.
        if (cageManager != null)
        {
            //										モチーフ					アイテム						アイテム購買部のタブ
            if (CheckHaveItem(SaveData.FeelingType.Wheel, cageManager.wheel, BuyDiamondWindow.Category.Wheel))
            {
                return;
            }
            else if (CheckHaveItem(SaveData.FeelingType.Water, cageManager.pool, BuyDiamondWindow.Category.Pool))
            {
                return;
            }
            else if (CheckHaveItem(SaveData.FeelingType.Food, cageManager.bowl, BuyDiamondWindow.Category.Bowl))
            {
                return;
            }
        }

        //撫でたことによって行動を起こすよう（満腹Max用）

        //寝ている時に触れたとき
        if (motionType == MotionType.Sleep)
        {
            // Touching a sleeping pet wakes it.
            ChangeMotion(MotionType.WakeUp);
        }
        else if (motionType == MotionType.FatNone || motionType == MotionType.FatWalk)
        {
            // A full pet standing or walking reacts with anger and a cry.
            ChangeMotion(MotionType.FatAngry);
            MainManager.instance.PlaySound(MainManager.SoundType.Cry);
        }
        //食べているときに触れたとき
        else if (motionType == MotionType.Eat)
        {
            //満腹時なら
            if (!fatFlag)
            {
                ChangeMotion(MotionType.Angry);
            }
            else
            {
                ChangeMotion(MotionType.FatAngry);
            }

            MainManager.instance.PlaySound(MainManager.SoundType.Cry);
        }
        //水飲みのモーション中触れたとき
        else if (motionType == MotionType.DrinkWater)
        {
            //満腹時なら
            if (!fatFlag)
            {
                ChangeMotion(MotionType.Angry);
            }
            else
            {
                ChangeMotion(MotionType.FatAngry);
            }

            MainManager.instance.PlaySound(MainManager.SoundType.Cry);
        }
        else if (motionType != MotionType.Stroke)
        {
            // Any other motion except an ongoing stroke becomes a stroke and is counted below;
            // touching a pet that is already being stroked does nothing.
            ChangeMotion(MotionType.Stroke);
            MainManager.instance.PlaySound(MainManager.SoundType.Stroke);

            //訪問中だったら撫で度・食事量を増加する
            if (VisitManager.VisitMode)
            {
                // During visits the stroke is reported to VisitManager, and all local counting is
                // skipped.
                VisitManager.AddFriendStrokeValue(VisitManager.StrokeType.Stroke);
                return;
            }

            if (animationFlag)
            {
                // In animation mode, a stroke adds DiamondShop.StaminaPlusSec to training stamina,
                // capped at the current level's stamina × SaveData.StaminaTime, and plays the
                // cage's particles; nothing else is counted. The list is indexed with
                // ChangeLevelNum() - 1, so that value must be at least 1.
                int maxSec = (SaveData.instance.trainingList[(TrainingLevelManager.ChangeLevelNum() - 1)].stamina) * SaveData.StaminaTime;
                //スタミナ時間の上限を超えていたら何もしない
                if (SaveData.instance.data.trainingStaminaTimer < maxSec)
                {
                    SaveData.instance.data.trainingStaminaTimer += DiamondShop.StaminaPlusSec;
                    //超えた秒数のチェック
                    if (SaveData.instance.data.trainingStaminaTimer > maxSec)
                    {
                        SaveData.instance.data.trainingStaminaTimer = maxSec;
                    }

                    if (cageManager != null)
                    {
                        for (int i = 0, size = cageManager.addParticleList.Count; i < size; i++)
                        {
                            if (cageManager.addParticleList[i] == null)
                            {
                                continue;
                            }
                            cageManager.addParticleList[i].Play();
                        }
                    }
                }
                return;
            }

            //ズームアウトボタンを押して育成中だった場合、データを保存しない
            if (!ZoomOutButton.zoomeOutFlag)
            {
                // Zoom-out mode leaves the totals unchanged, but the stored per-pet stroke below
                // is still added.
                StrokeNum++;      //総撫でてる数を加算
                SaveData.instance.loginStrokeNum++;     //ログイン時の撫でた数加算
            }

            // The achievement is checked against the updated total. The value returned by
            // AddDataState becomes thisStrokeNum.
            AchieveManager.Achieve achieve = AchieveManager.CheckAchieve(AchieveManager.AchieveType.Stroke, StrokeNum);
            thisStrokeNum = SaveData.instance.oRMAccess.AddDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)ORMAccess.StateType.Stroke, 1);

            Debug.Log("猫ちゃんの撫で総数" + StrokeNum);

            CheckAchieve(achieve);
            // CheckLove must come after the count update, because it compares thisStrokeNum.
            CheckLove();
            CheckUserStroke();

            cageManager.PlayStrokeNum();
            {
                if (trainingLevelManager)
                {
                    // Same reward placement as at the end of a meal: coin to the right, level
                    // point to the left, scaled by the pet's x scale.
                    Vector3 posOffset1 = new Vector3(bedOutDisplacePosY, EatDisplacePosY, 0) * CatScale.transform.localScale.x;
                    Vector3 posOffset2 = new Vector3(30, EatDisplacePosY, 0) * CatScale.transform.localScale.x;
                    trainingLevelManager.GiveCoin(1, this.transform.localPosition + posOffset2, CatScale.transform.localScale, true);
                    trainingLevelManager.AddLevelPoint(1, true, this.transform.localPosition + posOffset1, CatScale.transform.localScale);
                    Debug.Log("育成レベル:" + TrainingLevelManager.ChangeLevelNum());
                }
            }

            //ハムちゃん撫でてチュートリアル
            cageManager.HamsterStrokeTutorial();
        }
    }

    //撫でが特定の行動中か判断（撫でさせない状態）
    bool CheckStroke()
    {
        // Motions during which touches do not stroke or release: the strokes themselves, anger,
        // waking, and the hurdle, wheel, slide and swing rides. The furniture checks also use this
        // as a blocker.
        if (motionType == MotionType.Stroke || motionType == MotionType.StrokeStomach || motionType == MotionType.Angry ||
            motionType == MotionType.WakeUp || motionType == MotionType.Hurdle || motionType == MotionType.Wheel ||
            motionType == MotionType.Slide || motionType == MotionType.Swing || motionType == MotionType.FatAngry)
        {
            return true;
        }

        return false;
    }

    //撫での他のことを行っているかをチェック
    public bool CheckDoubleTouchCome()
    {
        // True only when the pet is free for a new activity. It is false for every busy motion in
        // this list and while perched, and every furniture check starts with it.
        if (motionType == MotionType.Stroke || motionType == MotionType.StrokeStomach || motionType == MotionType.Angry ||
            motionType == MotionType.WakeUp || motionType == MotionType.Sleep || motionType == MotionType.Eat ||
            motionType == MotionType.DrinkWater || motionType == MotionType.Hurdle ||
            motionType == MotionType.Wheel || motionType == MotionType.FatNone || motionType == MotionType.FatAngry ||
            motionType == MotionType.FatWalk || motionType == MotionType.GiveUp || motionType == MotionType.House ||
            motionType == MotionType.Slide || motionType == MotionType.Swing ||
            motionType == MotionType.Fly || parchFlag)
        {
            return false;
        }
        return true;
    }
    //ハートを表示させて徐々に小さくする
    void HeartTweenStart()
    {
        // A heart that is still animating is left alone rather than restarted.
        if (heartFlag || heartSprite == null)
        {
            return;
        }

        heartFlag = true;
        heartTimer = 0;
        heartSprite.alpha = 1f;
        // The heart starts half the unscaled width above the centre at its own fixed z, and iTween
        // raises it 20 over 0.8 s. HeartTweenEnd is found by name through oncomplete, so renaming
        // it stops the heart from hiding.
        pos.x = 0;
        pos.y = catScaleX / 2;
        pos.z = heartSprite.gameObject.transform.localPosition.z;	//Z座標は固定
        heartSprite.gameObject.transform.localPosition = pos;

        iTween.MoveTo(heartSprite.gameObject, iTween.Hash("y", heartSprite.gameObject.transform.localPosition.y + HeartMoveY,
                                                        "time", HeartTime,
                                                        "easeType", iTween.EaseType.easeOutBack,
                                                        "oncomplete", "HeartTweenEnd",
                                                        "oncompletetarget", this.gameObject,
                                                        "islocal", true)
                      );
    }

    void HeartTweenEnd()
    {
        heartFlag = false;
        heartSprite.alpha = 0;
    }

    //ハートがなくなるまで
    void UpdateHeart()
    {
        if (heartFlag)
        {
            heartTimer += Time.deltaTime;
            // For example, at 0.4 s the alpha is 1.2 - 0.25 = 0.95.
            percentage = HeartAlphaInit - (heartTimer / HeartTime * HeartAlphaMinus);
            heartSprite.alpha = percentage;
        }
    }

    /// <summary>
    /// Starts a meal when all of these hold: the pet is free, the bowl is not dragged, CanEat
    /// allows it, the bowl is visible, the boxes overlap and a 50% roll passes.
    /// </summary>
    bool CheckEat()
    {
        //お互いがつかんでいないフラグ、餌があるか、餌を食べれるフラグ
        if (!CheckDoubleTouchCome() || cageManager == null || cageManager.bowl.stationaryMove.catchFlag || !cageManager.bowl.CanEat())
        {
            return false;
        }

        if (cageManager.bowl.itemSprite.gameObject.activeInHierarchy)
        {
            //表示している場合は判定をとる
            if (CheckCollisionRect(this.gameObject.transform.localPosition, boxCollider.size, cageManager.bowl.gameObject.transform.localPosition, cageManager.bowl.boxCollider.size)
                && UnityEngine.Random.Range(0, 100) < EatPercentage

                )
            {
                MainManager.instance.PlaySound(MainManager.SoundType.EatFood);

                // Facing first points toward the bowl and is then set by side: a pet right of the
                // bowl sits 40 to its right, unflipped; otherwise it sits 40 to its left, flipped;
                // 60 above in both cases.
                SetDirection(cageManager.bowl.gameObject.transform.localPosition.x - this.gameObject.transform.localPosition.x);
                pos = this.gameObject.transform.localPosition;
                if (pos.x >= cageManager.bowl.gameObject.transform.localPosition.x)
                {
                    pos.x = cageManager.bowl.gameObject.transform.localPosition.x + EatDisplacePosX;
                    pos.y = cageManager.bowl.gameObject.transform.localPosition.y + EatDisplacePosY;

                    SetDirection(UIBasicSprite.Flip.Nothing);
                }
                else
                {
                    pos.x = cageManager.bowl.gameObject.transform.localPosition.x - EatDisplacePosX;
                    pos.y = cageManager.bowl.gameObject.transform.localPosition.y + EatDisplacePosY;

                    SetDirection(UIBasicSprite.Flip.Horizontally);
                }
                this.gameObject.transform.localPosition = pos;

                ChangeMotion(MotionType.Eat);

                //餌を減らす処理
                cageManager.bowl.EatFood();
                // Every meal raises fatCount, even during visits and in animation mode; CheckFat
                // compares it with 5.
                fatCount++;

                //訪問中だったら撫で度・食事量を増加する
                if (VisitManager.VisitMode)
                {
                    VisitManager.AddFriendStrokeValue(VisitManager.StrokeType.Eat);
                    return true;
                }

                // Animation mode counts fatCount only, with no totals, love or mood reward.
                if (animationFlag)
                {
                    return true;
                }

                // Same pattern as stroking: totals unless zoomed out, then the achievement, the
                // stored count, love and a mood reward for food.
                if (!ZoomOutButton.zoomeOutFlag)
                {
                    //食事総数を加算
                    EatNum++;
                    SaveData.instance.loginEatNum++;    //ログイン時の食べた数加算
                }

                AchieveManager.Achieve achievement = AchieveManager.CheckAchieve(AchieveManager.AchieveType.Eat, EatNum);
                thisEatNum = SaveData.instance.oRMAccess.AddDataState(ORMAccess.CategoryType.Cat, catNo, identityNo, (int)ORMAccess.StateType.Eat, 1);

                Debug.Log("猫ちゃんの食事総数" + EatNum);

                CheckAchieve(achievement);
                CheckLove();
                CheckFeelingExp(SaveData.FeelingType.Food);

                return true;
            }
        }
        return false;
    }

    bool CheckCollisionRect(Vector3 pos1, Vector2 scl1, Vector3 pos2, Vector2 scl2)
    {
        // Overlap of two boxes given by centre and size. Touching edges count as overlapping,
        // because every test is strict; centres 0 and 90 with widths 100 and 80 meet at 50, so
        // this returns true.
        if (pos1.x + (scl1.x / 2) < pos2.x - (scl2.x / 2) ||
            pos1.x - (scl1.x / 2) > pos2.x + (scl2.x / 2) ||
            pos1.y + (scl1.y / 2) < pos2.y - (scl2.y / 2) ||
            pos1.y - (scl1.y / 2) > pos2.y + (scl2.y / 2)
            )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false on every path, so in UpdateMotionTime's chain this check never starts
    /// anything.
    /// </summary>
    bool CheckSleep()
    {
        //お互いがつかんでいないフラグ、ベットがあるかないか
        if (!CheckDoubleTouchCome() || cageManager == null || cageManager.bed.stationaryMove.catchFlag || CheckStroke())
        {
            return false;
        }

        return false;
    }

    //猫の移動処理
    public void SetItemPos(Vector3 movePos)
    {
        // Shifts the pet by an offset, with no wall clamp.
        this.gameObject.transform.localPosition += movePos;
    }

    /// <summary>
    /// Returns false unconditionally, so its place in the chain never starts anything.
    /// </summary>
    bool CheckDangleToy()
    {
        return false;
    }

    /// <summary>
    /// 最大値1と猫の最大値の差から動かす値を取得してY座標を動かす
    /// </summary>
    /// <returns></returns>
    public float GetScaleGap()
    {
        // Half the width lost to scaling. A width of 100 at x scale 0.8 gives (100 - 80) × 0.5 =
        // 10; it is 0 at scale 1 and negative above 1.
        return ((catDefaultScaleX - (catDefaultScaleX * CatScale.transform.localScale.x)) * 0.5f);
    }

    /// <summary>
    /// スケールの値を拡大して返す
    /// </summary>
    /// <param name="data"></param>
    /// <param name="multiple"></param>
    /// <returns></returns>
    private float GetGap(float data, float multiple)
    {
        // Moves data toward 1 by the given share: GetGap(0.8, 0.5) = 0.2 × 0.5 + 0.8 = 0.9, so
        // scaled offsets shrink less than the pet does.
        return ((1 - data) * multiple) + data;
    }

    /// <summary>
    /// True when any active pet in the cage list has toyFlag, which SetMoveAction sets only for the
    /// stroll motion.
    /// </summary>
    bool CheckToyCat()
    {
        if (cageManager == null)
        {
            return false;
        }

        List<CatManager> catList = cageManager.GetCatManagerList();
        for (int i = 0; i < catList.Count; i++)
        {
            if (!catList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            if (catList[i].toyFlag)
            {
                return true;
            }
        }
        return false;
    }

    public void SetToy(Vector3 toyPos)
    {
        // Turns toward the toy even when already watching it. Only a pet not yet watching switches
        // to SeeToy and shows the mark, so the mark tween is not restarted.
        SetDirection(toyPos.x - this.transform.localPosition.x);
        //すでにおもちゃを見ていたら
        if (toySeeFlag)
        {
            return;
        }

        ChangeMotion(MotionType.SeeToy);
        SetExclamationLabel(true);      //！マークを表示する
    }

    public CatManager CheckSeeToyCat()
    {
        // Returns the first active pet, in list order, that is watching or chasing the toy, or
        // null.
        if (cageManager == null)
        {
            return null;
        }
        List<CatManager> catList = cageManager.GetCatManagerList();
        for (int i = 0; i < catList.Count; i++)
        {
            if (!catList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            if (catList[i].toySeeFlag)
            {
                return catList[i];
            }
        }
        return null;
    }

    bool CheckDrinkWater()
    {
        // Only one pet drinks at a time; any active drinker blocks all the others.
        int catNum = CheckDrinkWaterCat();      //水を飲んでいる猫の数を取得

        //お互いがつかんでいないフラグ、水があるか、水を飲めるフラグ
        if (!CheckDoubleTouchCome() || cageManager == null || catNum >= 1 || cageManager.pool.stationaryMove.catchFlag || CheckStroke())
        {
            return false;
        }

        if (cageManager.pool.itemSprite.gameObject.activeInHierarchy)
        {
            //表示している場合は判定をとる
            if (CheckCollisionRect(this.gameObject.transform.localPosition, boxCollider.size, cageManager.pool.gameObject.transform.localPosition, cageManager.pool.boxCollider.size)
                && UnityEngine.Random.Range(0, 100) < DrinkWaterPercentage
                )
            {
                // The spot is fixed relative to the water whatever side the pet came from, and the
                // pet is unflipped there.
                pos = this.gameObject.transform.localPosition;
                pos.x = cageManager.pool.gameObject.transform.localPosition.x + DrinkWaterDisplacePosX;
                pos.y = cageManager.pool.gameObject.transform.localPosition.y + DrinkWaterDisplacePosY;

                SetDirection(UIBasicSprite.Flip.Nothing);

                //位置を変更する
                this.gameObject.transform.localPosition = pos;

                ChangeMotion(MotionType.DrinkWater);

                //機嫌が良いか確認する
                CheckFeelingExp(SaveData.FeelingType.Water);
                return true;
            }
        }
        return false;
    }

    int CheckDrinkWaterCat()
    {
        if (cageManager == null)
        {
            return 0;
        }

        List<CatManager> catList = cageManager.GetCatManagerList();
        int num = 0;
        for (int i = 0; i < catList.Count; i++)
        {
            if (!catList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            if (catList[i].drinkWaterFlag)
            {
                num++;
            }
        }
        return num;
    }

    bool CheckHurdle()
    {
        //お互いがつかんでいないフラグ、ハードルがあるか
        //ハードル使用中、撫でが特定の行動中、つかんでいるハードルがあるか
        if (!CheckDoubleTouchCome() || cageManager == null || CheckHurdleCat() || CheckStroke() || cageManager.hurdle.stationaryMove.catchFlag)
        {
            return false;
        }

        // Only a pet to the right of the visible hurdle jumps, and only one at a time. It is
        // placed at the hurdle centre, one unit higher in scripted mode, and faces -1.
        if (cageManager.hurdle.itemSprite.gameObject.activeInHierarchy)
        {
            //猫がハードルより右にいるか
            if ((cageManager.hurdle.transform.localPosition.x < this.transform.localPosition.x)
                //表示している場合は判定をとる
                && CheckCollisionRect(this.gameObject.transform.localPosition, boxCollider.size, cageManager.hurdle.gameObject.transform.localPosition, cageManager.hurdle.boxCollider.size)
                && UnityEngine.Random.Range(0, 100) < HurdlePercentage
                )
            {
                pos = this.gameObject.transform.localPosition;
                pos.x = cageManager.hurdle.gameObject.transform.localPosition.x;
                pos.y = cageManager.hurdle.gameObject.transform.localPosition.y;

                if (!animationFlag)
                {
                    pos.y++;
                }

                this.gameObject.transform.localPosition = pos;

                SetDirection(-1);

                // ChangeMotion sets hurdleFlag through SetMoveAction before the animator starts,
                // which UpdateHurdle needs to see.
                ChangeMotion(MotionType.Hurdle);

                //アニメーションの再生する
                PlayHurdleAnimation();

                if (animationFlag)
                {
                    cageManager.ChangeHurdleSprite();
                }

                MainManager.instance.PlaySound(MainManager.SoundType.Hurdle);
                return true;
            }
        }
        return false;
    }

    bool CheckHurdleCat()
    {
        // True when any active pet in the cage list is mid-jump.
        if (cageManager == null)
        {
            return false;
        }

        List<CatManager> catList = cageManager.GetCatManagerList();
        for (int i = 0; i < catList.Count; i++)
        {
            if (!catList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            if (catList[i].hurdleFlag)
            {
                return true;
            }
        }
        return false;
    }

    bool CheckWheel()
    {
        //お互いがつかんでいないフラグ、滑車があるか
        //滑車使用中、撫でが特定の行動中、つかんでいる滑車があるか
        if (!CheckDoubleTouchCome() || cageManager == null || CheckWheelCat() || cageManager.wheel.stationaryMove.catchFlag || CheckStroke())
        {
            return false;
        }

        // One pet on the wheel at a time. On overlap and a 50% roll, the pet takes the seat on the
        // side it approached from, and the wheel is turned to face the same way.
        if (cageManager.wheel.itemSprite.gameObject.activeInHierarchy)
        {
            //表示している場合は判定をとる
            if (CheckCollisionRect(this.gameObject.transform.localPosition, boxCollider.size, cageManager.wheel.gameObject.transform.localPosition, cageManager.wheel.boxCollider.size)
                && UnityEngine.Random.Range(0, 100) < WheelPercentage)
            {
                pos = this.gameObject.transform.localPosition;

                int catexY = 0;
                int catexYPigeon = 0;

                // catNo 15 to 18 sit 5 further out and 3 higher.
                if (catNo == 15 || catNo == 16 || catNo == 17 || catNo == 18)
                {
                    catexY = 5;
                    catexYPigeon = 3;
                }

                if (pos.x >= cageManager.wheel.gameObject.transform.localPosition.x)
                {
                    pos.x = cageManager.wheel.gameObject.transform.localPosition.x + WheelOffsetX + catexY;
                    pos.y = cageManager.wheel.gameObject.transform.localPosition.y + WheelOffsetY + catexYPigeon;

                    this.gameObject.transform.localPosition = pos;

                    SetDirection(UIBasicSprite.Flip.Nothing);
                    cageManager.wheel.SetDirection(UIBasicSprite.Flip.Nothing);
                    ChangeMotion(MotionType.Wheel);
                    CheckFeelingExp(SaveData.FeelingType.Wheel);
                }
                else
                {
                    pos.x = cageManager.wheel.gameObject.transform.localPosition.x - WheelOffsetX - catexY;
                    pos.y = cageManager.wheel.gameObject.transform.localPosition.y + WheelOffsetY + catexYPigeon;

                    this.gameObject.transform.localPosition = pos;

                    SetDirection(UIBasicSprite.Flip.Horizontally);
                    cageManager.wheel.SetDirection(UIBasicSprite.Flip.Horizontally);
                    ChangeMotion(MotionType.Wheel);
                    CheckFeelingExp(SaveData.FeelingType.Wheel);
                }

                // Set here rather than in SetMoveAction, which clears it once a later motion is
                // not Wheel.
                wheelFlag = true;

                return true;
            }
        }
        return false;
    }

    public void SetWheel(WheelManager wheel, bool gameFlag)
    {
        //猫のpos
        pos = this.gameObject.transform.localPosition;

        pos.x = wheel.gameObject.transform.localPosition.x;
        // Centres the pet on the wheel and lowers it by 7 plus the height lost to scaling; height
        // 100 at scale 0.8 puts it 7 + 10 = 17 below the wheel's y.
        pos.y = wheel.gameObject.transform.localPosition.y - WheelDisPos - (1 - CatScale.transform.localScale.x) * catSprite.height * 0.5f;

        this.gameObject.transform.localPosition = pos;

        // The spin direction follows facing: a mirrored outer object in animation mode, or a
        // flipped sprite otherwise.
        bool direction = false;
        if (animationFlag)
        {
            if (animationScaleObject != null)
            {
                direction = (animationScaleObject.transform.localScale.x < 0);
            }
        }
        else
        {
            direction = (!(catSprite.flip == UIBasicSprite.Flip.Nothing));
        }
        wheel.StartRotation(direction);

        // With gameFlag set, the wheel spins without marking this pet as its user.
        if (!gameFlag)
        {
            wheelFlag = true;
        }
        CheckFeelingExp(SaveData.FeelingType.Wheel);
    }

    public void SetGiveUp(WheelManager wheel)
    {
        ChangeMotion(MotionType.GiveUp);

        if (wheelFlag)
        {
            //猫のpos
            Vector3 catPos = this.gameObject.transform.localPosition;

            catPos = this.gameObject.transform.localPosition;

            catPos.x = wheel.gameObject.transform.localPosition.x;
            // Only when the pet was on the wheel: it is placed 7 lower than SetWheel would put it.
            catPos.y = wheel.gameObject.transform.localPosition.y - WheelDisPos - (1 - CatScale.transform.localScale.x) * catSprite.height * 0.5f - WheelDisPos;

            this.gameObject.transform.localPosition = catPos;
        }

        MainManager.instance.PlaySound(MainManager.SoundType.Cry);
    }

    bool CheckWheelCat()
    {
        if (cageManager == null)
        {
            return false;
        }

        List<CatManager> catList = cageManager.GetCatManagerList();
        for (int i = 0; i < catList.Count; i++)
        {
            if (!catList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            if (catList[i].wheelFlag)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Two outcomes. A full pet overlapping the visible bed goes inside: House motion, hidden,
    /// collider off, full state cleared. A pet with five or more meals that is not yet full,
    /// outside animation mode, becomes full and stands. cageManager is read whenever fatFlag is
    /// set.
    /// </summary>
    bool CheckFat()
    {
        //満腹Max用
        if (fatFlag && cageManager.bed.itemSprite.gameObject.activeInHierarchy && CheckCollisionRect(this.gameObject.transform.localPosition, boxCollider.size, cageManager.bed.gameObject.transform.localPosition, cageManager.bed.boxCollider.size)
            )
        {
            pos = this.gameObject.transform.localPosition;
            pos.x = cageManager.bed.gameObject.transform.localPosition.x;
            pos.y = cageManager.bed.gameObject.transform.localPosition.y;

            //ベットを使用している猫がいたら違う位置に動かす
            if (cageManager.CheckBedSleepCat())
            {
                // Offsets the spot so two pets do not share the bed centre.
                pos.x += UnityEngine.Random.Range(SleepDisplacePosXMin, SleepDisplacePosXMax);
                pos.y += UnityEngine.Random.Range(SleepDisplacePosYMin, SleepDisplacePosYMax);
            }

            this.gameObject.transform.localPosition = pos;

            // The House row lasts 9 s and then returns to None, and SetMoveAction then brings the
            // pet out beside the bed.
            ChangeMotion(MotionType.House);       //寝ているモーションにする

            //ベットで寝るフラグを立たせる
            bedSleepFlag = true;

            //満腹Max用
            fatFlag = false;
            fatCount = 0;

            //寝床を表示する
            cageManager.bed.Reset();

            //コライダーを消す
            boxCollider.enabled = false;
            //表示を消す
            catSprite.enabled = false;

            return true;
        }
        //満腹Max用
        else if (fatCount >= FatMaxCount && !fatFlag && !animationFlag)
        {
            fatFlag = true;
            ChangeMotion(MotionType.FatNone);
            return true;
        }
        return false;
    }

    //！マークを表示する処理
    public void SetExclamationLabel(bool disp)
    {
        // Showing restarts the mark's tween from the beginning; hiding only sets alpha to 0.
        if (exclamationSprite == null)
            return;
        //表示
        if (disp)
        {
            if (exclamationTweenPosition != null)
            {
                exclamationTweenPosition.ResetToBeginning();                                        //再生位置を戻す
                exclamationTweenPosition.PlayForward();                                             //前から再生させる
            }
            exclamationSprite.alpha = 1f;                                                       //！マークを表示する
        }
        else
        {
            exclamationSprite.alpha = 0f;                                                       //！マークを非表示にする
        }
    }

    void PlayHurdleAnimation()
    {
        if (hurdleAnimator == null)
        {
            return;
        }

        // Clearing the controller before assigning it again restarts the animator from its first
        // state on each jump. The hurdle cannot be dragged until InitHurdle re-enables its
        // handler.
        hurdleAnimator.runtimeAnimatorController = null;
        hurdleAnimator.runtimeAnimatorController = cageManager.hurdleAnimator.runtimeAnimatorController;
        hurdleAnimator.enabled = true;
        cageManager.hurdle.stationaryMove.enabled = false;

    }

    void InitHurdle()
    {
        if (hurdleAnimator == null)
        {
            return;
        }

        // Resets only while a jump is in progress. The animator stops, its transform returns to
        // identity so the next jump starts from the pet's origin, frames may step again and the
        // hurdle becomes draggable.
        if (hurdleFlag)
        {
            hurdleAnimator.enabled = false;
            hurdleAnimator.transform.localPosition = Vector3.zero;
            hurdleAnimator.transform.localScale = Vector3.one;
            hurdleAnimator.transform.localEulerAngles = Vector3.zero;
            animeFlag = true;
            cageManager.hurdle.stationaryMove.enabled = true;
        }
    }

    void UpdateHurdle()
    {
        if ((hurdleFlag == false) || (hurdleAnimator == null))
        {
            return;
        }
        if (hurdleAnimator.runtimeAnimatorController != null)
        {
            // Drives the jump by normalised time on layer 0. Below 0.136 frames step normally;
            // from 0.136 the last frame is held; from 0.4 the pet is pinned just below the hurdle
            // with frames frozen; from 0.7 frames step again; at 1 it is placed and set to stroke.
            hurdleAnimInfo = hurdleAnimator.GetCurrentAnimatorStateInfo(0);
            //アニメーションが終わったら
            if (hurdleAnimInfo.normalizedTime >= 1)
            {
                //座標を合わせる
                pos = this.transform.localPosition;
                // The animator's local offset is added to the hurdle position. SetMoveAction's
                // hurdle exit, run inside ChangeMotion below, then moves the pet 155 to the left.
                pos.x = hurdleAnimator.transform.localPosition.x + cageManager.hurdle.transform.localPosition.x;
                pos.y = hurdleAnimator.transform.localPosition.y + cageManager.hurdle.transform.localPosition.y - 1f;
                this.transform.localPosition = pos;

                //アニメーションを切る
                InitHurdle();

                //触っているようなモーションにさせる
                ChangeMotion(MotionType.Stroke);
            }
            //アニメーションの7割になったら
            else if (hurdleAnimInfo.normalizedTime >= 0.7f)
            {
                //画像を変えるように戻す
                animeFlag = true;
            }
            //アニメーションの4割になったら
            else if (hurdleAnimInfo.normalizedTime >= 0.4f)
            {
                //ハードルの下部にめり込ませる
                pos = this.transform.localPosition;
                pos.x = cageManager.hurdle.transform.localPosition.x;
                pos.y = cageManager.hurdle.transform.localPosition.y - 1f;
                this.transform.localPosition = pos;

                //画像を変えないようにする
                animeFlag = false;
            }
            //アニメーションの0.136まで飛んだら
            else if (hurdleAnimInfo.normalizedTime >= 0.136f)
            {
                //猫の向きを飛んでいる状態にさせる
                spriteIndex = catMotion[(int)motionType].spriteNameList.Count - 1;
                // Shows the last frame of the hurdle row while the pet is in the air.
                ChangeSprite();
                animeFlag = false;

            }
            else
            {
                animeFlag = true;
            }
        }
    }

    void CheckAchieve(AchieveManager.Achieve achieve)
    {
        // Unlocks only when the achievement carries items and a cage is present.
        if (achieve != null && achieve.itemNum > 0)
        {
            if (cageManager != null)
            {
                cageManager.achiveUnlockManager.UnlockAchieve(
                    achieve.achieveType, achieve.conditionNum,
                    achieve.itemCategory, achieve.itemId, achieve.itemNum
                );
            }
        }
    }

    /// <summary>
    /// Runs after each counted stroke or meal. Only the change from below to full love raises
    /// LoveMaxNum, checks the love achievement and turns on the love mark of every matching icon in
    /// the selection window; this needs cageManager.
    /// </summary>
    void CheckLove()
    {
        //愛情度がマックスになっていなかったら
        if (!loveMax)
        {
            //愛情度がマックスになったか
            loveMax = CheckLoveMax(thisStrokeNum, thisEatNum, catNo, identityNo, strokeLoveNum, eatLoveNum);
            //新しく愛情度MaXになっていたら処理を行う
            if (loveMax)
            {
                Debug.Log("愛情度がMAXになった！ " + LoveMaxNum + " → " + (LoveMaxNum + 1));
                LoveMaxNum++;       //愛情度MAXになった猫の数を増やす

                //実績を加算している
                AchieveManager.Achieve achieve = AchieveManager.CheckAchieve(AchieveManager.AchieveType.Love, LoveMaxNum);
                CheckAchieve(achieve);

                //図鑑の愛マークを出すようにする
                for (int i = 0, size = cageManager.catSelectWindow.catIconList.Count; i < size; i++)
                {
                    if (cageManager.catSelectWindow.catIconList[i] == null)
                    {
                        continue;
                    }
                    if (cageManager.catSelectWindow.catIconList[i].catManager.catNo == catNo && cageManager.catSelectWindow.catIconList[i].catManager.identityNo == identityNo)
                    {
                        cageManager.catSelectWindow.catIconList[i].loveSprite.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 引数の値に当てはまる猫の数値をチェックしてMAXになったか返す
    /// </summary>
    /// <param name="strokeNum"></param>
    /// <param name="eatNum"></param>
    /// <returns></returns>
    public static bool CheckLoveMax(int strokeNum, int eatNum, int catNo, int identityNo, int loveNeedStrokeNum, int loveNeedEatNum)
    {
        //撫でる数が必要数に届いていなかったら
        if (strokeNum < loveNeedStrokeNum)
        {
            // True only when both counts reach their needs; 10000 strokes with 499 meals against
            // needs of 10000 and 500 is false. catNo and identityNo do not affect the result.
            return false;
        }
        //食事量が必要数に届いていなかったら
        if (eatNum < loveNeedEatNum)
        {
            return false;
        }

        return true;
    }


    public static float CheckLoveFillAmount(int strokeNum, int eatNum, int catNo, int identityNo, int loveNeedStrokeNum, int loveNeedEatNum)
    {
        // Each half of the bar is count / need × 0.5 after capping the count at the need, and a
        // need of 0 or less fills its half outright. For example, 5000 of 10000 strokes and 500 of
        // 500 meals give 0.25 + 0.5 = 0.75, and the result stays between 0 and 1 for non-negative
        // counts.
        float fillAmount = 0;

        //現在の数値が必要数値を超えていたら超えないように調整する
        if (strokeNum > loveNeedStrokeNum)
        {
            strokeNum = loveNeedStrokeNum;
        }
        if (eatNum > loveNeedEatNum)
        {
            eatNum = loveNeedEatNum;
        }

        //愛情度を塗っている比率を計算して返す（合計で１　現在の数値/満たすために必要な数値　を半分ずつにすることで
        //全体の比率の　0.5　にする。つまり0.5倍を足している）
        //必要数が0以下なら半分を足す
        if (loveNeedStrokeNum <= 0)
        {
            fillAmount += 0.5f;
        }
        //撫でたことがある猫だったら
        else
        {
            //現在の愛情度にがいくらあるか
            fillAmount += (float)strokeNum / (float)loveNeedStrokeNum * 0.5f;
        }

        //必要数が0以下なら半分を足す
        if (loveNeedEatNum <= 0)
        {
            fillAmount += 0.5f;
        }
        //食事を食べたことがある猫だったら
        else
        {
            //現在の愛情度にがいくらあるのか
            fillAmount += (float)eatNum / (float)loveNeedEatNum * 0.5f;
        }

        return fillAmount;
    }

    //チャレンジ領域の猫を撫でた時用
    public void CheckUserStroke()
    {
    }

    bool CheckSlide()
    {
        //お互いがつかんでいないフラグ、滑り台があるか
        //撫でが特定の行動中、つかんでいる滑り台があるか
        if (!CheckDoubleTouchCome() || cageManager == null || CheckStroke() || cageManager.slide.stationaryMove.catchFlag)
        {
            return false;
        }

        // Only a free pet to the right of the visible slide starts, after overlap and a 50% roll.
        // Scripted mode starts 140 right and 40 below the slide's origin; animator mode starts at
        // the origin.
        if (cageManager.slide.itemSprite.gameObject.activeInHierarchy)
        {
            //滑り台より右にいるか
            if ((cageManager.slide.transform.localPosition.x < this.transform.localPosition.x)
                //表示している場合は判定をとる
                && CheckCollisionRect(this.gameObject.transform.localPosition, boxCollider.size, cageManager.slide.gameObject.transform.localPosition, cageManager.slide.boxCollider.size)
                && UnityEngine.Random.Range(0, 100) < SlidePercentage
                )
            {
                pos = this.gameObject.transform.localPosition;
                pos.x = cageManager.slide.gameObject.transform.localPosition.x;
                pos.y = cageManager.slide.gameObject.transform.localPosition.y;

                //アニメーションさせない
                if (!animationFlag)
                {
                    //座標
                    pos.x += SlideStartOffsetX;
                    pos.y += SlideStartOffsetY;
                }

                this.gameObject.transform.localPosition = pos;

                SetDirection(-1);

                ChangeMotion(MotionType.Slide);

                //滑り台の変数を初期化する
                InitSlide();

                MainManager.instance.PlaySound(MainManager.SoundType.Slide);

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 滑り台で滑ってて猫いるか
    /// </summary>
    /// <returns></returns>
    bool CheckSlideCat()
    {

        // True when any active pet in the cage list is on the slide.
        if (cageManager == null)
        {
            return false;
        }

        List<CatManager> catList = cageManager.GetCatManagerList();
        for (int i = 0; i < catList.Count; i++)
        {
            if (!catList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            if (catList[i].slideFlag)
            {
                return true;
            }
        }
        return false;
    }

    //滑車回してるときの処理
    void UpdateWheelMotionTime()
    {
        // Advances wheel frames on the wheel row's changeTime of 0.2 s. Starting from 3, the index
        // goes 2, 3, 2, and so on; then the usual timeout runs.
        changeTimerWheel += Time.deltaTime;
        if (changeTimerWheel >= catMotion[(int)CatManager.MotionType.Wheel].changeTime)
        {
            index++;
            if (index > 3)
            {
                index = 2;
            }
            changeTimerWheel = 0;
            cageManager.wheel.SpriteChange(index);
        }
        UpdateMotionTime();
    }

    //滑り台で滑ってるときの処理
    void UpdateSlide()
    {
        //滑っていない
        if (!slideFlag)
        {
            return;
        }

        //手にとっていたらやめる（飛んでるときは以下略
        if (cageManager.slide.stationaryMove.catchFlag || !cageManager.slide.itemSprite.gameObject.activeInHierarchy)
        {
            // If the slide is dragged or hidden mid-ride, the pet gets angry, loses the climb
            // tilt, drops 40 and the slide sound stops. This runs in both modes.
            ChangeMotion(MotionType.Angry);
            transform.localEulerAngles = Vector3.zero;      //localEulerAngles.z == eulerAngles.z

            MainManager.instance.PlaySound(MainManager.SoundType.Cry);

            transform.localPosition += Vector3.up * SlideAngryDisPosY;

            MainManager.instance.StopSound(MainManager.SoundType.Slide);
            return;
        }

        //アニメーションしない
        if (animationFlag)
        {
            return;
        }

        // Phases as shares of the fixed 4 s: climb up-left at a 45° tilt until 0.3 (1.2 s), walk
        // left at 60 until 0.7 (1.6 s), slide down-left at 120 on each axis until 0.9 (0.8 s),
        // then leave left at 240 for the last 0.4 s.
        float deltaTime = motionTimer / motionTime;

        if (deltaTime >= 0.9f)
        {
            transform.localPosition += Vector3.left * WallX * Time.deltaTime;

            spriteIndex = catMotion[(int)motionType].spriteNameList.Count - 1;
            ChangeSprite();     //画像を変える
        }
        else if (deltaTime >= 0.7f)
        {
            //左下へ滑り降りる
            transform.localPosition += Vector3.down * 120 * Time.deltaTime;
            transform.localPosition += Vector3.left * 120 * Time.deltaTime;

            spriteIndex = catMotion[(int)motionType].spriteNameList.Count - 1;
            ChangeSprite();     //画像を変える
        }
        else if (deltaTime >= 0.3f)
        {
            //左へ歩く
            transform.localPosition += Vector3.left * 60 * Time.deltaTime;
            transform.localEulerAngles = Vector3.zero;

            // Borrows frames from row 32 (Walk) for the walk phase and row 33 (Run) for the climb;
            // index = last - counter % 2 alternates 1, 0, 1 for these two-frame rows. These fixed
            // indices depend on the table order.
            spriteIndex = catMotion[32].spriteNameList.Count - 1 - slideMotionindex % 2;
            catSprite.spriteName = ImageName + catNo + catMotion[32].spriteNameList[spriteIndex];

            if (slideMotionTimer >= catMotion[32].changeTime)
            {
                slideMotionindex++;
                slideMotionTimer = 0;
            }
            slideMotionTimer += Time.deltaTime;
        }
        else
        {
            //左上へ登る
            transform.localPosition += Vector3.up * 60 * Time.deltaTime;
            transform.localPosition += Vector3.left * 63 * Time.deltaTime;
            transform.localEulerAngles = new Vector3(0, 0, -45);

            spriteIndex = catMotion[33].spriteNameList.Count - 1 - slideMotionindex % 2;
            catSprite.spriteName = ImageName + catNo + catMotion[33].spriteNameList[spriteIndex];

            if (slideMotionTimer >= catMotion[33].changeTime)
            {
                slideMotionindex++;
                slideMotionTimer = 0;
            }
            slideMotionTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// スライダーの変数初期化
    /// </summary>
    void InitSlide()
    {
        // Called right after the slide motion starts, so each ride begins its phase frames from
        // zero.
        slideMotionTimer = 0;
        slideMotionindex = 0;
    }

    bool CheckSwing()
    {
        //お互いがつかんでいないフラグ、ブランコがあるか
        //撫でが特定の行動中、既にブランコに乗っている猫がいるか、つかんでいるブランコがあるか
        if (!CheckDoubleTouchCome() || cageManager == null || CheckSwingCat() || CheckStroke() || cageManager.swing.stationaryMove.catchFlag)
        {
            return false;
        }

        // One rider at a time. On overlap and a 50% roll the pet is reparented onto the swing's
        // animation object with a small scale-based offset, faces -1, and the swing animation
        // starts before the motion changes.
        if (cageManager.swing.itemSprite.gameObject.activeInHierarchy)
        {
            //表示している場合は判定をとる
            if (CheckCollisionRect(this.gameObject.transform.localPosition, boxCollider.size, cageManager.swing.gameObject.transform.localPosition, cageManager.swing.boxCollider.size)
                && UnityEngine.Random.Range(0, 100) < SwingPercentage)
            {
                MainManager.instance.PlaySound(MainManager.SoundType.SwingStart);

                //猫のpos
                pos = this.gameObject.transform.localPosition;

                // With a GetScaleGap of 10, the local position becomes (5, -5).
                pos.x = GetScaleGap() / 2;
                pos.y = -GetScaleGap() / 2;

                // The current parent is saved here and restored by UpdateSwing.
                baseparent = this.gameObject.transform.parent;
                this.gameObject.transform.SetParent(cageManager.swing.birdAnimationobj.transform);

                this.gameObject.transform.localPosition = pos;

                SetDirection(-1);

                cageManager.swing.AnimationPlay();
                ChangeMotion(MotionType.Swing);

                if (animationFlag)
                {
                    cageManager.ChangeSwingSprite();
                }

                return true;
            }
        }
        return false;
    }

    bool CheckSwingCat()
    {
        if (cageManager == null)
        {
            return false;
        }

        List<CatManager> catList = cageManager.GetCatManagerList();
        for (int i = 0; i < catList.Count; i++)
        {
            if (!catList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            if (catList[i].swingFlag)
            {
                return true;
            }
        }
        return false;
    }

    //機嫌関連の初期化
    void InitFeeling()
    {
        // Needs both the bubble and the mood sprite; without them, mood display is skipped
        // everywhere.
        if ((fukidasiSprite == null) || (feelingSprite == null))
        {
            return;
        }

        fukidasiSprite.gameObject.SetActive(true);
    }

    //機嫌関連の更新
    public void UpdateFeeling()
    {
        if ((fukidasiSprite == null) || (feelingSprite == null))
        {
            return;
        }

        // Polled every frame from Update.
        feelingType = SaveData.instance.GetFeelingType(catNo, identityNo);

        int num = (int)feelingType;
        // Values 1 to 4 show the bubble (hidden during zoom-out) with sprite "ham_feeling_" plus
        // the value; any other value hides it.
        if (num > 0
            && num < 5
            )
        {
            fukidasiSprite.gameObject.SetActive(!ZoomOutButton.zoomeOutFlag);
            feelingSprite.spriteName = "ham_feeling_" + num;
        }
        else
        {
            fukidasiSprite.gameObject.SetActive(false);
        }

        //病気の場合、元気のない行動に変更
        if (feelingType == SaveData.FeelingType.Disease)
        {
            // Repeated every frame while sick. Each call re-enters GiveUp through ChangeMotion,
            // which restarts its timer, so the pet stays in GiveUp until the mood changes.
            ChangeMotion(MotionType.GiveUp);
        }
    }

    //現在の体調を取得する
    public SaveData.FeelingType GetFeelingType()
    {
        //初期化していないか非表示の場合はNone扱いにする
        if ((fukidasiSprite == null) || (feelingSprite == null) || !fukidasiSprite.gameObject.activeInHierarchy)
        {
            // A hidden or missing bubble reads as None, so CheckFeelingExp pays nothing while it
            // is not shown.
            return SaveData.FeelingType.None;
        }
        return feelingType;
    }

    //機嫌がMAXになっているか確認する
    private void CheckFeelingExp(SaveData.FeelingType feelingType)
    {
        // Rewards only at home, outside zoom-out and dress-up, and only when the displayed mood
        // equals the activity's type.
        if (VisitManager.VisitMode)
        {
            return;
        }
        if (ZoomOutButton.zoomeOutFlag)
        {
            return;
        }

        if (CageManager.DressUpScene)
        {
            return;
        }

        //体調が機嫌がMax
        if (GetFeelingType() == feelingType)
        {
            DiamondShop.ExpAndCoin feeling = DiamondShop.FeelingExpAndCoin;

            // Coin and experience are set apart only when both are paid: the coin moves 30 right
            // and the experience 30 left. Either one alone is centred, 60 above the pet.
            Vector3 posOffset1 = new Vector3((feeling.exp > 0) ? FeelingExpAndCoinOffsetX : 0, FeelingExpAndCoinOffsetY, 0);
            Vector3 posOffset2 = new Vector3((feeling.coin > 0) ? bedOutDisplacePosY : 0, FeelingExpAndCoinOffsetY, 0);
            //コイン
            if (feeling.coin > 0)
            {
                trainingLevelManager.GiveCoin(feeling.coin, this.transform.localPosition + posOffset1, CatScale.transform.localScale, false);
            }

            //経験値
            if (feeling.exp > 0)
            {
                trainingLevelManager.AddLevelPoint(feeling.exp, false, this.transform.localPosition + posOffset2, CatScale.transform.localScale);
            }

            // After paying, the pet's mood timer is reset through SaveData.
            SaveData.instance.ResetFeelingTime(catNo, identityNo);
        }
    }

    //体調が悪くなっているか確認する
    private bool CheckDisease()
    {
        //ズームアウトボタンを押して育成中だった場合はしない
        if (ZoomOutButton.zoomeOutFlag)
        {
            // Zoom-out mode never treats the pet as sick here, so touches proceed normally.
            return false;
        }

        //病気の場合、購入ボタンを表示する
        if (feelingType == SaveData.FeelingType.Disease)
        {
            if (medicineButton != null)
            {
                // Before the window opens, entry 29 of the shared price list gets the medicine
                // price and currency from DiamondShop.
                const int medicineID = 29;
                if (BuyDiamondButton.itemList[medicineID] != null)
                {
                    BuyDiamondButton.itemList[medicineID].itemPrice = DiamondShop.MedicinePrice;
                    BuyDiamondButton.itemList[medicineID].currency = DiamondShop.MedicinePriceTypeDiamond ? BuyDiamondButton.CurrencyType.Diamonds : BuyDiamondButton.CurrencyType.Golds;
                }

                medicineButton.OpenBuyWindow();
            }

            // Returns true even without a button, so SetStroke stops for any sick pet.
            return true;
        }

        return false;
    }

    //薬を使う
    public void UseMedicine()
    {
        // The Medicine row lasts 2 s and is followed by Stroke.
        SaveData.instance.ResetFeelingTime(catNo, identityNo);
        ChangeMotion(MotionType.Medicine);

        SetMedicineAnime();
    }

    //体調関連の時にアイテムを持っていなかったら購入させるようにする
    bool CheckHaveItem(SaveData.FeelingType checkFeelingType, FurnitureManager furniture, BuyDiamondWindow.Category category)
    {
        //チュートリアル中
        if (!CageManager.CatTutorialFlag || CageManager.DressTutorialFinishFlag)
        {
            // Active only while CatTutorialFlag is set and DressTutorialFinishFlag is not.
            return false;
        }

        // Opens the shop when the mood matches, the furniture exists but is inactive, and the
        // shared counter has turns left.
        if (CheckHaveItemCount > 0 && feelingType == checkFeelingType && furniture != null && !furniture.gameObject.activeInHierarchy)
        {
            if (cageManager != null && cageManager.furniturShopWindow != null)
            {
                CheckHaveItemCount--;
                cageManager.furniturShopWindow.SetTabOpen(category, false);
                cageManager.furniturShopWindow.SetTabFocus(category);
                return true;
            }
        }
        return false;
    }

    //病気扱いで、薬を使った後のアニメーションを表示する
    void SetMedicineAnime()
    {
        if ((medicineSprite == null) || (medicineTween == null) || (catSprite == null))
        {
            return;
        }

        medicineSprite.gameObject.SetActive(true);
        medicineTween.enabled = true;

        // A local pos is used here, leaving the shared field untouched.
        Vector3 pos;
        pos = StartMedicinePos;
        // Mirrors the tween path for a flipped pet: (100, 100) to (70, 70) normally, (-100, 100)
        // to (-70, 70) when flipped, with the tilt sign swapped.
        pos.x *= (catSprite.flip == UIBasicSprite.Flip.Horizontally) ? -1f : 1f;
        medicineTween.from = pos;

        pos = EndMedicinePos;
        pos.x *= (catSprite.flip == UIBasicSprite.Flip.Horizontally) ? -1f : 1f;
        medicineTween.to = pos;

        medicineSprite.transform.localEulerAngles = Vector3.forward * ((catSprite.flip == UIBasicSprite.Flip.Horizontally) ? 1 : -1) * MedicineRotZ;
        medicineSprite.transform.localPosition = medicineTween.from;
        medicineSprite.flip = catSprite.flip;

    }

    //薬アニメーションの終了処理
    public void EndMedicineAnime()
    {
        if ((medicineSprite == null) || (medicineTween == null))
        {
            return;
        }
        if (medicineParticle != null)
        {
            medicineParticle.Play();
        }
        medicineSprite.gameObject.SetActive(false);
        // The tween factor goes back to 0 so the next use starts from the beginning.
        medicineTween.tweenFactor = 0;
    }

    //止まり木に止まる処理
    bool CheckParch()
    {
        // Up to five pets can perch at once.
        int catNum = CheckParchCat();      //止まり木に止まっている猫の数を取得

        //お互いがつかんでいないフラグ、止まり木があるか
        if (!CheckDoubleTouchCome() || cageManager == null || catNum >= 5 || cageManager.pool.stationaryMove.catchFlag || CheckStroke())
        {
            return false;
        }

        if (cageManager.parch.itemSprite.gameObject.activeInHierarchy)
        {
            //表示している場合は判定をとる
            if (CheckCollisionRect(this.gameObject.transform.localPosition, boxCollider.size, cageManager.parch.gameObject.transform.localPosition, cageManager.parch.boxCollider.size)
                && UnityEngine.Random.Range(0, 100) < ParchPercentage
                )
            {
                pos = this.gameObject.transform.localPosition;

                // ParchStart binds no action, so the tweens decide when it ends. Its frame is set
                // to suffix "_1" by hand after ChangeMotion has drawn the row's own frame.
                SetDirection(UIBasicSprite.Flip.Nothing);

                ChangeMotion(MotionType.ParchStart);
                catSprite.spriteName = ImageName + catNo + "_1";

                // Target heights move 80 lower when no banner is shown. First leg: y to -100 -
                // GetScaleGap and scale 1.05 in 0.25 s; iTween then calls AnimationParch by name.
                float bannerDisplacement = !DiamondShop.BannerDisp ? -80f : 0f;

                //移動
                iTween.MoveTo(this.gameObject, iTween.Hash("y", -100f - GetScaleGap() + bannerDisplacement,
                                                           "islocal", true,
                                                           "time", 0.25f,
                                                           "easeType", iTween.EaseType.linear,
                                                           "oncomplete", "AnimationParch",
                                                           "oncompletetarget", gameObject));

                //拡大縮小
                iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1.05f,
                                                            "y", 1.05f,
                                                            "islocal", true,
                                                            "time", 0.25f,
                                                            "easeType", iTween.EaseType.linear));

                return true;
            }
        }
        return false;
    }
    void AnimationParch()
    {
        // Second leg: y to -158 - GetScaleGap and scale 1.1, then ParchAnimationEnd marks the pet
        // as perched. Only y is tweened, so x stays where the pet was.
        float bannerDisplacement = !DiamondShop.BannerDisp ? -80f : 0f;

        //移動
        iTween.MoveTo(this.gameObject, iTween.Hash("y", -158f - GetScaleGap() + bannerDisplacement,
                                                   "islocal", true,
                                                   "time", 0.25f,
                                                   "easeType", iTween.EaseType.linear,
                                                   "oncomplete", "ParchAnimationEnd",
                                                   "oncompletetarget", gameObject));

        //拡大縮小
        iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1.1f,
                                                    "y", 1.1f,
                                                    "islocal", true,
                                                    "time", 0.25f,
                                                    "easeType", iTween.EaseType.linear));
    }

    int CheckParchCat()
    {
        // Number of active pets currently perched.
        if (cageManager == null)
        {
            return 0;
        }

        List<CatManager> catList = cageManager.GetCatManagerList();
        int num = 0;
        for (int i = 0; i < catList.Count; i++)
        {
            if (!catList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            if (catList[i].parchFlag)
            {
                num++;
            }
        }
        return num;
    }

    void ParchAnimationEnd()
    {
        // parchFlag is set before idling, so the idle row's RandomType follow-up goes to
        // ChangeMotionRandomParch.
        parchFlag = true;
        ChangeMotion(MotionType.None);
    }

    void AnimationParchEnd()
    {
        // Leaving the perch reverses the landing: y to -100 - gap at scale 1.05, then
        // AnimationParchEnd2, which goes to -136 - gap at scale 1, then ParchEndAnimationEnd.
        float bannerDisplacement = !DiamondShop.BannerDisp ? -80f : 0f;

        //移動
        iTween.MoveTo(this.gameObject, iTween.Hash("y", -100f - GetScaleGap() + bannerDisplacement,
                                                   "islocal", true,
                                                   "time", 0.25f,
                                                   "easeType", iTween.EaseType.linear,
                                                   "oncomplete", "AnimationParchEnd2",
                                                   "oncompletetarget", gameObject));
        //拡大縮小
        iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1.05f,
                                                    "y", 1.05f,
                                                    "islocal", true,
                                                    "time", 0.25f,
                                                    "easeType", iTween.EaseType.linear));
    }
    void AnimationParchEnd2()
    {
        // Final leg of leaving; the callback name in oncomplete must match ParchEndAnimationEnd.
        float bannerDisplacement = !DiamondShop.BannerDisp ? -80f : 0f;

        //移動
        iTween.MoveTo(this.gameObject, iTween.Hash("y", -136f - GetScaleGap() + bannerDisplacement,
                                                   "islocal", true,
                                                   "time", 0.25f,
                                                   "easeType", iTween.EaseType.linear,
                                                   "oncomplete", "ParchEndAnimationEnd",
                                                   "oncompletetarget", gameObject));

        //拡大縮小
        iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1f,
                                                    "y", 1f,
                                                    "islocal", true,
                                                    "time", 0.25f,
                                                    "easeType", iTween.EaseType.linear));
    }

    void ParchEndAnimationEnd()
    {
        // Clears the perch state before idling, so normal random choices resume.
        parchFlag = false;
        ChangeMotion(MotionType.None);
    }

    //おもちゃで遊ぶ処理
    bool CheckBall()
    {
        // Counts pets busy with the toy (watching, chasing or strolling); any one of them blocks
        // all the others.
        int catNum = CheckBallCat();      //おもちゃを見ている猫の数を取得

        //お互いがつかんでいないフラグ、おもちゃを見ている猫がいるか
        if (!CheckDoubleTouchCome() || cageManager == null || catNum >= 1 || cageManager.toy.stationaryMove.catchFlag || CheckStroke())
        {
            return false;
        }

        if (cageManager.toy.itemSprite.gameObject.activeInHierarchy)
        {
            //表示している場合は判定をとる
            if (CheckCollisionRect(this.gameObject.transform.localPosition, boxCollider.size, cageManager.toy.gameObject.transform.localPosition, cageManager.toy.boxCollider.size)
                && UnityEngine.Random.Range(0, 100) < BallPercentage
                )
            {
                // toySeeFlag is raised before CatchToy, so other pets see it at once;
                // SetMoveAction sets it again for SeeToy.
                toySeeFlag = true;
                cageManager.CatchToy(cageManager.toy.gameObject.transform.localPosition);
                ChangeMotion(MotionType.SeeToy);
                return true;
            }
        }
        return false;
    }

    int CheckBallCat()
    {
        if (cageManager == null)
        {
            return 0;
        }

        List<CatManager> catList = cageManager.GetCatManagerList();
        int num = 0;
        for (int i = 0; i < catList.Count; i++)
        {
            if (!catList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            if (catList[i].toySeeFlag || catList[i].toyFlag)
            {
                num++;
            }
        }
        return num;
    }

    //ブランコに乗っているときの処理（Update）
    void UpdateSwing()
    {
        //乗っていない
        if (swingFlag == false || cageManager.swing.swingAnimator == null)
        {
            return;
        }
        // The ride ends when the swing animator's layer-0 state reaches normalised time 1.
        if (cageManager.swing.swingAnimator.runtimeAnimatorController != null)
        {
            swingAnimInfo = cageManager.swing.swingAnimator.GetCurrentAnimatorStateInfo(0);
            //アニメーションが終わったら
            if (swingAnimInfo.normalizedTime >= 1)
            {
                // Reparented first, so the position below is in the original parent's space: the
                // swing animator offset plus the swing position, less 110 on x and 75 on y.
                this.gameObject.transform.parent = baseparent;

                //座標を合わせる
                pos = this.transform.localPosition;
                pos.x = cageManager.swing.swingAnimator.transform.localPosition.x + cageManager.swing.transform.localPosition.x - 110;
                pos.y = cageManager.swing.swingAnimator.transform.localPosition.y + cageManager.swing.transform.localPosition.y - 75;
                this.transform.localPosition = pos;

                //アニメーションを切る
                cageManager.swing.AnimationEnd();

                // Cleared before ChangeMotion, so SetMoveAction's swing exit (60 down plus the
                // sprite swap) is not added on top of this placement.
                swingFlag = false;
                ChangeMotion(MotionType.None);
            }
        }
    }

    private void PlayChirp()
    {
        // Maps catNo to a chirp clip. Several numbers share a clip, and a number not listed plays
        // nothing.
        switch (catNo)
        {
            //レッドカンザンチョウ
            case 1:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp1);
                break;
            //ハナコ
            case 2:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp2);
                break;
            //カナリア
            case 3:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp3);
                break;
            //ハハコチョウ
            case 4:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp4);
                break;
            //キュリース
            case 5:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp5);
                break;
            //クロゴシキチョウ
            case 6:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp6);
                break;
            //フルーソスザク
            case 7:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp7);
                break;
            //キビタイゴシキ
            case 8:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp8);
                break;
            //キホオカザリ
            case 9:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp9);
                break;
            //ソウシチョウ
            case 10:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp10);
                break;
            //オスカル
            case 11:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp11);
                break;
            //シルバーレディ
            case 12:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp12);
                break;
            //シロハダカンザシ
            case 13:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp13);
                break;
            //マミーヤマブキチョウ
            case 14:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp14);
                break;
            //マユジロマネシツグミ
            case 15:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp15);
                break;
            //タイハク
            case 16:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp16);
                break;
            //タンバスズメ
            case 17:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp17);
                break;
            //アカミミマネシツグミ
            case 18:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp18);
                break;
            //チャイロワカケホンセイインコ
            case 19:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp19);
                break;
            //シロガオニジインコ
            case 20:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp20);
                break;
            //アカハラ
            case 21:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp21);
                break;
            //ヒメエボシムクドリ
            case 22:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp22);
                break;
            //コガタアメリカムシクイ
            case 23:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp23);
                break;
            //コシグロオビハイムシクイ
            case 24:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp24);
                break;
            //ブンチョウ
            case 25:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp25);
                break;
            //キビタイスミレスズメ
            case 26:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp26);
                break;
            //ハイゴシキチョウ
            case 27:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp27);
                break;
            //セキセイ
            case 28:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp19);
                break;
            //アカハラジュリアー
            case 29:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp24);
                break;
            //コオビ
            case 30:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp11);
                break;
            //コシアカガラス
            case 31:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp28);
                break;
            //アゲハボタンインコ
            case 32:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp29);
                break;
            //マユブトカザリヤスズメ
            case 33:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp2);
                break;
            //カナリア（金）
            case 34:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp24);
                break;
            //カリブハチドリ
            case 35:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp35);
                break;
            //キビタイスミレスズメ（オス）
            case 36:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp36);
                break;
            //キビタイスミレスズメ（作り物）
            case 37:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp37);
                break;
            //ゴシキヒワ（オス）
            case 38:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp38);
                break;
            //ショウジョウコウカンチョウ
            case 39:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp39);
                break;
            //チリボウシインコ
            case 40:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp40);
                break;
            //アヤトリ禁
            case 501:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp3);
                break;
            //イチゴハチスズメ禁
            case 502:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp3);
                break;
            //スーダンガビチョウ禁
            case 503:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp11);
                break;
            //ダチョウ禁
            case 504:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp2);
                break;
            //チュウヒ禁
            case 505:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp8);
                break;
            //モウコノウサギクイ禁
            case 506:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp13);
                break;
            //極楽鳥禁
            case 507:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp16);
                break;
            //チャイロカザリハシナガ買
            case 1001:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp1);
                break;
            //ハハコチョウ買
            case 1002:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp2);
                break;
            //マミーヤマブキチョウ買
            case 1003:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp10);
                break;
            //アオジ買
            case 1004:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp17);
                break;
            //カオグロシロガシラ買
            case 1005:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp21);
                break;
            //シロハラコメツキガシ買
            case 1006:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp24);
                break;
            //キビタイゴジキ買
            case 1007:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp8);
                break;
            //オシドリ買
            case 1008:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp14);
                break;
            //ビワコジュリー買
            case 1009:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp29);
                break;
            //トゲハシセッカ買
            case 1010:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp12);
                break;
            //クロヅル買
            case 1011:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp25);
                break;
            //ヨダカ買
            case 1012:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp31);
                break;
            //サシコウ買
            case 1013:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp32);
                break;
            //コノマネジェイ買
            case 1014:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp30);
                break;
            //アイカカンムリワシ買
            case 1015:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp34);
                break;
            //アカメシジイワシ買
            case 1016:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp33);
                break;
            //ヨツメジカザリヤモウ買
            case 1017:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp28);
                break;
            //シロハラカザリオシアラウ買
            case 1018:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp13);
                break;
            //カラスセミカワウ買
            case 1019:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp11);
                break;
            //カラカカハチドリ買
            case 1020:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp23);
                break;
            //家系鳥カニクウワシ買
            case 1021:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp38);
                break;
            //多種鳥ズアカアマセ買
            case 1022:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp17);
                break;
            //仲間鳥フルーソスザ買
            case 1023:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp7);
                break;
            //仲間鳥ムラサキシメ買
            case 1024:
                MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp26);
                break;
        }
    }
}
