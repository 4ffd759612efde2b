/*
 * Receives native ad events from the ad SDK. Only the close button acts: it calls
 * ADManager.CleanNative, which removes the shown view and loads the next native ad.
 */
using AnyThinkAds.Api;
using UnityEngine;

public class ATNativeListener : ATNativeAdListener
{
    public void onAdLoaded(string unitId)
    {
    }

    public void onAdLoadFail(string unitId, string code, string message)
    {
    }

    public void onAdImpressed(string unitId, ATCallbackInfo callbackInfo)
    {
       
    }

    public void onAdClicked(string unitId, ATCallbackInfo callbackInfo)
    {
    }

    public void onAdVideoStart(string unitId)
    {
        
    }

    public void onAdVideoEnd(string unitId)
    {
       
    }

    public void onAdVideoProgress(string unitId, int progress)
    {
       
    }

    public void onAdCloseButtonClicked(string unitId, ATCallbackInfo callbackInfo)
    {
        ADManager.mInstance.CleanNative();
    }
}
