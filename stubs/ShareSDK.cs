// Stand-in for the ShareSDK sharing plug-in: no network. ShowShareContentEditor answers at once
// through shareHandler with Success and the content it was given, as a player who posts it unchanged.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { Facebook }

    public enum ResponseState { Success, Fail, Cancel }

    public static class ContentType
    {
        public const int Image = 2;
    }

    public delegate void ResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result);

    public class ShareContent
    {
        internal readonly Hashtable content = new Hashtable();
        public void SetText(string text) => content["text"] = text;
        public void SetTitle(string title) => content["title"] = title;
        public void SetAddress(string address) => content["address"] = address;
        public void SetImagePath(string imagePath) => content["imagePath"] = imagePath;
        public void SetShareType(int shareType) => content["shareType"] = shareType;
    }

    public class ShareSDK : MonoBehaviour
    {
        int lastReqID;
        public ResultHandler shareHandler, authHandler;

        public void ShowShareContentEditor(PlatformType platform, ShareContent content)
        {
            Debug.Log("ShareSDK: share editor for " + platform);
            shareHandler(++lastReqID, ResponseState.Success, platform, content.content);
        }
    }
}
