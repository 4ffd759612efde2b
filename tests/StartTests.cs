/*
 * Each test builds a fresh scene with TestGame.Start, which resets the host. It then drives the
 * scene through reflective calls to UI handlers, simulated touches and waits in game time. The
 * checks cover object activity, UI texts, audio and saved prefs, and every test ends with NoErrors
 * so that any logged error fails it. The last test passes one prefs file to Start twice, so the
 * second scene loads what the first one saved.
 */
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheMainMenuWithItsMusic()
    {
        TestGame.Start();

        Assert.True(TestGame.Find("Canvas/MainUI").activeInHierarchy);
        Assert.False(TestGame.Find("Canvas/GameUI").activeSelf);
        AudioSource music = TestGame.Get<AudioSource>("Canvas/Managers/BackgroundManager");
        Assert.Equal("BGMMain", music.clip.name);
        Assert.True(music.isPlaying && music.loop);
        TestGame.NoErrors();
    }

    [Fact]
    public void EnterOpensWorldOneThenStartsItsFirstBox()
    {
        TestGame.Start();
        TestGame.Call<UIManager>("Canvas/Managers/UIManager", "onClickEnterGame");
        Assert.True(TestGame.Find("Canvas/WorldPopup").activeSelf);
        Assert.Equal(1, TestGame.Get<WorldSelect>("Canvas/WorldPopup").currWorldID);
        Assert.Equal("BGM1", TestGame.Get<AudioSource>("Canvas/Managers/BackgroundManager").clip.name);

        TestGame.Wait(1);
        TestGame.Call<WorldSelect>("Canvas/WorldPopup", "OnClickEnter");
        TestGame.Wait(2);

        Assert.False(TestGame.Find("Canvas/WorldPopup").activeSelf);
        Assert.False(TestGame.Find("Canvas/MainUI").activeSelf);
        Assert.True(TestGame.Find("Canvas/GameUI").activeSelf);
        Assert.Equal("0", TestGame.Text("Canvas/GameUI/Gold"));
        Assert.Equal("1", TestGame.Text("Canvas/GameUI/MagnetNum"));
        Assert.Equal("1", TestGame.Text("Canvas/GameUI/SpecialNum"));
        Assert.Equal("0", TestGame.Text("Canvas/GameUI/Balance"));
        Assert.Equal("1", TestGame.Text("Canvas/GameUI/NextLevel"));
        Level level = TestGame.Find("Canvas/GameScene/Levels").GetComponentInChildren<Level>();
        Assert.StartsWith("Level1_bottom_1", level.name);
        Assert.Equal("128", level.goalNumber.text);
        // Held returns only a ball sitting at local y 600 with a kinematic body, so this proves an
        // egg is ready to aim.
        Assert.NotNull(TestGame.Held());

        Assert.True(TestGame.Find("Canvas/PlayerGuidePopup").activeSelf);
        // Tap sends Began then Ended at the same point, and each touch runs one frame.
        TestGame.Tap(540, 900);
        TestGame.Wait(1);
        Assert.False(TestGame.Find("Canvas/PlayerGuidePopup").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerGuide1", 0));
        TestGame.NoErrors();
    }

    [Fact]
    public void AimMovesTheEggTwiceTheFingerInsideTheEdgesAndReleaseDropsIt()
    {
        TestGame.Start();
        TestGame.Enter();
        Ball held = TestGame.Held();
        GameObject line = TestGame.Find("Canvas/GameScene/GuideLine");

        // A touch that begins at screen y 300 starts no aiming: the guide line stays hidden and
        // the egg does not follow the later move.
        TestGame.Touch(TouchPhase.Began, 540, 300);
        TestGame.Touch(TouchPhase.Moved, 640, 300);
        Assert.False(line.activeSelf);
        Assert.Equal(0, held.transform.localPosition.x);

        TestGame.Touch(TouchPhase.Began, 540, 900);
        Assert.True(line.activeSelf);
        TestGame.Touch(TouchPhase.Moved, 640, 900);
        // The finger moved 100 px from 540 to 640 and the egg moved 200, twice the finger.
        Assert.Equal(200, held.transform.localPosition.x);
        Assert.Equal(200, line.transform.localPosition.x);
        TestGame.Touch(TouchPhase.Moved, 800, 900);
        // The step from 640 to 800 would add 320 and pass the edge, so the egg stays at 200
        // instead of being clamped.
        Assert.Equal(200, held.transform.localPosition.x);
        TestGame.Touch(TouchPhase.Moved, 810, 900);
        // From 800 to 810 the step adds 20, giving 220, which is inside the edges.
        Assert.Equal(220, held.transform.localPosition.x);

        TestGame.Touch(TouchPhase.Ended, 810, 900);
        Assert.Null(TestGame.Held());
        Assert.False(line.activeSelf);
        // A new egg is held about 1.2 s after the drop.
        TestGame.Wait(1.2f);
        Assert.NotNull(TestGame.Held());
        TestGame.Wait(1);
        // Pile keeps only balls between y -5000 and 590, so the held egg at 600 is not counted.
        Assert.Single(TestGame.Pile());
        Vector3 rest = held.transform.localPosition;
        Assert.InRange(rest.y, -650, -550);
        Assert.InRange(rest.x, 210, 230);
        TestGame.NoErrors();
    }

    [Fact]
    public void TwoEggsOfOneTierMergeAndTheSavedPileComesBack()
    {
        string prefs = Path.GetTempFileName();
        // GetTempFileName creates the file. Deleting it leaves a unique path with no file, so the
        // first scene starts from empty prefs.
        File.Delete(prefs);
        TestGame.Start(false, prefs);
        TestGame.Enter();

        // Drop(540) sends no Moved touch, so both eggs fall from the same x.
        TestGame.Drop(540);
        TestGame.Wait(1.5f);
        Ball first = TestGame.Pile()[0];
        Vector3 lower = first.transform.localPosition;
        TestGame.Drop(540);
        TestGame.Wait(2.5f);

        Ball merged = Assert.Single(TestGame.Pile());
        Assert.Equal(2, merged.orderIndex);
        Assert.InRange(merged.transform.localPosition.x, lower.x - 5, lower.x + 5);
        Assert.Equal("0000002", TestGame.Text("Canvas/GameUI/Score"));
        // The goal text falls from the 128 seen on entry to 124 after the merge.
        Assert.Equal("124", TestGame.Find("Canvas/GameScene/Levels").GetComponentInChildren<Level>().goalNumber.text);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrEggEnergy", 0));
        Assert.True(TestGame.Find("Canvas/GameUI/HatchBar/HatchProgress").GetComponent<RectTransform>().sizeDelta.x > 0);
        Assert.Contains("Combo1", TestGame.Get<AudioSource>("Canvas/Managers/SoundManager").played);
        Assert.StartsWith("2_", PlayerPrefs.GetString("GameBalls", ""));
        TestGame.NoErrors();

        // Start resets the host but reads the same prefs file, so the saved pile is rebuilt.
        TestGame.Start(false, prefs);
        TestGame.Enter();
        TestGame.Wait(1);
        Ball restored = Assert.Single(TestGame.Pile());
        Assert.Equal(2, restored.orderIndex);
        File.Delete(prefs);
        TestGame.NoErrors();
    }
}
