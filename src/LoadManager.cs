using UnityEngine;

/// <summary>
/// The fade that SceneManager switches its scene objects under: StartFadeOut raises the panel's
/// alpha to 1 and then calls Global.scene.FinishFadeOut, StartFadeIn lowers it to 0 and then calls
/// Global.scene.FinishFadeIn.
/// </summary>
public class LoadManager : MonoBehaviour
{
	public UIPanel fadePanel;
	public float fadeTime = 0.5f;

	private float fadeTimer;
	private int direction;

	public void StartFadeOut()
	{
		fadeTimer = 0;
		direction = 1;
		SetAlpha(0);
	}

	public void StartFadeIn()
	{
		fadeTimer = 0;
		direction = -1;
		SetAlpha(1);
	}

	void Update()
	{
		if (direction == 0)
		{
			return;
		}
		fadeTimer += Time.deltaTime;
		float rate = fadeTime > 0 ? Mathf.Clamp01(fadeTimer / fadeTime) : 1;
		SetAlpha(direction > 0 ? rate : 1 - rate);
		if (rate < 1)
		{
			return;
		}
		int finished = direction;
		direction = 0;
		if (finished > 0)
		{
			Global.scene.FinishFadeOut();
		}
		else
		{
			Global.scene.FinishFadeIn();
		}
	}

	private void SetAlpha(float alpha)
	{
		if (fadePanel != null)
		{
			fadePanel.alpha = alpha;
		}
	}
}
