using UnityEngine;

namespace Cross.Android
{
	/// <summary>
	/// 終了確認
	/// </summary>
	[ExecuteInEditMode]
	public class AndroidButtonDialogQuitCustom : AndroidButtonDialogQuit
	{
		/// <summary>
		/// Yesボタンが押された時の動作
		/// </summary>
		private void Positive()
		{
			// Runs when the player confirms quitting.
			MainManager.instance.ApplicationQuit();
		}
	}
}
