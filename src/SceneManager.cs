/*
 * Switches between scene root objects inside one Unity scene, covering each switch with a fade run
 * by LoadManager. Start parents each non-null listed object under this one and hides it. It then
 * changes to the inspector scene, or to the develop scene when develop mode is on, with None
 * meaning Title. SceneChange only starts the fade-out and records the target; FinishFadeOut then
 * swaps the active object and starts the fade-in, and FinishFadeIn hides the loader.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour
{
    public const Scene INIT_SCENE = Scene.Title;
    public Develop develop;
    public SceneObject[] sceneObject;
    public Scene scene;
    public LoadManager load;

    [System.Serializable]
    public class SceneObject
    {
        public Scene scene;
        public GameObject gameObject;

        public SceneObject(GameObject gameObject, Scene scene)
        {
            this.gameObject = gameObject;
            this.scene = scene;
        }

        /// <summary>
        /// Returns the object only for its own scene and null otherwise, so a caller can test for a
        /// match and fetch the object in one call.
        /// </summary>
        public GameObject IsChange(Scene scene)
        {
            if (this.scene != scene)
            {
                return null;
            }

            return gameObject;
        }
    }

    [System.Serializable]
    public class Develop
    {
        public bool isDevelop;
        public Scene scene;

        public Develop(bool isDevelop, Scene scene)
        {
            this.isDevelop = isDevelop;
            this.scene = scene;
        }
    }

    [System.Serializable]
    public enum Scene
    {
        None,
        Main,
        Title,
        Game,
        Ranking
    }

    private GameObject current;

    void Awake()
    {
        Global.scene = gameObject.GetComponent<SceneManager>();    
    }

	void Start ()
    {
        InitSceneObject();
	}

    private void InitSceneObject()
    {
        if (sceneObject == null)
        {
            return;
        }

        for (int i = 0; i < sceneObject.Length; i++)
        {
            if (sceneObject[i] != null)
            {
                sceneObject[i].gameObject.transform.parent = transform;
                sceneObject[i].gameObject.SetActive(false);
            }
        }

        // With no Develop instance assigned, neither branch runs and no scene is shown.
        if (develop != null && develop.isDevelop == false )
        {
            if (scene == Scene.None)
            {
                scene = INIT_SCENE;
            }
            SceneChange(scene);
        }
        else if (develop != null && develop.isDevelop == true)
        {
            if (develop.scene == Scene.None)
            {
                develop.scene = INIT_SCENE;
            }
            SceneChange(develop.scene);
        }
    }

    public void SceneChange(SceneManager.Scene scene)
    {
        // Without a loader, the request is dropped and scene keeps its old value.
        if (load == null)
        {
            return;
        }

        load.gameObject.SetActive(true);
        load.StartFadeOut();
        this.scene = scene;
    }

    private void SetScene()
    {
        if (sceneObject == null)
        {
            return;
        }

        for (int i = 0; i < sceneObject.Length; i++)
        {
            if (sceneObject[i] != null)
            {
                // The first entry matching the requested scene wins; if none match, the current
                // object stays shown.
                GameObject gameObject = sceneObject[i].IsChange(scene);
                if (gameObject != null)
                {
                    ChangeSceneObject(gameObject);
                    scene = sceneObject[i].scene;
                    return;
                }
            }
        }
    }

    private void ChangeSceneObject(GameObject gameObject)
    {
        if (current != null)
        {
            current.transform.parent = transform;
            // The outgoing object is moved back under this manager, shrunk to almost zero and
            // deactivated, while the incoming one is detached to the root at full scale.
            current.transform.localScale = Vector3.one * 0.0001f;
            current.SetActive(false);
        }

        gameObject.transform.parent = null;
        gameObject.transform.localScale = Vector3.one;
        gameObject.SetActive(true);
        current = gameObject;
    }

    public void FinishFadeIn()
    {
        load.gameObject.SetActive(false);
    }

    public void FinishFadeOut()
    {
        SetScene();
        load.StartFadeIn();
    }
}
