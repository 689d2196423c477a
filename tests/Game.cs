using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a user does: a fresh persistent folder and settings, a scene booted through
/// the player loop, keys of the remote and clicks on buttons.
/// </summary>
public static class Game
{
    static readonly string[] settings = { "CASTLE_CHANNEL", "CASTLE_INTERNAL_NETWORK", "CASTLE_CHECK_ORDER", "CASTLE_EXCHANGE_NAME", "CASTLE_PLATFORM_EXIT" };

    public static string DataDir;

    public static void Start(string scene = "start")
    {
        foreach (string s in settings) Environment.SetEnvironmentVariable(s, null);
        DataDir = Path.Combine(Path.GetTempPath(), "castle-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("CASTLE_DATA_DIR", DataDir);
        Boot(scene);
    }

    /// <summary>Starts the game again on the same persistent folder.</summary>
    public static void Boot(string scene = "start")
    {
        // A new run of the game starts with the remote answering.
        UIControl.CanResponseKeyControlUITV = true;
        PlayerLoop.Boot(scene);
        PlayerLoop.Run(0.5f);
    }

    public static void Press(string key)
    {
        KeyCode code = key == "ok" ? UIControl.DPAD_CENTER : (KeyCode)Enum.Parse(typeof(KeyCode), key == "back" ? "Escape" : char.ToUpper(key[0]) + key.Substring(1) + "Arrow");
        PlayerLoop.Press(code);
        PlayerLoop.Run(0.5f);
    }

    public static void Click(string path)
    {
        Transform t = Find(path);
        Assert.True(t != null && t.gameObject.activeInHierarchy, path + " is not on the screen");
        ExecuteEvents.Execute<IPointerClickHandler>(t.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        PlayerLoop.Run(0.5f);
    }

    public static void Wait(float seconds)
    {
        PlayerLoop.Run(seconds);
    }

    /// <summary>An object by its full path from a root of the scene, e.g. "UI/Main/ShopBtn".</summary>
    public static Transform Find(string path)
    {
        int slash = path.IndexOf('/');
        GameObject root = GameObject.Find(slash < 0 ? path : path.Substring(0, slash));
        return root == null ? null : slash < 0 ? root.transform : root.transform.FindChild(path.Substring(slash + 1));
    }

    public static string Chosen
    {
        get { return ChosenObject() == null ? null : ChosenObject().name; }
    }

    public static GameObject ChosenObject()
    {
        ControlUITV top = UIControl.NowShowControlUITV;
        return top == null || top.nowBtn == null ? null : top.nowBtn.gameObject;
    }

    public static string Screen
    {
        get { return PlayerLoop.Screen(ChosenObject()); }
    }
}
