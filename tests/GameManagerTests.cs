/*
 * Checks GameManager's save data and lookups in a fresh game with its own temporary data folder.
 * Save tests change the save through the manager, turn it into JSON and back, or restart with
 * Game.Boot on the same folder to see what reached disk. Pay-record tests add, update and delete
 * entries by order id. Lookup tests read values from the game's tables and its default team.
 */
using System;
using System.IO;
using LitJson;
using Xunit;

public class GameManagerTests
{
    static GameManager Gm { get { return GameManager.GetInstance(); } }

    // The save

    [Fact]
    public void SaveReadsBackWholeThroughGetSaveFromNet()
    {
        Game.Start();
        Assert.True(File.Exists(Path.Combine(Game.DataDir, "savedata.db")));
        Gm.savedata.account.rank = 3;
        Gm.savedata.account.rankstar = 2;
        Gm.savedata.pubsaves.Add(new PubSave { id = 2, refreshTime = new DateTime(2024, 5, 6, 7, 8, 9), buytime = 1 });
        Gm.savedata.levelsaves.Add(new LevelSave { id = 24, star = 3 });
        Gm.InsertPayStr(new paystrInfo { orderid = "o1", propid = "004", count = 2 });
        string text = Gm.GetSaveJson();
        // The bound account is kept out of the save JSON.
        Assert.DoesNotContain("saveaccount", text);

        SaveData back = Gm.GetSaveFromNet(JsonMapper.ToObject(text));
        Assert.Equal(2, back.account.rankstar);
        // The test never sets teamlist, so {1, 2} comes from the new game's save.
        Assert.Equal(new[] { 1, 2 }, back.account.teamlist);
        Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), back.pubsaves[0].refreshTime);
        Assert.Equal("004", back.paystrList[0].propid);
        Gm.savedata = back;
        // Putting the read-back save in place gives the same JSON again, so nothing is lost in the
        // round trip.
        Assert.Equal(text, Gm.GetSaveJson());
    }

    [Fact]
    public void BindingSurvivesARestart()
    {
        Game.Start();
        Assert.Contains("[startBtn2]", Game.Screen);
        Gm.SetSaveAccount("wx42");
        Gm.SetSaveID(7);
        Game.Boot();
        Assert.Equal("wx42", Gm.savedata.account.saveaccount);
        Assert.Equal(7, Gm.savedata.account.saveid);
        // Without a binding the start screen offers startBtn2, and with one it offers StartBtn.
        Assert.Contains("[StartBtn]", Game.Screen);
    }

    // Pay records

    [Fact]
    public void InsertedRecordIsWrittenAndUpdatePayStrAddsToItsCount()
    {
        Game.Start();
        Gm.InsertPayStr(new paystrInfo { orderid = "a", propid = "001" });
        Gm.UpdatePayStr("a", 1);
        Gm.UpdatePayStr("a", 2);
        Game.Boot();
        // The counts add up, 0 + 1 + 2 = 3, and the total is still there after a restart, so each
        // update is written out.
        Assert.Equal(3, Assert.Single(Gm.savedata.paystrList).count);
    }

    [Fact]
    public void UpdatePayStatusSetsTheRecordsFlag()
    {
        Game.Start();
        Gm.InsertPayStr(new paystrInfo { orderid = "a" });
        Gm.UpdatePayStatus("a", true);
        Assert.True(Gm.savedata.paystrList[0].hasSendMessage);
    }

    [Fact]
    public void DeletePayStrRemovesThatRecordOnly()
    {
        Game.Start();
        Gm.InsertPayStr(new paystrInfo { orderid = "a" });
        Gm.InsertPayStr(new paystrInfo { orderid = "b" });
        Gm.DeletePayStr("a");
        Assert.Equal("b", Assert.Single(Gm.savedata.paystrList).orderid);
    }

    [Fact]
    public void UnknownOrderIdChangesNothing()
    {
        Game.Start();
        Gm.InsertPayStr(new paystrInfo { orderid = "a", count = 1 });
        string before = Gm.GetSaveJson();
        Gm.UpdatePayStr("x", 5);
        Gm.UpdatePayStatus("x", true);
        Gm.DeletePayStr("x");
        Assert.Equal(before, Gm.GetSaveJson());
        Assert.False(Gm.savedata.paystrList[0].hasSendMessage);
    }

    // Lookups

    [Fact]
    public void HeroUpdateTimeSumsTheLevelsFromLvToTargetLv()
    {
        Game.Start();
        // Going from level 1 to level 3 sums the times of levels 1 and 2, and equal levels take no
        // time.
        Assert.Equal(15f, Gm.GetHeroUpdateTime(1, 3));
        Assert.Equal(0f, Gm.GetHeroUpdateTime(2, 2));
    }

    [Fact]
    public void IsOnBattleIsThePlaceInTheTeam()
    {
        Game.Start();
        // The new game's team is {1, 2}: hero 2 is in second place and hero 3 is not in the team.
        Assert.Equal(2, Gm.IsOnBattle(2));
        Assert.Equal(0, Gm.IsOnBattle(3));
    }
}
