using AnyThinkAds.Api;
using UnityEngine;

/// <summary>
/// A reward grants the success callback and counts one ad watched. A load or play failure runs the
/// failure callback.
/// </summary>
public class ATRewardCallBackListener : ATRewardedVideoListener
{
    public void onReward(string unitId, ATCallbackInfo callbackInfo)
    {
        ADManager.mInstance.FinishRewardVideo(true);
        GameData.mInstance.setAdsNum();
    }

    public void onRewardedVideoAdLoaded(string unitId)
    {
       
    }

    public void onRewardedVideoAdLoadFail(string unitId, string code, string message)
    {
        // A failed load runs the failure callback of a show still waiting for its result, and
        // reloads again, so repeated load failures keep retrying.
        ADManager.mInstance.FinishRewardVideo(false);
    }

    public void onRewardedVideoAdPlayClicked(string unitId, ATCallbackInfo callbackInfo)
    {
        AndroidManager.mInstance.OnEventRewardAdImpression("");
    }

    public void onRewardedVideoAdPlayClosed(string unitId, bool isReward, ATCallbackInfo callbackInfo)
    {
      
    }

    public void onRewardedVideoAdPlayEnd(string unitId, ATCallbackInfo callbackInfo)
    {
       
    }

    public void onRewardedVideoAdPlayFail(string unitId, string code, string message)
    {
        ADManager.mInstance.FinishRewardVideo(false);
    }

    public void onRewardedVideoAdPlayStart(string unitId, ATCallbackInfo callbackInfo)
    {
       
    }
}
