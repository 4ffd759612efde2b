// Stand-in for the AnyThink ad SDK (namespaces AnyThinkAds.Api and AnyThinkAds.Demo): native,
// interstitial and rewarded-video ads. Written from the callers in src/ only. No network and nothing
// drawn: each call is logged and recorded, and it calls the listener set on it, always on a later frame
// (through Host.Later), never inside the call. With no listener set a call does nothing. Loads succeed;
// a shown rewarded video starts, ends, rewards and closes; an interstitial shows and closes; a native ad
// is rendered and cleaned. Tests can read the public state and play the user's part (Click, ...).
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    /// <summary>
    /// Details the SDK hands to a callback; nothing in the game reads them.
    /// </summary>
    public class ATCallbackInfo
    {
        public string placementId;

        public ATCallbackInfo(string placementId)
        {
            this.placementId = placementId;
        }
    }

    public interface ATNativeAdListener
    {
        void onAdLoaded(string unitId);
        void onAdLoadFail(string unitId, string code, string message);
        void onAdImpressed(string unitId, ATCallbackInfo callbackInfo);
        void onAdClicked(string unitId, ATCallbackInfo callbackInfo);
        void onAdVideoStart(string unitId);
        void onAdVideoEnd(string unitId);
        void onAdVideoProgress(string unitId, int progress);
        void onAdCloseButtonClicked(string unitId, ATCallbackInfo callbackInfo);
    }

    public interface ATInterstitialAdListener
    {
        void onInterstitialAdClick(string unitId, ATCallbackInfo callbackInfo);
        void onInterstitialAdClose(string unitId, ATCallbackInfo callbackInfo);
        void onInterstitialAdEndPlayingVideo(string unitId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToPlayVideo(string unitId, string code, string message);
        void onInterstitialAdFailedToShow(string unitId);
        void onInterstitialAdLoad(string unitId);
        void onInterstitialAdLoadFail(string unitId, string code, string message);
        void onInterstitialAdShow(string unitId, ATCallbackInfo callbackInfo);
        void onInterstitialAdStartPlayingVideo(string unitId, ATCallbackInfo callbackInfo);
    }

    public interface ATRewardedVideoListener
    {
        void onReward(string unitId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdLoaded(string unitId);
        void onRewardedVideoAdLoadFail(string unitId, string code, string message);
        void onRewardedVideoAdPlayClicked(string unitId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayClosed(string unitId, bool isReward, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string unitId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string unitId, string code, string message);
        void onRewardedVideoAdPlayStart(string unitId, ATCallbackInfo callbackInfo);
    }

    /// <summary>
    /// SDK set-up.
    /// </summary>
    public static class ATSDKAPI
    {

        /// <summary>
        /// Every SDK call of every ad type, in order, e.g. "showAd rewarded KEY".
        /// </summary>
        public static readonly List<string> Calls = new List<string>();

        static ATSDKAPI()
        {
            Host.Resetters.Add(Reset);
        }

        internal static void EnsureResettable()
        {
            // Touching the class runs its static constructor, which registers Reset with the host.
        }

        public static void setLogDebug(bool debug)
        {
            Record("setLogDebug " + debug);
        }

        public static void initSDK(string appId, string appKey)
        {
            Record("initSDK " + appId);
        }

        /// <summary>
        /// Forgets everything: fresh ad singletons, no listeners, no calls (Host.Reset calls it).
        /// </summary>
        public static void Reset()
        {
            Calls.Clear();
            ATNativeAd.Instance = new ATNativeAd();
            ATInterstitialAd.Instance = new ATInterstitialAd();
            ATRewardedVideo.Instance = new ATRewardedVideo();
            AnyThinkAds.Demo.ATManager.anyThinkNativeAdView = null;
        }

        internal static void Record(string call)
        {
            Calls.Add(call);
            Debug.Log("[AnyThink] " + call);
        }
    }

    /// <summary>
    /// Where and how one part of a native ad is laid out.
    /// </summary>
    public class ATNativeItemProperty
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public string backgroundColor;
        public string textColor;
        public int textSize;

        public ATNativeItemProperty(int x, int y, int width, int height, string backgroundColor, string textColor, int textSize)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.backgroundColor = backgroundColor;
            this.textColor = textColor;
            this.textSize = textSize;
        }
    }

    /// <summary>
    /// The layout of a native ad view.
    /// </summary>
    public class ATNativeConfig
    {
        public ATNativeItemProperty parentProperty;
        public ATNativeItemProperty adLogoProperty;
        public ATNativeItemProperty appIconProperty;
        public ATNativeItemProperty ctaButtonProperty;
        public ATNativeItemProperty descProperty;
        public ATNativeItemProperty mainImageProperty;
        public ATNativeItemProperty titleProperty;
    }

    /// <summary>
    /// A native ad view built from a layout.
    /// </summary>
    public class ATNativeAdView
    {
        public ATNativeConfig config;

        public ATNativeAdView(ATNativeConfig config)
        {
            this.config = config;
        }
    }

    /// <summary>
    /// Native ads: load, render to the screen, clean.
    /// </summary>
    public class ATNativeAd
    {
        public static ATNativeAd Instance { get; internal set; } = new ATNativeAd();

        static ATNativeAd()
        {
            ATSDKAPI.EnsureResettable();
        }

        public ATNativeAdListener Listener { get; private set; }
        public bool Loaded;

        /// <summary>
        /// The view rendered now, null when none is on screen.
        /// </summary>
        public ATNativeAdView RenderedView;
        public int ImpressionCount;

        public void setListener(ATNativeAdListener listener)
        {
            ATSDKAPI.Record("setListener native");
            Listener = listener;
        }

        public void setLocalExtra(string placementId, Dictionary<string, string> extra)
        {
            ATSDKAPI.Record("setLocalExtra native " + placementId);
        }

        public void loadNativeAd(string placementId, Dictionary<string, string> extra)
        {
            ATSDKAPI.Record("loadNativeAd native " + placementId);
            ATNativeAdListener l = Listener;
            if (l == null)
            {
                return;
            }
            Host.Later(() =>
            {
                Loaded = true;
                l.onAdLoaded(placementId);
            });
        }

        public void renderAdToScene(string placementId, ATNativeAdView view)
        {
            ATSDKAPI.Record("renderAdToScene native " + placementId);
            ATNativeAdListener l = Listener;
            if (l == null || !Loaded)
            {
                // Nothing loaded, nothing to render.
                return;
            }
            Loaded = false;
            RenderedView = view;
            Host.Later(() =>
            {
                ImpressionCount++;
                l.onAdImpressed(placementId, new ATCallbackInfo(placementId));
            });
        }

        public void cleanAdView(string placementId, ATNativeAdView view)
        {
            ATSDKAPI.Record("cleanAdView native " + placementId);
            if (Listener == null)
            {
                return;
            }
            if (view == null || view == RenderedView)
            {
                RenderedView = null;
            }
        }

        /// <summary>
        /// The user presses the close button of the rendered ad.
        /// </summary>
        public void CloseButtonClick(string placementId)
        {
            ATSDKAPI.Record("user closes native " + placementId);
            ATNativeAdListener l = Listener;
            if (l == null)
            {
                return;
            }
            Host.Later(() => l.onAdCloseButtonClicked(placementId, new ATCallbackInfo(placementId)));
        }
    }

    /// <summary>
    /// Interstitial ads: load, show (it shows and then closes).
    /// </summary>
    public class ATInterstitialAd
    {
        public static ATInterstitialAd Instance { get; internal set; } = new ATInterstitialAd();

        static ATInterstitialAd()
        {
            ATSDKAPI.EnsureResettable();
        }

        public ATInterstitialAdListener Listener { get; private set; }
        public bool Loaded;

        public int ShowCount;

        public void setListener(ATInterstitialAdListener listener)
        {
            ATSDKAPI.Record("setListener interstitial");
            Listener = listener;
        }

        public void loadInterstitialAd(string placementId, Dictionary<string, string> extra)
        {
            ATSDKAPI.Record("loadInterstitialAd interstitial " + placementId);
            ATInterstitialAdListener l = Listener;
            if (l == null)
            {
                return;
            }
            Host.Later(() =>
            {
                Loaded = true;
                l.onInterstitialAdLoad(placementId);
            });
        }

        public void showInterstitialAd(string placementId)
        {
            ATSDKAPI.Record("showInterstitialAd interstitial " + placementId);
            ATInterstitialAdListener l = Listener;
            if (l == null)
            {
                return;
            }
            if (!Loaded)
            {
                Host.Later(() => l.onInterstitialAdFailedToShow(placementId));
                return;
            }
            Loaded = false;
            Host.Later(() =>
            {
                ShowCount++;
                l.onInterstitialAdShow(placementId, new ATCallbackInfo(placementId));
                Host.Later(() =>
                {
                    l.onInterstitialAdClose(placementId, new ATCallbackInfo(placementId));
                });
            });
        }

        /// <summary>
        /// The user clicks the interstitial.
        /// </summary>
        public void Click(string placementId)
        {
            ATSDKAPI.Record("user clicks interstitial " + placementId);
            ATInterstitialAdListener l = Listener;
            if (l == null)
            {
                return;
            }
            Host.Later(() => l.onInterstitialAdClick(placementId, new ATCallbackInfo(placementId)));
        }
    }

    /// <summary>
    /// Rewarded videos: load, show (start, end, reward, closed), pause and focus.
    /// </summary>
    public class ATRewardedVideo
    {
        public static ATRewardedVideo Instance { get; internal set; } = new ATRewardedVideo();

        static ATRewardedVideo()
        {
            ATSDKAPI.EnsureResettable();
        }

        public ATRewardedVideoListener Listener { get; private set; }
        public bool Loaded;


        /// <summary>
        /// Set by a test: the next show fails (onRewardedVideoAdPlayFail), then this resets itself.
        /// </summary>
        public bool FailNextPlay;

        public void setListener(ATRewardedVideoListener listener)
        {
            ATSDKAPI.Record("setListener rewarded");
            Listener = listener;
        }

        public void loadVideoAd(string placementId, Dictionary<string, string> extra)
        {
            ATSDKAPI.Record("loadVideoAd rewarded " + placementId);
            ATRewardedVideoListener l = Listener;
            if (l == null)
            {
                return;
            }
            Host.Later(() =>
            {
                Loaded = true;
                l.onRewardedVideoAdLoaded(placementId);
            });
        }

        public void showAd(string placementId)
        {
            ATSDKAPI.Record("showAd rewarded " + placementId);
            ATRewardedVideoListener l = Listener;
            if (l == null)
            {
                return;
            }
            if (FailNextPlay || !Loaded)
            {
                string message = FailNextPlay ? "play failed" : "no ad loaded";
                FailNextPlay = false;
                Loaded = false;
                Host.Later(() => l.onRewardedVideoAdPlayFail(placementId, "-1", message));
                return;
            }
            Loaded = false;
            Host.Later(() =>
            {
                l.onRewardedVideoAdPlayStart(placementId, new ATCallbackInfo(placementId));
                Host.Later(() =>
                {
                    l.onRewardedVideoAdPlayEnd(placementId, new ATCallbackInfo(placementId));
                    l.onReward(placementId, new ATCallbackInfo(placementId));
                    l.onRewardedVideoAdPlayClosed(placementId, true, new ATCallbackInfo(placementId));
                });
            });
        }

        public void onApplicationPasue(string placementId)
        {
            ATSDKAPI.Record("onApplicationPasue rewarded " + placementId);
        }

        public void onApplicationForces(string placementId)
        {
            ATSDKAPI.Record("onApplicationForces rewarded " + placementId);
        }

        /// <summary>
        /// The user clicks the video.
        /// </summary>
        public void Click(string placementId)
        {
            ATSDKAPI.Record("user clicks rewarded " + placementId);
            ATRewardedVideoListener l = Listener;
            if (l == null)
            {
                return;
            }
            Host.Later(() => l.onRewardedVideoAdPlayClicked(placementId, new ATCallbackInfo(placementId)));
        }
    }
}

namespace AnyThinkAds.Demo
{
    /// <summary>
    /// Holds the native ad view the game shows, so it can be cleaned later.
    /// </summary>
    public class ATManager
    {
        public static AnyThinkAds.Api.ATNativeAdView anyThinkNativeAdView;
    }
}
