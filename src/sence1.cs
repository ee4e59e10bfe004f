/*
 * Shows a loading bar timed by real time. Until loadTime seconds have passed, it updates the
 * slider and percent text on randomly skipped frames. After that it fills to 100% once and asks
 * sdhareScrpit for an interstitial. When the ad closes or is unavailable, sdhareScrpit calls
 * goTomain, which removes the loading screen and shows the gun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class sence1 : MonoBehaviour {
    public Text text;
    private int jishi;
    public int loadTime;
    public Image backGroud;
    public GameObject gun;
    private bool load;
    public GameObject plane;
    void Start () {
        if(gun.activeSelf)
        {
            gun.SetActive(false);
        }
	}

    void FixedUpdate()
    {
        Slider slider = GetComponent<Slider>();
        // Random.Range(1, 20) returns 1 to 19, so only frames where jishi divides evenly update.
        // With loadTime 5 at 2.5 s, percent is 50.
        if (Time.realtimeSinceStartup < loadTime && jishi % Random.Range(1, 20) == 0)
        {
            int percent = (int)(Time.realtimeSinceStartup / loadTime * 100);
            slider.value = percent;
            text.text = percent + "%";
        }
        else if (Time.realtimeSinceStartup >= loadTime && !load)
        {
            // load ensures the coroutine starts only once.
            load = true;
            slider.value = 100;
            text.text = "100%";
            StartCoroutine(showInterstitial(0.15f));
        }
        jishi++;
    }

    IEnumerator showInterstitial(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        sdhareScrpit sd = plane.GetComponent<sdhareScrpit>();
        sd.showInInterstitial();
    }

    public void goTomain()
    {
        Destroy(gameObject);
        Destroy(backGroud.gameObject);
        gun.SetActive(true);
    }
}
