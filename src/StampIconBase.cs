/*
 * Stamp slot whose StampFlag shows the filled sprite for true and the empty one for false, never
 * both.
 */
#region

using UnityEngine;

#endregion

public class StampIconBase : MonoBehaviour
{
    public UISprite stampOff;
    public UISprite stampOn;
    public UISprite circle;
    public UILabel numLabel;
    public UILabel numSubLabel;

    public void StampFlag(bool flag)
    {
        this.stampOff.gameObject.SetActive(!flag);
        this.stampOn.gameObject.SetActive(flag);
    }
}
