/*
 * Wraps Appodeal interstitial ads and ShareSDK sharing. The ad callbacks only set
 * closeAppodealTrigger, and Update acts on it in a later frame. On the loading screen (slider set)
 * it calls sence1.goTomain. Otherwise it calls gunInfo.getReadyToFire, unless isBack marks an ad
 * shown after leaving the shooting mode. showInInterstitial sets the same flag when no ad is
 * cached, so the flow goes on whether or not an ad appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
public class sdhareScrpit : MonoBehaviour,IInterstitialAdListener,IPermissionGrantedListener {

    /// <summary>
    /// Passed as the ad-type argument to every Appodeal call in this class.
    /// </summary>
    private const int InterstitialAdType = 1;   //插屏广告类型
    private cn.sharesdk.unity3d.ShareSDK ssdk;
    public string appKey;              //appodeal验证
    public GameObject slider;        //combatScene中调用
    private bool closeAppodealTrigger;
    public GameObject mainCanvas;     //专门用来获取评价有关的
    /// <summary>
    /// Set by gunInfo before each showInInterstitial. False means continue to getReadyToFire after
    /// the ad; true means only clear the flag.
    /// </summary>
    public bool isBack;
    public GameObject targetCanmera;
    void Awake()
    {
    }
    void Start() {

        ssdk = GetComponent<cn.sharesdk.unity3d.ShareSDK>();
        ssdk.shareHandler = ShareResultHandler;
        ssdk.authHandler = AuthResultHandler;

        //Appodeal设置
        Appodeal.disableLocationPermissionCheck();
        Appodeal.initialize(appKey, InterstitialAdType);
        Appodeal.setLogging(true);
        //监听
        Appodeal.setInterstitialCallbacks(this);

        //设置自动加载
        Appodeal.setAutoCache(InterstitialAdType, false);
        //缓存主页中插屏广告
        Appodeal.cache(InterstitialAdType);
    }

    private void Update()
    {

    
        if(closeAppodealTrigger)
        {
            // Cleared first so that each trigger is acted on exactly once.
            closeAppodealTrigger = false;
            if(slider != null)
            {
                sence1 sScript = slider.GetComponent<sence1>();
                sScript.goTomain();
            }
            else
            {
                if (!isBack)
                {
                    gunInfo gScript = mainCanvas.GetComponent<gunInfo>();
                    gScript.getReadyToFire();
                }
                else
                {
                    isBack = false;
                }
            }
        } 
    }


    private void ShareResultHandler(int reqID ,cn.sharesdk.unity3d.ResponseState state ,
        cn.sharesdk.unity3d.PlatformType type ,Hashtable result) 
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            print ("share result :");
            print(MiniJSON.jsonEncode(result));
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            print ("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel) 
        {
            print ("cancel !");
        }
    }

    private void AuthResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state,
        cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            print("authorize success !");
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    //分享按钮点击后
    public void shareButtonClick()
    {
        cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent ();
        gunInfo gScript = mainCanvas.GetComponent<gunInfo>();
        // The link is the evaluateURL field of gunInfo on mainCanvas.
        content.SetText ("I am playing gun simulator, this is a funny app. app link:"+ gScript.evaluateURL);
        content.SetTitle ("Gun Simulator");
        content.SetAddress(gScript.evaluateURL);
        content.SetShareType (4);
        ssdk.ShowShareContentEditor (cn.sharesdk.unity3d.PlatformType.Facebook, content);

    }

    //游戏超时分享成绩
    public void ScoreShareClick()
    {
        Application.CaptureScreenshot("screen.png");
        StartCoroutine(shareScore(0.5f));
    }

    IEnumerator shareScore(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);              //一定要等一下，让截图显示出来：
        // The file is read from persistentDataPath under the same name that was passed to
        // CaptureScreenshot.
        string imgpath = Application.persistentDataPath;
        imgpath += "/screen.png";
        cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
        content.SetImagePath(imgpath);
        content.SetTitle("Gun Simulator");
        gunInfo info = mainCanvas.GetComponent<gunInfo>();
        content.SetText("I am playing gun simulator, this is a funny app. app link:" + info.evaluateURL);
        content.SetShareType(cn.sharesdk.unity3d.ContentType.Image);
        ssdk.ShowShareContentEditor(cn.sharesdk.unity3d.PlatformType.Facebook, content);
    }
    public void showInInterstitial()
    {
        // When nothing is cached, no ad appears: a new load is requested and the trigger is set,
        // so Update continues as if an ad had been closed.
        if (Appodeal.isLoaded(InterstitialAdType))
        {
            Appodeal.show(InterstitialAdType);
        }
        else
        {
            Appodeal.cache(InterstitialAdType);
            closeAppodealTrigger = true;
        }
    }

    public void onInterstitialLoaded()
    {
        
        Debug.LogError("InterstitialLoaded登陆成功");
    }
    public void onInterstitialFailedToLoad()
    {
        Debug.LogError("InterstitialLoaded登陆失败");
        // Auto-cache is off, so a failed load is retried here.
        Appodeal.cache(InterstitialAdType);
    }
    public void onInterstitialShown()
    {
       
    }
    public void onInterstitialClosed()
    {
        // Signals Update to continue the flow and preloads the next ad.
        closeAppodealTrigger = true;
        Appodeal.cache(InterstitialAdType);
    }
    public void onInterstitialClicked()
    {
        Debug.Log("onInterstitial被点击");
    }
    public void writeExternalStorageResponse(int result)
    {
        Debug.Log("writeExternalStorageResponse读写权限返回");
    }
    public void accessCoarseLocationResponse(int result)
    {
        Debug.Log("writeExternalStorageResponse位置权限返回");
    }
}
