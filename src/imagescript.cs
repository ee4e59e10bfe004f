/*
 * Forwards the image animator's end events to gunInfo on obj, and does nothing when obj is
 * unassigned.
 */
using UnityEngine;

public class imagescript : MonoBehaviour {
    public GameObject obj;
    public void bigAnimationEnd()
    {
        if (obj != null)
        {
            gunInfo gScript = obj.GetComponent<gunInfo>();
            gScript.bigAnimationEnd();
        }
    }
    public void smallAnimationEnd()
    {
        if(obj != null)
        {
            gunInfo gScript = obj.GetComponent<gunInfo>();
            gScript.smallAnimationEnd();
        }
    }
}
