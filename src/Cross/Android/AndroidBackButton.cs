// The in-house framework's back key base (Cross.Android.AndroidBackButton): the Android back key (Escape)
// runs the subclass's Execute.
using UnityEngine;

namespace Cross.Android
{
	public class AndroidBackButton : MonoBehaviour
	{
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Execute();
			}
		}

		protected virtual void Execute()
		{
		}
	}
}
