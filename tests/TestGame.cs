using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the example's scene through the engine stand-in, on game time only.
/// </summary>
public static class TestGame
{
    /// <summary>A fresh scene; setup may save a state first, as a prefs file would hold it.</summary>
    public static void Start(bool android = false, string prefsFile = null, System.Action setup = null)
    {
        Host.Reset();
        Host.Log = null;
        Host.PrefsFile = prefsFile;
        if (setup != null)
        {
            setup();
        }
        UnityEngine.Random.InitState(7);
        SceneBuilder.Build(android);
        Host.Frame(Host.FrameStep);
    }

    /// <summary>Main menu start, world 1 entered, the first-play guide closed if it shows.</summary>
    public static void Enter()
    {
        Call<UIManager>("Canvas/Managers/UIManager", "onClickEnterGame");
        Wait(1);
        Call<WorldSelect>("Canvas/WorldPopup", "OnClickEnter");
        Wait(2);
        if (Find("Canvas/PlayerGuidePopup").activeSelf)
        {
            Tap(540, 900);
            Wait(1);
        }
    }

    /// <summary>A merge into a new tier shows that egg first; a tap closes it.</summary>
    public static void CloseFirstEgg()
    {
        if (Find("Canvas/EggFirstPopup").activeSelf)
        {
            Tap(540, 1800);
            Wait(1);
        }
    }

    public static void Wait(float seconds)
    {
        Host.Run(seconds);
    }

    public static void Touch(TouchPhase phase, float x, float y)
    {
        Host.Touch(phase, new Vector2(x, y));
        Host.Frame(Host.FrameStep);
    }

    public static void Tap(float x, float y)
    {
        Touch(TouchPhase.Began, x, y);
        Touch(TouchPhase.Ended, x, y);
    }

    /// <summary>Aims the held egg from the middle to screen x and lets it go.</summary>
    public static void Drop(float x)
    {
        Touch(TouchPhase.Began, 540, 900);
        if (x != 540)
        {
            Touch(TouchPhase.Moved, 540 + (x - 540) / 2, 900);
        }
        Touch(TouchPhase.Ended, 540 + (x - 540) / 2, 900);
    }

    public static GameObject Find(string path)
    {
        GameObject go = Host.Find(path);
        Assert.True(go != null, "no object " + path);
        return go;
    }

    public static T Get<T>(string path)
    {
        return Find(path).GetComponent<T>();
    }

    public static string Text(string path)
    {
        return Get<Text>(path).text;
    }

    public static void Call<T>(string path, string method, params object[] args) where T : Component
    {
        typeof(T).GetMethod(method).Invoke(Get<T>(path), args);
        Host.Frame(Host.FrameStep);
    }

    /// <summary>Eggs in play: under Balls, not parked off screen and not the held one at the top.</summary>
    public static List<Ball> Pile()
    {
        List<Ball> eggs = new List<Ball>();
        foreach (Ball ball in Find("Canvas/GameScene/Balls").GetComponentsInChildren<Ball>())
        {
            Vector3 p = ball.transform.localPosition;
            if (p.y > -5000 && p.y < 590)
            {
                eggs.Add(ball);
            }
        }
        return eggs;
    }

    public static Ball Held()
    {
        foreach (Ball ball in Find("Canvas/GameScene/Balls").GetComponentsInChildren<Ball>())
        {
            if (ball.transform.localPosition.y == 600 && ball.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Kinematic)
            {
                return ball;
            }
        }
        return null;
    }

    /// <summary>Runs the steps in a language that writes a decimal comma and the day before the month.</summary>
    public static void InGerman(System.Action steps)
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            steps();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    public static void NoErrors()
    {
        Assert.True(Host.Errors.Count == 0, Host.Errors.Count == 0 ? "" : Host.Errors[0].ToString());
    }
}
