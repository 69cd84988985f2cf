// Own code of the in-house framework (Cross.AdSetting): which ad a place in the game asks for.
namespace Cross {
	/// <summary>
	/// The kinds of ad the game asks MainManager.PlaySpecialAd to show.
	/// </summary>
	public enum AdSetting {
		/// <summary>The full-screen ad shown when leaving a screen (AndroidBackButtonCustom).</summary>
		ScreenSwitchingInterstitical,
	}
}
