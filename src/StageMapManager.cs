/*
 * Drives a vertically scrolling stage-select map built from 800-unit background pages and stage
 * icon packs. A non-empty stageIconParentList switches it into a paged mode. In that mode a short
 * list of backgrounds is recycled and icon packs are created lazily as the camera moves; otherwise
 * every page and pack is instantiated up front in Start. Start lays out pages, computes
 * limitStageNo, then calls InitStageIcon, InitTouchMovePos, InitNextStageMotion and InitCatIcon in
 * that order, since InitCatIcon reads the target icon InitTouchMovePos chooses and both read icons
 * created earlier. The unlock animation chains through iTween callbacks from InitNextStageMotion
 * to PlayStageParticle and then to the stage select manager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StageMapManager : MonoBehaviour
{
	/// <summary>
	/// Per-mode map settings; the field defaults are always overwritten by the constructor. bgName
	/// is the sprite name prefix handed to each background page.
	/// </summary>
	public class StageMap
	{
		public Mode mode;
		public string bgName;
		public int mapMax = 4;
		public int frameMax = 8;
		public int stageMax = 50;
		public int imageMax = 50;

		public StageMap(Mode mode, string bgName, int mapMax, int frameMax, int stageMax, int imageMax)
		{
			this.mode = mode;
			this.bgName = bgName;
			this.mapMax = mapMax;
			this.frameMax = frameMax;
			this.stageMax = stageMax;
			this.imageMax = imageMax;
		}
	}

	/// <summary>
	/// The numeric values index StageMapList, so the enum order must match the list order.
	/// </summary>
	public enum Mode
	{
		Normal = 0,
		Difficult = 1
	}

	public List<StageSelectMapBg> stageSelectMapBgList = new List<StageSelectMapBg>();

	public List<StageIconPack> stageIconPrefabList = new List<StageIconPack>();

	public static bool autoNextStageOpen = false;

	public static readonly List<StageMap> StageMapList = new List<StageMap>
	{
		new StageMap(Mode.Normal, "map_", 1, 8, 1000, 1000),
		new StageMap(Mode.Difficult, "bg_d_", 2, 8, 100, 100)
	};

	/// <summary>
	/// Read through CurrentStageMap; a mode whose value is past the end of StageMapList makes that
	/// property return null.
	/// </summary>
	public static Mode CurrentMode = Mode.Normal;

	public static StageMap CurrentStageMap
	{
		get
		{
			if (StageMapList == null || StageMapList.Count <= 0 || StageMapList.Count <= (int)CurrentMode)
			{
				return null;
			}
			return StageMapList[(int)CurrentMode];
		}
	}

	public static StageSelectManager stageSelectManager;

	public TouchMove touchMove;

	public UIPanel oldDraggablePanel;

	public GameObject oldDragUpper;

	public StageIconManager stageIconManager;

	public ParticleSystem stageParticle;

	public CatManager catIcon;

	/// <summary>
	/// Set in Start to the world number plus one and only used in the analytics screen name.
	/// </summary>
	public int mapNo;

	/// <summary>
	/// Total page count; it bounds the page loops, the size of stageIconCreatedArray and the
	/// unpaged camera clamp.
	/// </summary>
	public int mapNum;

	public UICamera bgCamera;

	public UIDraggableCamera draggableCamera;

	/// <summary>
	/// Page under the camera, camera y divided by 800; Update compares it with curBgIndexOld to
	/// detect a page change.
	/// </summary>
	public int curBgIndex;

	public int curBgIndexOld;

	public StageIconCreater stageIconCreaterBase;

	/// <summary>
	/// Created flag per pack index, sized mapNum in InitStageIcon's paged branch;
	/// StageIconPrefabLoad skips packs already flagged.
	/// </summary>
	public bool[] stageIconCreatedArray;

	public int curid;

	public List<GameObject> stageIconParentList = new List<GameObject>();

	public UISprite underSprite;

	public UISprite cloudSprite;

	[SerializeField]
	private bool difficult;

	private Vector3 pos;

	private List<StageIcon> oldStageIconList = new List<StageIcon>();

	[SerializeField]
	private List<UISprite> fingerList = new List<UISprite>();

	/// <summary>
	/// Despite its name this is the highest page index the player may reach, derived in Start from
	/// the cleared-stage count.
	/// </summary>
	public int limitStageNo;

	private const float CloudOffsetY = -7f;

	private const int NormalStageNum = 25;

	private const int DifficultStageNum = 21;

	private const float CopyOffsetY = 560f;

	private const float UpperOffsetY = 200f;

	/// <summary>
	/// Cat sprite width in map space, set by InitCatIcon and used by MoveCatIconPoint as the stop
	/// distance.
	/// </summary>
	private float catScale;

	private void Start()
	{
		// ステージマップ番号
		this.mapNo = WorldManager.GetWorldNumber() + 1;

		// 現在表示されているBgのindex
		int bgIndex = (WorldManager.GetStageNumber() - 1) / (WorldManager.worldMode == 0 ? NormalStageNum : DifficultStageNum);
		// Example: stage 60 in normal mode gives 59 / 25 = 2, the third page; difficult mode
		// divides by 21 instead.
		this.curBgIndex = bgIndex;
		this.curBgIndexOld = bgIndex;

		// Stage背景設定
		bool clamped = false;
		if ((this.stageIconParentList.Count != 0))
		{
			// Stageアイコン引き継ぎ
			int currentBgIndex = (WorldManager.GetStageNumber() - 1) / NormalStageNum;
			
			// Runs only when the current page plus the background count would pass mapNum, pulling
			// the index back so the last recycled page is page mapNum - 1. Example: mapNum 10,
			// four backgrounds and index 8 give two passes and pages 6 to 9.
			for (int i = 0, j = (currentBgIndex + this.stageSelectMapBgList.Count - this.mapNum); i < j; i++)
			{
				// 現在のステージがmapのいくつ目かを調べている
				currentBgIndex--;
				clamped = true;
			}
			// When no pull-back happened, indices from 3 up start one page lower so a page below
			// the current one is shown too; stage 80 gives index 3, shifted to 2, so pages 2 to 5
			// with four backgrounds.
			if (!clamped && currentBgIndex >= 3)
			{
				currentBgIndex--;
			}
			// 背景のスプライトを差し替える
			for (int k = 0, l = this.stageSelectMapBgList.Count; k < l; k++)
			{
				if (this.stageSelectMapBgList[k] == null) { continue; }
				this.stageSelectMapBgList[k].bgNo = (currentBgIndex + k);
				this.stageSelectMapBgList[k].bgName = StageMapManager.CurrentStageMap.bgName;
				Vector3 localPosition = this.stageSelectMapBgList[k].transform.localPosition;
				// Each page is 800 units tall, so page n sits at y = n * 800.
				localPosition.y = (float)(k + currentBgIndex) * 800f;
				this.stageSelectMapBgList[k].transform.localPosition = localPosition;
				this.stageSelectMapBgList[k].SetSprite();
			}
		}
		else
		{
			float offset = 800f;
			for (int i = 0, j = this.mapNum; i < j; i++)
			{
				// Unpaged mode clones the first background mapNum times at y = i * 800; the
				// template itself is left where it is.
				StageSelectMapBg stageSelectMapBg = (StageSelectMapBg)UnityEngine.Object.Instantiate(this.stageSelectMapBgList[0]);
				stageSelectMapBg.transform.parent = this.stageSelectMapBgList[0].transform.parent;
				stageSelectMapBg.transform.localScale = this.stageSelectMapBgList[0].transform.localScale;
				Vector3 localPosition = this.stageSelectMapBgList[0].transform.localPosition;
				localPosition.y = (float)i * offset;
				stageSelectMapBg.transform.localPosition = localPosition;
				stageSelectMapBg.bgNo = i;
				stageSelectMapBg.bgName = StageMapManager.CurrentStageMap.bgName;
				if (EventRankingManager.CheckChangeSprite())
				{
					// 背景イベント用差し替え
					stageSelectMapBg.sprite.spriteName = "map_event_" + EventRankingManager.EventDesignNo;
				}
			}
		}

		// 到達可能なmapのindex
		this.limitStageNo = SaveData.instance.data.stageStars.Count / NormalStageNum + 1;
		// Reach from cleared stages: 60 cleared gives 60 / 25 + 1 = 3. The cap keeps it on the
		// last real page: with stageTotal 110, 111 / 25 = 4, so a reach of 4 or more becomes 3
		// plus 1 for the partial last page, i.e. 4; with 100 stages it becomes 3.
		if (this.limitStageNo >= (StageData.stageTotal + 1) / NormalStageNum)
		{
			this.limitStageNo = (StageData.stageTotal + 1) / NormalStageNum - 1;
			this.limitStageNo += ((StageData.stageTotal % NormalStageNum <= 0) ? 0 : 1);
		}

		// 雲の高さ調整
		if (this.cloudSprite)
		{
			// The cloud sits halfway up the last reachable page: limit 3 gives 3 * 800 + 400 - 7 =
			// 2793.
			this.cloudSprite.transform.localPosition = new Vector3(0f, (float)this.limitStageNo * 800f + 400f + StageMapManager.CloudOffsetY, 0f);
		}

		// 以下共通処理
		// Stageのアイコンの再配置
		this.InitStageIcon();

		// map移動
		this.InitTouchMovePos();

		// 開放演出
		this.InitNextStageMotion();

		this.InitCatIcon();
	}


	/// <summary>
	/// Each frame maps camera height to a page and, in paged mode, recycles backgrounds and creates
	/// or toggles icon packs when the page changes, then hides everything past limitStageNo.
	/// </summary>
	private void Update()
	{
		// mapの移動処理
		this.curBgIndexOld = this.curBgIndex;
		float mapHeight = 800f;

		// The int cast truncates toward zero, so y 1700 gives page 2 and any y from -799 to 799
		// gives page 0.
		this.curBgIndex = ((int)(this.bgCamera.transform.localPosition.y / mapHeight));
		if ((this.stageIconParentList.Count != 0))
		{
			if (this.curBgIndex >= this.limitStageNo)
			{
				this.curBgIndex = this.limitStageNo;
			}

			// Page changes are handled only while both the new and old page are below mapNum - 3;
			// nearer the top the recycled backgrounds stay where they were.
			if (this.curBgIndex >= 0 && this.curBgIndex < (this.mapNum - 3) 
				&& this.curBgIndexOld < (this.mapNum - 3))
			{
				if (this.curBgIndex > this.curBgIndexOld)
				{
					for (int j = 0, k = this.stageSelectMapBgList.Count; j < k; j++)
					{
						if (this.stageSelectMapBgList[j] == null) { continue; }
						this.stageSelectMapBgList[j].bgNo = (this.curBgIndex + j);
						this.stageSelectMapBgList[j].bgName = StageMapManager.CurrentStageMap.bgName;
						Vector3 localPosition = this.stageSelectMapBgList[j].transform.localPosition;
						localPosition.y = (float)(j + this.curBgIndex) * 800f;
						this.stageSelectMapBgList[j].transform.localPosition = localPosition;
						this.stageSelectMapBgList[j].SetSprite();
					}

					// Makes sure the two packs above the new page exist. The check is "> mapNum",
					// not ">= mapNum", so packIndex can equal mapNum. Keep the bounds of
					// stageIconCreatedArray and stageIconParentList in mind before changing this
					// limit.
					for (int j = 0, k = 2; j < k; j++)
					{
						int packIndex = (this.curBgIndex + 1) + j;
						if (packIndex > this.mapNum)
						{
							continue;
						}
						if (!this.stageIconCreatedArray[packIndex])
						{
							// The slot is filled by a StageIconCreater holding the pack, placed
							// 800 * 1.6666666 units per page in stageIconManager space.
							// StageIconPrefabLoad has to run before the created flag is set,
							// because it skips flagged packs.
							StageIconCreater item = UnityEngine.Object.Instantiate(this.stageIconCreaterBase);
							this.StageIconPrefabLoad(packIndex + 1);
							item.stageIconPack = this.stageIconPrefabList[packIndex];
							item.transform.parent = this.stageIconManager.transform;
							item.transform.localScale = Vector3.one;
							item.transform.localPosition = Vector3.up * 800f * 1.6666666f * (float)packIndex;
							item.gameObject.SetActive(true);
							this.stageIconParentList[packIndex] = item.gameObject;
							this.stageIconCreatedArray[packIndex] = true;
						}
					}

					// Going up, the pack of the page left behind is hidden and the pack two pages
					// above the new one is shown.
					if (this.stageIconParentList[this.curBgIndexOld])
					{
						this.stageIconParentList[this.curBgIndexOld].SetActive(false);
					}

					if ((this.curBgIndex + 2) < this.mapNum && this.stageIconParentList[(this.curBgIndex + 2)])
					{
						this.stageIconParentList[(this.curBgIndex + 2)].SetActive(true);
					}
				}
				else if (this.curBgIndex < this.curBgIndexOld)
				{
					for (int j = 0, k = this.stageSelectMapBgList.Count; j < k; j++)
					{
						if (this.stageSelectMapBgList[j] == null) { continue; }
						this.stageSelectMapBgList[j].bgNo = (this.curBgIndex + j);
						this.stageSelectMapBgList[j].bgName = StageMapManager.CurrentStageMap.bgName;
						Vector3 localPosition = this.stageSelectMapBgList[j].transform.localPosition;
						localPosition.y = (float)(j + this.curBgIndex) * 800f;
						this.stageSelectMapBgList[j].transform.localPosition = localPosition;
						this.stageSelectMapBgList[j].SetSprite();
					}

					// Going down, the current and next lower packs are created if missing and
					// marked with backFlag, then the pack two above the old page is hidden and the
					// current one shown.
					for (int j = 0, k = 2; j < k; j++)
					{
						int packIndex = this.curBgIndex - j;
						if (packIndex < 0)
						{
							continue;
						}
						if (!this.stageIconCreatedArray[packIndex])
						{
							StageIconCreater item = UnityEngine.Object.Instantiate(this.stageIconCreaterBase);
							this.StageIconPrefabLoad(packIndex + 1);
							item.stageIconPack = this.stageIconPrefabList[packIndex];
							item.transform.parent = this.stageIconManager.transform;
							item.transform.localScale = Vector3.one;
							item.transform.localPosition = Vector3.up * 800f * 1.6666666f * (float)packIndex;
							item.gameObject.SetActive(true);
							item.backFlag = true;
							this.stageIconParentList[packIndex] = item.gameObject;
							this.stageIconCreatedArray[packIndex] = true;
						}
					}
					if (this.curBgIndexOld + 2 < this.mapNum && this.stageIconParentList[this.curBgIndexOld + 2])
					{
						this.stageIconParentList[this.curBgIndexOld + 2].SetActive(false);
					}
					if (this.curBgIndex >= 0 && this.stageIconParentList[this.curBgIndex])
					{
						this.stageIconParentList[this.curBgIndex].SetActive(true);
					}
				}
			}

			// 到達できないステージを消す
			for (int j = 0; j < this.stageIconParentList.Count; j++)
			{
				if (this.stageIconParentList[j] == null) { continue; }
				if (j > this.limitStageNo)
				{
					this.stageIconParentList[j].SetActive(false);
				}
			}

			// 背景の非表示
			for (int l = 0, m = this.stageSelectMapBgList.Count; l < m; l++)
			{
				if (this.stageSelectMapBgList[l] == null) { continue; }
				StageSelectMapBg mapBg = this.stageSelectMapBgList[l];
				// A background stays visible only while bgNo <= limitStageNo; with limit 3, pages
				// 0 to 3 show and page 4 hides.
				mapBg.gameObject.SetActive((this.stageSelectMapBgList[l].bgNo - 1 < this.limitStageNo));
			}
		}
	}

	/// <summary>
	/// stageNo is the 1-based pack number; the resource cycles through four prefabs, so pack 5
	/// loads "Stage1" and pack 8 loads "Stage4".
	/// </summary>
	private void StageIconPrefabLoad(int stageNo)
	{
		if (!this.stageIconCreatedArray[stageNo - 1])
		{
			GameObject original = (GameObject)Resources.Load("Stage" + ((stageNo % 4 == 0) ? 4 : (stageNo % 4)));
			StageIconPack component = original.GetComponent<StageIconPack>();
			// Writes startStageNo onto the loaded prefab itself, e.g. pack 3 starts at stage 50.
			// Packs sharing a prefab share this field, so each caller instantiates before another
			// pack is loaded.
			component.startStageNo = (stageNo - 1) * NormalStageNum;
			this.stageIconPrefabList[stageNo - 1] = component;
		}
	}

	// ステージアイコンの入れ替え
	private void InitStageIcon()
	{
		int startStageNo = 0;

		// 初めて来たとき
		if ((this.stageIconParentList.Count == 0))
		{
			for (int i = 0, j = this.mapNum; i < j; i++)
			{
				// Unpaged mode makes mapNum copies of the first pack, numbering each from the
				// running icon total.
				StageIconPack stageIconPack = (StageIconPack)UnityEngine.Object.Instantiate(this.stageIconPrefabList[0]);
				// The first pack drops its first two icons, so with 25 icons per pack the start
				// numbers run 0, 23, 48.
				if (startStageNo == 0)
				{
					UnityEngine.Object.Destroy(stageIconPack.stageIconList[0].gameObject);
					stageIconPack.stageIconList.RemoveAt(0);
					UnityEngine.Object.Destroy(stageIconPack.stageIconList[0].gameObject);
					stageIconPack.stageIconList.RemoveAt(0);
				}
				stageIconPack.transform.parent = this.stageIconManager.transform;
				Vector3 localPosition = stageIconPack.transform.localPosition;
				// Dividing by the manager's x scale puts each pack one 800-unit page apart after
				// scaling.
				localPosition.y = (float)(i * 800) / this.stageIconManager.transform.localScale.x;
				localPosition.x = 0f;
				stageIconPack.transform.localPosition = localPosition;
				stageIconPack.transform.localScale = Vector3.one;
				stageIconPack.startStageNo = startStageNo;

				stageIconPack.Init();

				// スタート番号
				startStageNo += stageIconPack.stageIconList.Count;
			}


			// The template pack is hidden once all copies exist.
			this.stageIconPrefabList[0].gameObject.SetActive(false);
		}
		else
		{
			this.stageIconCreatedArray = new bool[this.mapNum];
			int bgIndex = (WorldManager.GetStageNumber() - 1) / NormalStageNum;
			// Same pull-back as in Start but without the one-page step down, so the first pack
			// created can sit one page above the first recycled background.
			for (int i = 0, j = (bgIndex + this.stageSelectMapBgList.Count - this.mapNum); i < j; i++)
			{
				bgIndex--;
			}
			// Caps the start at the last full page; stageTotal 100 gives at most index 3.
			if (bgIndex >= StageData.stageTotal / NormalStageNum)
			{
				bgIndex = StageData.stageTotal / NormalStageNum - 1;
			}
			// One consecutive pack per recycled background; nothing is created while the index is
			// outside 0 to mapNum - 1, and the index only advances after a pack is made.
			// stageIconParentList must already hold a slot for every page.
			for (int i = 0, j = this.stageSelectMapBgList.Count; i < j; i++)
			{
				if (bgIndex > -1 && bgIndex < this.mapNum)
				{
					this.StageIconPrefabLoad(bgIndex + 1);
					StageIconPack stageIconPack = (StageIconPack)UnityEngine.Object.Instantiate(this.stageIconPrefabList[bgIndex]);
					stageIconPack.transform.parent = this.stageIconManager.transform;
					stageIconPack.transform.localScale = Vector3.one;
					stageIconPack.transform.localPosition = Vector3.up * 800f * 1.6666666f * (float)bgIndex;
					stageIconPack.stageMapManager = this;
					stageIconPack.Init();
					this.stageIconParentList[bgIndex] = stageIconPack.gameObject;
					this.stageIconParentList[bgIndex].gameObject.SetActive(true);
					this.stageIconCreatedArray[bgIndex] = true;
					bgIndex++;
				}
			}
		}

		// eventのfinger
		for (int i = 0, j = this.fingerList.Count; i < j; i++)
		{
			if (this.fingerList[i] == null) { continue; }
			// Only the finger whose index equals the cleared-stage count is shown: with two stages
			// cleared, finger 2.
			this.fingerList[i].gameObject.SetActive(SaveData.instance.data.stageStars.Count == i);
		}
	}

	/// <summary>
	/// Builds icons for one world by repeating the manager's template icons in rows CopyOffsetY
	/// apart, then replaces the template list with the copies.
	/// </summary>
	private void OldInitStageIcon()
	{
		int stagesBefore = StageMapManager.CurrentStageMap.stageMax * WorldManager.GetWorldNumber();
		// This gives a 1-based image index that cycles through frameMax images. Example: stageMax
		// 50 and world 3 give stagesBefore 150, then 150 / 50 % 8 + 1 = 4.
		int offset = stagesBefore / StageMapManager.CurrentStageMap.imageMax % StageMapManager.CurrentStageMap.frameMax + 1;

		StageIcon stageIcon = null;
		this.oldStageIconList.Clear();

		int stageTotal = WorldManager.GetStageTotal();
		// At most stageMax icons are laid out for the world.
		int stageCount = (stageTotal > StageMapManager.CurrentStageMap.stageMax) ? StageMapManager.CurrentStageMap.stageMax : stageTotal;
		int stageNo = 0;
		// Row count is stageCount divided by the template count, rounded up: 50 stages and 10
		// templates give 5 rows.
		for (int i = 0, j = (stageCount - 1) / this.stageIconManager.stageIconList.Count + 1; i < j; i++)
		{
			for (int k = 0, l = this.stageIconManager.stageIconList.Count; k < l; k++)
			{
				if (this.stageIconManager.stageIconList[k] == null) { continue; }
				// Global stage number; world 1 with stageMax 50 and 10 templates makes row 2,
				// template index 2 into 3 + 50 + 20 = 73.
				stageNo = k + 1 + stagesBefore + i * this.stageIconManager.stageIconList.Count;
				if (stageNo <= stageTotal)
				{
					stageIcon = (StageIcon)UnityEngine.Object.Instantiate(this.stageIconManager.stageIconList[k]);
					stageIcon.transform.parent = this.stageIconManager.stageIconList[k].transform.parent;
					stageIcon.transform.localScale = this.stageIconManager.stageIconList[k].transform.localScale;
					stageIcon.transform.localPosition = this.stageIconManager.stageIconList[k].transform.localPosition + Vector3.up * (float)i * CopyOffsetY;
					stageIcon.stageIndex = stageNo;
					stageIcon.name = stageIcon.stageIndex.ToString();
					stageIcon.imageIndex = offset;
					stageIcon.stageSelectManager = StageMapManager.stageSelectManager;
					stageIcon.Init();
					this.oldStageIconList.Add(stageIcon);
				}
			}
		}

		// Puts the upper drag limit 200 above the last icon created, so at least one icon must
		// have been made.
		this.oldDragUpper.transform.localPosition = new Vector3(0f, this.oldStageIconList[this.oldStageIconList.Count - 1].transform.localPosition.y + UpperOffsetY, 0f);

		for (int i = 0, j = this.stageIconManager.stageIconList.Count; i < j; i++)
		{
			if (this.stageIconManager.stageIconList[i] == null) { continue; }
			this.stageIconManager.stageIconList[i].gameObject.SetActive(false);
		}

		// The hidden templates leave the list, which afterwards holds only the copies.
		this.stageIconManager.stageIconList.Clear();
		this.stageIconManager.stageIconList.AddRange(this.oldStageIconList);
	}

	/// <summary>
	/// Picks the icon for the current stage, moves the map camera to its height and clamps that
	/// height to the scrollable range.
	/// </summary>
	private void InitTouchMovePos()
	{
		StageMapManager.stageSelectManager.targetStageIcon = null;
		int stageNo = WorldManager.GetStageNumber();
		// When every stage has stars and the stage number is past the total in the world holding
		// the last stage, step back to the final stage: 100 stages with stageMax 1000 turn stage
		// 101 into 100.
		if (WorldManager.GetStageTotal() == WorldManager.GetStageStarsCount() && WorldManager.GetStageTotal() < stageNo && WorldManager.GetWorldNumber() == (WorldManager.GetStageTotal() - 1) / StageMapManager.CurrentStageMap.stageMax)
		{
			stageNo--;
		}

		if (this.stageIconParentList.Count != 0)
		{
			// Paged mode indexes the list directly, so it must hold the icons in stage order from
			// stage 1.
			StageMapManager.stageSelectManager.targetStageIcon = this.stageIconManager.stageIconList[stageNo - 1];
		}
		else
		{
			for (int i = 0, j = this.stageIconManager.stageIconList.Count; i < j; i++)
			{
				if (this.stageIconManager.stageIconList[i].stageIndex == stageNo)
				{
					StageMapManager.stageSelectManager.targetStageIcon = this.stageIconManager.stageIconList[i];
					break;
				}
			}
		}

		if (StageMapManager.stageSelectManager.targetStageIcon == null)
		{
			StageMapManager.stageSelectManager.targetStageIcon = this.stageIconManager.stageIconList[0];
		}

		if (StageMapManager.stageSelectManager.targetStageIcon)
		{
			pos = StageMapManager.stageSelectManager.targetStageIcon.transform.localPosition;
			// The pack's y is added because icons sit inside packs; the sum is then scaled into
			// map space.
			pos.y += StageMapManager.stageSelectManager.targetStageIcon.transform.parent.transform.localPosition.y;
		}
		pos.x = 0f;
		pos *= this.stageIconManager.transform.localScale.x;
		float lowerY = 0f;
		// Paged clamp runs from the under sprite's negative height up to limitStageNo * 800 plus
		// the cloud height minus 7.
		if (this.stageIconParentList.Count != 0)
		{
			if (this.underSprite)
			{
				lowerY = -this.underSprite.height;
			}
			if (pos.y < lowerY)
			{
				pos.y = lowerY;
			}
			if (this.cloudSprite && pos.y > ((float)this.limitStageNo * 800f+ this.cloudSprite.height + CloudOffsetY))
			{
				pos.y = ((float)this.limitStageNo * 800f + this.cloudSprite.height + CloudOffsetY);
			}
		}
		else
		{
			if (pos.y < 0f)
			{
				pos.y = 0f;
			}
			// Unpaged clamp keeps the camera within pages 0 to mapNum - 1, e.g. 0 to 3200 for five
			// pages.
			if (pos.y > (float)(this.mapNum - 1) * 800f)
			{
				pos.y = (float)(this.mapNum - 1) * 800f;
			}
		}
		if (this.touchMove != null)
		{
			this.touchMove.camera.transform.localPosition = pos;
			Cross.Android.Analytics.AnalyticsManager.SendScreenView("StageMap" + this.mapNo);
		}
		if (this.oldDraggablePanel != null)
		{
			pos.x = 0f;
			// These two checks together always set y to lowerY, so this panel ignores the target
			// icon's height.
			if (pos.y < lowerY)
			{
				pos.y = lowerY;
			}
			if (pos.y > lowerY)
			{
				pos.y = lowerY;
			}
			this.oldDraggablePanel.gameObject.transform.localPosition = pos;
			Vector4 baseClipRegion = this.oldDraggablePanel.baseClipRegion;
			// Clip y is the negated panel offset, so the clip region stays over the same content
			// after the panel moves.
			baseClipRegion.y = -pos.y;
			this.oldDraggablePanel.baseClipRegion = baseClipRegion;
			Cross.Android.Analytics.AnalyticsManager.SendScreenView("EventMap");
		}
	}

	// 開放演出
	private void InitNextStageMotion()
	{
		// The flag is consumed here, so only the first Start after SetNextStageMotion plays the
		// unlock.
		if (!StageMapManager.autoNextStageOpen)
		{
			return;
		}
		StageMapManager.autoNextStageOpen = false;
		int stageNumber = WorldManager.GetStageNumber();
		// Index of the stage within its world: stage 105 with stageMax 100 gives index 4.
		StageIcon stageIcon = this.stageIconManager.stageIconList[(stageNumber - 1) % StageMapManager.CurrentStageMap.stageMax];
		if (!stageIcon.lockIcon.gameObject.activeSelf)
		{
			stageIcon.lockIcon.gameObject.SetActive(true);
		}

		if (stageIcon.sprite.gameObject.activeSelf)
		{
			stageIcon.sprite.gameObject.SetActive(false);
		}

		// Two full turns of the lock over 1 s after a 0.5 s delay; on completion iTween calls
		// PlayStageParticle by name on this object, so that method's name must stay in step with
		// this string.
		iTween.RotateTo(stageIcon.lockIcon.gameObject, iTween.Hash(new object[]
		{
			"z", 
			720, 
			"time", 
			1f, 
			"delay", 
			0.5f, 
			"oncomplete", 
			"PlayStageParticle", 
			"oncompletetarget", 
			base.gameObject
		}));

		// Shrinking runs 1.5 s from the same delay, so the lock is still shrinking for 0.5 s after
		// the particle starts.
		iTween.ScaleTo(stageIcon.lockIcon.gameObject, iTween.Hash(new object[]
		{
			"x", 
			0, 
			"y", 
			0, 
			"z", 
			0, 
			"time", 
			1.5f, 
			"delay", 
			0.5f
		}));
	}

	// 開放モーションの終了後のパーティクル作成
	private void PlayStageParticle()
	{
		// Places the particle over the opened icon, then bounces the icon's sprite from zero back
		// to its saved scale; when that ends, stage select's SetNextStageReadyWindow runs.
		int stageNumber = WorldManager.GetStageNumber();
		StageIcon stageIcon = this.stageIconManager.stageIconList[(stageNumber - 1) % StageMapManager.CurrentStageMap.stageMax];
		Vector3 localPosition = stageIcon.transform.localPosition;
		// The icon's local position is multiplied by the manager's scale to reach the particle's
		// space.
		localPosition.x *= this.stageIconManager.transform.localScale.x;
		localPosition.y *= this.stageIconManager.transform.localScale.y;
		localPosition.z = -100f;
		this.stageParticle.transform.localPosition = localPosition;
		this.stageParticle.Play();
		MainManager.instance.PlaySound(MainManager.SoundType.StageOpen);
		if (!stageIcon.sprite.gameObject.activeSelf)
		{
			stageIcon.sprite.gameObject.SetActive(true);
		}
		Vector3 localScale = stageIcon.sprite.transform.localScale;
		// The scale is saved before zeroing because the tween animates back to it.
		stageIcon.sprite.transform.localScale = Vector3.zero;
		StageMapManager.stageSelectManager.stageIcon = this.stageIconManager.stageIconList[(stageNumber - 1) % StageMapManager.CurrentStageMap.stageMax];
		Hashtable inHash = iTween.Hash(new object[]
		{
			"x", 
			localScale.x, 
			"y", 
			localScale.y, 
			"z", 
			localScale.z, 
			"time", 
			1.5f, 
			"oncomplete", 
			"SetNextStageReadyWindow", 
			"oncompletetarget", 
			StageMapManager.stageSelectManager.gameObject, 
			"easetype", 
			iTween.EaseType.easeOutBounce
		});
		iTween.ScaleTo(stageIcon.sprite.gameObject, inHash);
	}

	// 次のステージの開放演出をonにする
	public static void SetNextStageMotion()
	{
		StageMapManager.autoNextStageOpen = true;
	}

	/// <summary>
	/// Places the cat near the target icon from InitTouchMovePos, which must run first, and sets
	/// its wall bounds; with no stage cleared the cat is hidden.
	/// </summary>
	private void InitCatIcon()
	{
		if (this.catIcon == null)
		{
			return;
		}

		if (SaveData.instance.data.stageStars.Count <= 0)
		{
			this.catIcon.gameObject.SetActive(false);
			return;
		}

		this.catIcon.ChangeCatCage();
		this.catScale = (float)this.catIcon.catSprite.width * this.stageIconManager.transform.localScale.x;
		float spread = this.catScale * 3f;
		this.pos = StageMapManager.stageSelectManager.targetStageIcon.transform.localPosition;
		// The offset is spread * 0.5 * random - spread, between -spread and -spread / 2, so the
		// cat always starts left of and below the icon: catScale 20 gives offsets from -60 to -30.
		this.pos.x += spread * 0.5f * UnityEngine.Random.value - spread;
		this.pos.y += spread * 0.5f * UnityEngine.Random.value - spread;
		this.pos.z = this.catIcon.transform.localPosition.z;
		this.catIcon.transform.localPosition = this.pos;
		if (this.underSprite)
		{
			// Values are divided by the manager scale; with 800-tall backgrounds and five pages
			// the second is 4000 - 400 = 3600 and the fourth subtracts 400 plus the under sprite's
			// height from that. Without the under sprite the fourth is 4000 - 800.
			this.catIcon.InitWall(((float)this.stageSelectMapBgList[0].sprite.width * 0.5f) / this.stageIconManager.transform.localScale.x, ((float)this.stageSelectMapBgList[0].sprite.height * (float)this.mapNum - 400f) / this.stageIconManager.transform.localScale.y, 0f, ((float)this.stageSelectMapBgList[0].sprite.height * (float)this.mapNum - 400f - (400f + (float)this.underSprite.height)) / this.stageIconManager.transform.localScale.y);
		}
		else
		{
			this.catIcon.InitWall(((float)this.stageSelectMapBgList[0].sprite.width * 0.5f) / this.stageIconManager.transform.localScale.x, ((float)this.stageSelectMapBgList[0].sprite.height * (float)this.mapNum - 400f) / this.stageIconManager.transform.localScale.y, 0f, ((float)this.stageSelectMapBgList[0].sprite.height * (float)this.mapNum - 800f) / this.stageIconManager.transform.localScale.y);
		}
		this.catIcon.CheckCollisionWall();
	}

	/// <summary>
	/// Sends the cat toward a tapped point but stops one cat width short on the side it comes from:
	/// cat at x 0, tap at 100 and catScale 20 give 80.
	/// </summary>
	public void MoveCatIconPoint(Vector3 pos)
	{
		if (this.catIcon == null)
		{
			return;
		}
		if (pos.x > this.catIcon.transform.localPosition.x)
		{
			pos.x -= this.catScale;
		}
		else
		{
			pos.x += this.catScale;
		}
		this.catIcon.SetTouchVelocity(pos, false);
	}
}
