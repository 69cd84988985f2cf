/*
 * Plays a sound named in the inspector through MainManager, either on demand via Play or once each
 * time the play flag is ticked.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
	[SerializeField]
	private string soundName = string.Empty;
	[SerializeField]
	private bool checkIsPlay;
	[SerializeField]
	private bool play;

	private MainManager.SoundType soundType;
	private bool exist;

	void OnEnable()
	{
		if (exist || string.IsNullOrEmpty(soundName))
		{
			return;
		}

		var temp = soundType;
		soundType = (MainManager.SoundType)System.Enum.Parse(typeof(MainManager.SoundType), soundName);
		// exist is set only when the parsed sound differs from the value held before, and once set
		// it makes later enables skip the parse.
		exist = temp == soundType ? false : true;
	}

	void Update()
	{
		if (exist == false)
		{
			return;
		}

		if (play)
		{
			play = false;
			Play();
		}
	}

	public void Play()
	{
		if (MainManager.instance == null)
		{
			return;
		}

		MainManager.instance.PlaySound(soundType, checkIsPlay);
	}
}
