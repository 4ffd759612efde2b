/*
 * Drives the egg-merging game end to end through xUnit facts. Each fact starts a fresh game with
 * TestGame.Start and seeds PlayerPrefs in the callback it passes. It then enters play, drives
 * drops, taps, touches and button handlers, and advances time with Wait. Assertions read scene
 * objects by hierarchy path, the egg pile, the held egg and the saved prefs, and every fact ends
 * with NoErrors. Screen x maps to box x by subtracting 540, so a drop at 240 ends near -300 and
 * one at 840 near 300.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// The saved goal of 2 is met by the first merge, and its popup pays 30 gold. After the popup
    /// closes and the next box rises, the goal is 4 and PlayerLevel reads 1 even though 5 was
    /// seeded.
    /// </summary>
    [Fact]
    public void AMergeReachingTheGoalPaysTheLevelGoldThenRaisesTheNextBox()
    {
        TestGame.Start(false, null, () => Save("PlayerGuide1", 1, "PlayerGuide2", 1, "GoalNumber", 2, "PlayerLevel", 5));
        TestGame.Enter();
        Merge(540);

        // The goal counter reads 0 at once, before the two-second wait that brings up the payout
        // popup.
        Assert.Equal("0", Box().goalNumber.text);
        TestGame.Wait(2);
        Assert.True(Active("Canvas/EggOpenPopup"));
        Assert.Equal("你获得了30金币", TestGame.Text("Canvas/EggOpenPopup/GoldPanel/Info"));
        Assert.Equal("30", TestGame.Text("Canvas/GameUI/Gold"));
        Assert.Equal(30, PlayerPrefs.GetInt("PlayerGold"));

        TestGame.Call<EggOpen>("Canvas/EggOpenPopup", "OnClickClose");
        TestGame.Wait(1);
        Assert.Contains(TestGame.Find("Canvas/GameUI").GetComponentsInChildren<Transform>(), t => t.name == "goldicon(Clone)");
        TestGame.Wait(10);
        // Assert.Single shows the old box was removed, and the y check shows the new box has
        // reached a local y of 0 or above.
        Level box = Assert.Single(TestGame.Find("Canvas/GameScene/Levels").GetComponentsInChildren<Level>());
        Assert.StartsWith("Level1_bottom_1", box.name);
        Assert.True(box.transform.localPosition.y >= 0);
        Assert.Equal("4", box.goalNumber.text);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerLevel"));
        Assert.Equal(4, PlayerPrefs.GetInt("GoalNumber"));
        // A new held egg must exist again after the level change.
        Assert.NotNull(TestGame.Held());
        TestGame.NoErrors();
    }

    [Fact]
    public void MergesInTheFailLineFailOnceAndARestartDuringTheChainStartsAGameThatMerges()
    {
        // A saved chain beside the column merges at the start, each merge checking the line two seconds later.
        TestGame.Start(false, null, () => { Save("PlayerGuide1", 1, "PlayerGuide2", 1, "EggUnlockIndex", 6); Pile(ChainOnColumn()); });
        TestGame.Enter();
        Assert.False(Active("Canvas/FailedPopup"));
        // The failure popup appears within half a second of entering, not at once.
        TestGame.Wait(0.5f);
        Assert.True(Active("Canvas/FailedPopup"));
        Assert.Equal("30", TestGame.Text("Canvas/FailedPopup/Score"));

        // Restart while the old game's last merges are still being handled.
        TestGame.Wait(0.2f);
        // With the 0.2 s wait, this restart lands while the saved chain is still merging. The
        // checks three seconds later show that those late merges reopened no failure popup and
        // that the game was reset: no eggs, goal 128, unlock index 1 and an empty GameBalls.
        TestGame.Call<GameFailed>("Canvas/FailedPopup", "OnClickRestart");
        TestGame.Wait(3);
        Assert.False(Active("Canvas/FailedPopup"));
        Assert.Empty(TestGame.Pile());
        Assert.Equal("128", Box().goalNumber.text);
        Assert.Equal(1, PlayerPrefs.GetInt("EggUnlockIndex"));
        Assert.Equal("", PlayerPrefs.GetString("GameBalls"));
        // The chain's third combo opened a red envelope, which is closed before play goes on.
        TestGame.Call<OpenRedEvelope>("Canvas/OpenRedPopup", "OnClickCLose");
        // The score is read after the restart so the check below measures only this merge, where
        // two tier 1 eggs become one tier 2 egg and add 2.
        int score = int.Parse(TestGame.Text("Canvas/GameUI/Score"));
        Merge(540);
        Assert.Equal(2, Assert.Single(TestGame.Pile()).orderIndex);
        Assert.Equal(score + 2, int.Parse(TestGame.Text("Canvas/GameUI/Score")));
        TestGame.NoErrors();
    }

    [Fact]
    public void ShowNumbersTogglesTheTierOnEggsInPlayAndOnNewOnes()
    {
        TestGame.Start(false, null, () => Save("PlayerGuide1", 1));
        TestGame.Enter();
        TestGame.Drop(240);
        TestGame.Wait(0.5f);
        Ball landed = Assert.Single(TestGame.Pile());

        // The first toggle shows the tier on the egg already in the pile and plays Click. The egg
        // held a second later shows its tier 1 too, and the second toggle hides both.
        TestGame.Call<GameUI>("Canvas/GameUI", "OnClickShowNumberBtn");
        Assert.True(landed.orderText.activeSelf);
        Assert.False(Active("Canvas/GameUI/ShowNumberBtn/show"));
        Assert.True(Active("Canvas/GameUI/ShowNumberBtn/hide"));
        Assert.Contains("Click", TestGame.Get<AudioSource>("Canvas/Managers/SoundManager").played);
        TestGame.Wait(1);
        Assert.True(TestGame.Held().orderText.activeSelf);
        Assert.Equal("1", TestGame.Held().orderText.GetComponent<Text>().text);

        TestGame.Call<GameUI>("Canvas/GameUI", "OnClickShowNumberBtn");
        Assert.False(landed.orderText.activeSelf);
        Assert.False(TestGame.Held().orderText.activeSelf);
        Assert.True(Active("Canvas/GameUI/ShowNumberBtn/show"));
        TestGame.NoErrors();
    }

    [Fact]
    public void GuidesOneToFourEachShowOnceAndATapClosesAndSavesThem()
    {
        // Only the egg energy prefs are seeded, so no guide is saved before start, yet
        // PlayerGuide1 is already 1 right after Enter.
        TestGame.Start(false, null, () => Save("FirstEggEnergy", 1, "CurrEggEnergy", 99));
        TestGame.Enter();
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerGuide1"));
        Merge(540);
        TestGame.Wait(1);
        Assert.True(Active("Canvas/EggGetPopup"));
        // Guide3 opens on top of the EggGetPopup, and the tap at screen 540, 900 closes it and
        // saves PlayerGuide3 at once.
        Assert.True(Active("Canvas/PlayerGuidePopup/Guide3"));
        TestGame.Tap(540, 900);
        Assert.False(Active("Canvas/PlayerGuidePopup/Guide3"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerGuide3"));
        TestGame.Wait(1);
        TestGame.Tap(540, 900);
        TestGame.Wait(1);
        Assert.True(Active("Canvas/EggGetPopup"));

        TestGame.Call<EggGet>("Canvas/EggGetPopup", "OnClickClose");
        TestGame.Wait(1);
        // Guide2 has two tips. The first tap only switches to Tip2 and leaves PlayerGuide2 at 0,
        // and the second tap closes the popup and saves 1.
        Assert.True(Active("Canvas/PlayerGuidePopup/Guide2/Tip1"));
        TestGame.Tap(540, 900);
        Assert.False(Active("Canvas/PlayerGuidePopup/Guide2/Tip1"));
        Assert.True(Active("Canvas/PlayerGuidePopup/Guide2/Tip2"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerGuide2"));
        TestGame.Tap(540, 900);
        TestGame.Wait(1);
        Assert.False(Active("Canvas/PlayerGuidePopup"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerGuide2"));

        // The hatch in slot 1 started at the close; its start time is moved into the past.
        PlayerPrefs.SetString("OpenEggTime1", DateTime.Now.AddSeconds(-60).ToString(CultureInfo.InvariantCulture));
        TestGame.Wait(1.2f);
        Assert.Equal("已完成", TestGame.Text("Canvas/GameUI/Stick1/Egg/CollectBtn/OpenTime"));
        Assert.True(Active("Canvas/PlayerGuidePopup/Guide4"));
        TestGame.Tap(540, 900);
        TestGame.Wait(1);
        Assert.False(Active("Canvas/PlayerGuidePopup"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerGuide4"));
        TestGame.NoErrors();
    }

    [Fact]
    public void TheMagnetFollowsTheFingerThenPullsTwoEggsOfOneTierTogether()
    {
        TestGame.Start(false, null, () => Save("PlayerGuide1", 1, "PlayerGuide2", 1));
        TestGame.Enter();
        TestGame.Drop(240);
        TestGame.Wait(1.5f);
        TestGame.Drop(840);
        TestGame.Wait(1.5f);
        Assert.Equal(2, TestGame.Pile().Count);

        // Using the magnet drops its count to 0 and takes the held egg away until the magnet is
        // done.
        TestGame.Call<GameUI>("Canvas/GameUI", "OnClickMagent");
        Assert.Equal("0", TestGame.Text("Canvas/GameUI/MagnetNum"));
        Assert.Null(TestGame.Held());
        TestGame.Wait(1.2f);
        Transform magnet = TestGame.Find("Canvas/GameScene/Balls/egg_magnet(Clone)").transform;
        TestGame.Touch(TouchPhase.Began, 540, 900);
        TestGame.Touch(TouchPhase.Moved, 640, 900);
        // Moving the touch from screen x 540 to 640 puts the magnet at local x 100, so it follows
        // the finger's horizontal offset one to one.
        Assert.Equal(100, magnet.localPosition.x);
        TestGame.Touch(TouchPhase.Ended, 640, 900);
        TestGame.Wait(4);

        // The tier 1 eggs at -300 and 300 are pulled into one tier 2 egg near x 100, where the
        // magnet was released. The magnet is then destroyed, which Unity's null comparison
        // detects.
        Ball merged = Assert.Single(TestGame.Pile());
        Assert.Equal(2, merged.orderIndex);
        Assert.InRange(merged.transform.localPosition.x, 90, 110);
        Assert.True(magnet == null);
        Assert.NotNull(TestGame.Held());
        TestGame.NoErrors();
    }

    [Fact]
    public void TheSpecialBallFallsAfterHalfASecondAndRaisesTheEggItHits()
    {
        TestGame.Start(false, null, () => Save("PlayerGuide1", 1, "PlayerGuide2", 1));
        TestGame.Enter();
        TestGame.Drop(540);
        TestGame.Wait(1.5f);

        // One tier 1 egg lies at the box middle. The special ball still sits at y 600 for 0.1 s
        // after the tap, and 2.5 s after the second tap the lone egg is tier 2 and the ball is
        // destroyed.
        TestGame.Call<GameUI>("Canvas/GameUI", "OnClickSPBall");
        Assert.Equal("0", TestGame.Text("Canvas/GameUI/SpecialNum"));
        GameObject special = TestGame.Find("Canvas/GameScene/Balls/egg_SPball(Clone)");
        TestGame.Tap(540, 900);
        TestGame.Wait(0.1f);
        Assert.Equal(600, special.transform.localPosition.y);
        TestGame.Wait(0.5f);
        TestGame.Tap(540, 900);
        TestGame.Wait(2.5f);

        Assert.Equal(2, Assert.Single(TestGame.Pile()).orderIndex);
        Assert.True(special == null);
        Assert.NotNull(TestGame.Held());
        TestGame.NoErrors();
    }

    [Fact]
    public void TheClawLiftsTheEggItTouchesIntoAFreeHatchSlot()
    {
        TestGame.Start(false, null, () => Save("PlayerGuide1", 1));
        TestGame.Enter();
        TestGame.Drop(240);
        TestGame.Wait(1.5f);

        // The claw at screen 240 reaches the egg near x -300. Lifting it empties the pile, opens
        // the hatch popup, fills slot 1 and saves tier 1 as OpeningEggOrder1.
        Claw(240);
        Assert.Empty(TestGame.Pile());
        Assert.True(Active("Canvas/EggHatchPopup"));
        Assert.True(Active("Canvas/GameUI/Stick1/Egg"));
        Assert.Equal(1, PlayerPrefs.GetInt("OpeningEggOrder1"));
        Assert.Contains("EggGrabing", TestGame.Get<AudioSource>("Canvas/Managers/SoundManager").played);
        TestGame.Wait(2);
        Assert.NotNull(TestGame.Held());
        TestGame.NoErrors();
    }

    [Fact]
    public void SaveAndRestoreBringBackWorldLevelGoldPileHatchAndGuides()
    {
        // GetTempFileName creates the file, so deleting it leaves a path with no saved prefs for
        // the first start. The second start reads the same path, which is deleted again
        // afterwards.
        string prefs = Path.GetTempFileName();
        File.Delete(prefs);
        // World 2, level 3, goal 200 and gold 50 are seeded. The first run claws a tier 1 egg into
        // slot 1 and merges a pair at screen 840 into a tier 2 egg near x 300, and the restored
        // run must show all of this again.
        TestGame.Start(false, prefs, () => Save("CurrWorld", 2, "MainPlayerLevel", 2, "PlayerLevel", 3, "PlayerGold", 50, "GoalNumber", 200, "PlayerGuide2", 1));
        TestGame.Enter();
        TestGame.Drop(240);
        TestGame.Wait(1.5f);
        Claw(240);
        TestGame.Call<EggHatch>("Canvas/EggHatchPopup", "OnClickClose");
        TestGame.Wait(3);
        Merge(840);
        TestGame.NoErrors();

        // The next start runs in a language that writes a decimal comma and another date order.
        TestGame.InGerman(() =>
        {
            TestGame.Start(false, prefs);
            TestGame.Enter();
            TestGame.Wait(1);
        });
        File.Delete(prefs);
        // PlayerGuide1 was never seeded and was only saved by the first run's Enter, so the
        // absence of a guide popup shows it was written to the file.
        Assert.False(Active("Canvas/PlayerGuidePopup"));
        Assert.Equal("50", TestGame.Text("Canvas/GameUI/Gold"));
        Assert.NotNull(TestGame.Find("Canvas/GameScene/Levels/Level2_bg(Clone)"));
        Assert.StartsWith("Level2_bottom_3", Box().name);
        Assert.Equal("200", Box().goalNumber.text);
        Assert.Equal(2, PlayerPrefs.GetInt("EggUnlockIndex"));
        Ball egg = Assert.Single(TestGame.Pile());
        Assert.Equal(2, egg.orderIndex);
        Assert.InRange(egg.transform.localPosition.x, 290, 310);
        Assert.True(Active("Canvas/GameUI/Stick1/Egg"));
        Assert.StartsWith("egg1-small", TestGame.Get<Image>("Canvas/GameUI/Stick1/Egg/EggImage").sprite.name);
        TestGame.NoErrors();
    }

    [Fact]
    public void AMergeInTheFailLineDoesNotFailWhenTheNextMergeWinsTheLevel()
    {
        // Two saved pairs merge in one batch: the first leaves 1 of the goal 5, the second wins.
        TestGame.Start(false, null, () => { Save("PlayerGuide1", 1, "PlayerGuide2", 1, "GoalNumber", 5, "EggUnlockIndex", 3); Pile(PairsOnColumn()); });
        TestGame.Enter();
        // Four seconds cover both merges and the delayed fail-line check after each.
        TestGame.Wait(4);
        Assert.Equal("0", Box().goalNumber.text);
        Assert.True(Active("Canvas/EggOpenPopup"));
        Assert.False(Active("Canvas/FailedPopup"));
        TestGame.NoErrors();
    }

    [Fact]
    public void ReplayFromSettingsClearsTheFailLineWithTheBox()
    {
        // Goal 60 and the Column put an egg in the fail line from the start. Replay must then give
        // an empty pile, goal 128 shown and saved, unlock index 1 and a held tier 1 egg.
        TestGame.Start(false, null, () => { Save("PlayerGuide1", 1, "PlayerGuide2", 1, "GoalNumber", 60, "EggUnlockIndex", 4); Pile(Column()); });
        TestGame.Enter();
        TestGame.Call<GameUI>("Canvas/GameUI", "OnClickSettings");
        TestGame.Call<Setting>("Canvas/SettingPopup", "OnClickReplay");
        TestGame.Wait(1);
        Assert.False(Active("Canvas/SettingPopup"));
        Assert.Empty(TestGame.Pile());
        Assert.Equal("128", Box().goalNumber.text);
        Assert.Equal(128, PlayerPrefs.GetInt("GoalNumber"));
        Assert.Equal(1, PlayerPrefs.GetInt("EggUnlockIndex"));
        Assert.Equal(1, TestGame.Held().orderIndex);

        // The eggs that rested in the fail line are gone, so a merge in the empty box does not fail.
        Merge(540);
        TestGame.Wait(3);
        Assert.False(Active("Canvas/FailedPopup"));
        TestGame.NoErrors();
    }

    [Fact]
    public void AMagnetWithNoPairShowsTheMessageAndClosingItHoldsANewEgg()
    {
        // Eggs of tiers 1 and 2 leave no pair for the magnet. After the message closes, the magnet
        // clone is gone, both eggs stay and a new egg is held.
        TestGame.Start(false, null, () => { Save("PlayerGuide1", 1, "PlayerGuide2", 1); Pile(new List<string> { Egg(1, -300, -610), Egg(2, 300, -600) }); });
        TestGame.Enter();
        TestGame.Call<GameUI>("Canvas/GameUI", "OnClickMagent");
        TestGame.Wait(1.2f);
        TestGame.Tap(540, 900);
        TestGame.Wait(1.2f);
        Assert.True(Active("Canvas/MessagePopup"));
        Assert.Equal("没有可合成的蛋", TestGame.Text("Canvas/MessagePopup/Message"));

        TestGame.Call<Message>("Canvas/MessagePopup", "OnClickCloseBtn");
        TestGame.Wait(1.2f);
        Assert.False(Active("Canvas/MessagePopup"));
        Assert.Null(Host.Find("Canvas/GameScene/Balls/egg_magnet(Clone)"));
        Assert.Equal(2, TestGame.Pile().Count);
        Assert.NotNull(TestGame.Held());
        TestGame.NoErrors();
    }

    [Fact]
    public void TheClawCalledDuringAMergeLetsTheMergesFinish()
    {
        // The stack 1, 1, 2 at x -300 merges in a chain. Entering through UIManager and
        // WorldSelect and waiting only 0.1 s starts the claw while that chain runs. The claw aims
        // at screen 840, away from the stack, and the chain still ends in one tier 3 egg.
        TestGame.Start(false, null, () => { Save("PlayerGuide1", 1, "PlayerGuide2", 1, "EggUnlockIndex", 3); Pile(Stack(-300, new[] { 1, 1, 2 })); });
        TestGame.Call<UIManager>("Canvas/Managers/UIManager", "onClickEnterGame");
        TestGame.Wait(1);
        TestGame.Call<WorldSelect>("Canvas/WorldPopup", "OnClickEnter");
        TestGame.Wait(0.1f);
        Claw(840);
        Assert.Equal(3, Assert.Single(TestGame.Pile()).orderIndex);
        TestGame.Wait(2);
        Assert.NotNull(TestGame.Held());
        TestGame.NoErrors();
    }

    [Fact]
    public void WithNoFreeSlotTheClawDropsTheEggBackAndOnAnEmptyBoxItReturnsEmpty()
    {
        // Slot 1 is seeded as busy with a tier 3 egg and a time of 600, so the claw finds no free
        // slot. No hatch popup opens, and the tier 1 egg comes back near x -300.
        TestGame.Start(false, null, () => Save("PlayerGuide1", 1, "OpeningEgg1", 1, "OpeningEggOrder1", 3, "AllEggTime1", 600));
        TestGame.Enter();
        TestGame.Drop(240);
        TestGame.Wait(1.5f);
        Claw(240);
        Assert.False(Active("Canvas/EggHatchPopup"));
        TestGame.Wait(2);
        Ball back = Assert.Single(TestGame.Pile());
        Assert.Equal(1, back.orderIndex);
        Assert.InRange(back.transform.localPosition.x, -310, -290);
        Assert.NotNull(TestGame.Held());

        // A second claw at screen 840, over empty floor, lifts nothing: the pile keeps its one egg
        // and the claw holds no Ball.
        Claw(840);
        Assert.Single(TestGame.Pile());
        Assert.Empty(TestGame.Find("Canvas/GameScene/ClawRoot/Claw").GetComponentsInChildren<Ball>());
        TestGame.Wait(2);
        Assert.NotNull(TestGame.Held());
        TestGame.NoErrors();
    }

    /// <summary>
    /// Takes alternating keys and values. Each key must be a string and each value a boxed int, or
    /// the casts throw, and an odd count throws on the missing value.
    /// </summary>
    private static void Save(params object[] pairs)
    {
        for (int i = 0; i < pairs.Length; i += 2)
        {
            PlayerPrefs.SetInt((string)pairs[i], (int)pairs[i + 1]);
        }
    }

    /// <summary>
    /// activeInHierarchy is true only when the object and all its parents are active, so a popup's
    /// child reads false while its popup is closed.
    /// </summary>
    private static bool Active(string path)
    {
        return TestGame.Find(path).activeInHierarchy;
    }

    private static Level Box()
    {
        // Takes the last Level in depth-first hierarchy order under Levels.
        return TestGame.Find("Canvas/GameScene/Levels").GetComponentsInChildren<Level>().Last();
    }

    /// <summary>Two eggs dropped at one screen x, which merge in the box.</summary>
    private static void Merge(float x)
    {
        TestGame.Drop(x);
        // The 1.5 s gap lets the first egg settle before the second drops at the same x. One
        // second after the second drop, CloseFirstEgg runs.
        TestGame.Wait(1.5f);
        TestGame.Drop(x);
        TestGame.Wait(1);
        TestGame.CloseFirstEgg();
    }

    /// <summary>The claw shown, moved to screen x and sent down, until it is back at the top.</summary>
    private static void Claw(float x)
    {
        // StartClaw takes the held egg away, hence the null check. After one second the claw must
        // sit at y 1285 before the touches aim and send it, and five seconds cover its trip down
        // and back.
        TestGame.Call<GameScene>("Canvas/GameScene", "StartClaw");
        Assert.Null(TestGame.Held());
        TestGame.Wait(1);
        Assert.Equal(1285, TestGame.Find("Canvas/GameScene/ClawRoot/Claw").transform.localPosition.y);
        TestGame.Touch(TouchPhase.Began, x, 900);
        TestGame.Touch(TouchPhase.Moved, x, 900);
        TestGame.Touch(TouchPhase.Ended, x, 900);
        TestGame.Wait(5);
    }

    private static string Egg(int tier, float x, float y)
    {
        // Encodes one saved egg as tier, position and rotation joined by underscores, using the
        // text forms that Vector3 and Quaternion give.
        return tier + "_" + new Vector3(x, y, 0) + "_" + Quaternion.identity;
    }

    private static void Pile(List<string> eggs)
    {
        // The eggs are joined with '*' into the GameBalls pref, which the game loads at start; an
        // empty list stores an empty string.
        PlayerPrefs.SetString("GameBalls", string.Join("*", eggs));
    }

    /// <summary>The column with a pair of tier 1 eggs on its left and a pair of tier 2 on its right.</summary>
    private static List<string> PairsOnColumn()
    {
        List<string> pile = Column();
        // The tier 1 pair is placed at x -300 and the tier 2 pair at x 300, on either side of the
        // column at x 0.
        pile.AddRange(new[] { Egg(1, -300, -610), Egg(1, -300, -530), Egg(2, 300, -600), Egg(2, 300, -500) });
        return pile;
    }

    /// <summary>The column with a stack of tiers 1, 1, 2, 3, 4, 5 on its left, which merges in a chain.</summary>
    private static List<string> ChainOnColumn()
    {
        List<string> pile = Column();
        pile.AddRange(Stack(-300, new[] { 1, 1, 2, 3, 4, 5 }));
        return pile;
    }

    /// <summary>A column of tiers 13 to 7 in the box middle, whose top egg rests in the fail line.</summary>
    private static List<string> Column()
    {
        // Range(7, 7) yields 7 to 13, and reversed it builds the stack bottom first from tier 13
        // up to tier 7 on top.
        return Stack(0, Enumerable.Range(7, 7).Reverse());
    }

    /// <summary>Eggs of the tiers, bottom first, stacked on the box floor at x, each resting on the one below.</summary>
    private static List<string> Stack(float x, IEnumerable<int> tiers)
    {
        List<string> eggs = new List<string>();
        // y is the top of what lies below the next egg, starting at the box floor at -650.
        float y = -650;
        foreach (int tier in tiers)
        {
            // Egg size grows by about 10 per tier, from about 70 at tier 1. Each egg is centred
            // half its size plus a gap of 5 above y, and y then rises by the size plus the gap.
            // For tiers 1, 1 the first centre is -610, y becomes -575, and the second centre is
            // -535.
            float size = (0.6f + 0.1f * tier) * 100;
            eggs.Add(Egg(tier, x, y + size / 2 + 5));
            y += size + 5;
        }
        return eggs;
    }
}
