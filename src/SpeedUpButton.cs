/*
 * While the stage result shows, holding this button runs the game at triple speed if touches
 * remain, and normal speed otherwise.
 */
using UnityEngine;

public class SpeedUpButton : MonoBehaviour {
    public StageModeManager stageModeManager;
    public UISprite sprite;
    void Update () {
	    if( stageModeManager.resultFlag )
        {
            // Once no touches remain, speed is forced back to normal every frame.
            if( stageModeManager.restTouch <= 0 )
            {
                Time.timeScale = 1f;
                sprite.spriteName = "pause";
            }
            else
            {
                sprite.spriteName = "fastforward";
            }
        }
	}

    void OnPress( bool isDown )
    {
        if( isDown && stageModeManager.resultFlag && stageModeManager.restTouch > 0 )
        {
            Time.timeScale = 3f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }
}
