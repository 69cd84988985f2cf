/*
 * Boots the first scene into Title under SceneManager2's fade, sampling the fade's alpha and the
 * filter each frame, then checks the fade clears and the persistent objects survive. A second test
 * shows a second SceneManager2 removing itself and a load request made during another load being
 * dropped.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>From StartManager to "Title" through SceneManager2's fade.</summary>
public class BootTests : TestHost
{
	[Fact]
	public void StartManagerLoadsTitleUnderTheFade()
	{
		Example.FirstScene.Build();
		var fade = SceneManager2.instance;
		var loading = fade.loading;
		float maxAlpha = 0;
		bool filterSeen = false;
		Assert.True(EngineHost.RunUntil(() =>
		{
			// Sampled every frame because the fade peaks and clears during the load; its peak must
			// reach full opacity.
			maxAlpha = Mathf.Max(maxAlpha, fade.fadeSprite.alpha);
			filterSeen |= MainManager.instance.fillter.activeSelf;
			return EngineHost.ActiveScene == "Title";
		}, 600));
		Assert.Equal(1f, maxAlpha, 2);
		Assert.True(filterSeen);
		// One help tip shows while loading.
		Assert.Equal(1, fade.helpList.Count(h => h.activeSelf));

		// Title is active before the loading screen goes; only then has the fade cleared.
		Assert.True(EngineHost.RunUntil(() => !loading.activeSelf, 600));
		Assert.Equal(0f, fade.fadeSprite.alpha, 2);
		Assert.False(MainManager.instance.fillter.activeSelf);
		// The objects that stay loaded survive the load; StartManager does not.
		Assert.True(SaveData.instance != null && SaveData.instance.data != null);
		Assert.True(MainManager.instance != null);
		Assert.True(SceneManager2.instance == fade);
		Assert.Null(Object.FindObjectOfType<StartManager>());
		Assert.Equal(new[] { "Title" }, EngineHost.LoadedScenes);
	}

	[Fact]
	public void SecondSceneManager2RemovesItselfAndLoadsWaitForTheFirst()
	{
		Example.FirstScene.Build();
		var first = SceneManager2.instance;
		var copy = new GameObject("Copy").AddComponent<SceneManager2>();
		EngineHost.RunFrames(1);
		// A destroyed Unity object compares equal to null, so this checks the copy is gone.
		Assert.True(copy == null);
		Assert.True(SceneManager2.instance == first);

		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Title", 600));
		EngineHost.RunFrames(5);
		// A second request while a load runs is dropped.
		first.Load("Cage");
		// Made while the Cage load runs, so dropped: 120 frames later only Title and Cage were
		// ever loaded.
		first.Load("Stage");
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Cage", 600));
		EngineHost.RunFrames(120);
		Assert.Equal(new[] { "Title", "Cage" }, EngineHost.LoadedScenes);
	}
}
