/*
 * Relays the gun sprite's animation events to gunInfo on obj, and turns input into gunInfo calls.
 * A left-button release inside this object's BoxCollider2D counts as a tap on the gun. Escape
 * opens the back dialog while obj is active, and otherwise leaves the shooting mode.
 */
using UnityEngine;

public class gunscript : MonoBehaviour {
    public GameObject obj;     //gun节点
    public void smallAnimationend()
    {
        if(obj!=null)
        {
            gunInfo gScript = obj.GetComponent<gunInfo>();
            gScript.animationenEnd();
        }
    }
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // The screen position is converted through Camera.main and tested in world space
            // against the collider.
            Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            BoxCollider2D collider2D = GetComponent<BoxCollider2D>();
            if (obj != null && gameObject.activeSelf && collider2D.OverlapPoint(point))
            {
                Debug.Log("枪支被点击被点击");
                gunInfo gScript = obj.GetComponent<gunInfo>();
                gScript.GunClick();
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("返回键被点击");
            // With no obj assigned, Escape quits the application.
            if (obj != null)
            {
                gunInfo gScript = obj.GetComponent<gunInfo>();
                if (obj.activeSelf)
                {
                    gScript.backButtonClick();
                }
                else
                {
                    gScript.resumeButtonClick();
                }
            }
            else
            {
                Application.Quit();
            }

        }
    }

    public void readyToFireEnd()
    {
        if (obj != null)
        {
            gunInfo gScript = obj.GetComponent<gunInfo>();
            gScript.readyToFire();
        }
    }

    public void readyTonextFire()
    {
        if (obj != null)
        {
            gunInfo gScript = obj.GetComponent<gunInfo>();
            gScript.readyTonextFire();
        }
    }
}
