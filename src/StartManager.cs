/*
 * Loads the Title scene once, on the second Update frame.
 */
using UnityEngine;
 
public class StartManager : MonoBehaviour
{
	int frame;
 
	void Update()
	{
		frame++;
		if (frame == 2)
		{
			SceneManager2.instance.Load("Title");
		}
	}
}
