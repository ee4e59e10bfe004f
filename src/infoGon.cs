/*
 * Forwards an animation end event to gunInfo.showGun when obj is set.
 */
using UnityEngine;

public class infoGon : MonoBehaviour {
    public GameObject obj;
    private void AnimationEnd()
    {
        if (obj != null)
        {
            gunInfo gScript = obj.GetComponent<gunInfo>();
            gScript.showGun();
        }
    }
}
