/*
 * Spins this object about z while start is set: Stop and Finish halt it, and ReStart and InitStart
 * resume it.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {
	bool	start;

	public const float SPEED = -1f;

	public ProgressBar()
	{
	}

	void Awake ()
	{
	}
	
	void Start()
	{
		
		start = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		if(start==true)
		{
			// The angle changes by 360 times SPEED degrees per second, so at -1 it makes one full
			// negative turn each second.
			gameObject.transform.eulerAngles = new Vector3(0,0,gameObject.transform.eulerAngles.z+Time.deltaTime*360f*SPEED);

		}
	}

	void OnEnable()
	{
	}
	
	public void Stop()
	{
		start = false;
	}

	public void ReStart()
	{
		start=true;
	}

	public void InitStart()
	{
		start=true;
	}

	public void Finish()
	{
		start = false;
	}

}
