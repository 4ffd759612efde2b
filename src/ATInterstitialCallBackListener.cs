using AnyThinkAds.Api;
using UnityEngine;

/// <summary>
/// The click event is reported to AndroidManager as an interstitial impression with an empty
/// argument, and a closed interstitial is reloaded.
/// </summary>
public class ATInterstitialCallBackListener : ATInterstitialAdListener
{
    public void onInterstitialAdClick(string unitId, ATCallbackInfo callbackInfo)
    {
        AndroidManager.mInstance.OnEventInterstitialAdImpression("");
    }

    public void onInterstitialAdClose(string unitId, ATCallbackInfo callbackInfo)
    {
        // A shown interstitial is used up; the next one is loaded for the next show.
        ADManager.mInstance.LoadIntersitital();
    }

    public void onInterstitialAdEndPlayingVideo(string unitId, ATCallbackInfo callbackInfo)
    {
       
    }

    public void onInterstitialAdFailedToPlayVideo(string unitId, string code, string message)
    {
       
    }

    public void onInterstitialAdFailedToShow(string unitId)
    {
       
    }

    public void onInterstitialAdLoad(string unitId)
    {
      
    }

    public void onInterstitialAdLoadFail(string unitId, string code, string message)
    {
       
    }

    public void onInterstitialAdShow(string unitId, ATCallbackInfo callbackInfo)
    {
       
    }

    public void onInterstitialAdStartPlayingVideo(string unitId, ATCallbackInfo callbackInfo)
    {
       
    }
}
