/*
 * Wraps the ad SDK for the game. On Android, Start initializes the SDK and preloads one native,
 * one rewarded video and one interstitial ad, each under its own placement string. Each Load
 * method registers its listener on its first call only, then requests an ad. The listener classes
 * call back through mInstance to reload after an interstitial close or a native close, and to
 * finish a rewarded video. ShowRewardVideo stores a success and a failure action that
 * FinishRewardVideo runs once and then clears. ShowNative and CleanNative share the view kept in
 * ATManager.anyThinkNativeAdView.
 */
using AnyThinkAds.Api;
using AnyThinkAds.Demo;
using UnityEngine;

public class ADManager : MonoBehaviour
{
    /// <summary>
    /// Only the first Awake sets this. The listener classes reach this object through it, so it
    /// must be set before any ad event arrives.
    /// </summary>
    public static ADManager mInstance;

    string appKey = "YOUR_ANYTHINK_APP_KEY";

    string appID = "YOUR_ANYTHINK_APP_ID";

    string intersititalKey = "YOUR_INTERSTITIAL_PLACEMENT_ID";

    string nativeKey = "YOUR_NATIVE_PLACEMENT_ID";

    string rewardVideoKey = "YOUR_REWARDED_VIDEO_PLACEMENT_ID";

    /// <summary>
    /// ShowRewardVideo sets this and FinishRewardVideo clears it, so at most one success action and
    /// one failure action are pending. A second show before a result replaces both.
    /// </summary>
    private System.Action rewardVideoCallback;

    private System.Action failedCallback;

    /// <summary>
    /// Each listener is created on the first matching Load call and then kept, so the SDK gets one
    /// listener per ad type however often ads reload.
    /// </summary>
    ATNativeListener nativeAdListener;

    ATRewardCallBackListener aTRewardedVideoListener;

    ATInterstitialCallBackListener interstitialCallBackListener;

    // Start is called before the first frame update
    void Start()
    {
        // Only Android initializes the SDK and starts the three preloads; on other platforms Start
        // does nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            ATSDKAPI.setLogDebug(true);
            ATSDKAPI.initSDK(appID, appKey);

            LoadNative();
            LoadRewardVideo();
            LoadIntersitital();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }


    #region Native

    public void LoadNative()
    {
        if (nativeAdListener == null)
        {
            nativeAdListener = new ATNativeListener();
            ATNativeAd.Instance.setListener(nativeAdListener);
        }
        // These extras are set for the placement through setLocalExtra before each load; the keys
        // and values go to the SDK unchanged.
        var maps = new System.Collections.Generic.Dictionary<string, string>();
        maps.Add("gdtadtype", "3");

        maps.Add("gdtad_width", "-1");
        maps.Add("gdtad_height", "-1");

        // On a 1080 by 1920 screen this requests a 1026 by 864 image, the same size the parent
        // view gets in ShowNative.
        maps.Add("tt_image_width", Mathf.FloorToInt(Screen.width * 0.95f).ToString());
        maps.Add("tt_image_height", Mathf.FloorToInt(Screen.height * 0.45f).ToString());

        ATNativeAd.Instance.setLocalExtra(nativeKey, maps);

        var extra = new System.Collections.Generic.Dictionary<string, string>();
        ATNativeAd.Instance.loadNativeAd(nativeKey, extra);
    }
    public void ShowNative(string pTextColor = "white", float startY = 0.48f)
    {
        Debug.Log("Developer show native....");
        ATNativeConfig nativeDefaultConfig = new ATNativeConfig();
        string pBackgroundColor = "#00000000";
        string textColor = pTextColor == "white" ? "#ffffff" : "#000000";
        // The 2.5% inset plus the 95% width leaves 2.5% on each side. startY is a fraction of the
        // screen height: 0.48 on a 1920-pixel screen gives y 921.
        int parentX = Mathf.FloorToInt(Screen.width * 0.025f);
        int parentY = Mathf.FloorToInt(Screen.height * startY);
        nativeDefaultConfig.parentProperty = new ATNativeItemProperty(parentX, parentY, Mathf.FloorToInt(Screen.width * 0.95f), Mathf.FloorToInt(Screen.height * 0.45f), pBackgroundColor, textColor, 17);
        // Unlike the parent, the child rects below use fixed pixel values that do not scale with
        // the screen.
        nativeDefaultConfig.adLogoProperty = new ATNativeItemProperty(0, 0, 90, 60, pBackgroundColor, textColor, 17);
        nativeDefaultConfig.appIconProperty = new ATNativeItemProperty(0, 100, 180, 150, pBackgroundColor, textColor, 17);
        nativeDefaultConfig.ctaButtonProperty = new ATNativeItemProperty(0, 450, 900, 150, "#ff21bcab", "#ffffff", 17);
        nativeDefaultConfig.descProperty = new ATNativeItemProperty(180, 300, 700, 140, pBackgroundColor, textColor, 10);
        nativeDefaultConfig.mainImageProperty = new ATNativeItemProperty(180, 20, 700, 290, pBackgroundColor, textColor, 17);
        nativeDefaultConfig.titleProperty = new ATNativeItemProperty(0, 300, 180, 150, pBackgroundColor, textColor, 12);
        var naView = new ATNativeAdView(nativeDefaultConfig);
        // Stored so that CleanNative can remove this same view.
        ATManager.anyThinkNativeAdView = naView;
        Debug.Log("Developer renderAdToScene--->");
        ATNativeAd.Instance.renderAdToScene(nativeKey, naView);
    }
    public void CleanNative()
    {
        Debug.Log("Developer cleanView native....");
        // Removes the view and at once requests a new native ad for the next ShowNative.
        ATNativeAd.Instance.cleanAdView(nativeKey, ATManager.anyThinkNativeAdView);
        LoadNative();
    }
    #endregion

    #region intersititalAd

    public void LoadIntersitital()
    {
        if (interstitialCallBackListener == null)
        {
            interstitialCallBackListener = new ATInterstitialCallBackListener();
            ATInterstitialAd.Instance.setListener(interstitialCallBackListener);
        }
        var extra = new System.Collections.Generic.Dictionary<string, string>();
        ATInterstitialAd.Instance.loadInterstitialAd(intersititalKey, extra);
    }
    public void ShowIntersitital()
    {
        ATInterstitialAd.Instance.showInterstitialAd(intersititalKey);
    }

    #endregion

    #region rewardvideo
    public void LoadRewardVideo()
    {
        if (aTRewardedVideoListener == null)
        {
            aTRewardedVideoListener = new ATRewardCallBackListener();
            ATRewardedVideo.Instance.setListener(aTRewardedVideoListener);
        }
        
        var extra = new System.Collections.Generic.Dictionary<string, string>();
        ATRewardedVideo.Instance.loadVideoAd(rewardVideoKey, extra);
    }

    /// <summary>
    /// The actions wait until the reward listener calls FinishRewardVideo: with success on
    /// onReward, and with failure on a play or load failure. A close that reports neither leaves
    /// them stored.
    /// </summary>
    public void ShowRewardVideo(System.Action successCallback,System.Action failCallback)
    {
        rewardVideoCallback = successCallback;
        failedCallback = failCallback;
        ATRewardedVideo.Instance.showAd(rewardVideoKey);
    }

    /// <summary>
    /// Runs one callback for the result, then loads the next video either way. The callbacks are
    /// dropped, so a later load failure runs none of them.
    /// </summary>
    public void FinishRewardVideo(bool success)
    {
        if (success)
        {
            if (rewardVideoCallback != null)
            {
                rewardVideoCallback();
            }
        }
        else
        {
            if (failedCallback != null)
            {
                failedCallback();
            }
        }
        rewardVideoCallback = null;
        failedCallback = null;
        LoadRewardVideo();
    }

    /// <summary>
    /// Forwards an application pause to the SDK for the rewarded placement; focusRewardVideo
    /// forwards the matching focus.
    /// </summary>
    public void pauseRewardVideo()
    {
        ATRewardedVideo.Instance.onApplicationPasue(rewardVideoKey);
    }

    public void focusRewardVideo()
    {
        ATRewardedVideo.Instance.onApplicationForces(rewardVideoKey);
    }

    #endregion
}
