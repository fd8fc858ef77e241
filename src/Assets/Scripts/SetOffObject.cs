/*
 * Closes a cross-marketing overlay: respawns the menu character, clears the flag and hides this
 * object.
 */
using UnityEngine;

public class SetOffObject : MonoBehaviour
{
    public void OFfff()
    {
        MainSceneUI.Instance.SetMainChr();
        CrossMarketingManager.crossmarketingOn = false;
        gameObject.SetActive(false);
    }
}
