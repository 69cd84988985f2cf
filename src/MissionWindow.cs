/*
 * Builds a mission message from the stage's goals and opens it. It returns early for endless event
 * stages and for tutorial stages that have not yet been cleared. Otherwise it appends one
 * localized line for each goal that the block manager or the stage mode manager reports as
 * nonzero, with blank lines between them. The background height is then set from the number of
 * line breaks, and the window opens with a sound only if some text exists. Update clears the
 * window's openFlag once two seconds have passed.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Text.RegularExpressions;

public class MissionWindow : MonoBehaviour {
	
	public MessageWindow window;
	public BlockManager blockManager;
	public StageModeManager stageModeManager;
	public UILabel bossLabel;
	public UISprite backGround;
	
	public GameObject bird1;
	public GameObject bird2;
	public GameObject bird3;
	public GameObject bird4;

	/// <summary>
	/// Stage numbers whose mission is hidden until enough star entries exist.
	/// </summary>
	private readonly List<int> TutorialStageList = new List<int>(){ 1, 2, 3, 4, 5, 6, 7, 8, 10, 15, 37, 336, 378, 403 };
	private readonly List<int> TutorialDifficultStageList = new List<int>(){ 1 };

	/// <summary>
	/// The timer counts from the first Update and is never reset. After two seconds, any openFlag
	/// set on the window is cleared on the next frame.
	/// </summary>
	private float timer = 0.0f;
	private const float closeTime = 2.0f;
	
	private void Start() {
		
	}
	
	public void Open() {
		//現在のイベントステージだったらミッションを表示しない
		if(StageData.EndlessEventFlag)
		{
			return;
		}
		
		//クリアしていないチュートリアルステージはミッションを表示させない
		int stageNumber = WorldManager.GetStageNumber();
		for (int i = 0, max = TutorialStageList.Count; i < max; i++) {
			// A tutorial stage is skipped while its number is greater than the count of saved star
			// entries. With 9 entries, stage 10 returns here but stage 8 goes on.
			if (TutorialStageList[i] == stageNumber && TutorialStageList[i] > SaveData.instance.data.stageStars.Count) {
				return;
			}
		}
		// Outside difficult mode the number is 0, which matches no entry, so this check passes.
		int difficultNumber = WorldManager.worldMode == WorldManager.Mode.Difficult ? WorldManager.GetStageNumber() : 0;
		for (int i = 0, max = TutorialDifficultStageList.Count; i < max; i++) {
			if (TutorialDifficultStageList[i] == difficultNumber && TutorialDifficultStageList[i] > SaveData.instance.stageStarsData.difficult.Count) {
				return;
			}
		}
		
		// Text is appended to whatever the window already holds. Each later section adds a
		// blank-line separator only when text is already present.
		if (blockManager.plateTotal > 0) {
			window.text += LocalizationCustom.Get("366", LocalizationCustom.LocalizeType.Normal);
		}
		if (blockManager.clearBlockExist > 0) {
			if (!string.IsNullOrEmpty(window.text)) {
				window.text += "\n\n";
			}
			window.text += LocalizationCustom.Get("367", LocalizationCustom.LocalizeType.Normal);
		}
		if (blockManager.enemyTotal > 0) {
			if (!string.IsNullOrEmpty(window.text)) {
				window.text += "\n\n";
			}
			window.text += LocalizationCustom.Get("368", LocalizationCustom.LocalizeType.Normal);
		}
		if (blockManager.flowerNeed > 0) {
			if (!string.IsNullOrEmpty(window.text)) {
				window.text += "\n\n";
			}
			window.text += LocalizationCustom.Get("369", LocalizationCustom.LocalizeType.Normal);
		}
		if (blockManager.colorflowerNeed > 0) {
			if (!string.IsNullOrEmpty(window.text)) {
				window.text += "\n\n";
			}
			window.text += LocalizationCustom.Get("808", LocalizationCustom.LocalizeType.Normal);
		}
		if (blockManager.ribbonTotal > 0) {
			if (!string.IsNullOrEmpty(window.text)) {
				window.text += "\n\n";
			}
			window.text += LocalizationCustom.Get("370", LocalizationCustom.LocalizeType.Normal);
		}
		if (blockManager.loopPlateTotal > 0) {
			if (!string.IsNullOrEmpty(window.text)) {
				window.text += "\n\n";
			}
			window.text += LocalizationCustom.Get("371", LocalizationCustom.LocalizeType.Normal);
		}
		if (blockManager.cloverNeed > 0) {
			if (!string.IsNullOrEmpty(window.text)) {
				window.text += "\n\n";
			}
			window.text += LocalizationCustom.Get("667", LocalizationCustom.LocalizeType.Normal);
		}
		
		// Sums the remaining counts for every color; any positive total adds the color goal line.
		int total = 0;
		for (int i = 0; i < stageModeManager.colorRestTotals.Count; i++) {
			total += stageModeManager.colorRestTotals[i];
		}
		
		if ( total > 0) {
			if (!string.IsNullOrEmpty(window.text)) {
				window.text += "\n\n";
			}
			window.text += LocalizationCustom.Get("372", LocalizationCustom.LocalizeType.Normal);
		}
		if (stageModeManager.scoreStar1 > 0) {
			if (!string.IsNullOrEmpty(window.text)) {
				window.text += "\n\n";
			}
			window.text += LocalizationCustom.Get("373", LocalizationCustom.LocalizeType.Normal);
		}
		if (stageModeManager.timeGauge.maxTime > 0) {
			if (!string.IsNullOrEmpty(window.text)) {
				window.text += "\n\n";
			}
			// The NGUI color tag "[FF0000]" turns the time-limit line red.
			window.text += "[FF0000]" + LocalizationCustom.Get("374", LocalizationCustom.LocalizeType.Normal);
		}
		
		// The height is 15 per line break plus 200. Three sections give 4 line breaks, so the
		// height is 260.
		Regex regex = new Regex("\n");
		int textnum = regex.Matches(window.text).Count;
		backGround.height = textnum * 15 + 200;
		// The first two birds move up and the last two move down by 7.5 each time Open gets this
		// far, so repeated calls keep moving them.
		bird1.transform.localPosition = bird1.transform.localPosition + Vector3.up * 7.5f;
		bird2.transform.localPosition = bird2.transform.localPosition + Vector3.up * 7.5f;
		bird3.transform.localPosition = bird3.transform.localPosition + Vector3.down * 7.5f;
		bird4.transform.localPosition = bird4.transform.localPosition + Vector3.down * 7.5f;
		if (!string.IsNullOrEmpty(window.text)) {
			
			MainManager.instance.PlaySound(MainManager.SoundType.Mission);
			window.Open();
		}
	}

	private void Update() {
		timer += Time.deltaTime;
		if (window.openFlag && timer >= closeTime) {
			window.openFlag = false;
		}
	}
}
