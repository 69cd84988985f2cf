/*
 * Picks cloud sprite variants for the stage-select view from the current world mode when the
 * component starts. Update only sets a one-time flag on its first call.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageSelectObjects : MonoBehaviour
{
    public List<UISprite> birds = new List<UISprite>();
    public List<Vector3> birdMoves = new List<Vector3>();
    public UISprite cloud1;
    public UISprite cloud2;

    private bool lateInitFinish = false;

    void Start()
    {
        // Normal uses the base names and Difficult the "_2" names; any other mode gets the "_3"
        // names.
        switch (WorldManager.worldMode) {
            case WorldManager.Mode.Normal: {
                cloud1.spriteName = "object_1";
                cloud2.spriteName = "object_2";
                break;
            }
            case WorldManager.Mode.Difficult: {
                cloud1.spriteName = "object_1_2";
                cloud2.spriteName = "object_2_2";
                break;
            }
            default: {
                cloud1.spriteName = "object_1_3";
                cloud2.spriteName = "object_2_3";
                break;
            }
        }
    }

    void Update()
    {
        // True only on the first Update call, so this branch runs once.
        if(!lateInitFinish) {
            lateInitFinish = true;
        }
    }

    private void InitFriendIcons()
    {

    }
}
