using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;
using SimpleSQL;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The host's part of the first scene: the objects Unity would build from it, with the references its
	/// inspector holds. The ones that stay loaded (databases, SaveData, MainManager, JsonManager,
	/// SceneManager2) and StartManager, which loads "Title".
	/// </summary>
	public static class FirstScene
	{
		public static void Build()
		{
			// Master data: installed from the bundled asset by ORMAccessMst.
			var master = Inactive("MasterData");
			var masterDb = master.AddComponent<SimpleSQLManager>();
			masterDb.databaseFile = Resources.Load<TextAsset>("database");
			var mst = master.AddComponent<ORMAccessMst>();
			mst.database = masterDb.databaseFile;
			mst.dbManager = masterDb;
			master.SetActive(true);

			// The older app's database: a player taken over from it is not new.
			var hamster = Inactive("HamsterData");
			var hamsterDb = hamster.AddComponent<SimpleSQLManager>();
			hamsterDb.databaseFile = Resources.Load<TextAsset>("hamster");
			hamster.AddComponent<ORMAccessHamster>().dbManager = hamsterDb;
			hamster.SetActive(true);

			// The player's data, kept in the user database.
			var save = Inactive("SaveData");
			var userDb = save.AddComponent<SimpleSQLManager>();
			userDb.databaseFile = Resources.Load<TextAsset>("user");
			save.AddComponent<ORMAccess>().dbManager = userDb;
			var saveData = save.AddComponent<SaveData>();
			saveData.oRMAccess = save.GetComponent<ORMAccess>();
			saveData.oRMAccessMst = mst;
			save.SetActive(true);

			var main = Inactive("MainManager");
			var mainManager = main.AddComponent<MainManager>();
			mainManager.fillter = new GameObject("Fillter");
			mainManager.fillter.transform.parent = main.transform;
			mainManager.informationDialog = Window(main, "InformationDialog");
			mainManager.reviewWindow = Window(main, "ReviewWindow");
			mainManager.getWindow = Window(main, "GetWindow");
			// The banner ad, shown from the start: the stage editor closes it, the next cage or stage select plays it.
			var banner = new GameObject("Banner");
			banner.transform.parent = main.transform;
			banner.AddComponent<Cross.Android.Ad.AdController>();
			banner.AddComponent<BannerObject>();
			main.SetActive(true);

			new GameObject("JsonManager").AddComponent<JsonManager>();

			// The fade and loading screen with its help tips.
			var fade = Inactive("SceneManager2");
			var sceneManager = fade.AddComponent<SceneManager2>();
			sceneManager.fadeSprite = fade.AddComponent<UIPanel>();
			sceneManager.fadeTime = 0.5f;
			sceneManager.loading = new GameObject("Loading");
			sceneManager.loading.transform.parent = fade.transform;
			sceneManager.helpList = new List<GameObject>();
			for (int i = 0; i < 3; i++)
			{
				var help = new GameObject("Help" + i);
				help.transform.parent = sceneManager.loading.transform;
				sceneManager.helpList.Add(help);
			}
			fade.SetActive(true);

			new GameObject("StartManager").AddComponent<StartManager>();
		}

		static MessageWindow Window(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			var window = go.AddComponent<MessageWindow>();
			window.textMesh = new GameObject("Text").AddComponent<UILabel>();
			window.textMesh.transform.parent = go.transform;
			return window;
		}

		static GameObject Inactive(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}
	}
}
