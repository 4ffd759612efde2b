/*
 * Plays the game off Android through TestGame and checks its meta loop: energy that yields eggs,
 * hatch timers sped up with gold or ads, collectibles and the worlds they unlock, the world list
 * and its music, settings, levels and experience, first-tier popups and ButtonTool. Start saves
 * guides 1 to 4 as seen plus any key/value prefs, Hatching builds the prefs of a tier 2 egg
 * hatching in slot 1, and Merge drops two eggs in the same spot so they merge, then closes the
 * first egg popup. The other helpers wrap lookups by scene path, and Wait lets timed UI steps
 * finish before the asserts.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MetaTests
{
    /// <summary>
    /// Scene paths of the managers, the game UI and the popups the tests use.
    /// </summary>
    const string UI = "Canvas/Managers/UIManager", Game = "Canvas/GameUI", S1 = "Canvas/GameUI/Stick1";
    const string Get = "Canvas/EggGetPopup", Hatch = "Canvas/EggHatchPopup", Open = "Canvas/EggOpenPopup";
    const string Msg = "Canvas/MessagePopup", World = "Canvas/WorldPopup", Set = "Canvas/SettingPopup";
    const string Unlock = "Canvas/EggUnlockPopup", Col = "Canvas/CollectionPopup";
    /// <summary>Prefs of a world 1 game: a tier 3 and a tier 2 egg, goal 60, tier 3 made, some energy.</summary>
    static readonly string[] Played = { "GoalNumber", "60", "EggUnlockIndex", "3", "CurrEggEnergy", "50",
        "GameBalls", "3_(-300.00, -610.00, 0.00)_(0.00000, 0.00000, 0.00000, 1.00000)*2_(300.00, -610.00, 0.00)_(0.00000, 0.00000, 0.00000, 1.00000)" };

    /// <summary>A scene with the guides seen and the given prefs (key, value pairs) saved.</summary>
    private static void Start(params string[] prefs)
    {
        TestGame.Start(false, null, () =>
        {
            // Guides are saved first, so a later pair can set one back, as PlayerGuide3 0 does in
            // the first test.
            for (int i = 1; i <= 4; i++)
            {
                PlayerPrefs.SetInt("PlayerGuide" + i, 1);
            }
            for (int i = 0; i < prefs.Length; i += 2)
            {
                int value;
                // A value that parses as an int is saved with SetInt, and anything else, such as
                // GameBalls or a date, with SetString; the keys must come in pairs, or reading the
                // missing value throws IndexOutOfRangeException.
                if (int.TryParse(prefs[i + 1], out value))
                {
                    PlayerPrefs.SetInt(prefs[i], value);
                }
                else
                {
                    PlayerPrefs.SetString(prefs[i], prefs[i + 1]);
                }
            }
        });
    }

    /// <summary>Prefs of a tier 2 egg hatching in slot 1 since ago seconds, then more prefs.</summary>
    private static string[] Hatching(int ago, int all, params string[] more)
    {
        // Hatching(100, 10) gives an egg whose 10 second hatch ended 90 seconds ago, and
        // Hatching(0, 600) gives one with ten minutes left; the start time is written in the
        // invariant culture, as the tests rewrite it later.
        return new[] { "OpeningEgg1", "1", "OpeningEggOrder1", "2", "AllEggTime1", all.ToString(),
            "OpenEggTime1", DateTime.Now.AddSeconds(-ago).ToString(CultureInfo.InvariantCulture) }.Concat(more).ToArray();
    }

    private static void Merge()
    {
        // Two drops at x 540, 1.5 seconds apart, followed by 3 seconds for the merge to resolve
        // before the first egg's popup is closed.
        TestGame.Drop(540);
        TestGame.Wait(1.5f);
        TestGame.Drop(540);
        TestGame.Wait(3);
        TestGame.CloseFirstEgg();
    }

    private static void Call<T>(string path, string method, params object[] args) where T : Component
    {
        TestGame.Call<T>(path, method, args);
    }

    private static bool On(string path)
    {
        // Uses activeInHierarchy, so a child under a hidden parent counts as off.
        return TestGame.Find(path).activeInHierarchy;
    }

    private static string Text(string path)
    {
        return TestGame.Text(path);
    }

    private static string Music()
    {
        // The music playing is read as the name of BackgroundManager's clip.
        return TestGame.Get<AudioSource>("Canvas/Managers/BackgroundManager").clip.name;
    }

    private static AudioSource Sound()
    {
        return TestGame.Get<AudioSource>("Canvas/Managers/SoundManager");
    }

    [Fact]
    public void AFullEnergyBarGivesAnEggThatHatchesIntoACollectible()
    {
        // A new game's first egg needs 30 energy; the bar drawn at the start does not use that up.
        Start("CurrEggEnergy", "28", "PlayerGuide3", "0");
        TestGame.Enter();
        Merge();
        // The 28 saved plus what the merge adds reaches the first egg's 30, which is recorded as
        // FirstEggEnergy 1.
        Assert.Equal(1, PlayerPrefs.GetInt("FirstEggEnergy"));
        Assert.True(On("Canvas/PlayerGuidePopup/Guide3"));
        // Two taps a second apart step through guide 3 before the egg popup is used.
        TestGame.Tap(540, 900);
        TestGame.Wait(1);
        TestGame.Tap(540, 900);
        TestGame.Wait(1);
        Assert.False(On("Canvas/PlayerGuidePopup"));
        Assert.True(On(Get + "/OpenNode"));
        // 11 is the gold price shown on the open node for this egg.
        Assert.Equal("11", Text(Get + "/OpenNode/GoldPrice"));
        string sprite = TestGame.Get<Image>(Get + "/EggImage").sprite.name;
        // The egg id sits in the sprite name between its third character and the first dash, so a
        // name like egg2-small(Clone) gives 2.
        Egg egg = GameData.mInstance.getEggInfoWithID(int.Parse(sprite.Substring(3, sprite.IndexOf('-') - 3)));
        Assert.Equal("你发现一颗 <color=#615EDB>" + egg.Quality + "</color>的蛋！", Text(Get + "/EggInfo"));

        Call<EggGet>(Get, "OnClickClose");
        TestGame.Wait(1);
        // The hatch takes 10 seconds (CoolTime in GameDataTests); after the one second wait the
        // timer reads 10 or 9, depending on how much time has passed.
        Assert.Matches("^00:00:(10|09)$", Text(S1 + "/Egg/CollectBtn/OpenTime"));

        // Moving the start 100 seconds back finishes the hatch without waiting for it.
        PlayerPrefs.SetString("OpenEggTime1", DateTime.Now.AddSeconds(-100).ToString(CultureInfo.InvariantCulture));
        TestGame.Wait(1.1f);
        Assert.Equal("已完成", Text(S1 + "/Egg/CollectBtn/OpenTime"));
        Assert.Contains("EggHatching", Sound().played);

        Call<Stick>(S1, "OnClickOpen");
        TestGame.Wait(1);
        // Exactly one of world 1's items 0 to 2 must now be collected; Single throws on none or on
        // several.
        int id = Enumerable.Range(0, 3).Single(i => PlayerPrefs.GetInt("ColectionItem" + i) == 1);
        Assert.Equal(GameData.mInstance.getCollecttionItem(id).Name, Text(Open + "/EggPanel/EggName"));
        Assert.Equal(1, PlayerPrefs.GetInt("CollectNum"));
        Assert.False(On(S1 + "/Egg"));
        // Slot 1 is free again, so it is the first empty hatch slot.
        Assert.Equal(1, TestGame.Get<GameUI>(Game).getEmptyEggOpen());

        // The tip for a finished egg stops with its open, also when the next egg starts hatching.
        int tips = TestGame.Get<Animation>(Game + "/OpenEggTip").played.Count;
        Call<GameUI>(Game, "StartOpenEgg", 1, 1);
        TestGame.Wait(5);
        Assert.Equal(tips, TestGame.Get<Animation>(Game + "/OpenEggTip").played.Count);
        TestGame.NoErrors();
    }

    [Fact]
    public void WithEverySlotBusyTheNewEggCanOnlyBeGivenUp()
    {
        // Slot 1 is busy with ten minutes left, energy is at 98 and the first egg's threshold is
        // already passed, so the merge fills the bar while slots 2 and 3 stay locked with no ads
        // watched.
        Start(Hatching(0, 600, "CurrEggEnergy", "98", "FirstEggEnergy", "1"));
        TestGame.Enter();
        Merge();
        Assert.True(On(Get + "/GiveUpBtn"));

        Call<EggGet>(Get, "OnClickClose");
        TestGame.Wait(1);
        Assert.False(On(Get));
        // The hatching egg is untouched: slot 1 still holds order 2.
        Assert.Equal(2, PlayerPrefs.GetInt("OpeningEggOrder1"));
        TestGame.NoErrors();
    }

    [Fact]
    public void GoldSpeedsUpAHatchAtTheLevelsPrice()
    {
        Start(Hatching(0, 600, "PlayerGold", "50", "PlayerLevel", "4"));
        TestGame.Enter();
        Call<Stick>(S1, "OnClickOpen");
        TestGame.Wait(1);
        // At level 4 the price is 18; paying it leaves 50 - 18 = 32 gold, which is checked below.
        Assert.Equal("18", Text(Hatch + "/GoldPrice"));
        // Ten minutes are left, shown as 10:00 or just under if a few seconds have passed.
        Assert.Matches("^00:(09:5\\d|10:00)$", Text(Hatch + "/Countdown/OpenTime"));

        int closes = Sound().played.Count(c => c == "PopupClose");
        Call<EggHatch>(Hatch, "OnClickGoldUnlock");
        TestGame.Wait(2);
        // Paying closes the hatch popup, which plays PopupClose once more.
        Assert.Equal(closes + 1, Sound().played.Count(c => c == "PopupClose"));
        Assert.True(On(Open + "/EggPanel"));
        Assert.Equal("32", Text(Game + "/Gold"));
        Assert.False(On(S1 + "/Egg"));
        // The label under the now hidden Egg node keeps the finished text.
        Assert.Equal("已完成", Text(S1 + "/Egg/CollectBtn/OpenTime"));
        TestGame.NoErrors();
    }

    [Fact]
    public void TooLittleGoldIsRefusedAndTheAdButtonsFinishAtOnce()
    {
        // 5 gold is below the hatch price, so the gold button only shows a message and leaves both
        // the popup and the gold in place.
        Start(Hatching(0, 600, "PlayerGold", "5"));
        TestGame.Enter();
        Call<Stick>(S1, "OnClickOpen");
        TestGame.Wait(1);
        Call<EggHatch>(Hatch, "OnClickGoldUnlock");
        Assert.Equal("金币不足", Text(Msg + "/Message"));
        Call<Message>(Msg, "OnClickCloseBtn");
        TestGame.Wait(1);
        Assert.True(On(Hatch));
        Assert.Equal(5, PlayerPrefs.GetInt("PlayerGold"));

        // Off Android the ad unlock completes at once and opens the egg.
        Call<EggHatch>(Hatch, "OnClickAdUnlock");
        TestGame.Wait(1);
        Assert.True(On(Open));
        Call<EggOpen>(Open, "OnClickClose");
        TestGame.Wait(1);

        // Energy of 100 gives a new egg in the get popup; its ad button also finishes at once and
        // hatches the second collectible.
        Call<GameUI>(Game, "SetEggEnergy", 100);
        TestGame.Wait(1);
        Call<EggGet>(Get, "OnClickAdUnlock");
        TestGame.Wait(1.5f);
        Assert.True(On(Open));
        Assert.Equal(2, PlayerPrefs.GetInt("CollectNum"));
        TestGame.NoErrors();
    }

    [Fact]
    public void AnEggOfAFullyCollectedWorldGivesGoldAndCountsNothing()
    {
        // All three items of world 1 are collected and the egg has already hatched, 100 seconds
        // after the start of a 10 second hatch.
        Start(Hatching(100, 10, "CollectNum", "3", "ColectionItem0", "1", "ColectionItem1", "1", "ColectionItem2", "1"));
        TestGame.Enter();
        Assert.Equal("已完成", Text(S1 + "/Egg/CollectBtn/OpenTime"));
        Call<Stick>(S1, "OnClickOpen");
        TestGame.Wait(1);

        Assert.True(On(Open + "/GoldPanel"));
        int gold = PlayerPrefs.GetInt("PlayerGold");
        // A duplicate pays 10 to 19 gold instead of an item; no PlayerGold was saved, so the
        // stored value equals the amount won.
        Assert.InRange(gold, 10, 19);
        Assert.Equal("你获得了" + gold + "金币", Text(Open + "/GoldPanel/Info"));
        // CollectNum stays 3, so nothing new is counted.
        Assert.Equal(3, PlayerPrefs.GetInt("CollectNum"));
        TestGame.NoErrors();
    }

    [Fact]
    public void SlotThreeWantsThirtyAdsAndTheTenthUnlocksSlotTwo()
    {
        // Nine ads watched, below both slot 2's 10 and slot 3's 30.
        Start("AdsNum", "9");
        TestGame.Enter();
        Call<Stick>(Game + "/Stick3", "OnClickUnlockEgg");
        TestGame.Wait(1);
        Assert.Equal("9/30", Text(Unlock + "/ProgressNode/ProgressText"));
        // 9 / 30 = 0.3, compared to three decimals.
        Assert.Equal(0.3f, TestGame.Get<Image>(Unlock + "/ProgressNode/Progress").fillAmount, 3);
        Assert.False(On(Unlock + "/OpenBtn"));
        // With too few ads the unlock click changes nothing, and Stick3's lock stays on.
        Call<EggUnlock>(Unlock, "OnClickUnlock");
        Assert.True(On(Game + "/Stick3/Lock"));
        Call<EggUnlock>(Unlock, "OnClickClose");
        TestGame.Wait(1);

        // setAdsNum is expected to count one more ad, so the popup below shows 10.
        GameData.mInstance.setAdsNum();
        Call<Stick>(Game + "/Stick2", "OnClickUnlockEgg");
        TestGame.Wait(1);
        Assert.Equal("累计观看10个广告", Text(Unlock + "/AdsNum"));
        // Ten ads are enough for slot 2 only.
        Assert.True(On(Unlock + "/OpenBtn"));
        Call<EggUnlock>(Unlock, "OnClickUnlock");
        Assert.False(On(Game + "/Stick2/Lock"));
        Assert.True(On(Game + "/Stick3/Lock"));
        TestGame.NoErrors();
    }

    [Fact]
    public void CollectionShowsPagesAndTheDetailOfCollectedItemsOnly()
    {
        // Three items are enough for world 2; a detail viewed then stays open.
        Start("CollectNum", "3", "ColectionItem1", "1");
        TestGame.Enter();
        Call<GameUI>(Game, "OnClickCollections");
        TestGame.Wait(1);
        // The progress shows CollectNum, 3, against the size of the whole collection table.
        Assert.Equal("3/" + GameData.mInstance.collectionConfig.Count, Text(Col + "/CollectProgress"));
        CollectItem[] items = TestGame.Find(Col + "/ScrollView/Content").GetComponentsInChildren<CollectItem>();
        // The first page holds items 0, 1 and 2.
        Assert.Equal(new[] { 0, 1, 2 }, items.Select(i => i.orderIndex));
        // A white image marks a collected item, and only item 1 is saved as collected.
        Assert.Equal(new[] { false, true, false }, items.Select(i => i.GetComponent<Image>().color.Equals(Color.white)));

        // Clicking an item that is not collected opens no detail.
        items[0].OnClickItem();
        TestGame.Wait(1);
        Assert.False(On(Open));
        items[1].OnClickItem();
        TestGame.Wait(1);
        Assert.True(On(Open));
        Assert.Equal("蒲公英", Text(Open + "/EggPanel/EggName"));
        Call<EggOpen>(Open, "OnClickClose");
        TestGame.Wait(1);
        Assert.True(On(Col));

        // OnClickNextBtn(2) shows page 2, which with three items to a page starts at 2 × 3 = 6.
        Call<CollectionPanel>(Col, "OnClickNextBtn", 2);
        items = TestGame.Find(Col + "/ScrollView/Content").GetComponentsInChildren<CollectItem>();
        Assert.Equal(new[] { 6, 7, 8 }, items.Select(i => i.orderIndex));
        TestGame.NoErrors();
    }

    [Fact]
    public void TheItemThatOpensTheNextWorldShowsItAndGoOpensTheWorldList()
    {
        // Items 0 and 1 are collected and the egg is finished, so opening it can only give item 2,
        // the third item, which opens world 2.
        Start(Hatching(100, 10, "CollectNum", "2", "ColectionItem0", "1", "ColectionItem1", "1"));
        TestGame.Enter();
        Call<Stick>(S1, "OnClickOpen");
        TestGame.Wait(2);
        Assert.Equal(1, PlayerPrefs.GetInt("ColectionItem2"));
        // The world open popup is shown in place of the egg detail.
        Assert.False(On(Open));
        Assert.Equal("沙漠", Text("Canvas/WorldOpenPopup/WorldName"));

        Call<WorldOpen>("Canvas/WorldOpenPopup", "OnClickGo");
        TestGame.Wait(2);
        Assert.True(On(World));
        Assert.True(On("Canvas/MainUI"));
        // Three of the three items world 2 asks for.
        Assert.Equal("3/3", Text(World + "/UnlockNode/UnlockCollectNum"));
        TestGame.NoErrors();
    }

    [Fact]
    public void AnUnlockedWorldIsPlayedAtOnceAndAnotherIsEnteredFromLevelOneAfterAsking()
    {
        // Played gives a world 1 game in progress, and CollectNum 3 is enough for world 2.
        Start(Played.Concat(new[] { "CollectNum", "3", "PlayerLevel", "2" }).ToArray());
        Call<UIManager>(UI, "onClickEnterGame");
        TestGame.Wait(1);
        Call<WorldSelect>(World, "OnClickRight");
        Assert.Equal("3/3", Text(World + "/LockNode/CollectNum"));
        Assert.Equal("收集<color=#1A94BF>3</color>个收集品解锁这个关卡", Text(World + "/LockNode/LockText"));
        Call<WorldSelect>(World, "OnClickUnlockBtn");
        // Unlocking raises MainPlayerLevel to 2 and switches CurrWorld to it; the new world starts
        // with an empty box and an order 1 egg in hand.
        Assert.Equal(2, PlayerPrefs.GetInt("MainPlayerLevel"));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrWorld"));
        Assert.True(On(World + "/UnlockNode"));
        TestGame.Wait(1);
        Assert.Empty(TestGame.Pile());
        Assert.Equal(1, TestGame.Held().orderIndex);
        Assert.NotNull(TestGame.Find("Canvas/GameScene/Levels/Level2_bg(Clone)"));
        Assert.Equal("BGM2", Music());

        TestGame.Wait(1);
        Call<WorldSelect>(World, "OnClickLeft");
        Call<WorldSelect>(World, "OnClickEnter");
        // Going back to world 1 from here asks for confirmation first, and OnClickSure accepts it.
        Assert.Equal("进入新关卡会从头开始游戏，是否确认？", Text(Msg + "/Message"));
        Call<Message>(Msg, "OnClickSure");
        TestGame.Wait(2);
        Assert.False(On(World));
        Assert.True(On(Game));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrWorld"));
        // The last Level child is the world 1 level that was just loaded.
        Assert.StartsWith("Level1_bottom_1", TestGame.Find("Canvas/GameScene/Levels").GetComponentsInChildren<Level>().Last().name);
        Assert.Equal("BGM1", Music());
        TestGame.NoErrors();
    }

    [Fact]
    public void AnotherWorldEnteredFromTheMenuOfANewStartBeginsWithAnEmptyBox()
    {
        // MainPlayerLevel 2 means world 2 is already open; the saved world 1 game does not carry
        // over to it.
        Start(Played.Concat(new[] { "MainPlayerLevel", "2" }).ToArray());
        Call<UIManager>(UI, "onClickEnterGame");
        TestGame.Wait(1);
        Call<WorldSelect>(World, "OnClickRight");
        Call<WorldSelect>(World, "OnClickEnter");
        Call<Message>(Msg, "OnClickSure");
        TestGame.Wait(2);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrWorld"));
        Assert.Empty(TestGame.Pile());
        // 128 is the goal shown for world 2's first level, and egg unlocks and energy start over
        // at 1 and 0.
        Assert.Equal("128", TestGame.Find("Canvas/GameScene/Levels").GetComponentInChildren<Level>().goalNumber.text);
        Assert.Equal(1, TestGame.Held().orderIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("EggUnlockIndex"));
        Assert.Equal(0, PlayerPrefs.GetInt("CurrEggEnergy"));
        TestGame.NoErrors();
    }

    [Fact]
    public void ALockedWorldRefusesTooFewItemsAndTheCurrentWorldContinues()
    {
        // An egg hatching in slot 1 with ten minutes left, to check that it keeps running after a
        // visit to the world list.
        Start(Hatching(0, 600));
        TestGame.Enter();
        TestGame.Drop(540);
        TestGame.Wait(2);
        Call<GameUI>(Game, "OnClickWorld");
        TestGame.Wait(1);
        // With a game in progress the world list offers Continue.
        Assert.True(On(World + "/UnlockNode/ContinueBtn"));
        Call<WorldSelect>(World, "OnClickRight");
        Call<WorldSelect>(World, "OnClickUnlockBtn");
        Assert.Equal("需要收集3个收藏品才能解锁哦！", Text(Msg + "/Message"));
        // MainPlayerLevel stays at its default of 1 when fewer than 3 items are collected.
        Assert.Equal(1, PlayerPrefs.GetInt("MainPlayerLevel", 1));
        Call<Message>(Msg, "OnClickCloseBtn");
        TestGame.Wait(1);

        Call<WorldSelect>(World, "OnClickLeft");
        // Entering the current world continues it without asking: the dropped egg remains and BGM1
        // plays.
        Call<WorldSelect>(World, "OnClickEnter");
        TestGame.Wait(1);
        Assert.False(On(World));
        Assert.Single(TestGame.Pile());
        Assert.Equal("BGM1", Music());
        // 700 seconds back is past the 600 second hatch, so slot 1 shows it as finished.
        PlayerPrefs.SetString("OpenEggTime1", DateTime.Now.AddSeconds(-700).ToString(CultureInfo.InvariantCulture));
        TestGame.Wait(1.1f);
        Assert.Equal("已完成", Text(S1 + "/Egg/CollectBtn/OpenTime"));
        TestGame.NoErrors();
    }

    [Fact]
    public void SettingsSwitchMusicAndSoundAndLeadToTheWorlds()
    {
        // Sound starts off and music on, by default.
        Start("sound_enabled", "0");
        TestGame.Enter();
        Call<GameUI>(Game, "OnClickSettings");
        Assert.True(TestGame.Get<Image>(Set + "/MusicBtn").color.Equals(Color.white));
        Assert.False(TestGame.Get<Image>(Set + "/SoundBtn").color.Equals(Color.white));
        // With sound off, no effect is recorded.
        Assert.Empty(Sound().played);

        AudioSource music = TestGame.Get<AudioSource>("Canvas/Managers/BackgroundManager");
        Call<Setting>(Set, "OnClickMusic");
        Assert.True(music.mute);
        Assert.Equal(0, PlayerPrefs.GetInt("music_enabled"));
        Call<Setting>(Set, "OnClickMusic");
        Assert.False(music.mute);
        // Sound is switched on before the close, so the close's PopupClose is recorded.
        Call<Setting>(Set, "OnClickSound");
        Assert.Equal(1, PlayerPrefs.GetInt("sound_enabled"));
        Call<Setting>(Set, "OnClickClose");
        TestGame.Wait(1);
        Assert.False(On(Set));
        Assert.Contains("PopupClose", Sound().played);

        Call<GameUI>(Game, "OnClickSettings");
        Call<Setting>(Set, "OnClickWorld");
        TestGame.Wait(1);
        Assert.True(On(World));
        TestGame.NoErrors();
    }

    [Fact]
    public void AMergeEarnsItsTierAsExperienceAndEnoughRaisesTheLevelAndPaysItsGold()
    {
        // Level 2 with 299 experience: the merge adds 2, the new egg's tier, making 301, which is
        // enough for level 3 and pays 20 gold.
        Start("CurrPlayerLevel", "2", "CurrPlayerExp", "299");
        TestGame.Enter();
        Merge();
        Assert.Equal(301, PlayerPrefs.GetInt("CurrPlayerExp"));
        Assert.True(On("Canvas/LevelUpPopup"));
        Assert.Equal("恭喜！你得到了<size=64><color=#FEAE01>20</color></size>金币", Text("Canvas/LevelUpPopup/Gold"));
        Assert.Equal("20", Text(Game + "/Gold"));
        Assert.Equal("3", Text(Game + "/CurrLevel"));
        Assert.Equal("4", Text(Game + "/NextLevel"));
        // LevelMask's width is expected at 195.65, compared to one decimal.
        Assert.Equal(195.65f, TestGame.Get<RectTransform>(Game + "/LevelMask").sizeDelta.x, 1);
        Assert.Contains("LevelUp", Sound().played);
        TestGame.NoErrors();
    }

    [Fact]
    public void AMergeIntoANewTierShowsThatEggOfTheWorldOnceUntilAClick()
    {
        // World 2 is already open and is the current world.
        Start("CurrWorld", "2", "MainPlayerLevel", "2");
        TestGame.Enter();
        TestGame.Drop(540);
        TestGame.Wait(1.5f);
        TestGame.Drop(540);
        TestGame.Wait(1);
        Assert.True(On("Canvas/EggFirstPopup"));
        // The first tier 2 egg of world 2 is egg 15, and its icon is egg2-small.
        Assert.Equal("沙漠花斑蛋", Text("Canvas/EggFirstPopup/Title"));
        Assert.Equal(GameData.mInstance.getEggInfoWithID(15).Info, Text("Canvas/EggFirstPopup/Info"));
        Assert.Equal("egg2-small(Clone)", TestGame.Get<Image>("Canvas/EggFirstPopup/Icon").sprite.name);
        // A tap low on the screen closes the popup.
        TestGame.Tap(540, 1800);
        TestGame.Wait(1);
        Assert.False(On("Canvas/EggFirstPopup"));

        // A second tier 2 egg made at x 240 does not bring the popup back; the two tier 2 eggs lie
        // apart and do not merge.
        TestGame.Drop(240);
        TestGame.Wait(1.5f);
        TestGame.Drop(240);
        TestGame.Wait(1);
        Assert.Equal(new[] { 2, 2 }, TestGame.Pile().Select(b => b.orderIndex));
        Assert.False(On("Canvas/EggFirstPopup"));
        TestGame.NoErrors();
    }

    [Fact]
    public void ButtonToolHidesItsChildrenWhilePressedAndALeftClickShowsThem()
    {
        Start();
        GameObject button = TestGame.Find("Canvas/MainUI/StartBtn");
        ButtonTool tool = button.GetComponent<ButtonTool>();
        // Unity numbers the left mouse button -1 and touches from 0, so these direct calls with
        // pointerId 0 are no left click, and the label stays hidden.
        tool.OnPointerDown(new PointerEventData(null) { pointerId = 0 });
        tool.OnPointerClick(new PointerEventData(null) { pointerId = 0 });
        Assert.False(On("Canvas/MainUI/StartBtn/Label"));
        // Host.PointerClick gives the left click that shows the children again.
        Host.PointerClick(button);
        Assert.True(On("Canvas/MainUI/StartBtn/Label"));
        TestGame.NoErrors();
    }

    [Fact]
    public void EachWorldBrowsedPlaysItsMusicAndTheMenuItsOwn()
    {
        Start();
        Call<UIManager>(UI, "onClickEnterGame");
        TestGame.Wait(1);
        Assert.Equal("BGM1", Music());
        // A swipe 60 pixels to the left moves on to the next world, world 2.
        TestGame.Touch(TouchPhase.Began, 700, 900);
        TestGame.Touch(TouchPhase.Ended, 640, 900);
        Assert.Equal("沙漠", Text(World + "/WorldName"));
        Assert.Equal("BGM2", Music());
        for (int i = 3; i <= 7; i++)
        {
            Call<WorldSelect>(World, "OnClickRight");
            // There are six worlds: OnClickRight past the last one stays on world 6, so i of 7
            // still expects BGM6.
            Assert.Equal("BGM" + Math.Min(i, 6), Music());
        }
        // A swipe 100 pixels to the right goes back one world, from 6 to 5.
        TestGame.Touch(TouchPhase.Began, 500, 900);
        TestGame.Touch(TouchPhase.Ended, 600, 900);
        Assert.Equal("BGM5", Music());

        Call<WorldSelect>(World, "OnClickBack");
        TestGame.Wait(1);
        Assert.True(On("Canvas/MainUI"));
        // Leaving the list brings back the menu's own music.
        Assert.Equal("BGMMain", Music());
        TestGame.NoErrors();
    }
}
