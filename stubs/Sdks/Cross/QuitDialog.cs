// Stand-in for the Cross framework's native Android quit dialog (Cross.Android.QuitDialog): no dialog shows
// here; it keeps the object whose Positive method a "yes" would reach, and a test answers for the player.
using System.Collections.Generic;
using UnityEngine;

namespace Cross.Android
{
	public static class QuitDialog
	{
		public static readonly List<GameObject> Shown = new List<GameObject>();

		public static void Show(GameObject answerTarget)
		{
			Shown.Add(answerTarget);
		}
	}
}
