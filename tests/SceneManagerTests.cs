using UnityEngine;
using Xunit;

public class SceneManagerTests : TestHost
{
	SceneManager manager;
	UIPanel fade;

	GameObject Build(SceneManager.Develop develop, SceneManager.Scene scene, params SceneManager.Scene[] scenes)
	{
		var root = Inactive("SceneManager");
		manager = root.AddComponent<SceneManager>();
		var loadObject = Inactive("Load", root.transform);
		fade = loadObject.AddComponent<UIPanel>();
		manager.load = loadObject.AddComponent<LoadManager>();
		manager.load.fadePanel = fade;
		manager.load.fadeTime = 0.5f;
		if (develop != null)
		{
			manager.develop = develop;
		}
		manager.scene = scene;
		manager.sceneObject = new SceneManager.SceneObject[scenes.Length];
		for (int i = 0; i < scenes.Length; i++)
		{
			manager.sceneObject[i] = new SceneManager.SceneObject(new GameObject(scenes[i].ToString()), scenes[i]);
		}
		root.SetActive(true);
		return root;
	}

	GameObject SceneObject(SceneManager.Scene scene)
	{
		return System.Array.Find(manager.sceneObject, s => s.scene == scene).gameObject;
	}

	[Fact]
	public void SceneChangeSwapsTheSceneObjectUnderTheFade()
	{
		Build(new SceneManager.Develop(false, SceneManager.Scene.None), SceneManager.Scene.None,
			SceneManager.Scene.Title, SceneManager.Scene.Main);
		EngineHost.RunFrames(90);
		Assert.True(SceneObject(SceneManager.Scene.Title).activeSelf);
		Assert.False(SceneObject(SceneManager.Scene.Main).activeSelf);
		Assert.False(manager.load.gameObject.activeSelf);

		Global.scene.SceneChange(SceneManager.Scene.Main);

		EngineHost.RunFrames(10);
		Assert.True(manager.load.gameObject.activeSelf);
		Assert.True(SceneObject(SceneManager.Scene.Title).activeSelf);   // still hidden by the fade
		Assert.InRange(fade.alpha, 0.01f, 0.99f);

		Assert.True(EngineHost.RunUntil(() => SceneObject(SceneManager.Scene.Main).activeSelf, 120));
		Assert.False(SceneObject(SceneManager.Scene.Title).activeSelf);
		Assert.Equal(1f, fade.alpha, 2);
		Assert.True(EngineHost.RunUntil(() => !manager.load.gameObject.activeSelf, 120));
		Assert.Equal(0f, fade.alpha, 2);
		Assert.Null(SceneObject(SceneManager.Scene.Main).transform.parent);
	}

	[Fact]
	public void StartSceneFollowsDevelop()
	{
		Build(new SceneManager.Develop(true, SceneManager.Scene.Game), SceneManager.Scene.Main,
			SceneManager.Scene.Title, SceneManager.Scene.Main, SceneManager.Scene.Game);
		EngineHost.RunFrames(90);
		Assert.True(SceneObject(SceneManager.Scene.Game).activeSelf);
		Assert.False(SceneObject(SceneManager.Scene.Main).activeSelf);

		EngineHost.Reset(true);
		// Not developing (the scene left develop as Unity makes it): Title when the manager has no scene set.
		Build(null, SceneManager.Scene.None,
			SceneManager.Scene.Title, SceneManager.Scene.Game);
		EngineHost.RunFrames(90);
		Assert.True(SceneObject(SceneManager.Scene.Title).activeSelf);
		Assert.False(SceneObject(SceneManager.Scene.Game).activeSelf);
	}
}
