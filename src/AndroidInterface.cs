/*
 * Bridges the Unity game and the Android host activity in both directions. Each outgoing method
 * runs only on Android: it takes the `currentActivity` static from `UnityPlayer` and calls a Java
 * method on it by name, so elsewhere it does nothing and returns `false` or 0. Because the class
 * is an `AndroidJavaProxy`, Java code holding it can call back into `ShowOpenView` and
 * `ShowGetRedenvelope`, which hand over to `RedEnvelopeManager`. `init` passes the proxy to the
 * activity's `initInterface`, and that is how the Java side receives it.
 */
using UnityEngine;

public class AndroidInterface : AndroidJavaProxy{
    /// <summary>
    /// The Java interface named here is the one this proxy implements. Java calls on it are routed
    /// to the public C# methods with matching names.
    /// </summary>
    public AndroidInterface() : base("com.unity3d.player.RedEnvolpeInterface") { }

    /// <summary>
    /// The proxy comes in as an argument rather than through `this`. `AndroidManager` passes the
    /// same instance it is called on.
    /// </summary>
    public void init(AndroidInterface androidAPI)
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");

            Debug.Log("platform is null:" + (jo == null));

            jo.Call("initInterface", androidAPI);

            // Only the class handle is released here. The activity object obtained from it is left
            // as it is.
            jclass.Dispose();
        }
    }

    public bool requestCanShowInterisitial()
    {
        // `false` off Android, so the editor and other platforms never report an interstitial as
        // ready.
        bool ret = false;

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");

            Debug.Log("platform is null:" + (jo == null));

            // `Call<bool>` expects the Java method to return a boolean.
            ret = jo.Call<bool>("canShowInterisitial");

            jclass.Dispose();
        }

        return ret;
    }

    public void requestIngameRed()
    {
        int nextlevel = GameData.mInstance.GetLevel();
        // A saved level of 0 is logged as 1. The level is not sent to Java.
        if(nextlevel == 0)
        {
            nextlevel = 1;
        }
        Debug.Log("nextlevel = " + nextlevel);

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");

            Debug.Log("platform is null:" + (jo == null));

            // No arguments are passed, so the Java side decides what to request.
            jo.Call("RequestRedEnvelope");

            jclass.Dispose();
        }
    }

    public void requestOpenIngameRed()
    {
        int nextlevel = GameData.mInstance.GetLevel();
        if (nextlevel == 0)
        {
            nextlevel = 1;
        }
        Debug.Log("nextlevel = " + nextlevel);

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");

            Debug.Log("platform is null:" + (jo == null));

            jo.Call("OpenRedEnvelope");

            jclass.Dispose();
        }
    }

    public void OnEventRewardAdImpression(string key)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");

            Debug.Log("platform is null:" + (jo == null));

            jo.Call("OnEventRewardAdImpression", key);

            jclass.Dispose();
        }
    }

    public void OnEventRewardAdReward(string key)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");

            Debug.Log("platform is null:" + (jo == null));

            jo.Call("OnEventRewardAdReward", key);

            jclass.Dispose();
        }
    }

    public void OnEventInterstitialAdImpression(string key)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");

            Debug.Log("platform is null:" + (jo == null));

            jo.Call("OnEventInterstitialAdImpression", key);

            jclass.Dispose();
        }
    }

    public void OnEventCommon(string key)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");

            Debug.Log("platform is null:" + (jo == null));

            jo.Call("OnEventCommon", key);

            jclass.Dispose();
        }
    }

    public void OnEventCommonWithParams(string key, int number)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");

            Debug.Log("platform is null:" + (jo == null));

            // `key` and `number` cross to Java as a String and an int.
            jo.Call("OnEventCommonWithParams", key, number);

            jclass.Dispose();
        }
    }

    public int GetBalance()
    {
        // Off Android the balance is 0.
        int ret = 0;

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");

            Debug.Log("" + (jo == null));

            ret = jo.Call<int>("GetBalance");

            jclass.Dispose();
        }

        return ret;
    }

    //============================================================
    //open red Interface
    public void ShowOpenView()
    {
        // Reached from Java through the proxy. `RedEnvelopeManager` ignores it while another popup
        // is open.
        RedEnvelopeManager.mInstance.ShowOpenPopup();
    }

    public void ShowGetRedenvelope(int amount, int balance)
    {
        // `amount` and `balance` reach the popup unchanged.
        RedEnvelopeManager.mInstance.ShowGetPopup(amount, balance);
    }
}
