/*
 * Runs the game through TestGame with a first argument of true, as in every test here but the
 * last, and checks what reaches UnityPlayerActivity and the ad classes: recorded calls and event
 * keys, the balance shown, the rewarded, interstitial and native ad flows, and the red envelope
 * popups. The last test passes false and expects no activity call and no [Android] log line. Each
 * test saves prefs in the callback given to TestGame.Start, drives buttons by calling their
 * handlers by scene path, and uses Wait so that callbacks that depend on time can run before the
 * asserts.
 */
using System.Collections.Generic;
using AnyThinkAds.Api;
using UnityEngine;
using Xunit;

public class AndroidTests
{
    /// <summary>
    /// This is the call the rewarded video's show is expected to record in ATSDKAPI.Calls; the
    /// tests look for it to prove a video was requested.
    /// </summary>
    const string Video = "showAd rewarded YOUR_REWARDED_VIDEO_PLACEMENT_ID";

    [Fact]
    public void EventsReachTheActivityWithTheirKeysOnAndroid()
    {
        // CollectNum is saved as 2, and the collection event expected below carries 3.
        TestGame.Start(true, null, () => PlayerPrefs.SetInt("CollectNum", 2));
        // Calls is read once here and checked after the steps, so it is expected to be the same
        // list the activity keeps appending to.
        List<string> calls = UnityPlayerActivity.Current.Calls;
        TestGame.Call<UIManager>("Canvas/Managers/UIManager", "onClickEnterGame");
        TestGame.Call<WorldSelect>("Canvas/WorldPopup", "ShowWorld", 1);
        TestGame.Call<EggOpen>("Canvas/EggOpenPopup", "ShowCollectItem", 0);
        TestGame.Call<WorldSelect>("Canvas/WorldPopup", "OnClickUnlockBtn");
        // The short wait after the ad click lets the ad's callbacks run before the reward ad
        // impression event is checked.
        ATRewardedVideo.Instance.Click("video");
        TestGame.Wait(0.1f);

        // Index 0: the interface is expected to be registered before any event call.
        Assert.Equal("initInterface AndroidInterface", calls[0]);
        Assert.Contains("OnEventCommonWithParams collection_unlock 3", calls);
        Assert.Contains("OnEventCommon map_unlock_2", calls);
        Assert.Contains("OnEventRewardAdImpression ", calls);
        // Host.Lines is the log; an event sent on Android is also expected there with an [Android]
        // prefix.
        Assert.Contains("[Android] OnEventCommon map_unlock_2", Host.Lines);
        TestGame.NoErrors();
    }

    [Fact]
    public void TheGameUIShowsTheActivitysBalance()
    {
        TestGame.Start(true);
        // Balance is set after Start but before Enter, and entering is expected to ask for it with
        // GetBalance.
        UnityPlayerActivity.Current.Balance = 25;
        TestGame.Enter();

        Assert.Equal("25", TestGame.Text("Canvas/GameUI/Balance"));
        Assert.Contains("GetBalance", UnityPlayerActivity.Current.Calls);
        // No guide prefs are saved in this test, so the first guide step is expected to be
        // reported.
        Assert.Contains("OnEventCommon guide_step_1", UnityPlayerActivity.Current.Calls);
        TestGame.NoErrors();
    }

    [Fact]
    public void ARewardedVideoGrantsAMagnetCountsTheAdAndUnlocksSlotTwo()
    {
        // No magnets and 10 ads already watched: the video adds the eleventh, enough for slot 2
        // (10 ads) but not for slot 3 (30 ads, per MetaTests).
        TestGame.Start(true, null, () =>
        {
            PlayerPrefs.SetInt("MegentNumber", 0);
            PlayerPrefs.SetInt("AdsNum", 10);
        });
        TestGame.Enter();
        Assert.Equal("0", TestGame.Text("Canvas/GameUI/MagnetNum"));

        TestGame.Call<GameUI>("Canvas/GameUI", "OnClickMagent");
        Assert.Contains(Video, ATSDKAPI.Calls);
        // The count is still 0 right after the click because the reward only arrives through the
        // video's callbacks, which the 0.2 second wait lets run.
        Assert.Equal("0", TestGame.Text("Canvas/GameUI/MagnetNum"));
        TestGame.Wait(0.2f);

        Assert.Equal("1", TestGame.Text("Canvas/GameUI/MagnetNum"));
        Assert.Equal(11, PlayerPrefs.GetInt("AdsNum", 0));
        Assert.Contains("OnEventRewardAdReward item_magnet", UnityPlayerActivity.Current.Calls);
        // Two loadVideoAd calls mean another video was loaded after this one was shown, and Loaded
        // confirms it is ready.
        Assert.Equal(2, ATSDKAPI.Calls.FindAll(c => c.StartsWith("loadVideoAd")).Count);
        Assert.True(ATRewardedVideo.Instance.Loaded);

        TestGame.Call<Stick>("Canvas/GameUI/Stick2", "OnClickUnlockEgg");
        // The unlock popup's count follows AdsNum, now 11.
        Assert.Equal("累计观看11个广告", TestGame.Text("Canvas/EggUnlockPopup/AdsNum"));
        TestGame.Call<EggUnlock>("Canvas/EggUnlockPopup", "OnClickUnlock");
        Assert.False(TestGame.Find("Canvas/GameUI/Stick2/Lock").activeSelf);
        Assert.True(TestGame.Find("Canvas/GameUI/Stick3/Lock").activeSelf);
        Assert.Contains("OnEventCommon placement_unlock_2", UnityPlayerActivity.Current.Calls);
        TestGame.NoErrors();
    }

    [Fact]
    public void AFailedVideoRunsTheFailureCallbackAndTheHatchAdButtonPlaysTheVideo()
    {
        TestGame.Start(true);
        TestGame.Enter();
        // Starts a hatch in slot 1 so the hatch popup has an egg to finish with an ad.
        TestGame.Call<GameUI>("Canvas/GameUI", "StartOpenEgg", 1, 1);
        TestGame.Call<Stick>("Canvas/GameUI/Stick1", "OnClickOpen");
        TestGame.Wait(0.1f);
        Assert.True(TestGame.Find("Canvas/EggHatchPopup").activeSelf);

        // FailNextPlay makes the next play fail; the second OnClickAdUnlock below is expected to
        // succeed.
        ATRewardedVideo.Instance.FailNextPlay = true;
        TestGame.Call<EggHatch>("Canvas/EggHatchPopup", "OnClickAdUnlock");
        TestGame.Wait(0.2f);
        Assert.Equal("播放失败！", TestGame.Text("Canvas/MessagePopup/Message"));
        // A failed play grants nothing: AdsNum stays 0, slot 1 keeps hatching with OpeningEgg1
        // still 1, and a video is loaded again for the next try.
        Assert.Equal(0, PlayerPrefs.GetInt("AdsNum", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("OpeningEgg1", 0));
        Assert.True(ATRewardedVideo.Instance.Loaded);

        TestGame.Call<Message>("Canvas/MessagePopup", "OnClickCloseBtn");
        TestGame.Wait(1);
        TestGame.Call<EggHatch>("Canvas/EggHatchPopup", "OnClickAdUnlock");
        TestGame.Wait(1.5f);
        Assert.False(TestGame.Find("Canvas/EggHatchPopup").activeSelf);
        Assert.True(TestGame.Find("Canvas/EggOpenPopup").activeSelf);
        // The default of 1 given to GetInt makes this check fail if the key were merely missing,
        // so it proves OpeningEgg1 was reset to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("OpeningEgg1", 1));
        Assert.Equal(1, PlayerPrefs.GetInt("AdsNum", 0));
        Assert.Contains("OnEventRewardAdReward egg_open", UnityPlayerActivity.Current.Calls);

        // A later reload that fails belongs to no show.
        ATRewardedVideo.Instance.Listener.onRewardedVideoAdLoadFail("video", "-1", "no fill");
        TestGame.Wait(0.2f);
        Assert.False(TestGame.Find("Canvas/MessagePopup").activeSelf);

        // A failed coin double leaves the egg's popup open under its message.
        ATRewardedVideo.Instance.FailNextPlay = true;
        TestGame.Call<EggOpen>("Canvas/EggOpenPopup", "OnClickAdsDouble");
        TestGame.Wait(0.2f);
        Assert.Equal("播放失败", TestGame.Text("Canvas/MessagePopup/Message"));
        TestGame.Call<Message>("Canvas/MessagePopup", "OnClickCloseBtn");
        TestGame.Wait(1);
        Assert.True(TestGame.Find("Canvas/EggOpenPopup").activeSelf);
        TestGame.Call<EggOpen>("Canvas/EggOpenPopup", "OnClickClose");
        TestGame.Wait(1);
        Assert.False(UIManager.mInstance.HasPopup());
        TestGame.NoErrors();
    }

    [Fact]
    public void AMarkedEggsMergeOpensTheEnvelopeThroughTheActivityAndItsVideo()
    {
        // Tiers 4, 3, 2 and 1 are stacked in one column; the drop at 540 is expected to land on it
        // and merge the column up into a single egg of order 5.
        TestGame.Start(true, null, () => SavePile(4, 3, 2, 1));
        UnityPlayerActivity activity = UnityPlayerActivity.Current;
        TestGame.Enter();
        TestGame.Drop(540);
        TestGame.Wait(4);

        Assert.Equal(5, Assert.Single(TestGame.Pile()).orderIndex);
        // Assert.Single with a value checks that the envelope was requested exactly once.
        Assert.Single(activity.Calls, "RequestRedEnvelope");
        Assert.True(TestGame.Find("Canvas/OpenRedPopup").activeSelf);
        Assert.True(TestGame.Get<Animation>("Canvas/OpenRedPopup/OpenBtn").isPlaying);

        // A second popup while one is open is dropped.
        activity.Interface.Invoke("ShowGetRedenvelope", new object[] { 5, 5 });
        // The Invoke above calls ShowGetRedenvelope on the interface as the activity would; while
        // OpenRedPopup is up, GetRedPopup must stay closed.
        Assert.False(TestGame.Find("Canvas/GetRedPopup").activeSelf);

        TestGame.Call<OpenRedEvelope>("Canvas/OpenRedPopup", "OnClickOpen");
        Assert.False(TestGame.Find("Canvas/OpenRedPopup").activeSelf);
        Assert.Contains(Video, ATSDKAPI.Calls);
        TestGame.Wait(0.2f);
        Assert.True(TestGame.Find("Canvas/GetRedPopup").activeSelf);
        // Both amounts come from the activity: the first value it credited and its balance after
        // crediting.
        Assert.Equal(activity.Credited[0].ToString(), TestGame.Text("Canvas/GetRedPopup/GetMoney"));
        Assert.Equal(activity.Balance.ToString(), TestGame.Text("Canvas/GetRedPopup/MyAllMoney"));
        Assert.Equal(1, PlayerPrefs.GetInt("AdsNum", 0));
        // A native ad is rendered along with the envelope popup and is expected to be removed when
        // the popup closes.
        Assert.NotNull(ATNativeAd.Instance.RenderedView);

        TestGame.Call<GetRedEnvelope>("Canvas/GetRedPopup", "OnClickCLose");
        Assert.False(TestGame.Find("Canvas/GetRedPopup").activeSelf);
        Assert.Null(ATNativeAd.Instance.RenderedView);
        Assert.False(RedEnvelopeManager.mInstance.HasPopup());
        TestGame.NoErrors();
    }

    [Fact]
    public void AnInterstitialClickReportsAndAClosedNativeAdIsCleanedAndReloaded()
    {
        TestGame.Start(true);
        TestGame.Enter();
        // The click comes before any show; the impression event is checked after the first
        // ShowIntersitital.
        ATInterstitialAd.Instance.Click("inter");
        TestGame.Call<ADManager>("Canvas/Managers/ADManager", "ShowIntersitital");
        TestGame.Call<ADManager>("Canvas/Managers/ADManager", "ShowNative", "white", 0.48f);
        TestGame.Wait(0.1f);
        Assert.Contains("OnEventInterstitialAdImpression ", UnityPlayerActivity.Current.Calls);
        Assert.Equal(1, ATInterstitialAd.Instance.ShowCount);
        Assert.Equal(1, ATNativeAd.Instance.ImpressionCount);
        // ShowNative's second argument places the native view; with 0.48 the rendered parent is
        // expected at y 921.
        Assert.Equal(921, ATNativeAd.Instance.RenderedView.config.parentProperty.y);
        TestGame.Call<ADManager>("Canvas/Managers/ADManager", "ShowIntersitital");
        TestGame.Wait(0.1f);
        Assert.Equal(2, ATInterstitialAd.Instance.ShowCount);

        ATNativeAd.Instance.CloseButtonClick("native");
        TestGame.Wait(0.1f);
        Assert.Null(ATNativeAd.Instance.RenderedView);
        // Closing the native ad clears its view and triggers one more loadNativeAd, which makes
        // two in all.
        Assert.Equal(2, ATSDKAPI.Calls.FindAll(c => c.StartsWith("loadNativeAd")).Count);
        Assert.True(ATNativeAd.Instance.Loaded);
        TestGame.NoErrors();
    }

    [Fact]
    public void OffAndroidNothingReachesTheActivityAndTheManagerShowsTheEnvelope()
    {
        TestGame.Start(false, null, () =>
        {
            SavePile(3, 2, 1);
            PlayerPrefs.SetInt("MegentNumber", 0);
            PlayerPrefs.SetInt("CollectNum", 2);
        });
        // Balance is set on the activity, yet the UI is expected to show 0, because with false the
        // game makes no activity calls at all.
        UnityPlayerActivity.Current.Balance = 25;
        TestGame.Enter();
        Assert.Equal("0", TestGame.Text("Canvas/GameUI/Balance"));

        // Ads do nothing: no listener is set, so no reward comes.
        TestGame.Call<GameUI>("Canvas/GameUI", "OnClickMagent");
        TestGame.Wait(0.2f);
        Assert.Equal("0", TestGame.Text("Canvas/GameUI/MagnetNum"));
        Assert.Equal(0, PlayerPrefs.GetInt("AdsNum", 0));

        // Three merges: only the third marks its egg, and that egg does not merge again.
        TestGame.Drop(540);
        TestGame.Wait(4);
        Assert.Equal(4, Assert.Single(TestGame.Pile()).orderIndex);
        Assert.False(TestGame.Find("Canvas/OpenRedPopup").activeSelf);
        Assert.Equal("x3", TestGame.Text("Canvas/GameUI/Combo/ComboText/combo2"));
        Assert.True(TestGame.Find("Canvas/GameUI/Combo/ComboText/combo2").activeSelf);

        TestGame.Call<EggOpen>("Canvas/EggOpenPopup", "ShowCollectItem", 0);
        Assert.True(TestGame.Find("Canvas/OpenRedPopup").activeSelf);
        TestGame.Call<OpenRedEvelope>("Canvas/OpenRedPopup", "OnClickOpen");
        Assert.False(TestGame.Find("Canvas/OpenRedPopup").activeSelf);
        // Off Android the envelope amounts are filled in without the activity: 10 won and 100 in
        // total.
        Assert.Equal("10", TestGame.Text("Canvas/GetRedPopup/GetMoney"));
        Assert.Equal("100", TestGame.Text("Canvas/GetRedPopup/MyAllMoney"));
        // An empty call list and no [Android] log line together show that nothing reached the
        // activity, not even initInterface.
        Assert.Empty(UnityPlayerActivity.Current.Calls);
        Assert.DoesNotContain(Host.Lines, l => l.StartsWith("[Android]"));
        TestGame.NoErrors();
    }

    /// <summary>Saves a column of eggs resting on the box floor, bottom first, with guides 1 and 2 seen.</summary>
    static void SavePile(params int[] tiers)
    {
        List<string> eggs = new List<string>();
        // -650 is the floor's y; each egg is 60 + 10 × tier tall and is centred half its size
        // above the current bottom.
        int bottom = -650;
        foreach (int tier in tiers)
        {
            int size = 60 + 10 * tier;
            // For tiers 4, 3, 2 and 1 the sizes are 100, 90, 80 and 70 and the centres -600, -505,
            // -420 and -345; each entry is tier_(position)_(rotation), and the entries are joined
            // with *.
            eggs.Add(tier + "_(0, " + (bottom + size / 2) + ", 0)_(0, 0, 0, 1)");
            bottom += size;
        }
        PlayerPrefs.SetString("GameBalls", string.Join("*", eggs));
        // Guides 1 and 2 are saved as seen, so the tests start past those guide steps.
        PlayerPrefs.SetInt("PlayerGuide1", 1);
        PlayerPrefs.SetInt("PlayerGuide2", 1);
    }
}
