// Own code: BlockManager, the puzzle board of the scene "Stage": cells built from the stage text, swaps, lines released, falling and refilling, combos, special blocks and the goal counters.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The board: blocks[row, column] (row 0 at the top), blockTotalY x blockTotalX cells made from
/// blockBase, each cell a Block with its sprite, hideSprite (the mark over it) and plateSprite.
/// The cells stay; what is in them moves. The scene sends NGUI's OnPress/OnDrag to a cell: a drag
/// to a neighbour swaps the two, and a swap that lines up three or more of a colour releases them
/// (judge), then blocks fall and new ones come in from above, and every new line is one more
/// combo. The stage text (StageData Blocks) is 11 rows of 9 codes, CreateBlock.ModeString's codes
/// plus 'l' (a block on a loop plate) and 'c' (a colour flower); the two border rows are not
/// cells. A second 11x9 layer after it may fix a cell's colour ('1'..'6'; '0' random).
/// </summary>
public class BlockManager : MonoBehaviour {

	/// <summary>
	/// What a cell holds. 0..23 follow the stage codes (CreateBlock.ModeString); the plate codes
	/// only say the cell has a plate. The rest are made on the board or brought as items.
	/// </summary>
	public enum Type {
		/// <summary>
		/// The numeric value of each member is what Block.type stores and what indexes
		/// blockAttributeList, so inserting a member shifts every later value and the table built
		/// in CreateAttributeList must follow.
		/// </summary>
		Normal,					// '0'
		NormalPlate,			// '1'
		NormalPlate2,			// '2'
		Stone,					// '3' 隣が消えると壊れる
		StonePlate,				// '4'
		StonePlate2,			// '5'
		Lock,					// '6' 鍵つき（動かない、消すと鍵だけ外れる）
		LockPlate,				// '7'
		LockPlate2,				// '8'
		HardStone,				// 'd' 2回で壊れる
		HardStonePlate,			// 'e'
		HardStonePlate2,		// 'f'
		Empty,					// 'g' マスなし
		LockSameColorRelease,	// 'h' 鍵つきの虹
		RibbonX,				// 'x' リボン（消すとリボンだけ外れる）
		/// <summary>
		/// Only the overlay's angle tells the two ribbons apart: UpdateSprite turns RibbonY's
		/// hideSprite by 90 degrees.
		/// </summary>
		RibbonY,				// 'y'
		Wall,					// 'z' 壊れない
		Brilliant,				// '&' 隣が消えると取れる
		Clover,					// '%' 隣が消えると集まる
		Seed,					// '種' 隣が消えると花になる
		/// <summary>
		/// SetCode gives the three enemies 3, 5 and 7 lives; all three share Enemy3's attribute
		/// object, so enemyFlag holds for each of them.
		/// </summary>
		Enemy3,					// '!' 隣が3回消えると倒れる
		Enemy5,					// '#'
		Enemy7,					// '$'
		/// <summary>
		/// Judge collects it only when it is the lowest cell of its column that is not Empty.
		/// </summary>
		ClearBlock,				// 'a' 一番下まで落とすと消える
		HorizontalRelease,		// 横一列を消す（横に4つ）
		VerticalRelease,		// 縦一列を消す（縦に4つ）
		Bomb,					// まわりを消す（L字・T字、アイテム）
		SameColorRelease,		// 入れかえた色をすべて消す（5つ、アイテム）
		CrossRelease,			// 縦横を消す（アイテム）
		/// <summary>
		/// Release adds AddTimeSeconds when the time gauge has a maxTime above zero, and
		/// AddTouchNum touches otherwise.
		/// </summary>
		AddTime,				// 消すと手数（時間ステージは時間）が増える（アイテム）
		Slow,					// 消すと時間がしばらくゆっくりになる（アイテム）
		Flower,					// 種から咲く
		ColorFlower,			// 'c' 同じ色が隣で消えると集まる
		/// <summary>
		/// The member count; it sizes the attribute array, so it must stay last.
		/// </summary>
		Total,
	}

	/// <summary>What a block type does, indexed by Type.</summary>
	public class BlockAttribute {
		/// <summary>
		/// Set after construction, and only on ClearBlock's entry.
		/// </summary>
		public bool clearBlockFlag;		// 下まで落とすと消える
		/// <summary>
		/// Set on Enemy3's entry, the object Enemy5 and Enemy7 also point to.
		/// </summary>
		public bool enemyFlag;			// 敵
		public bool colorFlag;			// 色があり、そろうと消える
		public bool moveFlag;			// 入れかえられ、落ちる
		/// <summary>
		/// Drawn only while the block has no colour (color &lt; 0); a coloured block shows its
		/// ColorSpriteName entry.
		/// </summary>
		public string spriteName;		// 色のない絵
		/// <summary>
		/// For enemies UpdateSprite appends the remaining life to this name.
		/// </summary>
		public string hideSpriteName;	// 重ねる絵

		/// <summary>
		/// clearBlockFlag and enemyFlag start false; CreateAttributeList sets them afterwards.
		/// </summary>
		public BlockAttribute(bool colorFlag, bool moveFlag, string spriteName, string hideSpriteName) {
			this.colorFlag = colorFlag;
			this.moveFlag = moveFlag;
			this.spriteName = spriteName;
			this.hideSpriteName = hideSpriteName;
		}
	}

	/// <summary>One cell of the board. NGUI's touch messages on it reach the board.</summary>
	public class Block : MonoBehaviour {
		/// <summary>
		/// A Block is a fixed cell cloned from blockBase. SwapContent exchanges only type, color,
		/// life and vacant between cells, so plateLife, loopPlate, loopPlateOn and catchForgive
		/// stay with the cell while its content moves.
		/// </summary>
		public UISprite sprite;			// ブロック
		public UISprite hideSprite;		// 重ねる絵（特殊ブロックの印、鍵、リボン、敵の残り）
		public UISprite plateSprite;	// パネル
		/// <summary>
		/// 1 or 2 from the stage codes; each Release in this cell takes one off, and plateTotal
		/// drops when it reaches 0.
		/// </summary>
		public int plateLife;			// パネルの残り（0 = なし）
		public bool catchForgive = true;	// つかめる（チュートリアルが止める）
		public int type;				// Type

		[HideInInspector] public int color = -1;	// 色（-1 = なし）
		[HideInInspector] public int life;			// 敵と石の残り
		/// <summary>
		/// Set by FinishRelease for the cells just released; Fall fills them again, so a vacant
		/// cell is neither Movable nor Fixed.
		/// </summary>
		[HideInInspector] public bool vacant;		// 消えて空いている
		[HideInInspector] public bool loopPlate;	// ループパネルのマス
		[HideInInspector] public bool loopPlateOn;	// ループパネルが点いている
		[HideInInspector] public int x;
		[HideInInspector] public int y;
		/// <summary>
		/// In the sprite's local units; MoveSprites brings it to zero at MoveSpeed, which is how
		/// swaps and falls are animated while the data has already moved.
		/// </summary>
		[HideInInspector] public Vector3 offset;	// 絵の本来の位置からのずれ（0へ戻っていく）
		[HideInInspector] public Vector3 spriteHome;
		[HideInInspector] public Vector3 hideSpriteHome;
		[HideInInspector] public BlockManager blockManager;

		/// <summary>
		/// NGUI sends press and release here; Press clears pressBlock on both, so a drag after the
		/// finger is lifted does nothing.
		/// </summary>
		void OnPress(bool isDown) {
			blockManager.Press(this, isDown);
		}

		void OnDrag(Vector2 delta) {
			blockManager.Drag(this, delta);
		}
	}

	/// <summary>
	/// A maximal straight stretch of three or more Matchable cells of one colour, as FindRuns finds
	/// it, cells ordered from the lower index.
	/// </summary>
	class Run {
		public List<Block> cells = new List<Block>();
		public bool horizontal;
	}

	/// <summary>
	/// Update drives the cycle: Idle, Swap (set in Drag), then SwapBack or Release (set in Judge),
	/// Fall (set in FinishRelease), then Judge again until FinishCombo returns to Idle. Hammer and
	/// Bonus go straight from a call to Judge.
	/// </summary>
	enum State {
		Idle,
		Swap,
		SwapBack,
		Release,
		Fall,
	}

	/// <summary>Items chosen before play (stage select); placed on the board at the start.</summary>
	public static List<Type> startCreateBlocks = new List<Type>();

	/// <summary>
	/// Only a template: CreateStage clones it for every cell and then deactivates it.
	/// </summary>
	public Block blockBase;				// マスの元（シーン）
	public StageModeManager stageModeManager;
	public UISprite hintMark;			// ヒントの印
	public float hintTime = 5f;			// 何もしないでヒントが出るまでの秒数

	[HideInInspector] public Block[,] blocks;
	[HideInInspector] public int blockTotalX;
	[HideInInspector] public int blockTotalY;
	[HideInInspector] public Block hintBlockA;
	[HideInInspector] public Block hintBlockB;
	/// <summary>
	/// Set to releaseList.Count in Judge and reset to 0 in FinishRelease.
	/// </summary>
	[HideInInspector] public int releaseTotal;	// 消えている途中のブロック数
	/// <summary>
	/// Raised by each Judge that releases something, so it multiplies the score of every cascade
	/// after the first.
	/// </summary>
	[HideInInspector] public int comboCount;	// 入れかえから続いた判定の回数（終わると0）

	/// <summary>
	/// Sent through Call at each Judge that has something to release, before comboCount is raised.
	/// </summary>
	public List<CallMethod> judgeTimingCallMethodList = new List<CallMethod>();
	/// <summary>
	/// Sent only when a combo of at least one Judge ends.
	/// </summary>
	public List<CallMethod> comboFinishCallMethodList = new List<CallMethod>();
	/// <summary>
	/// Sent when a swap is kept, before restTouch is lowered.
	/// </summary>
	public List<CallMethod> swapSuccessCallMethodList = new List<CallMethod>();
	/// <summary>
	/// The plate and enemy entries share objects with their base type, so changing one entry
	/// changes its aliases too.
	/// </summary>
	public List<BlockAttribute> blockAttributeList = CreateAttributeList();

	// ゴールの残り
	[HideInInspector] public int plateTotal;
	/// <summary>
	/// Counted by CountGoals and lowered as releases happen; loopPlateTotal counts lit loop plates
	/// and can rise again.
	/// </summary>
	[HideInInspector] public int clearBlockExist;
	[HideInInspector] public int enemyTotal;
	[HideInInspector] public int flowerNeed;
	[HideInInspector] public int colorflowerNeed;
	[HideInInspector] public int ribbonTotal;
	[HideInInspector] public int loopPlateTotal;
	[HideInInspector] public int cloverNeed;

	/// <summary>
	/// The distance between neighbouring cells in their parent's local space; SetMoveOffset divides
	/// it by the cell's scale to get sprite offsets.
	/// </summary>
	protected float blockOffsetX = 52.0f;
	protected float blockOffsetY = 52.0f;

	/// <summary>
	/// The stage text is Rows * Columns = 99 codes; with the colour layer it is 198.
	/// </summary>
	const int Columns = 9;			// 1行の文字数
	const int Rows = 11;			// 枠の2行を含む行数
	const int ColorMax = 6;
	const int BlockScore = 10;
	/// <summary>
	/// Compared with the drag deltas summed since the press.
	/// </summary>
	const float DragDistance = 20f;		// 入れかえになるドラッグの長さ
	const float MoveSpeed = 780f;		// 絵が動く速さ（1秒あたり）
	const float ReleaseTime = 0.2f;		// 消える演出の秒数
	const int AddTouchNum = 5;			// AddTimeで増える手数
	const float AddTimeSeconds = 10f;	// AddTimeで増える秒数
	const float SlowSeconds = 10f;		// Slowの続く秒数

	/// <summary>
	/// Indexed by colour 0..5, so it must hold ColorMax names.
	/// </summary>
	static readonly string[] ColorSpriteName = { "block_1_1", "block_2_1", "block_3_1", "block_4_1", "block_5_1", "block_7_1" };

	/// <summary>
	/// Replaced in CreateStage by the stage's colour count clamped to 1..6; new and random colours
	/// are drawn from 0..colorTotal-1.
	/// </summary>
	int colorTotal = 5;
	State state = State.Idle;
	Block pressBlock;
	Vector2 dragDelta;
	/// <summary>
	/// The cells of the last swap; Judge places a special block created by that swap on one of
	/// them, then clears both so cascades use the middle of a run.
	/// </summary>
	Block swapA;
	Block swapB;
	float idleTimer;
	float releaseTimer;
	float slowTimer;
	/// <summary>
	/// The gauge speed to restore when the slow ends.
	/// </summary>
	float speedBeforeSlow;
	List<Block> releaseList = new List<Block>();

	/// <summary>No swap, release or fall is going on.</summary>
	public bool Idle {
		get { return state == State.Idle; }
	}

	/// <summary>
	/// Every Type gets an entry here, the plate and enemy codes by aliasing; a new Type without an
	/// entry leaves a null that every attribute lookup would reach.
	/// </summary>
	static List<BlockAttribute> CreateAttributeList() {
		BlockAttribute[] list = new BlockAttribute[(int)Type.Total];
		list[(int)Type.Normal] = new BlockAttribute(true, true, string.Empty, string.Empty);
		list[(int)Type.Stone] = new BlockAttribute(false, false, "block_11_1", string.Empty);
		list[(int)Type.Lock] = new BlockAttribute(true, false, string.Empty, "block_12_1");
		list[(int)Type.HardStone] = new BlockAttribute(false, false, "block_20_1", string.Empty);
		list[(int)Type.Empty] = new BlockAttribute(false, false, string.Empty, string.Empty);
		list[(int)Type.LockSameColorRelease] = new BlockAttribute(false, false, "block_19_1", "block_22_1");
		list[(int)Type.RibbonX] = new BlockAttribute(true, false, string.Empty, "block_27_1");
		list[(int)Type.RibbonY] = new BlockAttribute(true, false, string.Empty, "block_27_1");
		list[(int)Type.Wall] = new BlockAttribute(false, false, "block_23_1", string.Empty);
		list[(int)Type.Brilliant] = new BlockAttribute(false, true, "block_30_1", string.Empty);
		list[(int)Type.Clover] = new BlockAttribute(false, true, "block_31_1", string.Empty);
		list[(int)Type.Seed] = new BlockAttribute(false, true, "block_35_1", string.Empty);
		list[(int)Type.Enemy3] = new BlockAttribute(false, false, "block_29_1", "num_");
		list[(int)Type.ClearBlock] = new BlockAttribute(false, true, "block_8_1", string.Empty);
		list[(int)Type.HorizontalRelease] = new BlockAttribute(true, true, string.Empty, "block_9_1");
		list[(int)Type.VerticalRelease] = new BlockAttribute(true, true, string.Empty, "block_10_1");
		list[(int)Type.Bomb] = new BlockAttribute(true, true, string.Empty, "block_16_1");
		list[(int)Type.SameColorRelease] = new BlockAttribute(false, true, "block_19_1", string.Empty);
		list[(int)Type.CrossRelease] = new BlockAttribute(true, true, string.Empty, "block_14_1");
		list[(int)Type.AddTime] = new BlockAttribute(true, true, string.Empty, "move_plus");
		list[(int)Type.Slow] = new BlockAttribute(true, true, string.Empty, "block_17_1");
		list[(int)Type.Flower] = new BlockAttribute(false, true, "block_36_1", string.Empty);
		list[(int)Type.ColorFlower] = new BlockAttribute(false, true, string.Empty, "block_37_1");
		// the plate codes are their block's type
		list[(int)Type.NormalPlate] = list[(int)Type.NormalPlate2] = list[(int)Type.Normal];
		list[(int)Type.StonePlate] = list[(int)Type.StonePlate2] = list[(int)Type.Stone];
		list[(int)Type.LockPlate] = list[(int)Type.LockPlate2] = list[(int)Type.Lock];
		list[(int)Type.HardStonePlate] = list[(int)Type.HardStonePlate2] = list[(int)Type.HardStone];
		list[(int)Type.Enemy5] = list[(int)Type.Enemy7] = list[(int)Type.Enemy3];
		list[(int)Type.ClearBlock].clearBlockFlag = true;
		list[(int)Type.Enemy3].enemyFlag = true;
		return new List<BlockAttribute>(list);
	}

	#region 盤面を作る
	/// <summary>
	/// Builds the board of the stage being played (WorldManager.GetStageData), puts the items of
	/// startCreateBlocks on it and counts the goals.
	/// </summary>
	public void CreateStage() {
		// Stage numbers are 1-based; the stage data index is 0-based.
		int index = WorldManager.GetStageNumber() - 1;
		colorTotal = Mathf.Clamp(int.Parse(WorldManager.GetStageData(index, StageData.DataOffset.BlockColorTotal)), 1, ColorMax);
		string data = WorldManager.GetStageData(index, StageData.DataOffset.Blocks);
		// A colour layer exists when the text holds the 11x9 codes twice.
		bool colorLayer = data.Length >= Rows * Columns * 2;

		blockTotalX = Columns;
		// The two border rows of the text are not cells, leaving 9 rows.
		blockTotalY = Rows - 2;
		blocks = new Block[blockTotalY, blockTotalX];
		for (int y = 0; y < blockTotalY; y++) {
			for (int x = 0; x < blockTotalX; x++) {
				// Skips the top border row: cell (0,0) reads code 9, and its colour code at 99 + 9
				// = 108.
				int i = (y + 1) * Columns + x;
				Block block = Instantiate(blockBase, blockBase.transform.parent);
				block.gameObject.SetActive(true);
				Vector3 pos = blockBase.transform.localPosition;
				pos.x += blockOffsetX * x;
				pos.y -= blockOffsetY * y;
				block.transform.localPosition = pos;
				block.transform.localScale = blockBase.transform.localScale;
				block.name = "Block" + y + "_" + x;
				block.x = x;
				block.y = y;
				block.blockManager = this;
				// Captured before any offset, so SetSpritePosition can always add the offset to
				// the resting place.
				block.spriteHome = block.sprite.transform.localPosition;
				block.hideSpriteHome = block.hideSprite.transform.localPosition;
				blocks[y, x] = block;
				// Cells are made row by row, left to right, so the cells RandomColor looks at
				// (left and above) already exist.
				SetCode(block, data[i], colorLayer ? data[Rows * Columns + i] : '0');
			}
		}
		// Keeps the template from being drawn or receiving touches.
		blockBase.gameObject.SetActive(false);
		HideHint();
		hintBlockA = hintBlockB = null;

		// Each chosen item replaces a random plain, non-vacant block; coloured items keep that
		// block's colour. The loop stops early when no plain block is left.
		for (int i = 0; i < startCreateBlocks.Count; i++) {
			List<Block> normals = FindBlocks(Type.Normal);
			if (normals.Count == 0) {
				break;
			}
			Block block = normals[Random.Range(0, normals.Count)];
			block.type = (int)startCreateBlocks[i];
			if (!blockAttributeList[block.type].colorFlag) {
				block.color = -1;
			}
		}

		CountGoals();
		// FindMove also stores the first possible swap as the hint.
		if (!FindMove()) {
			Shuffle();
		}
		UpdateSprites();
	}

	/// <summary>
	/// Rebuilds a cell from one stage code: the first switch sets the plate, the second the
	/// content; codes with no case become a plain block.
	/// </summary>
	void SetCode(Block block, char code, char colorCode) {
		block.plateLife = 0;
		block.vacant = false;
		block.life = 0;
		switch (code) {
		case '1': case '4': case '7': case 'e':
			block.plateLife = 1;
			break;
		case '2': case '5': case '8': case 'f':
			block.plateLife = 2;
			break;
		}
		switch (code) {
		case '3': case '4': case '5': block.type = (int)Type.Stone; block.life = 1; break;
		case '6': case '7': case '8': block.type = (int)Type.Lock; break;
		case 'd': case 'e': case 'f': block.type = (int)Type.HardStone; block.life = 2; break;
		case 'g': block.type = (int)Type.Empty; break;
		case 'h': block.type = (int)Type.LockSameColorRelease; break;
		case 'x': block.type = (int)Type.RibbonX; break;
		case 'y': block.type = (int)Type.RibbonY; break;
		case 'z': block.type = (int)Type.Wall; break;
		case '&': block.type = (int)Type.Brilliant; break;
		case '%': block.type = (int)Type.Clover; break;
		case '種': block.type = (int)Type.Seed; break;
		case '!': block.type = (int)Type.Enemy3; block.life = 3; break;
		case '#': block.type = (int)Type.Enemy5; block.life = 5; break;
		case '$': block.type = (int)Type.Enemy7; block.life = 7; break;
		case 'a': block.type = (int)Type.ClearBlock; break;
		case 'c': block.type = (int)Type.ColorFlower; break;
		// A loop plate starts lit and is counted in loopPlateTotal by CountGoals.
		case 'l': block.type = (int)Type.Normal; block.loopPlate = true; block.loopPlateOn = true; break;
		default: block.type = (int)Type.Normal; break;
		}
		block.color = -1;
		// Colour flowers carry a colour although their attribute has none. A colour code '3' gives
		// colour 2; '0' or any code outside '1'..'6' gives a random colour.
		if (blockAttributeList[block.type].colorFlag || block.type == (int)Type.ColorFlower) {
			int fixedColor = colorCode - '1';
			block.color = fixedColor >= 0 && fixedColor < ColorMax ? fixedColor : RandomColor(block);
		}
	}

	/// <summary>A colour that makes no line with the two cells left of or above the block.</summary>
	int RandomColor(Block block) {
		// Tries the colours in cyclic order from a random start and rejects one that would
		// complete three with the two cells to the left or the two above. When all are rejected it
		// returns the start: with colorTotal 2, a left pair of 0 and an upper pair of 1 leave no
		// choice.
		int start = Random.Range(0, colorTotal);
		for (int i = 0; i < colorTotal; i++) {
			int c = (start + i) % colorTotal;
			bool left = block.x >= 2 && SameColor(blocks[block.y, block.x - 1], c) && SameColor(blocks[block.y, block.x - 2], c);
			bool up = block.y >= 2 && SameColor(blocks[block.y - 1, block.x], c) && SameColor(blocks[block.y - 2, block.x], c);
			if (!left && !up) {
				return c;
			}
		}
		return start;
	}

	/// <summary>
	/// Cells not yet made during the build are null.
	/// </summary>
	bool SameColor(Block block, int c) {
		return block != null && Matchable(block) && block.color == c;
	}

	/// <summary>
	/// Counts from scratch. flowerNeed counts seeds as well as flowers, since a seed must first
	/// turn into a flower and then be released.
	/// </summary>
	void CountGoals() {
		plateTotal = clearBlockExist = enemyTotal = flowerNeed = colorflowerNeed = ribbonTotal = loopPlateTotal = cloverNeed = 0;
		foreach (Block block in blocks) {
			if (block.plateLife > 0) plateTotal++;
			if (block.loopPlateOn) loopPlateTotal++;
			if (blockAttributeList[block.type].clearBlockFlag) clearBlockExist++;
			if (blockAttributeList[block.type].enemyFlag) enemyTotal++;
			if (block.type == (int)Type.Seed || block.type == (int)Type.Flower) flowerNeed++;
			if (block.type == (int)Type.ColorFlower) colorflowerNeed++;
			if (block.type == (int)Type.RibbonX || block.type == (int)Type.RibbonY) ribbonTotal++;
			if (block.type == (int)Type.Clover) cloverNeed++;
		}
	}

	List<Block> FindBlocks(Type type) {
		List<Block> list = new List<Block>();
		foreach (Block block in blocks) {
			if (!block.vacant && block.type == (int)type) {
				list.Add(block);
			}
		}
		return list;
	}
	#endregion

	#region タッチ
	/// <summary>
	/// In hammer mode the press itself uses the hammer; otherwise the block is only remembered for
	/// Drag when the tutorial allows it and it can move.
	/// </summary>
	void Press(Block block, bool isDown) {
		pressBlock = null;
		if (!isDown || state != State.Idle || !stageModeManager.CanTouch()) {
			return;
		}
		if (stageModeManager.useHammerFlagValue) {
			Hammer(block);
			return;
		}
		if (block.catchForgive && Movable(block)) {
			pressBlock = block;
			dragDelta = Vector2.zero;
		}
	}

	/// <summary>
	/// Turns a drag of at least DragDistance into a swap with the neighbour in the dominant
	/// direction; equal axes count as horizontal. Example: a delta of (15, -15) has length about
	/// 21, so the block swaps with the cell to its right.
	/// </summary>
	void Drag(Block block, Vector2 delta) {
		if (pressBlock == null) {
			return;
		}
		dragDelta += delta;
		if (dragDelta.magnitude < DragDistance) {
			return;
		}
		Block a = pressBlock;
		pressBlock = null;
		int x = a.x;
		int y = a.y;
		if (Mathf.Abs(dragDelta.x) >= Mathf.Abs(dragDelta.y)) {
			x += dragDelta.x > 0 ? 1 : -1;
		} else {
			// 画面の上は行が小さい
			y += dragDelta.y > 0 ? -1 : 1;
		}
		if (x < 0 || x >= blockTotalX || y < 0 || y >= blockTotalY) {
			return;
		}
		Block b = blocks[y, x];
		// The neighbour and the board are checked again, as touch or state may have changed since
		// the press.
		if (!b.catchForgive || !Movable(b) || state != State.Idle || !stageModeManager.CanTouch()) {
			return;
		}
		HideHint();
		swapA = a;
		swapB = b;
		// The data swaps at once; the offsets make both pictures start at their old cells and
		// slide, and Update calls FinishSwap when they arrive.
		SwapContent(a, b);
		SetMoveOffset(a, b);
		SetMoveOffset(b, a);
		UpdateSprite(a);
		UpdateSprite(b);
		state = State.Swap;
	}

	/// <summary>The hammer releases the touched block (or hits it) whatever the tutorial locks.</summary>
	void Hammer(Block block) {
		// Does nothing on vacant, Empty, Wall and clear-block cells or without hammer points. The
		// point is spent and saved before the release starts.
		if (block.vacant || block.type == (int)Type.Empty || block.type == (int)Type.Wall || block.type == (int)Type.ClearBlock || SaveData.instance.data.hammerPoint <= 0) {
			return;
		}
		SaveData.instance.data.hammerPoint--;
		SaveData.instance.data.itemUseTotal++;
		stageModeManager.useHammerFlagValue = false;
		SaveData.instance.Save();
		HideHint();
		hintBlockA = hintBlockB = null;
		// Passed as forced, the block goes through ReleaseTarget: a plain block is released, a
		// lock or ribbon only loses its cover, an obstacle takes one hit.
		Judge(new List<Block>() { block });
	}
	#endregion

	void Update() {
		// Pictures move every frame whatever the state; moving tells the states waiting on them
		// whether any offset is left.
		UpdateSlow();
		bool moving = MoveSprites();
		switch (state) {
		case State.Idle:
			UpdateHint();
			break;
		case State.Swap:
			if (!moving) {
				FinishSwap();
			}
			break;
		case State.SwapBack:
			if (!moving) {
				state = State.Idle;
			}
			break;
		case State.Release:
			releaseTimer -= Time.deltaTime;
			// The released blocks shrink linearly: with 0.1 s of the 0.2 s left they are at half
			// size.
			float scale = Mathf.Clamp01(releaseTimer / ReleaseTime);
			for (int i = 0; i < releaseList.Count; i++) {
				releaseList[i].sprite.transform.localScale = Vector3.one * scale;
			}
			if (releaseTimer <= 0f) {
				FinishRelease();
			}
			break;
		case State.Fall:
			if (!moving) {
				// The blocks that fell may make new lines; each further Judge that releases
				// something is one more combo.
				Judge(null);
			}
			break;
		}
	}

	#region 入れかえ
	/// <summary>
	/// Decides whether a swap stays. Two rainbows release every coloured block; a rainbow with a
	/// coloured block takes that colour, and its effect later releases that colour; two line, bomb
	/// or cross blocks fire together. Otherwise a line through either cell is needed, or the swap
	/// is undone.
	/// </summary>
	void FinishSwap() {
		Block a = swapA;
		Block b = swapB;
		List<Block> forced = new List<Block>();
		bool rainbowA = a.type == (int)Type.SameColorRelease;
		bool rainbowB = b.type == (int)Type.SameColorRelease;
		if (rainbowA && rainbowB) {
			// 虹どうしは盤面の色をすべて消す
			foreach (Block block in blocks) {
				if (Matchable(block)) {
					forced.Add(block);
				}
			}
			forced.Add(a);
			forced.Add(b);
		} else if (rainbowA && Matchable(b)) {
			a.color = b.color;
			forced.Add(a);
		} else if (rainbowB && Matchable(a)) {
			b.color = a.color;
			forced.Add(b);
		} else if (IsEffect(a) && IsEffect(b)) {
			forced.Add(a);
			forced.Add(b);
		}

		// A rainbow paired with an uncoloured block reaches here with nothing forced and needs a
		// line at the other cell to stay.
		if (forced.Count == 0 && !HasMatchAt(a) && !HasMatchAt(b)) {
			// そろわなければ戻す
			SwapContent(a, b);
			SetMoveOffset(a, b);
			SetMoveOffset(b, a);
			UpdateSprite(a);
			UpdateSprite(b);
			swapA = swapB = null;
			state = State.SwapBack;
			return;
		}

		hintBlockA = hintBlockB = null;
		Call(swapSuccessCallMethodList);
		// Only a kept swap costs a touch, and the count never goes below 0.
		if (stageModeManager.restTouch > 0) {
			stageModeManager.restTouch--;
		}
		Judge(forced);
	}

	/// <summary>
	/// Moves only the content; the caller sets the offsets so the pictures animate.
	/// </summary>
	void SwapContent(Block a, Block b) {
		int type = a.type; a.type = b.type; b.type = type;
		int color = a.color; a.color = b.color; b.color = color;
		int life = a.life; a.life = b.life; b.life = life;
		bool vacant = a.vacant; a.vacant = b.vacant; b.vacant = vacant;
	}

	/// <summary>The block's picture starts where its content came from (the from cell).</summary>
	void SetMoveOffset(Block block, Block from) {
		SetMoveOffset(block, from.x - block.x, from.y - block.y);
	}

	/// <summary>
	/// dx and dy are in cells. The sprite is a child of the cell, so the distance is divided by the
	/// cell's scale, and y is negated because rows grow downward while local y grows upward.
	/// Example: content from the cell to the right with scale 1 starts 52 to the right.
	/// </summary>
	void SetMoveOffset(Block block, int dx, int dy) {
		Vector3 scale = block.transform.localScale;
		block.offset = new Vector3(dx * blockOffsetX / scale.x, -dy * blockOffsetY / scale.y, 0f);
		SetSpritePosition(block);
	}
	#endregion

	#region 判定
	/// <summary>
	/// Releases the lines on the board with the forced blocks (a swapped rainbow or special, the
	/// hammer, a bonus) and the clear blocks at the bottom; with nothing to release the combo ends.
	/// </summary>
	void Judge(List<Block> forced) {
		// The clear blocks are found per column from the bottom, skipping Empty cells; only the
		// first real cell is looked at, so a clear block is collected just when it is the lowest
		// one.
		List<Run> runs = FindRuns();
		List<Block> collected = new List<Block>();
		for (int x = 0; x < blockTotalX; x++) {
			for (int y = blockTotalY - 1; y >= 0; y--) {
				Block block = blocks[y, x];
				if (block.type == (int)Type.Empty) {
					continue;
				}
				if (!block.vacant && blockAttributeList[block.type].clearBlockFlag) {
					collected.Add(block);
				}
				break;
			}
		}
		// Nothing to release ends the combo.
		if (runs.Count == 0 && (forced == null || forced.Count == 0) && collected.Count == 0) {
			FinishCombo();
			return;
		}

		Call(judgeTimingCallMethodList);
		comboCount++;

		// 4つ以上、L字・T字で特殊ブロックを作る
		Dictionary<Block, Type> creations = new Dictionary<Block, Type>();
		HashSet<Block> horizontal = new HashSet<Block>();
		HashSet<Block> vertical = new HashSet<Block>();
		foreach (Run run in runs) {
			foreach (Block block in run.cells) {
				(run.horizontal ? horizontal : vertical).Add(block);
			}
		}
		foreach (Block block in horizontal) {
			// A plain cell in both a horizontal and a vertical run is the corner of an L or T and
			// becomes a bomb.
			if (vertical.Contains(block) && block.type == (int)Type.Normal) {
				creations[block] = Type.Bomb;
			}
		}
		foreach (Run run in runs) {
			// A run of four or more that holds no bomb cell makes one special: on the swapped cell
			// if the run has it, else in the middle, index 1 of 4 or 2 of 5. Five or more make a
			// rainbow.
			if (run.cells.Count < 4 || run.cells.Exists(b => creations.ContainsKey(b))) {
				continue;
			}
			Block at = run.cells[(run.cells.Count - 1) / 2];
			if (run.cells.Contains(swapA)) {
				at = swapA;
			} else if (run.cells.Contains(swapB)) {
				at = swapB;
			}
			if (at.type == (int)Type.Normal) {
				creations[at] = run.cells.Count >= 5 ? Type.SameColorRelease : (run.horizontal ? Type.HorizontalRelease : Type.VerticalRelease);
			}
		}
		swapA = swapB = null;

		// Run cells are released except those becoming specials; forced blocks are added without
		// repeats.
		List<Block> targets = new List<Block>();
		HashSet<Block> targetSet = new HashSet<Block>();
		foreach (Run run in runs) {
			foreach (Block block in run.cells) {
				if (!creations.ContainsKey(block) && targetSet.Add(block)) {
					targets.Add(block);
				}
			}
		}
		if (forced != null) {
			foreach (Block block in forced) {
				if (targetSet.Add(block)) {
					targets.Add(block);
				}
			}
		}
		// 特殊ブロックの効果は巻きこんだ特殊ブロックにも続く
		for (int i = 0; i < targets.Count; i++) {
			foreach (Block block in EffectBlocks(targets[i])) {
				if (!creations.ContainsKey(block) && targetSet.Add(block)) {
					targets.Add(block);
				}
			}
		}

		releaseList.Clear();
		// Shared by every release of this Judge, so an obstacle takes at most one hit per Judge
		// whatever number of releases reach it.
		HashSet<Block> hit = new HashSet<Block>();
		foreach (Block block in targets) {
			ReleaseTarget(block, hit);
		}
		foreach (Block block in collected) {
			if (!releaseList.Contains(block)) {
				// Each clear block at a column bottom leaves the goal count and is released.
				clearBlockExist--;
				Release(block);
			}
		}
		// 消えた色のブロックの隣に当たる
		List<Block> released = new List<Block>(releaseList);
		foreach (Block block in released) {
			if (block.color < 0 || !blockAttributeList[block.type].colorFlag) {
				continue;
			}
			foreach (Block next in Neighbours(block)) {
				if (!targetSet.Contains(next) && hit.Add(next)) {
					Hit(next, block.color);
				}
			}
		}
		// Specials are set after the releases, so the cells they appear on are neither released
		// nor hit. Line, bomb and cross blocks keep the colour; a rainbow loses it.
		foreach (KeyValuePair<Block, Type> pair in creations) {
			pair.Key.type = (int)pair.Value;
			if (!blockAttributeList[pair.Key.type].colorFlag) {
				pair.Key.color = -1;
			}
		}

		releaseTotal = releaseList.Count;
		UpdateSprites();
		releaseTimer = ReleaseTime;
		state = State.Release;
	}

	/// <summary>A block in the release: a coloured one is released, a cover comes off, an obstacle is hit.</summary>
	void ReleaseTarget(Block block, HashSet<Block> hit) {
		if (block.vacant) {
			return;
		}
		switch ((Type)block.type) {
		case Type.Empty:
		case Type.Wall:
		case Type.ClearBlock:
			break;
		case Type.Lock:
			block.type = (int)Type.Normal;
			break;
		case Type.RibbonX:
		case Type.RibbonY:
			block.type = (int)Type.Normal;
			ribbonTotal--;
			break;
		case Type.Stone:
		case Type.HardStone:
		case Type.Enemy3:
		case Type.Enemy5:
		case Type.Enemy7:
		case Type.Seed:
		case Type.Flower:
		case Type.Clover:
		case Type.Brilliant:
		case Type.ColorFlower:
		case Type.LockSameColorRelease:
			if (hit.Add(block)) {
				Hit(block, -1);
			}
			break;
		default:
			Release(block);
			break;
		}
	}

	/// <summary>A release next to the block (color -1: an effect or the hammer).</summary>
	void Hit(Block block, int color) {
		if (block.vacant) {
			return;
		}
		switch ((Type)block.type) {
		case Type.Stone:
			Release(block);
			break;
		case Type.HardStone:
			block.type = (int)Type.Stone;
			block.life = 1;
			break;
		case Type.Enemy3:
		case Type.Enemy5:
		case Type.Enemy7:
			block.life--;
			if (block.life <= 0) {
				enemyTotal--;
				Release(block);
			}
			break;
		case Type.Seed:
			block.type = (int)Type.Flower;
			break;
		case Type.Flower:
			flowerNeed--;
			Release(block);
			break;
		case Type.Clover:
			cloverNeed--;
			Release(block);
			break;
		case Type.Brilliant:
			Release(block);
			break;
		case Type.ColorFlower:
			if (color < 0 || color == block.color) {
				colorflowerNeed--;
				Release(block);
			}
			break;
		case Type.LockSameColorRelease:
			block.type = (int)Type.SameColorRelease;
			break;
		}
	}

	/// <summary>The block goes: score, colour goal, the plate under it, an item's effect.</summary>
	void Release(Block block) {
		if (releaseList.Contains(block)) {
			return;
		}
		releaseList.Add(block);
		// comboCount is already raised for this Judge: the first release after a swap scores 10,
		// one in the third cascade 30.
		stageModeManager.score.currentValue += BlockScore * Mathf.Max(1, comboCount);
		List<int> colorRest = stageModeManager.colorRestTotals;
		if (blockAttributeList[block.type].colorFlag && block.color >= 0 && block.color < colorRest.Count && colorRest[block.color] > 0) {
			colorRest[block.color]--;
		}
		if (block.plateLife > 0) {
			block.plateLife--;
			if (block.plateLife == 0) {
				plateTotal--;
			}
		}
		// Each release in the cell toggles a loop plate, so a lit plate goes out and an unlit one
		// lights again.
		if (block.loopPlate) {
			block.loopPlateOn = !block.loopPlateOn;
			loopPlateTotal += block.loopPlateOn ? 1 : -1;
		}
		if (block.type == (int)Type.AddTime) {
			if (stageModeManager.timeGauge.maxTime > 0) {
				stageModeManager.timeGauge.AddTime(AddTimeSeconds, true);
			} else {
				stageModeManager.restTouch += AddTouchNum;
			}
		} else if (block.type == (int)Type.Slow && slowTimer <= 0f) {
			speedBeforeSlow = stageModeManager.timeGauge.speed;
			stageModeManager.timeGauge.speed *= 0.5f;
			slowTimer = SlowSeconds;
		}
	}

	/// <summary>The blocks a special block releases with it.</summary>
	List<Block> EffectBlocks(Block block) {
		List<Block> list = new List<Block>();
		switch ((Type)block.type) {
		case Type.HorizontalRelease:
			AddLine(list, block, true);
			break;
		case Type.VerticalRelease:
			AddLine(list, block, false);
			break;
		case Type.CrossRelease:
			AddLine(list, block, true);
			AddLine(list, block, false);
			break;
		case Type.Bomb:
			for (int y = block.y - 1; y <= block.y + 1; y++) {
				for (int x = block.x - 1; x <= block.x + 1; x++) {
					if (x >= 0 && x < blockTotalX && y >= 0 && y < blockTotalY) {
						list.Add(blocks[y, x]);
					}
				}
			}
			break;
		case Type.SameColorRelease:
			int color = block.color;
			// A rainbow without a colour picks the colour of a random coloured block, so a colour
			// is picked in proportion to how many blocks have it; with none, color stays -1 and
			// nothing matches.
			if (color < 0) {
				// 巻きこまれた虹は盤面にある色を1つ消す
				List<Block> colored = new List<Block>();
				foreach (Block b in blocks) {
					if (Matchable(b)) {
						colored.Add(b);
					}
				}
				color = colored.Count > 0 ? colored[Random.Range(0, colored.Count)].color : -1;
			}
			foreach (Block b in blocks) {
				if (Matchable(b) && b.color == color) {
					list.Add(b);
				}
			}
			break;
		}
		return list;
	}

	void AddLine(List<Block> list, Block block, bool horizontal) {
		int total = horizontal ? blockTotalX : blockTotalY;
		for (int i = 0; i < total; i++) {
			list.Add(horizontal ? blocks[block.y, i] : blocks[i, block.x]);
		}
	}

	/// <summary>
	/// Four neighbours, no diagonals, clipped at the edges.
	/// </summary>
	List<Block> Neighbours(Block block) {
		List<Block> list = new List<Block>();
		if (block.x > 0) list.Add(blocks[block.y, block.x - 1]);
		if (block.x < blockTotalX - 1) list.Add(blocks[block.y, block.x + 1]);
		if (block.y > 0) list.Add(blocks[block.y - 1, block.x]);
		if (block.y < blockTotalY - 1) list.Add(blocks[block.y + 1, block.x]);
		return list;
	}

	/// <summary>
	/// Turns every released cell into a vacant plain one and restores the scale the release shrank;
	/// Fall then fills them and Update waits for the pictures before the next Judge.
	/// </summary>
	void FinishRelease() {
		for (int i = 0; i < releaseList.Count; i++) {
			Block block = releaseList[i];
			block.vacant = true;
			block.type = (int)Type.Normal;
			block.color = -1;
			block.life = 0;
			block.sprite.transform.localScale = Vector3.one;
		}
		releaseList.Clear();
		releaseTotal = 0;
		Fall();
		UpdateSprites();
		state = State.Fall;
	}

	/// <summary>
	/// Blocks drop into the empty cells below them, column by column; a block that cannot move
	/// (a hole, a wall, a lock...) holds up what is above it, and the cells left empty at the top
	/// of each stretch get new blocks from above.
	/// </summary>
	void Fall() {
		for (int x = 0; x < blockTotalX; x++) {
			int bottom = blockTotalY - 1;
			while (bottom >= 0) {
				if (Fixed(blocks[bottom, x])) {
					bottom--;
					continue;
				}
				int top = bottom;
				while (top - 1 >= 0 && !Fixed(blocks[top - 1, x])) {
					top--;
				}
				int to = bottom;
				for (int y = bottom; y >= top; y--) {
					if (blocks[y, x].vacant) {
						continue;
					}
					// Content moves down to row to; its picture starts at its old row y - to cells
					// higher.
					if (y != to) {
						SwapContent(blocks[y, x], blocks[to, x]);
						SetMoveOffset(blocks[to, x], 0, y - to);
					}
					to--;
				}
				// Refills stack above the stretch in order. Example: rows 0..4 with two vacant
				// leave to = 1; rows 1 and 0 both get dy = -2 and slide down two rows. New colours
				// are random, so they may form lines.
				for (int y = to; y >= top; y--) {
					Block block = blocks[y, x];
					block.vacant = false;
					block.type = (int)Type.Normal;
					block.color = Random.Range(0, colorTotal);
					SetMoveOffset(block, 0, (top - 1 - (to - y)) - y);
				}
				bottom = top - 1;
			}
		}
	}

	/// <summary>
	/// A swap sent back never gets here; the callbacks run only after at least one release.
	/// </summary>
	void FinishCombo() {
		if (comboCount > 0) {
			comboCount = 0;
			Call(comboFinishCallMethodList);
		}
		swapA = swapB = null;
		// A board with no possible swap is reshuffled before play goes on.
		if (!FindMove()) {
			Shuffle();
			UpdateSprites();
		}
		idleTimer = 0f;
		state = State.Idle;
	}

	/// <summary>
	/// Horizontal runs first, then vertical; a cell can be in one of each, which is how Judge finds
	/// L and T shapes. A cell that cannot match only moves the scan on by one.
	/// </summary>
	List<Run> FindRuns() {
		List<Run> runs = new List<Run>();
		for (int line = 0; line < 2; line++) {
			bool horizontal = line == 0;
			int outer = horizontal ? blockTotalY : blockTotalX;
			int inner = horizontal ? blockTotalX : blockTotalY;
			for (int o = 0; o < outer; o++) {
				int i = 0;
				while (i < inner) {
					Block first = horizontal ? blocks[o, i] : blocks[i, o];
					int end = i + 1;
					if (Matchable(first)) {
						while (end < inner) {
							Block next = horizontal ? blocks[o, end] : blocks[end, o];
							if (!Matchable(next) || next.color != first.color) {
								break;
							}
							end++;
						}
						if (end - i >= 3) {
							Run run = new Run();
							run.horizontal = horizontal;
							for (int k = i; k < end; k++) {
								run.cells.Add(horizontal ? blocks[o, k] : blocks[k, o]);
							}
							runs.Add(run);
						}
					}
					i = end;
				}
			}
		}
		return runs;
	}

	/// <summary>
	/// Counts same-colour cells touching the block in a row and in a column, the block included;
	/// three in either direction is a line.
	/// </summary>
	bool HasMatchAt(Block block) {
		if (!Matchable(block)) {
			return false;
		}
		int h = 1;
		for (int x = block.x - 1; x >= 0 && SameColor(blocks[block.y, x], block.color); x--) h++;
		for (int x = block.x + 1; x < blockTotalX && SameColor(blocks[block.y, x], block.color); x++) h++;
		int v = 1;
		for (int y = block.y - 1; y >= 0 && SameColor(blocks[y, block.x], block.color); y--) v++;
		for (int y = block.y + 1; y < blockTotalY && SameColor(blocks[y, block.x], block.color); y++) v++;
		return h >= 3 || v >= 3;
	}

	/// <summary>
	/// Locks and ribbons have a colour attribute, so they take part in lines although they cannot
	/// move.
	/// </summary>
	bool Matchable(Block block) {
		return !block.vacant && block.color >= 0 && blockAttributeList[block.type].colorFlag;
	}

	bool Movable(Block block) {
		return !block.vacant && blockAttributeList[block.type].moveFlag;
	}

	bool Fixed(Block block) {
		return !block.vacant && !blockAttributeList[block.type].moveFlag;
	}

	/// <summary>
	/// Rainbows, AddTime and Slow are handled elsewhere, so they are not part of a special pair.
	/// </summary>
	bool IsEffect(Block block) {
		switch ((Type)block.type) {
		case Type.HorizontalRelease:
		case Type.VerticalRelease:
		case Type.Bomb:
		case Type.CrossRelease:
			return true;
		}
		return false;
	}
	#endregion

	#region ヒント・シャッフル
	/// <summary>Finds a swap that releases something into hintBlockA/B; false when there is none.</summary>
	bool FindMove() {
		for (int y = 0; y < blockTotalY; y++) {
			for (int x = 0; x < blockTotalX; x++) {
				Block a = blocks[y, x];
				if (!Movable(a)) {
					continue;
				}
				for (int d = 0; d < 2; d++) {
					int nx = x + (d == 0 ? 1 : 0);
					int ny = y + (d == 0 ? 0 : 1);
					if (nx >= blockTotalX || ny >= blockTotalY || !Movable(blocks[ny, nx])) {
						continue;
					}
					Block b = blocks[ny, nx];
					bool found = (a.type == (int)Type.SameColorRelease && (Matchable(b) || b.type == a.type))
						|| (b.type == (int)Type.SameColorRelease && Matchable(a))
						|| (IsEffect(a) && IsEffect(b));
					if (!found) {
						SwapContent(a, b);
						found = HasMatchAt(a) || HasMatchAt(b);
						SwapContent(a, b);
					}
					if (found) {
						hintBlockA = a;
						hintBlockB = b;
						return true;
					}
				}
			}
		}
		hintBlockA = hintBlockB = null;
		return false;
	}

	/// <summary>New colours for the plain blocks until no line stands and a swap is possible.</summary>
	void Shuffle() {
		for (int i = 0; i < 100; i++) {
			foreach (Block block in blocks) {
				if (Movable(block) && block.type == (int)Type.Normal) {
					block.color = -1;
				}
			}
			foreach (Block block in blocks) {
				if (Movable(block) && block.type == (int)Type.Normal) {
					block.color = RandomColor(block);
				}
			}
			if (FindRuns().Count == 0 && FindMove()) {
				break;
			}
		}
	}

	/// <summary>
	/// The cached pair is cleared by a kept swap and the hammer and found again here; the mark sits
	/// halfway between the two cells in world space.
	/// </summary>
	void UpdateHint() {
		if (!stageModeManager.CanTouch()) {
			HideHint();
			return;
		}
		idleTimer += Time.deltaTime;
		if (idleTimer < hintTime) {
			return;
		}
		if (hintBlockA == null || hintBlockB == null) {
			FindMove();
		}
		if (hintBlockA != null && hintBlockB != null && hintMark != null) {
			hintMark.transform.position = (hintBlockA.transform.position + hintBlockB.transform.position) * 0.5f;
			hintMark.gameObject.SetActive(true);
		}
	}

	void HideHint() {
		idleTimer = 0f;
		if (hintMark != null) {
			hintMark.gameObject.SetActive(false);
		}
	}
	#endregion

	/// <summary>After a clear: one plain block becomes a line block and is released (a touch left over).</summary>
	public void Bonus() {
		List<Block> normals = FindBlocks(Type.Normal);
		if (normals.Count == 0) {
			return;
		}
		Block block = normals[Random.Range(0, normals.Count)];
		block.type = (int)(Random.Range(0, 2) == 0 ? Type.HorizontalRelease : Type.VerticalRelease);
		Judge(new List<Block>() { block });
	}

	/// <summary>
	/// Restores the speed saved when the slow started, once its timer runs out.
	/// </summary>
	void UpdateSlow() {
		if (slowTimer <= 0f) {
			return;
		}
		slowTimer -= Time.deltaTime;
		if (slowTimer <= 0f) {
			stageModeManager.timeGauge.speed = speedBeforeSlow;
		}
	}

	/// <summary>Calls the list on a copy: a callback may take itself off (Tutorial.SwapSuccessTutorial).</summary>
	void Call(List<CallMethod> list) {
		// Sends each callback in the list's order at the time of the call.
		List<CallMethod> methods = new List<CallMethod>(list);
		for (int i = 0; i < methods.Count; i++) {
			methods[i].Send();
		}
	}

	#region 絵
	/// <summary>
	/// True while any picture moved this frame, so a waiting state advances on the frame after the
	/// last one arrives.
	/// </summary>
	bool MoveSprites() {
		bool moving = false;
		float step = MoveSpeed * Time.deltaTime;
		foreach (Block block in blocks) {
			if (block.offset == Vector3.zero) {
				continue;
			}
			block.offset = Vector3.MoveTowards(block.offset, Vector3.zero, step);
			SetSpritePosition(block);
			moving = true;
		}
		return moving;
	}

	void SetSpritePosition(Block block) {
		block.sprite.transform.localPosition = block.spriteHome + block.offset;
		block.hideSprite.transform.localPosition = block.hideSpriteHome + block.offset;
	}

	void UpdateSprites() {
		foreach (Block block in blocks) {
			UpdateSprite(block);
		}
	}

	/// <summary>
	/// Vacant and Empty cells hide their block and overlay; the plate shows while it has life,
	/// named with its remaining life, or the lit-loop picture otherwise.
	/// </summary>
	void UpdateSprite(Block block) {
		BlockAttribute attribute = blockAttributeList[block.type];
		bool show = !block.vacant && block.type != (int)Type.Empty;
		block.sprite.gameObject.SetActive(show);
		if (show) {
			block.sprite.spriteName = block.color >= 0 ? ColorSpriteName[block.color] : attribute.spriteName;
		}
		string hide = show ? attribute.hideSpriteName : string.Empty;
		if (attribute.enemyFlag) {
			hide += block.life;
		}
		block.hideSprite.gameObject.SetActive(hide != string.Empty);
		block.hideSprite.spriteName = hide;
		block.hideSprite.transform.localEulerAngles = block.type == (int)Type.RibbonY ? Vector3.forward * 90f : Vector3.zero;
		block.plateSprite.gameObject.SetActive(block.plateLife > 0 || block.loopPlateOn);
		block.plateSprite.spriteName = block.plateLife > 0 ? "block_6_" + block.plateLife : "block_6_3";
	}
	#endregion
}
