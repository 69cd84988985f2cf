/*
 * Shows the player level and a fill bar for progress toward the next level, measured in stars
 * earned past the current level's threshold. Init sets the bar straight from saved data;
 * AddHaveStar raises a target ratio that Update approaches over about 30 frames, wrapping through
 * level-ups and calling callMethod when done or when the level cap is reached.
 */
using UnityEngine;

public class LevelMeter : MonoBehaviour {
	public UILabel levelNumLabel;
	public UILabel levelMaxLabel;
	public UISprite levelMeter;
	public ParticleSystem heartParticle;
	public Cross.CallMethod callMethod;
	public bool notStart;
	public bool maxStart;
	private float ratio;
	private float ratioPlus;
	private float ratioSpeed;
	private const int RatioFrame = 30;
	private int haveStar = -1;
	private int haveStarPlus = -1;
	private int needStar = -1;

	private void Start () {
		if(VisitManager.VisitMode) {
			gameObject.SetActive(false);
		}
		if(notStart) {
			return;
		}
		Init();
	}

	/// <summary>
	/// Example: 13 total stars, current level at 10 and next at 20 give haveStar 3, needStar 10 and
	/// a fill of 0.3. At the cap the bar is full and labelled MAX.
	/// </summary>
	public void Init () {
		levelNumLabel.text = SaveData.instance.data.level.ToString();
		ratio = 0f;
		maxStart = SaveData.instance.levelMax;
		if(SaveData.instance.levelMax) {
			levelMeter.fillAmount = 1f;
			levelMaxLabel.gameObject.SetActive(true);
			levelMaxLabel.text = "MAX";
		}
		else {
			string needStarText = string.Empty;
			if(SaveData.instance.currentLevel != null && SaveData.instance.nextLevel != null) {
				haveStar = WorldManager.getStageStarsNumAll() - SaveData.instance.currentLevel.star;
				needStar = SaveData.instance.nextLevel.star - SaveData.instance.currentLevel.star;
				haveStarPlus = haveStar;
				if(needStar > 0) {
					ratio = (float)haveStar / (float)needStar;
				}
			}
			levelMeter.fillAmount = ratio;
			levelMaxLabel.text = needStarText;
		}
		ratioPlus = ratio;
	}

	/// <summary>
	/// Animates ratio toward ratioPlus over about RatioFrame frames; crossing 1 wraps ratio down by
	/// one, rebases the target on the next level and plays the level-up effect.
	/// </summary>
	private void Update () {
		if (ratio != ratioPlus) {
			ratio += ratioSpeed;
			if (ratio >= 1f) {
				ratio--;
				haveStarPlus -= needStar;
				if(SaveData.instance.currentLevel != null && SaveData.instance.nextLevel != null) {
					needStar = SaveData.instance.nextLevel.star - SaveData.instance.currentLevel.star;
				}
				// After a wrap, leftover stars are measured against the new level's gap; with no
				// positive gap the target just drops by one.
				ratioPlus = needStar > 0 ? (float)haveStarPlus / (float)needStar : ratioPlus - 1f;
				levelNumLabel.text = SaveData.instance.data.level.ToString();
				heartParticle.gameObject.SetActive(true);
				heartParticle.Play();
				if(LevelMaxCheck()) {
					return;
				}
			}
			if (ratio >= ratioPlus) {
				ratio = ratioPlus;
				if(callMethod != null) {
					callMethod.Call();
				}
			}
			levelMeter.fillAmount = ratio;
		}
	}

	private bool LevelMaxCheck () {
		if(SaveData.instance.levelMax) {
			Init();
			if(callMethod != null) {
				callMethod.Call();
			}
			return true;
		}
		return false;
	}

	public void AddHaveStar (int add) {
		if(maxStart) {
			if (LevelMaxCheck()) {
				return;
			}
		}
		else {
			haveStarPlus += add;
			ratioPlus = (float)haveStarPlus / (float)needStar;
			// Adding 5 stars to 3 of 10 moves the target from 0.3 to 0.8 at about 0.0167 per
			// frame.
			ratioSpeed = (ratioPlus - ratio) / RatioFrame;
		}
	}
}
