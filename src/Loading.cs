/*
 * Shows and hides a shared loading overlay through static On and Off calls on the singleton. On
 * records the current sprite name and panel depth before it may replace them, and Off restores the
 * recorded values. Each On should therefore be paired with one Off, because a second On would
 * record the depth it had already raised. Every step is skipped when the singleton or its root is
 * missing.
 */
using UnityEngine;
 
/// <summary>
/// ローディング画面
/// </summary>
public class Loading : Cross.Singleton<Loading>
{
	/// <summary>
	/// [引数]
	///	force : 優先表示のオンオフ。オフにすると他のUIやボタンの下に隠れます。
	/// background : 背景の表示のオンオフ
	///	  trueにすると背景が出て、処理が止まったように見せることができます。
	///	spriteName : ローディングアイコンを別のものへ変更できます。
	/// 	オフにすると元へ戻ります。
	/// </summary>
	public static void On(bool force=false, bool background=false, string spriteName=null)
	{
		if (Instance == null)
		{ return; }
		if (Instance.root == null)
		{ return; }
		if (!Instance.root.gameObject.activeSelf)
		{
			Instance.root.gameObject.SetActive(true);
		}
		if (Instance.tweener != null)
		{
			Instance.tweener.PlayForward();
		}
		if (Instance.loadingSprite != null)
		{
			Instance.loadingSpriteName = Instance.loadingSprite.spriteName;
			if (!string.IsNullOrEmpty(spriteName))
			{
				Instance.loadingSprite.spriteName = spriteName;
			}
		}
		if (Instance.panel != null)
		{
			Instance.depth = Instance.panel.depth;
			if (force)
			{
				// Raises the panel above other UI; the previous depth was stored just above so Off
				// can restore it.
				Instance.panel.depth = 99999;
			}
		}
		if (Instance.backgroundSprite != null)
		{
			if (Instance.backgroundSprite.gameObject.activeSelf != background)
			{
				Instance.backgroundSprite.gameObject.SetActive(background);
			}
		}
	}
	/// <summary>オフ表示</summary>
	public static void Off()
	{
		if (Instance == null)
		{ return; }
		if (Instance.root == null)
		{ return; }
		if (Instance.root.gameObject.activeSelf)
		{
			Instance.root.gameObject.SetActive(false);
		}
		if (Instance.loadingSprite != null)
		{
			Instance.loadingSprite.spriteName = Instance.loadingSpriteName;
		}
		if (Instance.panel != null)
		{
			Instance.panel.depth = Instance.depth;
		}
		if (Instance.backgroundSprite != null)
		{
			if (Instance.backgroundSprite.gameObject.activeSelf)
			{
				Instance.backgroundSprite.gameObject.SetActive(false);
			}
		}
	}
 
 
	[SerializeField]
	UnityEngine.GameObject root;
	[SerializeField]
	UIPanel panel;
	/// <summary>
	/// Holds the panel depth saved by On and restored by Off.
	/// </summary>
	int depth;
	[SerializeField]
	UITweener tweener;
	[SerializeField]
	UISprite loadingSprite;
	/// <summary>
	/// Holds the sprite name saved by On, and stays empty until On runs with a sprite assigned.
	/// </summary>
	string loadingSpriteName = string.Empty;
	[SerializeField]
	UISprite backgroundSprite;
}
