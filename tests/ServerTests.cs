/*
 * Drives the game through its screens to check notices, cloud-save binding, throttled uploads,
 * device and network errors, save recovery, level display and the timed auto-save against a local
 * game server. The static fields share one temporary notices file and one server across every test
 * in the class. Before each test the constructor empties the notices, points testHttp at the
 * server, sets a fresh account through an environment variable and installs an empty archive;
 * Dispose restores the old URL, clears both variables and empties the announcement list.
 * BindOnMain pays to unlock the settings and binds, and most tests start from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GameServerStandIn;
using GSDKUnityLib;
using GSDKUnityLib.Pay;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Notices and cloud saves against the game server stand-in, one server for the whole run.
/// </summary>
public class ServerTests : IDisposable
{
    /// <summary>
    /// The file sits in a new GUID-named temp directory, created inside the initializer so the path
    /// exists before anything writes to it.
    /// </summary>
    static readonly string noticesFile = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "castle-server-" + Guid.NewGuid().ToString("N"))).FullName, "notices.json");
    /// <summary>
    /// Static initializers run in text order, so the notices path above is ready when the server is
    /// given it.
    /// </summary>
    static readonly GameServer server = GameServer.Start(0, noticesFile);
    /// <summary>
    /// Instance initializers run before the constructor body, so this captures the URL in use
    /// before it is pointed at the server, and Dispose puts it back.
    /// </summary>
    readonly string url = testHttp.serverUrl;
    /// <summary>
    /// Eight hex digits of a new GUID, so each test binds its own account and saves from other
    /// tests don't collide on the server.
    /// </summary>
    readonly string account = Guid.NewGuid().ToString("N").Substring(0, 8);

    public ServerTests()
    {
        // An empty JSON array resets the notices a previous test may have written.
        File.WriteAllText(noticesFile, "[]");
        testHttp.serverUrl = server.Url;
        Environment.SetEnvironmentVariable("CASTLE_ACCOUNT", account);
        // A new archive keeps an ID from an earlier test from being taken as this test's save.
        ServerSaveData.GetInstance().gamearchiving = new GameArchiving();
    }

    public void Dispose()
    {
        testHttp.serverUrl = url;
        Environment.SetEnvironmentVariable("CASTLE_ACCOUNT", null);
        Environment.SetEnvironmentVariable("CASTLE_ANDROID_ID", null);
        // The list lives on the GameManager singleton and would otherwise carry notices into the
        // next test.
        GameManager.GetInstance().AnnounceList.Clear();
    }

    static Account Saved
    {
        // Read anew on each use, so it follows whatever savedata the game holds after a start or a
        // restore.
        get { return GameManager.GetInstance().savedata.account; }
    }

    static string Text(string path)
    {
        return Game.Find(path).GetComponent<Text>().text;
    }

    /// <summary>On the main screen, pays through the gate, opens the settings and binds.</summary>
    static void BindOnMain()
    {
        Game.Start();
        Game.Press("ok");
        Game.Click("UI/Main/SettingBtn");
        Assert.Contains("充值任意金额开启云存档功能!", Game.Screen);
        // The success answer is queued before CallPay, so the pay goes through and the settings
        // lock is lifted.
        GSDK.Instance.AnswerNextPay(EPayResultStatus.Success);
        GSDKpay.GetInstance().CallPay(1);
        // Two presses clear what the payment leaves on screen before the lock is checked.
        Game.Press("ok");
        Game.Press("ok");
        Assert.False(Game.Find("UI/Main/SettingBtn/lock").gameObject.activeSelf);
        Game.Click("UI/Main/SettingBtn");
        // Once unlocked, the settings open with the bind button chosen, so the next ok binds.
        Assert.Equal("SetAccountBtn", Game.Chosen);
        Game.Press("ok");
        Assert.Contains("绑定成功！", Game.Screen);
        Game.Press("ok");
    }

    [Fact]
    public void StartScreenShowsTheStarredNoticeAndTheMainScreenTicksTheNotices()
    {
        // Two notices: the title ending in a star is the one the start screen shows, and it is
        // shown without the star.
        File.WriteAllText(noticesFile, "[{\"title\":\"停服维护*\",\"content\":\"今晚十点停服维护\"},{\"title\":\"活动\",\"content\":\"金币翻倍\"}]");
        Game.Start();
        Assert.Contains("停服维护", Game.Screen);
        Assert.DoesNotContain("停服维护*", Game.Screen);
        Assert.Equal("okbtn", Game.Chosen);
        Game.Press("ok");
        Game.Press("ok");
        // The countdown belongs to the panel and outlives scenes: started here as in a new game.
        typeof(MainPanel).GetField("checkAnnounceTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(MainPanel.GetInstance(), 3f);
        // Both contents are in the list, in file order, whether starred or not.
        Assert.Equal(new List<string> { "今晚十点停服维护", "金币翻倍" }, GameManager.GetInstance().AnnounceList);
        Assert.DoesNotContain("金币翻倍", Game.Screen);
        // 3.5 seconds passes the three-second countdown set above, so one notice is ticked onto
        // the main screen.
        Game.Wait(3.5f);
        string shown = Text("UI/Main/AnnouceUI/Text");
        Assert.Contains(shown, GameManager.GetInstance().AnnounceList);
        Assert.Contains(shown, Game.Screen);
        // Within 18 more seconds the ticked notice has left the screen.
        Game.Wait(18);
        Assert.DoesNotContain(shown, Game.Screen);
        // An empty list means no script error was gathered by PlayerLoop during the test's frames.
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void BindingUploadsTheSaveAndUpdatesAreThrottled()
    {
        BindOnMain();
        // A bound save carries the account with a "wx_" prefix and the server's positive archive
        // ID.
        Assert.Equal("wx_" + account, Saved.saveaccount);
        Assert.Equal(ServerSaveData.GetInstance().gamearchiving.ID, Saved.saveid);
        Assert.True(Saved.saveid > 0);
        Assert.Contains("账号ID：wx_" + account, Game.Screen);
        Assert.Contains("最后保存时间：", Game.Screen);
        // Binding also stamps the auto-save time, which the timed upload later measures from.
        Assert.True((DateTime.Now - Saved.autoSaveTime).TotalMinutes < 1);
        Assert.Equal("updateBtn", Game.Chosen);
        // Waits of 10 seconds after binding and 9 after a refusal each let the next update
        // through, while a press straight after a success is refused with the too-fast message.
        Game.Wait(10);
        Game.Press("ok");
        Assert.Contains("存档成功", Game.Screen);
        Game.Press("ok");
        Game.Press("ok");
        Assert.Contains("点太快拉，请稍后再试", Game.Screen);
        Game.Press("ok");
        Game.Wait(9);
        Game.Press("ok");
        Assert.Contains("存档成功", Game.Screen);
        Assert.Empty(PlayerLoop.Errors);
    }

    /// <summary>Starts the game again on the same save, with a new process's empty archive.</summary>
    static void Restart()
    {
        // An empty archive, as a new process would have, so the settings must ask the server
        // again.
        ServerSaveData.GetInstance().gamearchiving = new GameArchiving();
        Game.Boot();
        Game.Press("ok");
        Game.Click("UI/Main/SettingBtn");
    }

    [Fact]
    public void TheSettingsScreenTellsOfAnotherDeviceAndOfANetworkError()
    {
        BindOnMain();
        // A different device id makes the server report the save as bound on another device.
        Environment.SetEnvironmentVariable("CASTLE_ANDROID_ID", "tvbox0002");
        Restart();
        Assert.Contains("此存档已在其他设备绑定 / 无法继续使用存档功能", Game.Screen);
        Assert.Equal("findBackBtn", Game.Chosen);
        Environment.SetEnvironmentVariable("CASTLE_ANDROID_ID", null);
        // Listening on port 0 lets the OS pick a free loopback port; stopping it leaves a URL
        // where nothing answers, so each request fails to connect.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        testHttp.serverUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        // The start screen takes keys again after its notices fail.
        Restart();
        Assert.Contains("网络异常 / 请查看网络连接状态", Game.Screen);
        Assert.Contains("网络异常，请检查网络后重试", Game.Screen);
        // The loading panel is destroyed rather than left covering the error.
        Assert.True(HttpLoadingPanel.GetInstance().transform == null);
        Game.Press("ok");
        Assert.Equal("updateBtn", Game.Chosen);
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void AFreshGameFindsBackTheSaveAndRestoresIt()
    {
        BindOnMain();
        long id = ServerSaveData.GetInstance().gamearchiving.ID;
        int diamond = Saved.diamond;
        // A new game starts with a different diamond count, so the restore below is visible.
        Game.Start();
        Assert.NotEqual(diamond, Saved.diamond);
        Game.Press("right");
        Assert.Equal("findBackBtn", Game.Chosen);
        Game.Press("ok");
        Assert.Contains("云存档数量:1", Game.Screen);
        Assert.Contains("角色名：" + Saved.nickname, Game.Screen);
        // A fresh device starts with three recoveries.
        Assert.Contains("剩余找回次数:3", Game.Screen);
        Game.Press("ok");
        Assert.Equal(diamond.ToString(), Text("UI/SaveDetailPanel/money/diamond"));
        Assert.Equal("findBackBtn", Game.Chosen);
        Game.Press("ok");
        Assert.Contains("是否要恢复成这个存档", Game.Screen);
        // Confirming restores the diamonds, account and save id and returns to the main screen
        // with the lock lifted.
        Game.Press("ok");
        Assert.Contains("[SettingBtn]", Game.Screen);
        Assert.Equal(diamond, Saved.diamond);
        Assert.Equal("wx_" + account, Saved.saveaccount);
        Assert.Equal(id, Saved.saveid);
        Assert.False(Game.Find("UI/Main/SettingBtn/lock").gameObject.activeSelf);
        // One recovery used on this device; another device has its own count.
        Game.Start();
        Game.Press("right");
        Game.Press("ok");
        Assert.Contains("剩余找回次数:2", Game.Screen);
        Environment.SetEnvironmentVariable("CASTLE_ANDROID_ID", "tvbox0002");
        Game.Start();
        Game.Press("right");
        Game.Press("ok");
        // Under the second device id the count reads 1.
        Assert.Contains("剩余找回次数:1", Game.Screen);
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void TheDetailShowsTheHighestLevelAsChapterAndLevel()
    {
        BindOnMain();
        Game.Click("UI/Main/InitPanel/SettingPanel/CloseBtn");
        int[][] levels = { new int[0], new[] { 3, 24 }, new[] { 18 }, new[] { 19 }, new[] { 300 } };
        // The level shown is the one after the highest id: id 19 is the 20th level of chapter 1.
        string[] shown = { "第1章1关", "第2章5关", "第1章19关", "第1章20关", "第10章1关" };
        // Each case replaces the level saves, uploads, refreshes the detail panel from the
        // archive, reads the level text and closes it with back; the short waits let the upload
        // and refresh finish.
        for (int i = 0; i < levels.Length; i++)
        {
            GameManager.GetInstance().savedata.levelsaves = new List<LevelSave>(Array.ConvertAll(levels[i], n => new LevelSave { id = n }));
            ServerSaveData.GetInstance().UpdateSaveData(r => { });
            // From the cases, twenty levels make a chapter: highest id 24 gives level 25, shown as
            // chapter 2 level 5.
            Game.Wait(0.2f);
            SaveDetailPanel.GetInstance().Refresh(ServerSaveData.GetInstance().gamearchiving);
            Game.Wait(0.2f);
            Assert.Equal(shown[i], Text("UI/Main/SaveDetailPanel/levelrecord"));
            Game.Press("back");
        }
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void MainScreenUploadsOnceTwentyMinutesHavePassed()
    {
        BindOnMain();
        Game.Click("UI/Main/InitPanel/SettingPanel/CloseBtn");
        // The check runs once a minute; the next one is brought to the next frame.
        FieldInfo check = typeof(MainPanel).GetField("checkMinuteTime", BindingFlags.NonPublic | BindingFlags.Instance);
        // 19 minutes since the last save leaves the time untouched, so no upload ran; at 20
        // minutes the check uploads and stamps the current time.
        DateTime before = DateTime.Now.AddMinutes(-19);
        Saved.autoSaveTime = before;
        check.SetValue(MainPanel.GetInstance(), 0f);
        Game.Wait(0.5f);
        Assert.Equal(before, Saved.autoSaveTime);
        Saved.autoSaveTime = DateTime.Now.AddMinutes(-20);
        check.SetValue(MainPanel.GetInstance(), 0f);
        Game.Wait(0.5f);
        Assert.True((DateTime.Now - Saved.autoSaveTime).TotalMinutes < 1);
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void SavesOfThisDeviceComeFirstThenTheNewestAndCountsNeverGoBelowZero()
    {
        // Each archive is named from its flags, such as "True5", and dated on the given day of one
        // month.
        Func<bool, int, SaveListIcon> icon = (same, day) => new SaveListIcon { isSameDevice = same, gamearchiving = new GameArchiving { Name = same + "" + day, LastWriteTime = new DateTime(2024, 1, day) } };
        List<SaveListIcon> list = new List<SaveListIcon> { icon(false, 9), icon(true, 1), icon(false, 3), icon(true, 5) };
        list.Sort(new SaveListIconComparor());
        // Same-device saves sort first and the newest comes first within each group.
        Assert.Equal(new[] { "True5", "True1", "False9", "False3" }, list.ConvertAll(x => x.gamearchiving.Name).ToArray());

        // A copy of the prefab's save row gives Init the real children, such as the count text, to
        // fill.
        GameObject row = (GameObject)UnityEngine.Object.Instantiate(((GameObject)Resources.Load("UI/SaveListPanel")).transform.FindChild("save").gameObject);
        SaveListIcon shown = list[0];
        shown.Init(row.transform);
        Configuration conf = ServerSaveData.GetInstance().conf;
        // With a threshold of 3 and 5 uses the remaining count would be -2, and it is shown as 0.
        conf.SameDeviceAccessTimesThreshold = 3;
        shown.gamearchiving.SameDeviceAccessTimes = 5;
        shown.Refresh(0);
        Assert.Equal("剩余找回次数:0", row.transform.FindChild("count").GetComponent<Text>().text);
        // A threshold of 0 leaves the count text empty.
        conf.SameDeviceAccessTimesThreshold = 0;
        shown.Refresh(0);
        Assert.Equal("", row.transform.FindChild("count").GetComponent<Text>().text);
    }
}
