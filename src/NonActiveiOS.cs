using UnityEngine;

//アクティブにしていると、ショップ遷移にクラッシュする場合がある

public class NonActiveiOS : MonoBehaviour {

	public NonActiveiOS()
	{
	}

	void Awake()
	{
		#if !UNITY_ANDROID
		gameObject.SetActive(false);
		#endif
	}
}
