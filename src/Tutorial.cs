/*
 * Drives one-off guided lessons on particular stages of the block board. Init picks at most one
 * lesson from the world mode, the stage number and how many saved star entries exist, and installs
 * its step method into updateFunc; Update calls that step every frame and then animates the
 * pointing finger sprites. Steps lift chosen block sprites to depths 20–22 and leave catchForgive
 * on only for a hint pair. They register handlers by method-name string on BlockManager and
 * StageModeManager lists. Combo-finish handlers raise count, which steps compare to move on, and
 * judge handlers lower the board again or end the lesson by installing UpdateDummy.
 */
using System;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

using UnityEngine;

using Scripts.Basis;

public class Tutorial : MonoBehaviour
{
	
    /// <summary>
    /// Provides the resultFlag that most steps check before doing anything, the clear-callback
    /// list, and the footer, shuffle, skill and hammer objects that this class hides, lifts or
    /// moves.
    /// </summary>
    public StageModeManager stageModeManager;
    /// <summary>
    /// Provides the blocks grid, indexed [row, column] with the row below blockTotalY and the
    /// column below blockTotalX, along with the hint pair, hintTime, hintMark and the callback
    /// lists the lessons register on.
    /// </summary>
    public BlockManager blockManager;
    /// <summary>
    /// Its openFlag shows or hides the lesson text. Many steps close it on a mouse-button press,
    /// and several reopen it whenever releaseTotal and comboCount are both zero.
    /// </summary>
    public MessageWindow messageWindow;
    /// <summary>
    /// Some steps move it to a fixed height (225 or 260 on the local y axis), and the gimmick
    /// lesson hides it.
    /// </summary>
    public GameObject messageObject;

    // fillter
    public GameObject fillter;

    // menu fillter
    public GameObject menuFillter;

    // for tutorial
    private Vector3 vecTemp;
    /// <summary>
    /// Counts calls to the combo-finish handlers. The stage 1, 4 and 5 lessons move on at 1. The
    /// stage 3 lesson moves on at 1, 2 and 3.
    /// </summary>
    private int count;
    /// <summary>
    /// One-shot marker. An init step sets it, and the matching update step then lifts its target
    /// blocks on the next frame and clears it, so that pass runs once.
    /// </summary>
    private bool flag;
    private JsonOperation operation;
    /// <summary>
    /// When true, UpdateFinger slides the fingers from the start point to the goal point in a loop.
    /// When false, they stay where SetFinger placed them.
    /// </summary>
    private bool fingerMoveFlag = false;
    /// <summary>
    /// Loop clock for the finger slide in seconds. It goes back to 0 once it passes 1, so one slide
    /// lasts about a second.
    /// </summary>
    private float fingerMoveLoopTimer = 0f;
    /// <summary>
    /// Finger sprites moved together, each one trailing the one before it by 0.2 seconds of the
    /// loop.
    /// </summary>
    public List<UISprite> fingerList = new List<UISprite>();
    /// <summary>
    /// Parent of the finger sprites. When it is inactive, UpdateFinger does nothing. When it is
    /// null, both UpdateFinger and SetFinger return at once.
    /// </summary>
    public GameObject fingers;
    /// <summary>
    /// Slide endpoints recorded by SetFinger and used for the linear interpolation in UpdateFinger.
    /// </summary>
    private Vector3 fingerStartPosition;
    private Vector3 fingerGoalPosition;
    /// <summary>
    /// Current lesson step, called once per frame from Update. UpdateDummy means no step is active,
    /// and JudgeTimingTutorialSpecial checks for exactly that.
    /// </summary>
    private Action updateFunc;

    /// <summary>
    /// Holds only the most recently registered swap callback. SwapSuccessTutorial removes that one
    /// from BlockManager's list when it fires.
    /// </summary>
    private CallMethod swapSuccessCallMethod;   // FV4.3d
    /// <summary>
    /// Set true by SwapSuccessTutorial and never set back to false anywhere in this class. Once a
    /// swap succeeds, the steps that check it return early on every later frame.
    /// </summary>
    private bool swapSuccess = false;   // FV4.3d
    /// <summary>
    /// Snapshot of the saved hammer count taken when the stage 8 lesson starts. Any later
    /// difference from the saved value ends that lesson.
    /// </summary>
    private int hammerPoint;
    /// <summary>
    /// Original local position of the hammer button. It is saved before the lesson pushes the
    /// button back along z, and put back once the hammer is in use.
    /// </summary>
    private Vector3 hammerPos;

    void Start()
    {
        // Installs the no-op step so that Update can call updateFunc safely before Init has run.
        updateFunc = UpdateDummy;
    }
    /// <summary>
    /// Must be called to start a lesson. It first resets the step to UpdateDummy and closes the
    /// message, so a lesson is active only if one of the init methods below matches the current
    /// stage.
    /// </summary>
    public void Init()
    {
        updateFunc = UpdateDummy;
        messageWindow.openFlag = false;

        // An endless event run skips every lesson, in both the normal and the difficult world.
        if( WorldManager.worldMode == WorldManager.Mode.Normal ){
            if( StageData.EndlessEventFlag ){
                return;
            }
            // On stages 1 to 7 the footer items are hidden whether or not a lesson runs. Some
            // lessons hide them again themselves.
            if( StageData.stageNumber < 8 ){
                stageModeManager.footerItem.SetActive( false );
            }
            // Each of these checks its own stage number and returns unless the stage matches and
            // stageStars has fewer entries than that number. The numbers are all different, so at
            // most one takes effect and installs its step. For example, on stage 3 with two saved
            // entries, only TutorialSame4 proceeds.
            InitTutorial001();
            InitTutorial002();
            InitTutorial003();
            TutorialSame4();
            TutorialSame5();
            TutorialBomb();
            TutorialSpecial();
            TutorialHammer();
            InitTutorial010();
			InitTutorial015();
			InitTutorial037();
            InitTutorialGimmick();
        } else if( WorldManager.worldMode == WorldManager.Mode.Difficult ){
            if( StageData.EndlessEventFlag ){
                return;
            }
	        // Difficult mode uses its own stage number and its own star list, and has a single
	        // lesson.
	        InitTutorialDifficult001();
        }
    }
    /// <summary>
    /// Order within a frame: run the lesson step, then move the fingers, then apply the early-game
    /// footer layout.
    /// </summary>
    void Update()
    {
        updateFunc();

        // チュートリアル用
        UpdateFinger();

        // コインボタンとカード置き場
        if( 8 > SaveData.instance.data.stageStars.Count ){
            // Until stageStars holds 8 entries, the shuffle and skill objects are hidden and the
            // footer background is set to width 88, keeping its height. This is repeated every
            // frame; with 5 entries, for example, they are hidden again on every frame.
            stageModeManager.shuffleObject.SetActive( false );
            stageModeManager.skillCatObject.SetActive( false );
            stageModeManager.footerBackground.SetDimensions( 88, stageModeManager.footerBackground.height );
        }
    }
    /// <summary>
    /// No-op step that marks "no lesson running". Finished lessons install it, and
    /// JudgeTimingTutorialSpecial compares against it.
    /// </summary>
    private void UpdateDummy()
    {
    }

    /// <summary>
    /// Moves the fingers only while they exist, are active and moveFingerFlag is set. Static
    /// pointers placed by SetFinger keep their position.
    /// </summary>
    private void UpdateFinger()
    {
        if( fingers == null ){
            return;
        }
        if( !fingers.activeSelf ){
            return;
        }
        // The timer wraps after passing 1 second, which restarts every finger from the start
        // point.
        if( fingerMoveFlag ){
            fingerMoveLoopTimer += Time.deltaTime;
            if( fingerMoveLoopTimer > 1f ){
                fingerMoveLoopTimer = 0f;
            }
            for( int i = 0; i < (fingerList.Count); i++ ){
                // Finger i uses the loop time minus 0.2·i, and negative values are clamped to 0 so
                // trailing fingers wait at the start. For example, with a timer of 0.5, finger 0
                // uses 0.5, finger 1 uses 0.3, and finger 3 uses -0.1, clamped to 0.
                float time = fingerMoveLoopTimer - 0.2f * i;
                if( time > 1f ){
                    time -= 1f;
                }
                if( time < 0f ){
                    time = 0f;
                }
                // Linear interpolation between the endpoints. With start (84, 43), goal (84,
                // -13.5) and time 0.5, y = 43 + 0.5 × (-56.5) = 14.75.
                fingerList[i].transform.localPosition = fingerStartPosition + time * ( fingerGoalPosition - fingerStartPosition );
            }
        }
    }
    /// <summary>
    /// Shows the fingers at startPos with rotation rot and records the slide. With moveFlag false,
    /// or with start equal to goal, they act as a still pointer. Resetting the timer makes a new
    /// slide begin from the start point.
    /// </summary>
    private void SetFinger( Vector3 startPos, Vector3 goalPos, Vector3 rot, bool moveFlag )
    {
        if( fingers == null ){
            return;
        }
        fingers.SetActive( true );
        for( int i = 0; i < (fingerList.Count); i++ ){
            fingerList[i].transform.localPosition = startPos;
            fingerList[i].transform.localEulerAngles = rot;
        }
        // These fields are read by UpdateFinger from the next frame onward.
        fingerStartPosition = startPos;
        fingerGoalPosition = goalPos;
        fingerMoveFlag = moveFlag;
        fingerMoveLoopTimer = 0f;
    }

    /// <summary>
    /// Stage 1 lesson, run only while stageStars is empty. It shows text 422, sets hintTime to 0.1
    /// (it goes back to 5 when the lesson moves on) and slides a finger rotated 60° about z
    /// straight down by 56.5 units.
    /// </summary>
    private void InitTutorial001(){     // おにぎりの見方
        if( StageData.stageNumber != 1 || SaveData.instance.data.stageStars.Count >= 1 ){
            return;
        }
        stageModeManager.footerItem.SetActive( false );
        updateFunc = UpdateTutorial001;
        messageWindow.openFlag = true;
        messageWindow.text = LocalizationCustom.Get( "422", LocalizationCustom.LocalizeType.Normal );
        blockManager.hintTime = 0.1f;
        SetFinger( new Vector3( 84f, 43f, 0f ), new Vector3( 84f, -13.5f, 0f ), Vector3.forward * 60f, true );
        // Handlers are registered by their method name as a string, so renaming
        // JudgeTimingTutorial001 or any of the other targets means changing these strings too.
        // This class never removes its judge or combo handlers.
        blockManager.judgeTimingCallMethodList.Add( new CallMethod( gameObject, "JudgeTimingTutorial001", string.Empty ));
        blockManager.comboFinishCallMethodList.Add( new CallMethod( gameObject, "ComboFinishTutorial001", string.Empty ));
        stageModeManager.clearCallMethodList.Add( new CallMethod( gameObject, "FinishTutorial001", string.Empty ));
        // FV4.3d
        blockManager.swapSuccessCallMethodList.Add( swapSuccessCallMethod = new CallMethod( gameObject, "SwapSuccessTutorial", string.Empty ));
    }
    /// <summary>
    /// After the first finished combo, count becomes 1 and this step hands over to the card-hand
    /// step with hintTime set to 5. Until then it re-applies the hint setup on every frame.
    /// </summary>
    private void UpdateTutorial001(){
        if( stageModeManager.resultFlag ){
            return;
        }
        // This check comes before the swapSuccess check, so the step still advances after a
        // successful swap.
        if (count >= 1){
            blockManager.hintTime = 5f;
            InitUpdateTutorial001_02();
            updateFunc = UpdateTutorial001_02;
            return;
        }

        // FV4.3d カード入れ替えをしているときは行わない
        if( swapSuccess ){
            return;
        }

        // FV4.3d UpdateTutorial001の処理をBlockManagerのhintに移行
        blockManager.hintBlockA = blockManager.blocks[4, 5];
        blockManager.hintBlockB = blockManager.blocks[5, 5];
        if( blockManager.hintBlockA != null ){
	    	blockManager.hintBlockA.sprite.depth = 20;
    		blockManager.hintBlockB.sprite.depth = 20;
    		blockManager.blocks[5, 3].sprite.depth = 20;
    		blockManager.blocks[5, 4].sprite.depth = 20;
            blockManager.hintMark.depth = 22;

	        // Only the hint pair keeps catchForgive true; every other block has it cleared. The
	        // loop names are swapped and the grid is indexed blocks[x, y], so the first index
	        // still stays below blockTotalY.
	        for( int y = 0; y < blockManager.blockTotalX; y++ ){
		        for( int x = 0; x < blockManager.blockTotalY; x++ ){
			        if( ( blockManager.blocks[x, y] != blockManager.hintBlockA ) && ( blockManager.blocks[x, y] != blockManager.hintBlockB ) ){
                        blockManager.blocks[x, y].catchForgive = false;
                    } else {
                        blockManager.blocks[x, y].catchForgive = true;
                    }
                }
            }
        }

       	// Reopens the text whenever releaseTotal and comboCount are both zero, after the judge
       	// handler has closed it.
       	if( ( blockManager.releaseTotal == 0 )&&
		    ( blockManager.comboCount == 0 ) ){
		    messageWindow.openFlag = true;
		}

    }
    /// <summary>
    /// Second stage 1 step. It shows text 423 raised to y 225 and places a still finger at (4,
    /// 333). It returns without changing anything once resultFlag is set.
    /// </summary>
    private void InitUpdateTutorial001_02(){
        if( stageModeManager.resultFlag ){
            return;
        }
        messageWindow.openFlag = true;
        messageWindow.text = LocalizationCustom.Get( "423", LocalizationCustom.LocalizeType.Normal );
        // 文字を上のほうに表示
        messageObject.transform.localPosition = Vector3.up * 225f;
        // 指を手札のほうに動かす
        SetFinger( new Vector3( 4f, 333f, 0f ), Vector3.zero, Vector3.zero, false );

        flag = true;
	}
    /// <summary>
    /// Waits for a mouse-button press while the text is open, then closes it and puts every block
    /// with plateLife above 0 back to depth 0. It installs no further step, so it remains the
    /// active step.
    /// </summary>
    private void UpdateTutorial001_02(){
		// ここでUIの深度を下げる
        if( messageWindow.openFlag ){
            if( Input.GetMouseButtonDown( 0 ) ){
                messageWindow.openFlag = false;
                for( int y = 0; y < blockManager.blockTotalY; y++ ){
                    for( int x = 0; x < blockManager.blockTotalX; x++ ){
                        if (blockManager.blocks[y, x].plateLife > 0)
                        {
                            blockManager.blocks[y, x].sprite.depth = 0;
                        }
                    }
                }
	    	}
        }
    }

    /// <summary>
    /// Registered on judgeTimingCallMethodList. It puts every block back to depth 0, turns
    /// catchForgive back on for all of them and closes the text until the idle check reopens it.
    /// </summary>
    private void JudgeTimingTutorial001(){
	    for( int y = 0; y < blockManager.blockTotalY; y++ ){
		    for( int x = 0; x < blockManager.blockTotalX; x++ ){
			    blockManager.blocks[y, x].sprite.depth = 0;
        		blockManager.blocks[y, x].catchForgive = true;
    		}
	    }
	    messageWindow.openFlag = false;
    }
    /// <summary>
    /// Registered on comboFinishCallMethodList. Each call moves count toward the step thresholds
    /// checked in UpdateTutorial001.
    /// </summary>
    private void ComboFinishTutorial001(){
        count++;
    }
    private void FinishTutorial001(){
    }

    /// <summary>
    /// Stage 2 lesson, run while stageStars has fewer than 2 entries. It shows text 424 and lifts
    /// the plated blocks once.
    /// </summary>
    private void InitTutorial002(){     // にんじんの見方
        if( StageData.stageNumber != 2 || SaveData.instance.data.stageStars.Count >= 2 ){
            return;
        }
        InitUpdateTutorial002();
        updateFunc = UpdateTutorial002;
        stageModeManager.clearCallMethodList.Add( new CallMethod( gameObject, "FinishStage002", string.Empty ));
    }
    /// <summary>
    /// Returns before setting flag when resultFlag is already set, so the lifting pass in
    /// UpdateTutorial002 then never runs.
    /// </summary>
    private void InitUpdateTutorial002(){
        if( stageModeManager.resultFlag ){
            return;
        }
        messageWindow.openFlag = true;
        messageWindow.text = LocalizationCustom.Get( "424", LocalizationCustom.LocalizeType.Normal );

        flag = true;
	}
    /// <summary>
    /// On the first pass, blocks with plateLife above 0 go to depth 21 and their plates to 20, so
    /// each block draws over its own plate.
    /// </summary>
    private void UpdateTutorial002(){
        if( flag ){
            // 選択できるブロックを表示
		    for( int y = 0; y < blockManager.blockTotalY; y++ ){
			    for( int x = 0; x < blockManager.blockTotalX; x++ ){
                    if( blockManager.blocks[y, x].plateLife > 0 ){
				        blockManager.blocks[y, x].sprite.depth = 21;
				        blockManager.blocks[y, x].plateSprite.depth = 20;
                    }
			    }
		    }
            flag = false;
        }

		// A mouse-button press closes the text and puts those blocks back to 0 and their plates to
		// -1. Blocks without a plate are left as they are.
		if( messageWindow.openFlag ){
     		if( Input.GetMouseButtonDown( 0 ) ){
    			messageWindow.openFlag = false;
		    	for( int y = 0; y < blockManager.blockTotalY; y++ ){
			    	for( int x = 0; x < blockManager.blockTotalX; x++ ){
                        if( blockManager.blocks[y, x].plateLife > 0 ){
						    blockManager.blocks[y, x].sprite.depth = 0;
						    blockManager.blocks[y, x].plateSprite.depth = -1;
                        }
    				}
	    		}
		    }
        }
    }
    private void FinishTutorial002(){
    }

    /// <summary>
    /// Stage 7 lesson, run while stageStars has fewer than 7 entries. It shows text 425 and
    /// registers an empty clear handler.
    /// </summary>
    private void InitTutorial003(){     // にんじんの見方
        if( StageData.stageNumber != 7 || SaveData.instance.data.stageStars.Count >= 7 ){
            return;
        }
        updateFunc = UpdateTutorial003;
        messageWindow.openFlag = true;
        messageWindow.text = LocalizationCustom.Get( "425", LocalizationCustom.LocalizeType.Normal );
        flag = true;
        stageModeManager.clearCallMethodList.Add( new CallMethod( gameObject, "FinishTutorial003", string.Empty ));
    }
    /// <summary>
    /// Looks up each block's attribute in blockAttributeList by its type, so every type on the
    /// board must be a valid index. The one-time pass lifts the blocks whose attribute has
    /// clearBlockFlag. A press then puts every block back to depth 0, not only the lifted ones.
    /// </summary>
    private void UpdateTutorial003(){
        if( flag ){
		    for( int y = 0; y < blockManager.blockTotalY; y++ ){
			    for( int x = 0; x < blockManager.blockTotalX; x++ ){
				    if( blockManager.blockAttributeList[blockManager.blocks[y, x].type].clearBlockFlag ){
			    		blockManager.blocks[y, x].sprite.depth = 21;
    				}
                }
            }
        
            flag = false;
        }

		if( messageWindow.openFlag ){
	     	if( Input.GetMouseButtonDown( 0 ) ){
		    	messageWindow.openFlag = false;
			    for( int y = 0; y < blockManager.blockTotalY; y++ ){
    				for( int x = 0; x < blockManager.blockTotalX; x++ ){
	    				blockManager.blocks[y, x].sprite.depth = 0;
		    	    }
			    }
            }
        }
    }
    private void FinishTutorial003(){
    }

    /// <summary>
    /// Stage 10 lesson that shows text 426 and lifts enemy blocks with their neighbours.
    /// </summary>
    private void InitTutorial004(){     // 攻撃ブロックの見方
        if( StageData.stageNumber != 10 || SaveData.instance.data.stageStars.Count >= 10 ){
            return;
        }
        updateFunc = UpdateTutorial004;
        messageWindow.openFlag = true;
        messageWindow.text = LocalizationCustom.Get( "426", LocalizationCustom.LocalizeType.Normal );
        flag = true;
    }
    /// <summary>
    /// Lifts each block whose attribute has enemyFlag, plus its four orthogonal neighbours, to
    /// depth 21. The bounds checks skip neighbours outside the grid, so an enemy in row 0 lifts at
    /// most three neighbours.
    /// </summary>
    private void UpdateTutorial004(){
        if( flag ){
		    for( int y = 0; y < blockManager.blockTotalY; y++ ){
			    for( int x = 0; x < blockManager.blockTotalX; x++ ){
				    if( blockManager.blockAttributeList[blockManager.blocks[y, x].type].enemyFlag ){
					    blockManager.blocks[y, x].sprite.depth = 21;
					    // The neighbour checks use blockTotalY for the row and blockTotalX for the
					    // column, matching the blocks[y, x] indexing.
					    if( y < (blockManager.blockTotalY - 1) ){
					        blockManager.blocks[y + 1, x].sprite.depth = 21;
					    }
					    if( y > 0 ){
					        blockManager.blocks[y - 1, x].sprite.depth = 21;
					    }
					    if( x < (blockManager.blockTotalX - 1) ){
					        blockManager.blocks[y, x + 1].sprite.depth = 21;
					    }
					    if( x > 0 ){
					        blockManager.blocks[y, x - 1].sprite.depth = 21;
					    }
                    }
                }
            }
            flag = false;
        }

		if( messageWindow.openFlag ){
		    if( Input.GetMouseButtonDown( 0 ) ){
    			messageWindow.openFlag = false;
	    		for( int y = 0; y < blockManager.blockTotalY; y++ ){
			    	for( int x = 0; x < blockManager.blockTotalX; x++ ){
				    	blockManager.blocks[y, x].sprite.depth = 0;
    			    }
	    		}
		    }
        }
    }

    /// <summary>
    /// Stage 3 lesson in four steps, each a fixed swap with its own hint pair and finger slide.
    /// Step 1 (text 427) moves on at count 1, step 2 at count 2 and step 3 at count 3. The judge
    /// handler added in step 4 ends the lesson.
    /// </summary>
    private void TutorialSame4(){        // 4つ揃えろ
        if( StageData.stageNumber != 3 || SaveData.instance.data.stageStars.Count >= 3 ){
            return;
        }
        updateFunc = UpdateTutorialSame4;
        messageWindow.openFlag = true;
        messageWindow.text = LocalizationCustom.Get( "427", LocalizationCustom.LocalizeType.Normal );
        SetFinger( new Vector3( 188f, -10f, 0f ), new Vector3( 188f, -62f, 0f ), Vector3.forward * 60f, true );
        blockManager.judgeTimingCallMethodList.Add( new CallMethod( gameObject, "JudgeTimingTutorialSame4", string.Empty ));
        blockManager.comboFinishCallMethodList.Add( new CallMethod( gameObject, "ComboFinishTutorialSame4", string.Empty ));
        // FV4.3d
        blockManager.swapSuccessCallMethodList.Add( swapSuccessCallMethod = new CallMethod( gameObject, "SwapSuccessTutorial", string.Empty ));
    }
    /// <summary>
    /// Unlike stage 1, the idle check here comes before the hint setup. Both run every frame until
    /// the first combo or a successful swap.
    /// </summary>
    private void UpdateTutorialSame4(){
        if( stageModeManager.resultFlag ){
            return;
        }
        if( count >= 1 ){
            TutorialSame4_02();
            return;
        }

        // FV4.3d カード入れ替えをしているときは行わない
        if( swapSuccess ){
            return;
        }

	    if( ( blockManager.releaseTotal == 0 )&&
		    ( blockManager.comboCount == 0 ) ){
		    messageWindow.openFlag = true;
        }
        // FV4.3d UpdateTutorialSame4の一部の処理をBlockManagerのhintに移行
    	blockManager.hintBlockA = blockManager.blocks[5, 7];
    	blockManager.hintBlockB = blockManager.blocks[6, 7];
        // Lifts the pair [5,7]/[6,7] and the neighbours [6,5], [6,6] and [6,8]. It also forces
        // hintTime to 0.1 on every frame.
        if( blockManager.hintBlockA != null ){
	    	blockManager.hintTime = 0.1f;
	    	blockManager.hintBlockA.sprite.depth = 20;
    		blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintMark.depth = 22;

	    	blockManager.blocks[6, 5].sprite.depth = 20;
	    	blockManager.blocks[6, 6].sprite.depth = 20;
	    	// Only the hide sprite of [6,7] goes to 21, one above the sprites lifted to 20.
	    	blockManager.blocks[6, 7].hideSprite.depth = 21;
	    	blockManager.blocks[6, 8].sprite.depth = 20;
	        for( int y = 0; y < blockManager.blockTotalX; y++ ){
		        for( int x = 0; x < blockManager.blockTotalY; x++ ){
			        if( ( blockManager.blocks[x, y] != blockManager.hintBlockA ) && ( blockManager.blocks[x, y] != blockManager.hintBlockB ) ){
                        blockManager.blocks[x, y].catchForgive = false;
                    } else {
                        blockManager.blocks[x, y].catchForgive = true;
                    }
     		    }
     	    }
	    }
    }
    /// <summary>
    /// Step 1 judge handler. It puts depths back to 0 and closes the text but leaves catchForgive
    /// as the hint loop set it. It stays registered, so it also runs at the judges of later steps,
    /// and those steps lift their hint pair again on each frame.
    /// </summary>
    private void JudgeTimingTutorialSame4(){
        for( int y = 0; y < blockManager.blockTotalY; y++ ){
            for( int x = 0; x < blockManager.blockTotalX; x++ ){
                blockManager.blocks[y, x].sprite.depth = 0;
            }
        }
        messageWindow.openFlag = false;
    }
    private void ComboFinishTutorialSame4(){
        count++;
    }

    /// <summary>
    /// Repeats the stage check, then installs step 2 with text 428, a fresh swap callback and a
    /// sideways slide from x 183 to 235 at y -113. It reads swapSuccess indirectly through the
    /// update step, which returns early if the flag is already set.
    /// </summary>
    private void TutorialSame4_02(){
        if( StageData.stageNumber != 3 || SaveData.instance.data.stageStars.Count >= 3 ){
            return;
        }
        updateFunc = UpdateTutorialSame4_02;
        messageWindow.openFlag = true;
        // いろいろ移動する系はこれで
        messageWindow.text = LocalizationCustom.Get( "428", LocalizationCustom.LocalizeType.Normal );
        // FV4.3d
        blockManager.swapSuccessCallMethodList.Add( swapSuccessCallMethod = new CallMethod( gameObject, "SwapSuccessTutorial", string.Empty ));
        SetFinger( new Vector3( 183f, -113f, 0f ), new Vector3( 235f, -113f, 0f ), Vector3.forward * 60f, true );

        // FV4.3d UpdateTutorialSame4_02の一部の処理をBlockManagerのhintに移行
        blockManager.hintBlockA = blockManager.blocks[7, 7];
        // The new pair [7,7]/[7,8] is stored here once. Its catchForgive restriction is also
        // applied only here, not on every frame as in step 1.
        blockManager.hintBlockB = blockManager.blocks[7, 8];
        if( blockManager.hintBlockA != null ){
            blockManager.hintTime = 0.1f;
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockB.hideSprite.depth = 21;
            blockManager.blocks[6, 7].sprite.depth = 20;
            blockManager.blocks[6, 7].hideSprite.depth = 21;
            blockManager.blocks[8, 7].sprite.depth = 20;
            blockManager.hintMark.depth = 22;

            for( int y = 0; y < blockManager.blockTotalX; y++ ){
                for( int x = 0; x < blockManager.blockTotalY; x++ ){
                    if( ( blockManager.blocks[x, y] != blockManager.hintBlockA ) && ( blockManager.blocks[x, y] != blockManager.hintBlockB ) ){
                        blockManager.blocks[x, y].catchForgive = false;
                    } else {
                        blockManager.blocks[x, y].catchForgive = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Hands over to step 3 when count reaches 2. Otherwise it lifts the stored hint pair and its
    /// hide sprites again on each frame and reopens the text when the board is idle.
    /// </summary>
    private void UpdateTutorialSame4_02(){
        if( stageModeManager.resultFlag ){
            return;
        }
        if (count >= 2){
            TutorialSame4_03();
            return;
        }

        // FV4.3d カード入れ替えをしているときは行わない
        if( swapSuccess ){
            return;
        }

        // FV4.3d UpdateTutorialSame4_02の一部の処理をBlockManagerのhintに移行
        if( blockManager.hintBlockA != null ){
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockB.hideSprite.depth = 21;
            blockManager.hintMark.depth = 22;
        }

        if( ( stageModeManager.resultFlag )||
		    ( ( blockManager.releaseTotal == 0 )&&
		      ( blockManager.comboCount == 0 ) ) ){
		    messageWindow.openFlag = true;
        }
    }


    /// <summary>
    /// Step 3 uses text 429 and a slide from (-129, -61) to (-77, -61). Like step 2, it applies its
    /// catchForgive restriction once here.
    /// </summary>
    private void TutorialSame4_03(){
        if( StageData.stageNumber != 3 || SaveData.instance.data.stageStars.Count >= 3 ){
            return;
        }
        updateFunc = UpdateTutorialSame4_03;

        messageWindow.openFlag = true;
        // いろいろ移動する系はこれで
        messageWindow.text = LocalizationCustom.Get( "429", LocalizationCustom.LocalizeType.Normal );

        // FV4.3d
        blockManager.swapSuccessCallMethodList.Add( swapSuccessCallMethod = new CallMethod( gameObject, "SwapSuccessTutorial", string.Empty ));

        SetFinger( new Vector3( -129f, -61f, 0f ), new Vector3( -77f, -61f, 0f ), Vector3.forward * 60f, true );

        // FV4.3d UpdateTutorialSame4_02の一部の処理をBlockManagerのhintに移行
        blockManager.hintBlockA = blockManager.blocks[6, 1];
        // Hint pair [6,1]/[6,2]. The blocks above and below it in column 2, at [5,2], [7,2] and
        // [8,2], are lifted to 20.
        blockManager.hintBlockB = blockManager.blocks[6, 2];
        if( blockManager.hintBlockA != null ){
            blockManager.hintTime = 0.1f;
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockB.hideSprite.depth = 21;
            blockManager.blocks[6, 2].hideSprite.depth = 21;
            blockManager.blocks[5, 2].sprite.depth = 20;
            blockManager.blocks[7, 2].sprite.depth = 20;
            blockManager.blocks[8, 2].sprite.depth = 20;
            blockManager.hintMark.depth = 22;
            for( int y = 0; y < blockManager.blockTotalX; y++ ){
                for( int x = 0; x < blockManager.blockTotalY; x++ ){
                    if( ( blockManager.blocks[x, y] != blockManager.hintBlockA ) && ( blockManager.blocks[x, y] != blockManager.hintBlockB ) ){
                        blockManager.blocks[x, y].catchForgive = false;
                    } else {
                        blockManager.blocks[x, y].catchForgive = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Moves on to step 4 when count reaches 3. The per-frame lifting and the idle check are the
    /// same as in step 2.
    /// </summary>
    private void UpdateTutorialSame4_03(){
        if( stageModeManager.resultFlag ){
            return;
        }
        if (count >= 3){
            TutorialSame4_04();
            return;
        }

        // FV4.3d カード入れ替えをしているときは行わない
        if( swapSuccess ){
            return;
        }

        // FV4.3d UpdateTutorialSame4_02の一部の処理をBlockManagerのhintに移行
        if( blockManager.hintBlockA != null ){
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockB.hideSprite.depth = 21;
            blockManager.hintMark.depth = 22;
        }

        if( ( stageModeManager.resultFlag )||
		    ( ( blockManager.releaseTotal == 0 )&&
		      ( blockManager.comboCount == 0 ) ) ){
		    messageWindow.openFlag = true;
	    }
    }

    /// <summary>
    /// Step 4 reuses text 428, uses hint pair [8,2]/[8,3] with [6,3] and [7,3] lifted, and a slide
    /// from x -77 to -25 at y -165.
    /// </summary>
    private void TutorialSame4_04(){
        if( StageData.stageNumber != 3 || SaveData.instance.data.stageStars.Count >= 3 ){
            return;
        }
        updateFunc = UpdateTutorialSame4_04;
        messageWindow.openFlag = true;
        // いろいろ移動する系はこれで
        messageWindow.text = LocalizationCustom.Get( "428", LocalizationCustom.LocalizeType.Normal );

        // FV4.3d
        blockManager.judgeTimingCallMethodList.Add( new CallMethod( gameObject, "JudgeTimingTutorialSame4_04", string.Empty ));
        // Alongside this swap callback, JudgeTimingTutorialSame4_04 is registered just above; it
        // is the only handler that ends the stage 3 lesson.
        blockManager.swapSuccessCallMethodList.Add( swapSuccessCallMethod = new CallMethod( gameObject, "SwapSuccessTutorial", string.Empty ));

        SetFinger( new Vector3( -77f, -165f, 0f ), new Vector3( -25f, -165f, 0f ), Vector3.forward * 60f, true );

        // FV4.3d UpdateTutorialSame4_02の一部の処理をBlockManagerのhintに移行
        blockManager.hintBlockA = blockManager.blocks[8, 2];
        blockManager.hintBlockB = blockManager.blocks[8, 3];
        if( blockManager.hintBlockA != null ){
            blockManager.hintTime = 0.1f;
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockB.hideSprite.depth = 21;

            blockManager.blocks[6, 3].sprite.depth = 20;
            blockManager.blocks[7, 3].sprite.depth = 20;
            blockManager.blocks[8, 2].hideSprite.depth = 21;
            blockManager.blocks[8, 3].hideSprite.depth = 21;
            blockManager.hintMark.depth = 22;
            for( int y = 0; y < blockManager.blockTotalX; y++ ){
                for( int x = 0; x < blockManager.blockTotalY; x++ ){
                    if( ( blockManager.blocks[x, y] != blockManager.hintBlockA ) && ( blockManager.blocks[x, y] != blockManager.hintBlockB ) ){
                        blockManager.blocks[x, y].catchForgive = false;
                    } else {
                        blockManager.blocks[x, y].catchForgive = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Has no count check. Step 4 ends only through its judge handler, which replaces updateFunc
    /// with UpdateDummy.
    /// </summary>
    private void UpdateTutorialSame4_04(){
        if( stageModeManager.resultFlag ){
            return;
        }

        // FV4.3d カード入れ替えをしているときは行わない
        if( swapSuccess ){
            return;
        }

        // FV4.3d UpdateTutorialSame4_02の一部の処理をBlockManagerのhintに移行
        if( blockManager.hintBlockA != null ){
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockB.hideSprite.depth = 21;
            blockManager.hintMark.depth = 22;
        }

        if( ( stageModeManager.resultFlag )||
		    ( ( blockManager.releaseTotal == 0 )&&
		      ( blockManager.comboCount == 0 ) ) ){
		    messageWindow.openFlag = true;
	    }
    }
    /// <summary>
    /// Ends the stage 3 lesson. It sets hintTime to 5, installs the no-op step and turns
    /// catchForgive back on for every block. Depth reset is left to JudgeTimingTutorialSame4, which
    /// is registered on the same list.
    /// </summary>
    private void JudgeTimingTutorialSame4_04(){
        blockManager.hintTime = 5f;
        updateFunc = UpdateDummy;

        for( int y = 0; y < blockManager.blockTotalY; y++ ){
            for( int x = 0; x < blockManager.blockTotalX; x++ ){
    		    blockManager.blocks[y, x].catchForgive = true;
            }
        }
    }

    /// <summary>
    /// Stage 5 lesson (text 430) with a vertical slide at x 32 over hint pair [4,4]/[5,4]. After
    /// the first combo, a second step sets up the same pair again with text 428.
    /// </summary>
    private void TutorialSame5(){        // 5つ揃えろ
        if( StageData.stageNumber != 5 || SaveData.instance.data.stageStars.Count >= 5 ){
            return;
        }
        updateFunc = UpdateTutorialSame5;
        messageWindow.openFlag = true;
        // いろいろ移動する系はこれで
        messageWindow.text = LocalizationCustom.Get( "430", LocalizationCustom.LocalizeType.Normal );
        SetFinger( new Vector3( 32f, 43f, 0f ), new Vector3( 32f, -13.5f, 0f ), Vector3.forward * 60f, true );
        blockManager.judgeTimingCallMethodList.Add( new CallMethod( gameObject, "JudgeTimingTutorialSame5", string.Empty ));
        blockManager.comboFinishCallMethodList.Add( new CallMethod( gameObject, "ComboFinishTutorialSame5", string.Empty ));
        // FV4.3d
        blockManager.swapSuccessCallMethodList.Add( swapSuccessCallMethod = new CallMethod( gameObject, "SwapSuccessTutorial", string.Empty ));
    }
    /// <summary>
    /// Hands over at count 1. Until then it runs the idle check and lifts the pair with row 5,
    /// columns 2 to 6, on every frame, and limits catchForgive to the pair.
    /// </summary>
    private void UpdateTutorialSame5(){
        if( stageModeManager.resultFlag ){
            return;
        }
        if (count >= 1){
            TutorialSame5_02();
            return;
        }

        // FV4.3d カード入れ替えをしているときは行わない
        if( swapSuccess ){
            return;
        }

        if( ( blockManager.releaseTotal == 0 )&&
            ( blockManager.comboCount == 0 ) ){
            messageWindow.openFlag = true;
        }
        // Row 5 from column 2 to column 6 is lifted around [5,4], and only the hide sprite of
        // [5,4] goes to 21.
        blockManager.hintBlockA = blockManager.blocks[4, 4];
        blockManager.hintBlockB = blockManager.blocks[5, 4];
        if( blockManager.hintBlockA != null ){
            blockManager.hintTime = 0.1f;
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockB.hideSprite.depth = 21;
            blockManager.hintMark.depth = 22;
            blockManager.blocks[5, 2].sprite.depth = 20;
            blockManager.blocks[5, 3].sprite.depth = 20;
            blockManager.blocks[5, 4].hideSprite.depth = 21;
            blockManager.blocks[5, 5].sprite.depth = 20;
            blockManager.blocks[5, 6].sprite.depth = 20;
            for( int y = 0; y < blockManager.blockTotalX; y++ ){
                for( int x = 0; x < blockManager.blockTotalY; x++ ){
                    if( ( blockManager.blocks[x, y] != blockManager.hintBlockA ) && ( blockManager.blocks[x, y] != blockManager.hintBlockB ) ){
                        blockManager.blocks[x, y].catchForgive = false;
                    } else {
                        blockManager.blocks[x, y].catchForgive = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Second stage 5 step. It adds JudgeTimingTutorialSame5_02 and applies the pair restriction
    /// once. That handler later turns catchForgive back on everywhere and sets hintTime to 5.
    /// </summary>
    private void TutorialSame5_02(){
        if( StageData.stageNumber != 5 || SaveData.instance.data.stageStars.Count >= 5 ){
            return;
        }
        updateFunc = UpdateTutorialSame5_02;
        messageWindow.openFlag = true;
        // いろいろ移動する系はこれで
        messageWindow.text = LocalizationCustom.Get( "428", LocalizationCustom.LocalizeType.Normal );
        // Registered on top of the step 1 judge handler, which stays on the list; both therefore
        // run at later judges.
        blockManager.judgeTimingCallMethodList.Add( new CallMethod( gameObject, "JudgeTimingTutorialSame5_02", string.Empty ));
        SetFinger( new Vector3( 32f, 43f, 0f ), new Vector3( 32f, -13.5f, 0f ), Vector3.forward * 60f, true );
        blockManager.hintBlockA = blockManager.blocks[4, 4];
        blockManager.hintBlockB = blockManager.blocks[5, 4];
        if( blockManager.hintBlockA != null ){
            blockManager.hintTime = 0.1f;
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockB.hideSprite.depth = 21;
            blockManager.hintMark.depth = 22;
            for( int y = 0; y < blockManager.blockTotalX; y++ ){
                for( int x = 0; x < blockManager.blockTotalY; x++ ){
                    if( ( blockManager.blocks[x, y] != blockManager.hintBlockA ) && ( blockManager.blocks[x, y] != blockManager.hintBlockB ) ){
                        blockManager.blocks[x, y].catchForgive = false;
                    } else {
                        blockManager.blocks[x, y].catchForgive = true;
                    }
                }
            }
        }
    }
    private void UpdateTutorialSame5_02(){
        if( stageModeManager.resultFlag ){
            return;
        }
        if (count >= 1){
            return;
        }

        if( blockManager.hintBlockA != null ){
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockB.hideSprite.depth = 21;
            blockManager.hintMark.depth = 22;
        }

        if( ( stageModeManager.resultFlag )||
            ( ( blockManager.releaseTotal == 0 )&&
              ( blockManager.comboCount == 0 ) ) ){
            messageWindow.openFlag = true;
        }
    }
    
    // FV4.3d カードを入れ替えた時の処理
    private void SwapSuccessTutorial()
    {
        // Runs when BlockManager reports a successful swap. It clears catchForgive on every block,
        // unregisters the callback held in swapSuccessCallMethod and sets swapSuccess, which makes
        // the checking steps stop lifting hints.
        SetForgive( false );
        blockManager.swapSuccessCallMethodList.Remove( swapSuccessCallMethod );
        swapSuccess = true;
    }

    /// <summary>
    /// Stage 5 step 1 judge handler. It puts depths back to 0 and closes the text, and it stays
    /// registered into step 2.
    /// </summary>
    private void JudgeTimingTutorialSame5(){
        for( int y = 0; y < blockManager.blockTotalY; y++ ){
            for( int x = 0; x < blockManager.blockTotalX; x++ ){
                blockManager.blocks[y, x].sprite.depth = 0;
            }
        }
        messageWindow.openFlag = false;
    }
    /// <summary>
    /// Stage 5 step 2 judge handler. It turns catchForgive back on for every block, closes the text
    /// and sets hintTime to 5.
    /// </summary>
    private void JudgeTimingTutorialSame5_02(){
        for( int y = 0; y < blockManager.blockTotalY; y++ ){
            for( int x = 0; x < blockManager.blockTotalX; x++ ){
                blockManager.blocks[y, x].catchForgive = true;
            }
        }
        messageWindow.openFlag = false;
        blockManager.hintTime = 5f;
    }
    /// <summary>
    /// Counts finished combos for the stage 5 step change.
    /// </summary>
    private void ComboFinishTutorialSame5(){
        count++;
    }

    /// <summary>
    /// Stage 4 lesson (text 431). The first swap is horizontal, [5,3]/[5,4], with a slide from x
    /// -20 to 32. After the first combo, a second step hints the vertical swap [5,4]/[6,4].
    /// </summary>
    private void TutorialBomb(){            // 爆弾ブロックの見方
        if( StageData.stageNumber != 4 || SaveData.instance.data.stageStars.Count >= 4 ){
            return;
        }
        updateFunc = UpdateTutorialBomb;
        messageWindow.openFlag = true;
        // いろいろ移動する系はこれで
        messageWindow.text = LocalizationCustom.Get( "431", LocalizationCustom.LocalizeType.Normal );
        SetFinger( new Vector3( -20f, -13.5f, 0f ), new Vector3( 32f, -13.5f, 0f ), Vector3.forward * 60f, true );
        blockManager.judgeTimingCallMethodList.Add( new CallMethod( gameObject, "JudgeTimingTutorialBomb", string.Empty ));
        blockManager.comboFinishCallMethodList.Add( new CallMethod( gameObject, "ComboFinishTutorialBomb", string.Empty ));
        // FV4.3d
        blockManager.swapSuccessCallMethodList.Add( swapSuccessCallMethod = new CallMethod( gameObject, "SwapSuccessTutorial", string.Empty ));
    }
    /// <summary>
    /// Returns while resultFlag is set or after a successful swap. Otherwise it moves on at count
    /// 1, or re-applies the hint setup and idle check on every frame.
    /// </summary>
    private void UpdateTutorialBomb(){
        // コンボが終わるまでの処理
        if( stageModeManager.resultFlag ){
            return;
        }
        if (count >= 1){
            TutorialBomb_02();
            return;
        }
        // カードをいれかえる
        if( swapSuccess ){
            return;
        }

        if( ( blockManager.releaseTotal == 0 )&&
            ( blockManager.comboCount == 0 ) ){
            messageWindow.openFlag = true;
        }
        // Lifts [3,4] and [4,4] above the pair and [5,5] and [5,6] beside it to 20, and the hide
        // sprites of [5,4] and [6,4] to 21.
        blockManager.hintBlockA = blockManager.blocks[5, 3];
        blockManager.hintBlockB = blockManager.blocks[5, 4];
        if( blockManager.hintBlockA != null ){
            blockManager.hintTime = 0.1f;
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockB.hideSprite.depth = 21;
            blockManager.hintMark.depth = 22;
            blockManager.blocks[3, 4].sprite.depth = 20;
            blockManager.blocks[4, 4].sprite.depth = 20;
            blockManager.blocks[5, 4].hideSprite.depth = 21;
            blockManager.blocks[6, 4].hideSprite.depth = 21;
            blockManager.blocks[5, 5].sprite.depth = 20;
            blockManager.blocks[5, 6].sprite.depth = 20;
            for( int y = 0; y < blockManager.blockTotalX; y++ ){
                for( int x = 0; x < blockManager.blockTotalY; x++ ){
                    if( ( blockManager.blocks[x, y] != blockManager.hintBlockA ) && ( blockManager.blocks[x, y] != blockManager.hintBlockB ) ){
                        blockManager.blocks[x, y].catchForgive = false;
                    } else {
                        blockManager.blocks[x, y].catchForgive = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Second stage 4 step (text 428). It slides down at x 32 from y -13.5 to -65.5 over
    /// [5,4]/[6,4], lifts [7,4] and [8,4] below, and applies the pair restriction once.
    /// </summary>
    private void TutorialBomb_02(){
        if( StageData.stageNumber != 4 || SaveData.instance.data.stageStars.Count >= 4 ){
            return;
        }
        updateFunc = UpdateTutorialBomb_02;
        messageWindow.openFlag = true;
        // いろいろ移動する系はこれで
        messageWindow.text = LocalizationCustom.Get( "428", LocalizationCustom.LocalizeType.Normal );
        blockManager.judgeTimingCallMethodList.Add( new CallMethod( gameObject, "JudgeTimingTutorialBomb_02", string.Empty ));
        SetFinger( new Vector3( 32f, -13.5f, 0f ), new Vector3( 32f, -65.5f, 0f ), Vector3.forward * 60f, true );
        blockManager.hintBlockA = blockManager.blocks[5, 4];
        blockManager.hintBlockB = blockManager.blocks[6, 4];
        if( blockManager.hintBlockA != null ){
            blockManager.hintTime = 0.1f;
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockB.hideSprite.depth = 21;
            blockManager.blocks[7, 4].sprite.depth = 20;
            blockManager.blocks[8, 4].sprite.depth = 20;
            blockManager.hintMark.depth = 22;
            for( int y = 0; y < blockManager.blockTotalX; y++ ){
                for( int x = 0; x < blockManager.blockTotalY; x++ ){
                    if( ( blockManager.blocks[x, y] != blockManager.hintBlockA ) && ( blockManager.blocks[x, y] != blockManager.hintBlockB ) ){
                        blockManager.blocks[x, y].catchForgive = false;
                    } else {
                        blockManager.blocks[x, y].catchForgive = true;
                    }
                }
            }
        }
    }
    private void UpdateTutorialBomb_02(){
        if( stageModeManager.resultFlag ){
            return;
        }
        if( count >= 1 ){
            return;
        }
        if( blockManager.hintBlockA != null ){
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockB.hideSprite.depth = 21;
            blockManager.hintMark.depth = 22;
        }
        if( ( blockManager.releaseTotal == 0 )&&
            ( blockManager.comboCount == 0 ) ){
            messageWindow.openFlag = true;
        }
    }
    /// <summary>
    /// Stage 4 step 1 judge handler. It puts depths back to 0 and closes the text, and it stays
    /// registered into step 2.
    /// </summary>
    private void JudgeTimingTutorialBomb(){
        for( int y = 0; y < blockManager.blockTotalY; y++ ){
            for( int x = 0; x < blockManager.blockTotalX; x++ ){
                blockManager.blocks[y, x].sprite.depth = 0;
            }
        }
        messageWindow.openFlag = false;
    }
    /// <summary>
    /// Stage 4 step 2 judge handler. It turns catchForgive back on everywhere, closes the text and
    /// sets hintTime to 5.
    /// </summary>
    private void JudgeTimingTutorialBomb_02(){
        // カードを入れ直した後の処理
        for( int y = 0; y < blockManager.blockTotalY; y++ ){
            for( int x = 0; x < blockManager.blockTotalX; x++ ){
                blockManager.blocks[y, x].catchForgive = true;
            }
        }
        messageWindow.openFlag = false;
        blockManager.hintTime = 5f;
    }
    /// <summary>
    /// Counts finished combos for the stage 4 step change.
    /// </summary>
    private void ComboFinishTutorialBomb(){
        count++;
    }

    /// <summary>
    /// Stage 6 lesson (text 432). There is one downward swap of [5,4] and [6,4]. Its judge then
    /// switches to text 433, which lifts every block whose type is not 0 until a mouse-button
    /// press.
    /// </summary>
    private void TutorialSpecial(){             // 特殊効果付きのブロックの見方（オニックス視点）
        if( StageData.stageNumber != 6 || SaveData.instance.data.stageStars.Count >= 6 ){
            return;
        }
        updateFunc = UpdateTutorialSpecial;
        messageWindow.openFlag = true;
        // いろいろ移動する系はこれで
        messageWindow.text = LocalizationCustom.Get( "432", LocalizationCustom.LocalizeType.Normal );
        SetFinger( new Vector3( 32f, -13.5f, 0f ), new Vector3( 32f, -65.5f, 0f ), Vector3.forward * 60f, true );
        blockManager.judgeTimingCallMethodList.Add( new CallMethod( gameObject, "JudgeTimingTutorialSpecial", string.Empty ));
        // FV4.3d
        blockManager.swapSuccessCallMethodList.Add( swapSuccessCallMethod = new CallMethod( gameObject, "SwapSuccessTutorial", string.Empty ));
    }
    /// <summary>
    /// Returns while resultFlag is set. After a successful swap, it only keeps the two swapped
    /// cells and their hide sprites lifted.
    /// </summary>
    private void UpdateTutorialSpecial(){
        if( stageModeManager.resultFlag ){
            return;
        }
        // These two cells are lifted on every frame from the swap until the judge handler switches
        // steps.
        if( swapSuccess ){
            blockManager.blocks[5, 4].sprite.depth = 20;
            blockManager.blocks[5, 4].hideSprite.depth = 21;
            blockManager.blocks[6, 4].sprite.depth = 20;
            blockManager.blocks[6, 4].hideSprite.depth = 21;
            return;
        }
        if( ( blockManager.releaseTotal == 0 )&&
            ( blockManager.comboCount == 0 ) ){
            messageWindow.openFlag = true;
        }
        // hintBlockA is the lower cell [6,4] here, the reverse of the order used on stage 4.
        blockManager.hintBlockB = blockManager.blocks[5, 4];
        blockManager.hintBlockA = blockManager.blocks[6, 4];
        if( blockManager.hintBlockA != null ){
            blockManager.hintTime = 0.1f;
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintBlockA.hideSprite.depth = 21;
            blockManager.hintBlockB.hideSprite.depth = 21;
            blockManager.hintMark.depth = 22;
            for( int y = 0; y < blockManager.blockTotalX; y++ ){
                for( int x = 0; x < blockManager.blockTotalY; x++ ){
                    if( ( blockManager.blocks[x, y] != blockManager.hintBlockA ) && ( blockManager.blocks[x, y] != blockManager.hintBlockB ) ){
                        blockManager.blocks[x, y].catchForgive = false;
                    } else {
                        blockManager.blocks[x, y].catchForgive = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// On every frame, it lifts every block whose type is not 0 to depth 20, with its hide sprite
    /// at 21, and reopens the text when the board is idle.
    /// </summary>
    private void UpdateTutorialSpecial2(){
        if( stageModeManager.resultFlag ){
            return;
        }
        if( ( blockManager.releaseTotal == 0 )&&
            ( blockManager.comboCount == 0 ) ){
            messageWindow.openFlag = true;
        }
        for( int y = 0; y < blockManager.blockTotalY; y++ ){
            for( int x = 0; x < blockManager.blockTotalX; x++ ){
                if( blockManager.blocks[y, x].type != 0 ){
                    blockManager.blocks[y, x].sprite.depth = 20;
                    blockManager.blocks[y, x].hideSprite.depth = 21;
                }
            }
        }
        // A mouse-button press while the text is open ends the lesson through
        // JudgeTimingTutorialSpecial2.
        if( messageWindow.openFlag ){
            if( Input.GetMouseButtonDown( 0 ) ){
                JudgeTimingTutorialSpecial2();
            }
        }
    }
    /// <summary>
    /// Stays registered after the lesson ends, so the UpdateDummy check stops a later judge from
    /// restarting the second step. Otherwise it puts depths back to 0 (hide sprites to 1), sets
    /// hintTime to 5, changes the text, hides the fingers and installs UpdateTutorialSpecial2.
    /// </summary>
    private void JudgeTimingTutorialSpecial(){
        // Delegate equality compares both the target and the method, so this matches the
        // UpdateDummy installed by JudgeTimingTutorialSpecial2 or by Init.
        if( updateFunc == UpdateDummy ){
            return;
        }
        for( int y = 0; y < blockManager.blockTotalY; y++ ){
            for( int x = 0; x < blockManager.blockTotalX; x++ ){
                blockManager.blocks[y, x].sprite.depth = 0;
                blockManager.blocks[y, x].hideSprite.depth = 1;
            }
        }
        blockManager.hintTime = 5f;
        messageWindow.text = LocalizationCustom.Get( "433", LocalizationCustom.LocalizeType.Normal );
        // SetFinger is not called again on this stage, so the fingers stay hidden for the rest of
        // the lesson.
        fingers.SetActive( false );
        updateFunc = UpdateTutorialSpecial2;
    }

    /// <summary>
    /// Ends the stage 6 lesson. It puts depths back to 0, turns catchForgive back on for every
    /// block, closes the text and installs the no-op step.
    /// </summary>
    private void JudgeTimingTutorialSpecial2(){
        for( int y = 0; y < blockManager.blockTotalY; y++ ){
            for( int x = 0; x < blockManager.blockTotalX; x++ ){
                blockManager.blocks[y, x].sprite.depth = 0;
                blockManager.blocks[y, x].catchForgive = true;
            }
        }
        messageWindow.openFlag = false;
        updateFunc = UpdateDummy;
    }

    /// <summary>
    /// Stage 8 lesson (text 434). It points a still finger at the hammer button and finishes once
    /// the saved hammer count changes from the snapshot taken here.
    /// </summary>
    private void TutorialHammer(){              // 索引を確認する
        if( StageData.stageNumber != 8 || SaveData.instance.data.stageStars.Count >= 8 ){
            return;
        }
        updateFunc = UpdateTutorialHammer;
        messageWindow.openFlag = true;
        // いろいろ移動する系はこれで
        messageWindow.text = LocalizationCustom.Get( "434", LocalizationCustom.LocalizeType.Normal );
        // The text is raised to y 225, as in the second stage 1 step.
        messageObject.transform.localPosition = Vector3.up * 225f;

        menuFillter.SetActive( false );
        // ハンマーのdepthをSetして、点滅を無くす
        stageModeManager.hammerPanel.depth = 8;
        // The panel is switched off and on again immediately after its depth is changed.
        stageModeManager.hammerPanel.gameObject.SetActive( false );
        stageModeManager.hammerPanel.gameObject.SetActive( true );

        hammerPos = stageModeManager.hammerObject.transform.localPosition;
        // Vector3.back is (0, 0, -1), so the button moves 1000 units toward negative z.
        // UpdateTutorialHammer puts hammerPos back once the hammer is in use.
        stageModeManager.hammerObject.transform.localPosition += Vector3.back * 1000f;

		// The finger y depends on DiamondShop.BannerDisp: -198 when it is set, -265 when it is
		// not, always at x 192 and rotated 180° about z. Start and goal are equal, so it stays
		// still even with moveFlag true.
		if( DiamondShop.BannerDisp ){
        SetFinger( new Vector3( 192f, -198f, 0f ), new Vector3( 192f, -198f, 0f ), new Vector3( 0f, 0f, -180f ), true );
		}
		else{
        SetFinger( new Vector3( 192f, -265f, 0f ), new Vector3( 192f, -265f, 0f ), new Vector3( 0f, 0f, -180f ), true );
        }
        // Raises the saved count to at least 1 before taking the snapshot. For example, a saved 0
        // becomes 1, and the snapshot is then 1.
        if( SaveData.instance.data.hammerPoint <= 0 ){
            SaveData.instance.data.hammerPoint = 1;
        }
        // UpdateTutorialHammer compares against this value on every frame.
        hammerPoint = SaveData.instance.data.hammerPoint;
    }

    /// <summary>
    /// Returns while resultFlag is set or after a successful swap. Otherwise it reopens the text
    /// when the board is idle and switches the layout depending on whether the hammer is in use.
    /// </summary>
    private void UpdateTutorialHammer(){
        if( stageModeManager.resultFlag ){
            return;
        }
        if( swapSuccess ){
            return;
        }
        if( ( blockManager.releaseTotal == 0 )&&
		    ( blockManager.comboCount == 0 ) ){
		    messageWindow.openFlag = true;
        }
        // Before the hammer is taken: every block goes down to depth 0 with its plate at -1 and
        // catchForgive cleared, the hammer sprite and its count text go up to 20/21, and the
        // finger is shown.
        if( stageModeManager.useHammerFlagValue == false ){
            for( int y = 0; y < blockManager.blockTotalX; y++ ){
                for( int x = 0; x < blockManager.blockTotalY; x++ ){
                    blockManager.blocks[x, y].sprite.depth = 0;
                    blockManager.blocks[x, y].plateSprite.depth = -1;
                    blockManager.blocks[x, y].catchForgive = false;
                }
            }
            stageModeManager.hammerSprite.depth = 20;
            stageModeManager.restHammerText.depth = 21;
            fingers.SetActive( true );
        } else {
            // With the hammer in use: blocks go to 21 over plates at 20, the hammer goes above
            // them at 22/23, the finger is hidden and the button goes back to its saved position.
            for( int y = 0; y < blockManager.blockTotalX; y++ ){
                for( int x = 0; x < blockManager.blockTotalY; x++ ){
                    blockManager.blocks[x, y].sprite.depth = 21;
                    blockManager.blocks[x, y].plateSprite.depth = 20;
                }
            }
            stageModeManager.hammerSprite.depth = 22;
            stageModeManager.restHammerText.depth = 23;
            fingers.SetActive( false );
            // ハンマーのベクトルの位置を動かす
            stageModeManager.hammerObject.transform.localPosition = hammerPos;
        }
        // Any difference between the saved hammer count and the snapshot ends the lesson.
        if( hammerPoint != SaveData.instance.data.hammerPoint ){
            JudgeTimingTutorialHammer();
        }
    }

    /// <summary>
    /// Ends the hammer lesson. It installs the no-op step, puts the hammer sprite and text back to
    /// 5/6, lowers the board with plates at -1, turns catchForgive back on, closes the text and
    /// hides the footer items.
    /// </summary>
    private void JudgeTimingTutorialHammer(){
        updateFunc = UpdateDummy;
        for( int y = 0; y < blockManager.blockTotalY; y++ ){
            for( int x = 0; x < blockManager.blockTotalX; x++ ){
                stageModeManager.hammerSprite.depth = 5;
                stageModeManager.restHammerText.depth = 6;
                blockManager.blocks[y, x].sprite.depth = 0;
                blockManager.blocks[y, x].plateSprite.depth = -1;
                blockManager.blocks[y, x].catchForgive = true;
            }
        }
        messageWindow.openFlag = false;
        stageModeManager.footerItem.SetActive( false );
    }

    /// <summary>
    /// Stage 10 lesson (text 435). It lifts blocks of type 14 once and hints the vertical swap
    /// [4,4]/[5,4] with a slide at x 32. The first judge ends it.
    /// </summary>
    private void InitTutorial010(){     // おにぎりの見方
        if( StageData.stageNumber != 10 || SaveData.instance.data.stageStars.Count >= 10 ){
            return;
        }
        stageModeManager.footerItem.SetActive( false );
        InitUpdateTutorial010();
        updateFunc = UpdateTutorial010;
        SetFinger( new Vector3( 32f, 38.5f, 0f ), new Vector3( 32f, -14.5f, 0f ), Vector3.forward * 60f, true );
        blockManager.judgeTimingCallMethodList.Add( new CallMethod( gameObject, "JudgeTimingTutorial010", string.Empty ));
    }
    private void InitUpdateTutorial010(){
        if( stageModeManager.resultFlag ){
            return;
        }
        messageWindow.openFlag = true;
        messageWindow.text = LocalizationCustom.Get( "435", LocalizationCustom.LocalizeType.Normal );
        flag = true;
	}
    /// <summary>
    /// The type 14 pass runs once through flag. The hint pair, its neighbours [5,3] and [5,5], and
    /// the catchForgive restriction are re-applied on every frame until the judge.
    /// </summary>
    private void UpdateTutorial010(){
        if( flag ){
		    for( int y = 0; y < blockManager.blockTotalY; y++ ){
			    for( int x = 0; x < blockManager.blockTotalX; x++ ){
				    if( blockManager.blocks[y, x].type == 14 ){
    			    	blockManager.blocks[y, x].sprite.depth = 20;
                    }
                }
            }
            flag = false;
        }
    	// The hint pair is reassigned every frame, so BlockManager keeps hinting the same swap
    	// while this step is active.
    	blockManager.hintBlockA = blockManager.blocks[4, 4];
    	blockManager.hintBlockB = blockManager.blocks[5, 4];
        if( blockManager.hintBlockA != null ){
	    	blockManager.hintTime = 0.1f;
	    	blockManager.hintBlockA.sprite.depth = 20;
    		blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintMark.depth = 22;

	    	blockManager.blocks[5, 3].sprite.depth = 20;
	    	blockManager.blocks[5, 5].sprite.depth = 20;

	        for( int y = 0; y < blockManager.blockTotalX; y++ ){
		        for( int x = 0; x < blockManager.blockTotalY; x++ ){
			        if( ( blockManager.blocks[x, y] != blockManager.hintBlockA ) && ( blockManager.blocks[x, y] != blockManager.hintBlockB ) ){
                        blockManager.blocks[x, y].catchForgive = false;
                    } else {
                        blockManager.blocks[x, y].catchForgive = true;
                    }
                }
            }
    	}
    }

    /// <summary>
    /// Ends the stage 10 lesson. It installs the no-op step, puts depths back to 0, turns
    /// catchForgive back on everywhere, closes the text and sets hintTime to 5.
    /// </summary>
    private void JudgeTimingTutorial010(){
        updateFunc = UpdateDummy;
    	for( int y = 0; y < blockManager.blockTotalY; y++ ){
		    for( int x = 0; x < blockManager.blockTotalX; x++ ){
			    blockManager.blocks[y, x].sprite.depth = 0;
        		blockManager.blocks[y, x].catchForgive = true;
    		}
        }
    	messageWindow.openFlag = false;
        blockManager.hintTime = 5f;
    }

    /// <summary>
    /// Sets catchForgive to the same value on every block. SwapSuccessTutorial uses it to clear the
    /// flag.
    /// </summary>
    private void SetForgive( bool flag ){
        for( int y = 0; y < blockManager.blockTotalY; y++ ){
		    for( int x = 0; x < blockManager.blockTotalX; x++ ){
			    blockManager.blocks[y, x].catchForgive = flag;
            }
        }
    }

    /// <summary>
    /// Stage 15 lesson (text 436). The text is placed at y 260, with a still, unrotated finger at
    /// (175, 305). There are no board callbacks.
    /// </summary>
    private void InitTutorial015(){     // 停滞するブロックの見方
        if( StageData.stageNumber != 15 || SaveData.instance.data.stageStars.Count >= 15 ){
            return;
        }
        InitUpdateTutorial015();
        updateFunc = UpdateTutorial015;
        // This text position is higher than the 225 used by the stage 1 and stage 8 lessons.
        messageObject.transform.localPosition = Vector3.up * 260f;
        SetFinger( new Vector3( 175f, 305f, 0f ), Vector3.zero, Vector3.zero, false );
    }
    private void InitUpdateTutorial015(){
        if( stageModeManager.resultFlag ){
            return;
        }
        messageWindow.openFlag = true;
        messageWindow.text = LocalizationCustom.Get( "436", LocalizationCustom.LocalizeType.Normal );
	}
    /// <summary>
    /// A mouse-button press only closes the text. The step stays installed and does nothing more
    /// once the text is closed.
    /// </summary>
    private void UpdateTutorial015(){
        if( messageWindow.openFlag ){
            if( Input.GetMouseButtonDown( 0 ) ){
                messageWindow.openFlag = false;
            }
        }
    }

    /// <summary>
    /// Stage 37 lesson (text 437). It lifts blocks of type 17 and hints the swap [1,7]/[2,7] with a
    /// downward slide at x 188. The first judge ends it.
    /// </summary>
    private void InitTutorial037(){     // ブリリアントの見方
        if( StageData.stageNumber != 37 || SaveData.instance.data.stageStars.Count >= 37 ){
            return;
        }
        stageModeManager.footerItem.SetActive( false );
        InitUpdateTutorial037();
        updateFunc = UpdateTutorial037;
        SetFinger( new Vector3( 188f, 194.5f, 0f ), new Vector3( 188f, 142.5f, 0f ), Vector3.forward * 60f, true );
        blockManager.judgeTimingCallMethodList.Add( new CallMethod( gameObject, "JudgeTimingTutorial037", string.Empty ));
    }
    private void InitUpdateTutorial037(){
        if( stageModeManager.resultFlag ){
            return;
        }
        messageWindow.openFlag = true;
        messageWindow.text = LocalizationCustom.Get( "437", LocalizationCustom.LocalizeType.Normal );
        flag = true;
    }
    /// <summary>
    /// The type 17 pass runs once through flag and lifts both the sprite and the hide sprite. The
    /// hint pair and the catchForgive restriction are re-applied on every frame until the judge.
    /// </summary>
    private void UpdateTutorial037(){
        if( flag ){
            for( int y = 0; y < blockManager.blockTotalY; y++ ){
                for( int x = 0; x < blockManager.blockTotalX; x++ ){
                    if( blockManager.blocks[y, x].type == 17 ){
                        // カードの下から2番目を強調
                        blockManager.blocks[y, x].sprite.depth = 20;
                        blockManager.blocks[y, x].hideSprite.depth = 21;
                    }
                }
            }
            flag = false;
        }
        // This pair sits near the top of the grid, matching the finger slide from y 194.5 to
        // 142.5.
        blockManager.hintBlockA = blockManager.blocks[1, 7];
        blockManager.hintBlockB = blockManager.blocks[2, 7];
        if( blockManager.hintBlockA != null ){
            blockManager.hintTime = 0.1f;
            blockManager.hintBlockA.sprite.depth = 20;
            blockManager.hintBlockB.sprite.depth = 20;
            blockManager.hintMark.depth = 22;

            for( int y = 0; y < blockManager.blockTotalX; y++ ){
                for( int x = 0; x < blockManager.blockTotalY; x++ ){
                    if( ( blockManager.blocks[x, y] != blockManager.hintBlockA ) && ( blockManager.blocks[x, y] != blockManager.hintBlockB ) ){
                        blockManager.blocks[x, y].catchForgive = false;
                    } else {
                        blockManager.blocks[x, y].catchForgive = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Ends the stage 37 lesson. It installs the no-op step, puts depths back to 0, turns
    /// catchForgive back on everywhere, closes the text and sets hintTime to 5.
    /// </summary>
    private void JudgeTimingTutorial037(){
        updateFunc = UpdateDummy;
        for( int y = 0; y < blockManager.blockTotalY; y++ ){
            for( int x = 0; x < blockManager.blockTotalX; x++ ){
                blockManager.blocks[y, x].sprite.depth = 0;
                blockManager.blocks[y, x].catchForgive = true;
            }
        }
        messageWindow.openFlag = false;
        blockManager.hintTime = 5f;
    }

    /// <summary>
    /// Difficult-world stage 1 lesson, run only while the difficult star list is empty. It shows
    /// text 484 with no finger and no board callbacks.
    /// </summary>
    private void InitTutorialDifficult001(){
        if( DifficultStageData.stageNumber != 1 || SaveData.instance.stageStarsData.difficult.Count >= 1 ){
            return;
        }
        messageWindow.openFlag = true;
        messageWindow.text = LocalizationCustom.Get( "484", LocalizationCustom.LocalizeType.Normal );
        updateFunc = UpdateTutorialDifficult001;
    }

    /// <summary>
    /// A mouse-button press closes the text and lowers the whole board. The step stays installed,
    /// though, and the fixed blocks below are lifted again on every frame.
    /// </summary>
    private void UpdateTutorialDifficult001(){
        if( messageWindow.openFlag ){
            if( Input.GetMouseButtonDown( 0 ) ){
                messageWindow.openFlag = false;
                for( int y = 0; y < blockManager.blockTotalY; y++ ){
                    for( int x = 0; x < blockManager.blockTotalX; x++ ){
                        blockManager.blocks[y, x].sprite.depth = 0;
                    }
                }
            }
        }
        // These fixed cells go back to depth 20 on every frame, including after the text is
        // closed, so they stay above depth 0.
        if( blockManager != null ){
            // 味噌汁
            blockManager.blocks[3, 4].sprite.depth = 20;
            // 金塊
            blockManager.blocks[5, 2].sprite.depth = 20;
            // にんじん
            blockManager.blocks[5, 6].sprite.depth = 20;
            // ワイン
            blockManager.blocks[5, 2].sprite.depth = 20;
            // マグロ
            blockManager.blocks[7, 4].sprite.depth = 20;
        }

    }
    
    /// <summary>
    /// 特殊ステージのチュートリアル（カゴ攻撃）
    /// </summary>
    private void InitTutorialGimmick() {
        // Each listed stage opens a gimmick sheet named by the localized Sprite70 string with a
        // number appended; stage 76, for example, passes that string followed by "4". Any other
        // stage does nothing here.
        switch (StageData.stageNumber) {
            case 61:
                OpenGimmickTutorial(LocalizationCustom.Get("Sprite70", LocalizationCustom.LocalizeType.Normal) + "3");
                break;
            case 76:
                OpenGimmickTutorial(LocalizationCustom.Get("Sprite70", LocalizationCustom.LocalizeType.Normal) + "4");
                break;
            case 106:
                OpenGimmickTutorial(LocalizationCustom.Get("Sprite70", LocalizationCustom.LocalizeType.Normal) + "5");
                break;
            case 201:
                OpenGimmickTutorial(LocalizationCustom.Get("Sprite70", LocalizationCustom.LocalizeType.Normal) + "6");
                break;
            case 236:
                OpenGimmickTutorial(LocalizationCustom.Get("Sprite70", LocalizationCustom.LocalizeType.Normal) + "7");
                break;
            case 246:
                OpenGimmickTutorial(LocalizationCustom.Get("Sprite70", LocalizationCustom.LocalizeType.Normal) + "8");
                break;
            case 311:
                OpenGimmickTutorial(LocalizationCustom.Get("Sprite70", LocalizationCustom.LocalizeType.Normal) + "9");
                break;
            case 336:
                OpenGimmickTutorial(LocalizationCustom.Get("Sprite70", LocalizationCustom.LocalizeType.Normal) + "10");
                break;
            case 378:
                OpenGimmickTutorial(LocalizationCustom.Get("Sprite70", LocalizationCustom.LocalizeType.Normal) + "11");
                break;
            case 403:
                OpenGimmickTutorial(LocalizationCustom.Get("Sprite70", LocalizationCustom.LocalizeType.Normal) + "12");
                break;
        }
    }
    /// <summary>
    /// Optional sheet object shown by OpenGimmickTutorial. When it is null, that step is skipped.
    /// </summary>
    [SerializeField] GameObject gimmickTutorial = null;
    /// <summary>
    /// Optional loader that receives the sheet name through Set. When it is null, that step is
    /// skipped.
    /// </summary>
    [SerializeField] ResourcesBytesLoader gimmickTutorialResources = null;
    /// <summary>
    /// カゴチュートリアルを開く
    /// </summary>
    private void OpenGimmickTutorial(string paperName) {
        //チュートリアルを見終わっていたら、開かない
        if (SaveData.instance.data.stageStars.Count >= StageData.stageNumber) {
            // Skips when stageStars already has at least as many entries as the stage number; for
            // example, stage 61 with 61 entries opens nothing.
            return;
        }
        //サムネイル設定
        if (gimmickTutorialResources != null) {
            // The sheet name is passed on unchanged to the loader, before the sheet object is
            // shown.
            gimmickTutorialResources.Set(paperName);
        }
        //ペーパーのGameobjectがあれば表示
        if (gimmickTutorial != null) {
            gimmickTutorial.SetActive(true);
        }

        //メッセージの削除
        if (messageObject != null) {
            // The regular message object is hidden while the sheet is shown.
            messageObject.SetActive(false);
        }

        // openFlag is still set even though the message object is hidden, because
        // UpdateTutorialGimmick waits on it for the closing press.
        messageWindow.openFlag = true;
        updateFunc = UpdateTutorialGimmick;
    }

    /// <summary>
    /// カゴチュートリアル 更新
    /// クリックされるとプレイ画面に切り替えを行う
    /// </summary>
    private void UpdateTutorialGimmick() {
        // Clears catchForgive on every block on every frame until the press. It then turns it back
        // on for all blocks and installs the no-op step.
        SetCatchForgive(false);
        if (messageWindow.openFlag) {
            if (Input.GetMouseButtonDown(0)) {
                messageWindow.openFlag = false;
                SetCatchForgive(true);
                updateFunc = UpdateDummy;
            }
        }
    }
    /// <summary>
    /// キャッチ 設定
    /// </summary>
    private void SetCatchForgive(bool flag) {
        // Same effect as SetForgive, but with the column loop outside and the row loop inside.
        for (int x = 0; x < blockManager.blockTotalX; x++) {
            for (int y = 0; y < blockManager.blockTotalY; y++) {
                blockManager.blocks[y, x].catchForgive = flag;
            }
        }
    }
}
