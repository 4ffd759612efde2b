/*
 * A scene singleton that owns the Android proxy and is the game's single entry point to it.
 * `Awake` creates the proxy and registers it with the activity, and only on Android. The methods
 * after that forward requests and analytics events to the proxy. Most of them check the platform
 * again before forwarding.
 */
using UnityEngine;

public class AndroidManager : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake sets this field, and later instances leave it unchanged.
    /// </summary>
    public static AndroidManager mInstance = null;

    AndroidInterface androidInterface;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void Awake()
    {
        if(mInstance == null)
        {
            mInstance = this;
        }

        if(Application.platform == RuntimePlatform.Android)
        {
            androidInterface = new AndroidInterface();
            // The proxy is passed to its own `init`, so the activity receives this same object for
            // its callbacks.
            androidInterface.init(androidInterface);
        }
    }

    public void RequestOpenRed()
    {
        androidInterface.requestIngameRed();
    }

    public void RequestOpenIngameRed()
    {
        androidInterface.requestOpenIngameRed();
    }

    public int GetBalance()
    {
        // Off Android `androidInterface` was never created, so the balance falls back to 0 without
        // touching it.
        if (Application.platform == RuntimePlatform.Android)
        {
            return androidInterface.GetBalance();
        }
        else
        {
            return 0;
        }
    }

    public void OnEventRewardAdImpression(string key)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            androidInterface.OnEventRewardAdImpression(key);
        }
    }

    public void OnEventRewardAdReward(string key)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            androidInterface.OnEventRewardAdReward(key);
        }
    }

    public void OnEventInterstitialAdImpression(string key)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            androidInterface.OnEventInterstitialAdImpression(key);
        }
    }

    public void OnEventCommon(string key)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            androidInterface.OnEventCommon(key);
        }
    }

    public void OnEventCommonWithParams(string key, int number)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            androidInterface.OnEventCommonWithParams(key, number);
        }
    }

}
