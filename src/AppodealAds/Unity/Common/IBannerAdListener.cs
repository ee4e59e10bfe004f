/*
 * Declares the callbacks a caller invokes as a banner ad loads, fails to load, is shown or is
 * clicked.
 */
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerLoaded();              //banner得到广告回调
        void onBannerFailedToLoad();        //banner广告加截失败回调
        void onBannerShown();               //banner广告展示回调
        void onBannerClicked();             //banner广告点击回调
    }
}
