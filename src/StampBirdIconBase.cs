/*
 * Bird icon for the stamp screen: Lock shows the lock overlay and darkens the sprite, and
 * SelectBird passes the ids to the manager only while unlocked.
 */
#region

using UnityEngine;

#endregion

public class StampBirdIconBase : MonoBehaviour
{
    public int id;
    public int birdId;
    public UISprite birdIcon;
    public GameObject lockObject;
    public StampManager manager;

    public void Lock()
    {
        this.lockObject.SetActive(true);
        this.birdIcon.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
    }

    private void SelectBird()
    {
        if (!this.lockObject.activeSelf) {
            this.manager.SelectBird(this.birdId, this.id, this.birdIcon);
        }
    }
}
