/*
 * Lets a cage object be picked up with a long press, dragged with one finger and thrown, while
 * keeping it inside the cage walls. The Stationary messages named by TouchEventCamera add up time
 * until SetStationary sets catchFlag. UpdateTouch then moves the object to the first touch, keeps
 * recent per-frame deltas, and on release turns them into a clamped velocity and throw time. When
 * throwFlag is set, UpdateThrow moves the object with decay, gravity and wall bounces, and reports
 * through throwAction and stopAction. Decorations can also be dropped below a line into the
 * warehouse, and two taps within half a second call the cage manager's DoubleTouch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StationaryMove : MonoBehaviour
{
    public CageManager cageManager;
    public FurnitureManager furnitureManager;
    public Camera camera;
    public BoxCollider boxCollider;

    public List<GameObject> moveObjectList;
    public List<UISprite> stationarySpriteList;

    /// <summary>
    /// Set by the first TouchEventDown. A second down while it is still set counts as a double tap.
    /// </summary>
    private bool touchFlag;
    private float noneTouchTime;

    /// <summary>
    /// Seconds after a first tap during which a second tap still counts as a double tap.
    /// </summary>
    private const float DoubleTouchForgiveTime = 0.5f;

    public Action<Vector3> catchAction;
    public Action<Vector3> throwAction;
    public Action<Vector3> stopAction;

    public bool throwFlag;
    public float throwTimer;
    public float ThrowTimeRatio = 5;
    public float ThrowTimeMin = 0.2f;
    public float ThrowTimeMax = 2;
    public float ThrowPower = 10;
    public float ThrowInertia = 0.9f;
    public float ThrowGravity = 0.98f;
    public float ThrowVelocityMaxX = 50;
    public float ThrowVelocityMaxY = 50;
    public Vector3 velocity;
    /// <summary>
    /// How many recent per-frame drag deltas are kept for the throw. Once full, the oldest is
    /// dropped when a new one arrives.
    /// </summary>
    private const int DeltaPositionNum = 10;
    private List<Vector3> deltaPositionList = new List<Vector3>();
    public bool decorationFlag;
    [HideInInspector]
    public Mst_Decoration mst_decoration;

    private Vector3 pos;
    private Touch touch;

    public bool catchFlag;

    private float count;
    private const float CatchLimit = 0.6f;
    private Vector3 catchPos;
    private Vector3 touchPos;

    public static float WereHousePosition = -260f;

    public const float WallX = 240f;
    public const float WallY = 400f;
    private float wallX;
    private float wallY;
    public float WallYTopGap = 100;
    public float WallYUnderGap = 100;
    private float wallYTopGap;
    private float wallYUnderGap;
    public float wallXLeftGap;
    public float wallXRightGap;
    /// <summary>
    /// Half of the larger box collider side, so the object's extent stays inside the walls. It
    /// stays 0 when there is no box collider.
    /// </summary>
    private float scaleHalf;
    public bool nonWall;

    private bool init = false;

    /// <summary>
    /// Flags, so one check can report two walls at once, such as Left | Down in a corner.
    /// </summary>
    [Flags]
    public enum CollisionType
    {
        None = 0x00,
        Up = 0x01,
        Down = 0x02,
        Left = 0x04,
        Right = 0x08
    }

    void Start()
    {
        Init(false);
        InitWall();

        cageManager.moveItemList.Add(this);
    }

    private void Init(bool touchFlag)
    {
        this.touchFlag = touchFlag;

        noneTouchTime = 0;
    }

    void Update()
    {
        if (touchFlag)
        {
            noneTouchTime += Time.deltaTime;

            // If no second tap comes within DoubleTouchForgiveTime, the pending first tap is
            // forgotten.
            if (noneTouchTime >= DoubleTouchForgiveTime)
            {
                Init(false);
            }
        }

        UpdateTouch();

        UpdateThrow();
    }

    private void UpdateTouch()
    {
        // Dragging happens only after a long press has set catchFlag, and never in visit mode.
        if (!catchFlag || VisitMode())
        {
            return;
        }


        pos = Vector3.zero;
        bool touchNow = false;
        bool touchUp = false;

        if (Input.touchCount > 0)
        {
            // Only the first touch drives the drag.
            touch = Input.GetTouch(0);

            pos = touch.position;

            touchNow = true;

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                touchUp = true;
            }
            else if (touch.phase == TouchPhase.Began)
            {
                // A new touch starts a fresh delta history, so an earlier drag does not add to
                // this throw.
                deltaPositionList.Clear();
            }
        }

        if (touchNow)
        {
            //座標設定
            Vector3 old = gameObject.transform.localPosition;

            // touch.position has z 0, which ScreenToWorldPoint uses as the depth. The z is
            // restored from old further down.
            gameObject.transform.position = camera.ScreenToWorldPoint(pos);

            // Movement this frame in local units. It feeds the throw and is reported to
            // catchAction.
            velocity = gameObject.transform.localPosition - old;

            //慣性表現用の配列のインサートor書き換え
            if (deltaPositionList.Count < DeltaPositionNum)
            {
                deltaPositionList.Add(velocity);
            }
            else
            {
                deltaPositionList.RemoveAt(0);
                deltaPositionList.Add(velocity);
            }

            if (touchUp)
            {
                // The release velocity is the last delta plus the sum of the kept deltas, so the
                // last one counts twice. Ten deltas of (3,0) give 3 + 30 = 33 on x before
                // clamping.
                for (int i = 0, max = deltaPositionList.Count; i < max; i++)
                {
                    velocity += deltaPositionList[i];
                }

                if (velocity.x > ThrowVelocityMaxX)
                {
                    velocity.x = ThrowVelocityMaxX;
                }
                else if (velocity.x < -ThrowVelocityMaxX)
                {
                    velocity.x = -ThrowVelocityMaxX;
                }

                if (velocity.y > ThrowVelocityMaxY)
                {
                    velocity.y = ThrowVelocityMaxY;
                }
                else if (velocity.y < -ThrowVelocityMaxY)
                {
                    velocity.y = -ThrowVelocityMaxY;
                }

                // Throw time grows with the clamped speed. With x 33, y 0 and both maxima 50, it
                // is 5 * (0.66 + 0) * 0.5 = 1.65 s, then kept between ThrowTimeMin and
                // ThrowTimeMax.
                throwTimer =
                    ThrowTimeRatio * (Mathf.Abs(velocity.x) / ThrowVelocityMaxX + Mathf.Abs(velocity.y) / ThrowVelocityMaxY) * 0.5f;

                if (throwTimer < ThrowTimeMin)
                {
                    throwTimer = ThrowTimeMin;
                }
                else if (throwTimer > ThrowTimeMax)
                {
                    throwTimer = ThrowTimeMax;
                }


                if (decorationFlag)
                {
                    // Decorations are clamped without the collider offset, then their sprite
                    // tweens back to the object's origin.
                    CheckCollisionWall(decorationFlag);

                    iTween.MoveTo(furnitureManager.itemSprite.gameObject, iTween.Hash("islocal", true, "x", 0, "y", 0, "time", 0.7f));

                    // If released below the warehouse line (WereHousePosition minus the collider
                    // offset), the decoration is stored. The return then skips saving its
                    // position, the z restore, catchAction and the icon scaling below.
                    if (furnitureManager.itemSprite.transform.localPosition.y + transform.localPosition.y <
                        WereHousePosition - mst_decoration.collider_y)
                    {
                        furnitureManager.DecorationInWereHouse();

                        cageManager.werehouseInAnimation.Play("Warehouse In Animation");

                        return;
                    }
                    else
                    {
                        TweenScale.Begin(cageManager.werehouseInIconScale, 0.05f, Vector3.zero).method = UITweener.Method.EaseInOut;
                    }
                }
                // Saves the released position through FurnitureManager when that applies.
                UpdatePositionDatabase();
            }
            else
            {
                // While the object is held, any running throw is cancelled, so it only follows the
                // finger.
                throwTimer = 0;
                velocity = Vector3.zero;
            }

            //z座標は動かさない
            pos = gameObject.transform.localPosition;
            pos.z = old.z;
            gameObject.transform.localPosition = pos;

            //端から移動できないように修正
            if (!touchUp || throwFlag)
            {
                CheckCollisionWall();
            }

            if (decorationFlag)
            {
                //端から移動できないように修正
                if (CheckCollisionWallbool())
                {
                    Vector3 posCorrection = camera.ScreenToWorldPoint(Input.mousePosition) - gameObject.transform.position;
                    Vector3 correction = gameObject.transform.position;
                    correction.y += posCorrection.y;
                    furnitureManager.itemSprite.transform.position = correction;
                    correction = furnitureManager.itemSprite.transform.localPosition;
                    correction.y -=  mst_decoration.collider_y;
                    furnitureManager.itemSprite.transform.localPosition = correction;

                    if (furnitureManager.itemSprite.transform.localPosition.y + transform.localPosition.y <
                        WereHousePosition - mst_decoration.collider_y)
                    {
                        furnitureManager.itemSprite.alpha = 0.0f;
                    }
                    else
                    {
                        furnitureManager.itemSprite.alpha = 0.5f;
                    }
                }
                if (!touchUp)
                {
                    // The warehouse-in icon grows while the finger holds the decoration below the
                    // line and shrinks otherwise.
                    TweenScale.Begin(cageManager.werehouseInIconScale, 0.05f,
                                        (furnitureManager.itemSprite.transform.localPosition.y + transform.localPosition.y <
                                            WereHousePosition - mst_decoration.collider_y) ? Vector3.one : Vector3.zero
                                    ).method = UITweener.Method.EaseInOut;
                }
            }

            //移動感知
            if (catchAction != null)
            {
                catchAction.Invoke(gameObject.transform.localPosition - old);
            }
        }
        else
        {
            // With no touch the catch ends, the sprites return to full opacity, and a new long
            // press is needed.
            InitStationary();
        }

        if (decorationFlag)
        {
            // The warehouse icon is hidden when there is no touch. It shows at 1.4 while below the
            // line and at normal size otherwise.
            TweenScale.Begin(cageManager.werehouseIcon, 0.05f, touchNow
                            ? (furnitureManager.itemSprite.transform.localPosition.y + transform.localPosition.y <
                                WereHousePosition - mst_decoration.collider_y
                                ? Vector3.one*1.4f
                                : Vector3.one)
                            : Vector3.zero
                        ).method = UITweener.Method.EaseInOut;
        }
    }

    private void UpdateThrow()
    {
        if (!throwFlag)
        {
            return;
        }

        // Motion is applied before the wall check, so a step that crosses a wall is clamped back
        // and that axis is reversed.
        if (throwTimer > 0)
        {
            throwTimer -= Time.deltaTime;

            transform.localPosition += velocity*Time.deltaTime*ThrowPower;

            //壁判定してvelocity反転
            CollisionType collisionType = CheckCollisionWall();

            if (collisionType.HasFlag(CollisionType.Left) || collisionType.HasFlag(CollisionType.Right))
            {
                velocity.x = -velocity.x;
            }
            if (collisionType.HasFlag(CollisionType.Up) || collisionType.HasFlag(CollisionType.Down))
            {
                velocity.y = -velocity.y;
            }

            // Decay and gravity are applied once per frame rather than scaled by Time.deltaTime.
            velocity.x*= ThrowInertia;
            velocity.y*= ThrowInertia;
            velocity.y -= ThrowGravity;

            //止まったら終了処理呼出
            if (throwTimer <= 0)
            {
                throwTimer = 0;
                velocity = Vector3.zero;
                if (stopAction != null)
                {
                    stopAction.Invoke(gameObject.transform.localPosition);
                }
            }
            else
            {
                if (throwAction != null)
                {
                    Vector3 tmpVector = gameObject.transform.localPosition;
                    // throwAction receives the position with z replaced by the current x velocity.
                    tmpVector.z = velocity.x;
                    throwAction.Invoke(tmpVector);
                }
            }
        }
    }


    private void TouchEventDown()
    {
        // Receives the Down message that TouchEventCamera sends to the hit object. Two downs
        // within DoubleTouchForgiveTime trigger DoubleTouch.
        if (cageManager.CheckWindowOpen())
        {
            return;
        }

        if (touchFlag)
        {
            pos = Vector3.zero;

            if (Input.touchCount > 0)
            {
                touch = Input.GetTouch(0);

                pos = touch.position;
            }
            // ScreenToWorldPoint takes z as the distance in front of catCamera. The result is then
            // made local to that camera and its depth dropped.
            pos.z = 10;

            pos = cageManager.catCamera.ScreenToWorldPoint(pos);
            pos = cageManager.catCamera.transform.InverseTransformPoint(pos);
            pos.z = 0;

            cageManager.DoubleTouch(pos);

            Init(false);
        }
        else
        {
            Init(true);
        }
    }

    private void TouchEventMove()
    {
        // Any Move or Up message resets the long-press timer, so a catch needs uninterrupted
        // Stationary messages. TouchEventCamera sends Move instead once its measured distance
        // exceeds StationaryAdjust of the screen height.
        count = 0;
    }

    private void TouchEventUp()
    {
        count = 0;
    }

    private void UpdatePositionDatabase()
    {
        if (furnitureManager != null && catchFlag)
        {
            // Flags the user's home data for update before clamping. For decorations the clamp
            // applies the collider offset, and for other objects it does not.
            MainManager.instance.updateUserOuchiInfo = true;

            CheckCollisionWall(!decorationFlag);

            furnitureManager.UpdatePositionDatabase();
        }
    }

    private void TouchEventStationary()
    {
        // A long press is ignored and restarts from zero while this object or another cat or item
        // is caught, a window is open, or visit mode is on.
        if (catchFlag || cageManager.CheckWindowOpen() || cageManager.CheckCatsCatch() ||
            cageManager.CheckItemCatch() || VisitMode())
        {
            count = 0;

            return;
        }

        count += Time.deltaTime;

        // Catches after CatchLimit seconds of stationary time, which is about 36 frames at 60 fps.
        if (count >= CatchLimit)
        {
            SetStationary();
        }
    }

    private void SetStationary()
    {
        count = 0;
        catchFlag = true;

        for (int i = 0, max = stationarySpriteList.Count; i < max; i++)
        {
            if (stationarySpriteList[i] == null)
            {
                continue;
            }

            // Caught objects are dimmed to half opacity. Null entries are skipped.
            stationarySpriteList[i].alpha = 0.5f;
        }

        catchPos = Vector3.zero;

        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);

            touchPos = catchPos = touch.position;
        }
    }

    public void InitStationary()
    {
        count = 0;
        catchFlag = false;

        for (int i = 0, max = stationarySpriteList.Count; i < max; i++)
        {
            if (stationarySpriteList[i] == null)
            {
                continue;
            }

            stationarySpriteList[i].alpha = 1f;
        }
    }

    public void OnClick()
    {
       
    }

    public void InitWall()
    {

        // Runs once per instance and sets walls only in the Cage scene. InitWallReset applies the
        // defaults again regardless.
        if (init)
        {
            return;
        }

        init = true;

        if (Application.loadedLevelName == "Cage")
        {
            InitWall(WallX,WallY, WallYTopGap,WallYUnderGap);

        }
    }

    public void InitWallReset()
    {
        InitWall(WallX, WallY, WallYTopGap, WallYUnderGap);
    }

    public void InitWall(float wallX, float wallY, float wallYTopGap, float wallYUnderGap)
    {
        this.wallX = wallX;
        this.wallY = wallY;
        this.wallYTopGap = wallYTopGap;
        this.wallYUnderGap = wallYUnderGap;

        if (boxCollider != null)
        {
            // A 60 by 100 collider gives scaleHalf 50.
            if (boxCollider.size.x > boxCollider.size.y)
            {
                scaleHalf = boxCollider.size.x/2;
            }
            else
            {
                scaleHalf = boxCollider.size.y/2;
            }
        }
    }

    public CollisionType CheckCollisionWall(bool touchUp = false)
    {
        CollisionType type = CollisionType.None;

        if (nonWall)
        {
            return type;
        }

        // Works on the shared pos field, which CheckCollisionWallbool reads afterwards.
        pos = gameObject.transform.localPosition;

        //家具の現在位置の調整
        if (!touchUp&& decorationFlag && mst_decoration != null)
        {
            pos.x -= mst_decoration.collider_x;
            pos.y -= mst_decoration.collider_y;
        }

        // With the defaults, no x gaps and scaleHalf 50, x is limited to -190 through 190, or up
        // to 670 in the wide case. y is limited to -250 through 250 with both y gaps at 100.
        if (pos.x <= -wallX + scaleHalf + wallXLeftGap)
        {
            pos.x = -wallX + scaleHalf + wallXLeftGap;

            type |= CollisionType.Left;
        }
        else if ((VisitManager.VisitMode
            && cageManager.dragcollider.enabled) ||
            (!VisitManager.VisitMode && SaveData.instance.data.cagesize == 1))
        {
            if (pos.x >= wallX * 3 - scaleHalf - wallXRightGap)
            {
                pos.x = wallX * 3 - scaleHalf - wallXRightGap;

                type |= CollisionType.Right;
            }
        }
        else if (pos.x >= wallX - scaleHalf - wallXRightGap)
        {
            pos.x = wallX - scaleHalf - wallXRightGap;

            type |= CollisionType.Right;
        }

        if (pos.y <= -wallY + scaleHalf + wallYUnderGap)
        {
            pos.y = -wallY + scaleHalf + wallYUnderGap;

            type |= CollisionType.Down;
        }
        else if (pos.y >= wallY - scaleHalf - wallYTopGap)
        {
            pos.y = wallY - scaleHalf - wallYTopGap;

            type |= CollisionType.Up;
        }

        gameObject.transform.localPosition = pos;

        return type;
    }

    public bool CheckCollisionWallbool()
    {
        // Checks only the floor, against the pos field left by the last clamp. It adjusts that
        // field but not the transform.
        bool type = false;

        if (pos.y <= -wallY + scaleHalf + wallYUnderGap)
        {
            pos.y = -wallY + scaleHalf + wallYUnderGap;

            type = true;
        }

        return type;
    }

    private bool VisitMode()
    {
        return VisitManager.VisitMode;
    }

    public void RandomBallVelocity()
    {
        // Both axes start positive, between 30 and their maxima. With the default field values the
        // throw time is at least 5 * (0.6 + 0.6) * 0.5 = 3, so it always clamps to ThrowTimeMax.
        velocity.x = UnityEngine.Random.Range(30, ThrowVelocityMaxX) ;
        velocity.y = UnityEngine.Random.Range(30, ThrowVelocityMaxY);

        throwTimer =
                    ThrowTimeRatio * (Mathf.Abs(velocity.x) / ThrowVelocityMaxX + Mathf.Abs(velocity.y) / ThrowVelocityMaxY) * 0.5f;

        if (throwTimer < ThrowTimeMin)
        {
            throwTimer = ThrowTimeMin;
        }
        else if (throwTimer > ThrowTimeMax)
        {
            throwTimer = ThrowTimeMax;
        }
    }
}
