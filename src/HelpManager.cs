/*
 * Runs a paged help viewer with tabs: each HelpStatus holds one tab's sprite-name key, page count
 * and remembered page, and statusIndex picks the active tab. OpenHelp and ChangeHelp both go
 * through InitPaper, which localizes the base name and loads the page art through
 * ResourcesBytesLoader. NextPaper and PrevPaper step the page and reload it, SetPageIndex keeps
 * the counter and buttons in step, and EndPaper records completion in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HelpManager : MonoBehaviour {
	[SerializeField]
	private Color tabColorOn = Color.white;
	[SerializeField]
	private Color tabColorOff = Color.white;

	[Serializable]
	public class HelpStatus {
		public string spriteName = "help_jp_";
		public int paperMax = 8;
		public int paperNo = -1;
		public List<UISprite> tabSpriteList;
		public List<UILabel> tabLabelList;
		public string tabText;
	}

	public int statusIndex;
	public List<HelpStatus> helpStatusList = new List<HelpStatus>();

	/// <summary>
	/// Null when the list is empty or statusIndex is past its end, so the wrappers below fall back
	/// to an empty name, zero pages and page 0.
	/// </summary>
	private HelpStatus HelpStatusNow {
		get {
			if (helpStatusList != null && helpStatusList.Count > 0 && helpStatusList.Count > statusIndex) {
				return helpStatusList[statusIndex];
			}
			return null;
		}
	}
	private string SpriteName {
		get {
			return HelpStatusNow != null? HelpStatusNow.spriteName : string.Empty;
		}
	}
	private int PaperMax {
		get {
			return HelpStatusNow != null? HelpStatusNow.paperMax : 0;
		}
	}
	private int PaperNo {
		get {
			return HelpStatusNow != null? HelpStatusNow.paperNo : 0;
		}
		set {
			if (HelpStatusNow != null) {
				HelpStatusNow.paperNo = value;
			}
		}
	}

	public bool tutorialFlag;
	public ResourcesBytesLoader resourcesBytesLoader;
	public GameObject helpPaper;
	public UISprite prevPaperButton;
	public UISprite nextPaperButton;
	public UILabel pageIndexLabel;
	public UILabel endLabel;

	private string paperName;

	//ヘルプのフラグ
	public string HelpFlagKey = "HelpFlagKey";

	/// <summary>
	/// Stored under the configurable HelpFlagKey; the setter only ever writes 1, so assigning false
	/// leaves a stored true in place.
	/// </summary>
	public bool HelpFlag {
		get { return PlayerPrefs.GetInt(HelpFlagKey,0) == 1; }
		set {
			if(value) {
				PlayerPrefs.SetInt(HelpFlagKey,1);
			}
		}
	}

	public GameObject endObject;
	public GameObject flagEndObject;
	public UIPanel endPanel;

	/// <summary>
	/// Giving the loader endPanel makes its per-frame queue update sit under that panel;
	/// flagEndObject shows only once help was finished before.
	/// </summary>
	public void OpenHelp() {
		resourcesBytesLoader.uiPanel = endPanel;
		InitPaper();
		if (endLabel) {
			endLabel.text = LocalizationCustom.Get("15", LocalizationCustom.LocalizeType.Normal);
		}
		if (flagEndObject) {
			flagEndObject.SetActive(HelpFlag);
		}
    }

	private void InitPaper () {
		helpPaper.SetActive(true);
		// In tutorial mode with no cage extension the first tab grows to nine pages whatever tab
		// is active; page 9 then loads asset number 10, so base name X gives X10 and asset 9 is
		// skipped.
		if (tutorialFlag && SaveData.instance.data.cageExtension == 0) {
			helpStatusList[0].paperMax = 9;
		}
		paperName = LocalizationCustom.Get(SpriteName, LocalizationCustom.LocalizeType.Normal);
		// paperNo starts at -1 and is kept per tab, so the first open shows page 1 and later opens
		// resume the last page viewed.
		if(PaperNo <= 0) {
			PaperNo = 1;
		}
		resourcesBytesLoader.Set(paperName + (tutorialFlag && SaveData.instance.data.cageExtension == 0 && PaperNo == 9 ? PaperNo + 1 : PaperNo));
        SetPageIndex();
		SetTabColor(statusIndex);
    }

	private void NextPaper () {
		PaperNo++;
		if(PaperNo >= PaperMax) {
			PaperNo = PaperMax;
		}
        SetPageIndex();
		if (tutorialFlag && SaveData.instance.data.cageExtension == 0 && PaperNo == 9) {
			resourcesBytesLoader.Set(paperName + (PaperNo + 1));
		}
		else {
			resourcesBytesLoader.Set(paperName + PaperNo);
		}
	}

	private void PrevPaper () {
		PaperNo--;
		if(PaperNo <= 1) {
			PaperNo = 1;
		}
        SetPageIndex();
		if (tutorialFlag && SaveData.instance.data.cageExtension == 0 && PaperNo == 9) {
			resourcesBytesLoader.Set(paperName + (PaperNo + 1));
		}
		else {
			resourcesBytesLoader.Set(paperName + PaperNo);
		}
    }

	private void EndPaper () {
		HelpFlag = true;
		helpPaper.SetActive(false);
    }

	private void SetPageIndex () {
		// Shows e.g. 3/8; the end object appears only on the last page, and each arrow hides at
		// its limit, so with 8 pages Next never goes past 8.
		pageIndexLabel.text = PaperNo + "/" + PaperMax;
		if (endObject) {
			endObject.gameObject.SetActive(PaperNo == PaperMax);
		}
        prevPaperButton.gameObject.SetActive(PaperNo > 1);
		nextPaperButton.gameObject.SetActive(PaperNo < PaperMax);
    }

	private void ChangeHelp (string stringIndex) {
		// The tab index arrives as text; if it names no existing entry, the previous index is
		// restored and nothing reloads.
		int index = int.Parse(stringIndex);
		if (index == statusIndex) {
			return;
		}
		int lastIndex = statusIndex;
		statusIndex = index;
		if (HelpStatusNow == null) {
			statusIndex = lastIndex;
			return;
		}
		InitPaper();
	}

	/// <summary>
	/// Each tab's sprites and labels get the on or off color by whether their index is onIndex;
	/// labels also get their localized tab text again, and null entries are skipped.
	/// </summary>
	private void SetTabColor (int onIndex) {
		int count = helpStatusList.Count;
		for (int i = 0; i < count; i++) {
			if (helpStatusList[i] == null) {
				continue;
			}
			var tabSpriteCount = helpStatusList[i].tabSpriteList.Count;
			Color color = i == onIndex ? tabColorOn : tabColorOff;
			for (int j = 0; j < tabSpriteCount; j++) {
				if (helpStatusList[i].tabSpriteList[j] == null) {
					continue;
				}
				helpStatusList[i].tabSpriteList[j].color = color;
			}
			var tabLabelCount = helpStatusList[i].tabLabelList.Count;
			for (int j = 0; j < tabLabelCount; j++) {
				if (helpStatusList[i].tabLabelList[j] == null) {
					continue;
				}
				helpStatusList[i].tabLabelList[j].color = color;
				helpStatusList[i].tabLabelList[j].text = LocalizationCustom.Get(helpStatusList[i].tabText, LocalizationCustom.LocalizeType.Button);
			}
		}
	}
}
