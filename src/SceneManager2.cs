/*
 * Runs a persistent loading overlay that fades out, loads the next Unity scene asynchronously and
 * fades back in. updateFunc holds the current fade step and is called from Update; Load picks a
 * fade-out step. LoadCoroutine holds scene activation until that step sets sceneChangeTiming, then
 * activates the scene, clears nextSceneName and switches to the fade-in step. A random help object
 * is shown on the overlay during each load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class SceneManager2 : MonoBehaviour
{
    private void Awake()
    {
        if ( instance != null )
        {
            // A second copy removes only this component, leaving its GameObject in place.
            Destroy( this );
        }
        else
        {
            instance = this;
            DontDestroyOnLoad( gameObject );
            updateFunc = UpdateFadein;
            // Starting fadeTimer at fadeTime makes the first frames fully opaque, so the first
            // scene also fades in.
            fadeTimer = fadeTime;
            if( !fadeSprite ) Debug.LogError( "fadeSprite" );
        }
    }

    void Start()
    {
    }

    void Update()
    {
        updateFunc();
    }

    void UpdateDummy() { }

    void UpdateFadeout()
    {
        fadeTimer += Time.deltaTime;
        // Alpha is the fraction of fadeTime elapsed: with fadeTime 0.5, after 0.25 seconds it is
        // 0.5.
        fadeSprite.alpha = fadeTimer / fadeTime;
        if( fadeTimer < fadeTime ) return;
        fadeTimer = fadeTime;
        updateFunc = UpdateDummy;
        sceneChangeTiming = true;
    }
	void UpdateFadeoutLate()
	{
		lateTimer += Time.deltaTime;
		if (fadeOutLateTime <= lateTimer)
		{
			fadeTimer += Time.deltaTime;
			fadeSprite.alpha = fadeTimer / fadeTime;
			if (fadeTimer < fadeTime)
			{
				return;
			}
			fadeTimer = fadeTime;
			updateFunc = UpdateDummy;
			sceneChangeTiming = true;

			//後遅次処理の初期化
			fadeOutLateTime = 0;
			lateTimer = 0;
		}
	}

	void UpdateFadein()
    {
        lateTimer += Time.deltaTime;
        if (fadeInLateTime <= lateTimer)
        {
            fadeTimer -= Time.deltaTime;
            fadeSprite.alpha = fadeTimer / fadeTime;
            if (fadeTimer > 0 )
            {
                return;
            }
            fadeTimer = 0;
            updateFunc = UpdateDummy;
            loading.SetActive(false);
            MainManager.instance.DisplayFillter = false;

            //ディレイ時間初期化
            lateTimer = 0;
        }
    }

    //シーンをロード
    public void Load( string sceneName ) {
        // Calls made while a load is in progress are ignored, because nextSceneName is cleared
        // only after the new scene finishes loading.
        if( !string.IsNullOrEmpty( nextSceneName ) ) {
            return;
        }
        Screen.orientation = ScreenOrientation.Portrait;
        Time.timeScale = 1;
        nextSceneName = sceneName;
        StartCoroutine( LoadCoroutine() );
        updateFunc = UpdateFadeout;
        loading.SetActive( true );
        MainManager.instance.DisplayFillter = true;

        HelpChange();
    }

	//シーンをロード フェードアウトを遅らせる
	//time : 遅らせる時間
	public void Load(string sceneName , float time)
	{
		if (!string.IsNullOrEmpty(nextSceneName))
		{
			return;
		}
		Screen.orientation = ScreenOrientation.Portrait;
		Time.timeScale = 1;
		nextSceneName = sceneName;
		StartCoroutine(LoadCoroutine());

		//遅延処理に時間を設定
		fadeOutLateTime = time;
		updateFunc = UpdateFadeoutLate;
		loading.SetActive(true);
		MainManager.instance.DisplayFillter = true;

		HelpChange();
	}


    public IEnumerator LoadCoroutine() {
        asyncOperation = Application.LoadLevelAsync( nextSceneName );
        // Holding activation lets the scene load in the background while the overlay fades out.
        asyncOperation.allowSceneActivation = false;
        while( !sceneChangeTiming ) {
            yield return null;
        }
        sceneChangeTiming = false;
        asyncOperation.allowSceneActivation = true;
        while( !asyncOperation.isDone ) {
            yield return null;
        }
        nextSceneName = null;
        updateFunc = UpdateFadein;
    }

    private void HelpChange()
    {
        for(int i = 0; i < helpList.Count; i++)
        {
            helpList[i].SetActive(false);
        }

        // Random.Range with int bounds excludes the maximum, so any index it returns is valid;
        // helpList must not be empty.
        helpList[Random.Range(0, helpList.Count)].gameObject.SetActive(true);
    }

    public static SceneManager2 instance { get; private set; }
    public GameObject loading;
    public UIPanel fadeSprite;
    public float fadeTime;          //フェードアウトにかかる時間
	public float fadeOutLateTime;   //遷移を遅らせる時間
    public float fadeInLateTime;    //フェードインを遅らせる時間
    public float lateTimer;         //遅飾時間を記録する変数
    private float fadeTimer;
    private System.Action updateFunc;
    private string nextSceneName;
    private AsyncOperation asyncOperation;
    public List<GameObject> helpList;
    bool sceneChangeTiming;
}
