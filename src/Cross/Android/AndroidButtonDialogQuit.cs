// The in-house framework's quit dialog base (Cross.Android.AndroidButtonDialogQuit): the Android back key
// (Escape) asks the player whether to quit; a "yes" reaches the subclass's Positive by name.
using UnityEngine;

namespace Cross.Android
{
	public class AndroidButtonDialogQuit : MonoBehaviour
	{
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				QuitDialog.Show(gameObject);
			}
		}
	}
}
