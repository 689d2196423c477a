/*
 * Plays the main screen through remote keys and button clicks and checks focus, panels and
 * indicators. Most tests start a fresh game and press ok to leave the start screen.
 * UIControl.controlList holds the open ControlUITV controls, and the one in NowShowControlUITV
 * receives the keys. The tests check that opening a panel adds its control and that back returns
 * to the main screen's control. Other tests call managers directly (save data, HeroComparer,
 * NoticeBuyHero, the battle UI calls), then check what shows on screen or what survives Game.Boot.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MainScreenTests
{
    static ControlUITV MainControl
    {
        get { return Game.Find("UI/Main").GetComponent<ControlUITV>(); }
    }

    static void StartOnMain()
    {
        Game.Start();
        Game.Press("ok");
    }

    [Fact]
    public void ArrowsMoveOverTheGridAndBackReturnsTheFocus()
    {
        StartOnMain();
        Game.Press("right");
        Game.Press("down");
        // Starting from the first button, right then down lands on ArenaBtn, and two ups end on
        // LevelBtn.
        Assert.Equal("ArenaBtn", Game.Chosen);
        Game.Press("up");
        Game.Press("up");
        Assert.Equal("LevelBtn", Game.Chosen);
        Game.Press("ok");
        Assert.Contains("征战", Game.Screen);
        // The opened panel's own control takes the focus, starting on its CloseBtn.
        Assert.Equal("CloseBtn", Game.Chosen);
        // The key that opened the panel is not handled again by the panel now on top.
        Assert.Equal(2, UIControl.controlList.Count);
        Game.Press("back");
        Assert.Same(MainControl, UIControl.NowShowControlUITV);
        // Back returns the focus to the button that opened the panel.
        Assert.Equal("LevelBtn", Game.Chosen);
        // A panel alone on the focus stack closes to no focus.
        Game.Press("ok");
        UIControl.GetInstance().changeUIImmediatly(UIControl.NowShowControlUITV.gameObject);
        Game.Press("back");
        Assert.DoesNotContain("征战", Game.Screen);
        Assert.Null(UIControl.NowShowControlUITV);
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void EachPanelOpensFromItsButtonAndClosesBackToTheMainScreen()
    {
        StartOnMain();
        string[][] panels =
        {
            new[] { "CastleBtn", "CastleUpPanel", "城堡升级" }, new[] { "LevelBtn", "LevelPanel", "征战" },
            new[] { "TrainBtn", "TrainPanel", "训练场" }, new[] { "PubBtn", "PubPanel", "酒馆" },
            new[] { "ArenaBtn", "ArenaPanel", "竞技场" }, new[] { "CoinFacBtn", "GoldFactoryPanel", "金币工厂" },
            new[] { "GiftBtn", "GiftCodePanel", "礼包码" },
        };
        // Each entry names the main-screen button, the panel under InitPanel that it opens, and a
        // title text that shows while that panel is open.
        foreach (string[] p in panels)
        {
            Game.Click("UI/Main/" + p[0]);
            Assert.Contains(p[2], Game.Screen);
            Game.Click("UI/Main/InitPanel/" + p[1] + "/CloseBtn");
            Assert.DoesNotContain(p[2], Game.Screen);
            Assert.Same(MainControl, UIControl.NowShowControlUITV);
        }
        MainPanel.GetInstance().OpenGift();
        MainPanel.GetInstance().OpenNamePanel();
        // The gift and name panels, opened one over the other, add two controls above the main
        // one, and two backs close them again.
        Assert.Equal(3, UIControl.controlList.Count);
        Game.Press("back");
        Game.Press("back");
        Assert.Same(MainControl, UIControl.NowShowControlUITV);
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void RobIsLockedUntilUnlockedAndExitAsksFirst()
    {
        StartOnMain();
        Assert.True(Game.Find("UI/Main/RobBtn/lock").gameObject.activeSelf);
        Game.Click("UI/Main/RobBtn");
        // Before unlockrob is set, the lock icon shows and a click brings up only the unlock
        // notice, which ok closes.
        Assert.Contains("通关征战1-10后开启", Game.Screen);
        Game.Press("ok");
        GameManager.GetInstance().savedata.account.unlockrob = 1;
        Game.Click("UI/Main/RobBtn");
        Assert.Contains("掠夺", Game.Screen);
        Game.Press("back");
        Game.Press("back");
        // The first back closes the rob panel. The second, on the main screen, asks to confirm
        // leaving, and ok then requests a quit.
        Assert.Contains("是否确认退出游戏", Game.Screen);
        Game.Press("ok");
        Assert.True(PlayerLoop.QuitRequested);
    }

    [Fact]
    public void TrainPanelListsTheHeroesAndTrainsTheChosenOne()
    {
        StartOnMain();
        Game.Click("UI/Main/TrainBtn");
        List<HeroSave> heros = new List<HeroSave>(GameManager.GetInstance().savedata.herosaves);
        heros.Sort(new HeroComparer());
        Transform grid = Game.Find("UI/Main/InitPanel/TrainPanel/grid");
        Assert.Equal(heros.Count + 1, grid.childCount);
        // The grid holds one child more than there are heroes. The first hero in HeroComparer
        // order gets the focus, under the name "hero" plus its id.
        Assert.Equal("hero" + heros[0].id, Game.Chosen);
        Assert.Contains("Lv." + heros[0].lv, Game.Screen);
        Game.Press("right");
        Game.Press("ok");
        TrainSave train = GameManager.GetInstance().savedata.trainsave;
        Assert.Equal(heros[1].id, train.heroid);
        // Pressing ok starts training the chosen hero to one level above its current one.
        Assert.Equal(heros[1].lv + 1, train.targetlv);
        Game.Press("left");
        Game.Press("ok");
        // While a training is running, choosing another hero and pressing ok keeps the first one,
        // and that training survives a restart.
        Assert.Equal(heros[1].id, GameManager.GetInstance().savedata.trainsave.heroid);
        Game.Boot();
        Assert.Equal(heros[1].id, GameManager.GetInstance().savedata.trainsave.heroid);
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void HeroNoticeShowsTheModelAndPausesTheMusic()
    {
        StartOnMain();
        SoundManager.ChangeMusic("up");
        Game.Wait(1.1f);
        AudioSource music = GameObject.Find("SoundManager").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        HeroSave hero = GameManager.GetInstance().savedata.herosaves[0];
        NoticeBuyHero.GetInstance().Refresh(hero.id);
        NoticeBuyHero.GetInstance().Refresh(hero.id);
        Transform notice = Game.Find("UI/NoticeBuyHero");
        Assert.NotNull(notice.FindChild("hero0" + hero.id + "-" + hero.star + "/New SkeletonAnimation"));
        // Refresh runs twice, yet the notice ends with a single hero model, named from the hero's
        // id and star, next to its two other children.
        Assert.Equal(2 + 1, notice.childCount);
        Assert.False(music.isPlaying);
        Game.Press("ok");
        Assert.False(notice.gameObject.activeSelf);
        // Showing the notice pauses the music, and ok hides the notice and resumes the music.
        Assert.True(music.isPlaying);
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void BattleCallsGoThroughLoadingAndPutTheirUiUnderGameui()
    {
        StartOnMain();
        UIControl ui = UIControl.GetInstance();
        BattlePanel.GetInstance().Show(true);
        ui.InitDamage(12, new Vector3(1, 2, 0), RoleType.hero);
        ui.InitDamage(35, new Vector3(2, 2, 0), RoleType.monster);
        GameObject target = new GameObject("target");
        target.transform.position = new Vector3(1, 1, 0);
        ui.InitHp(target.transform, RoleType.monster, false);
        ui.InitGuide(1);
        Game.Wait(0.1f);
        Transform gameui = Game.Find("UI/Battle/gameui");
        // Two damage numbers and one HP slider sit under gameui.
        Assert.Equal(3, gameui.childCount);
        // Hero damage uses the damage02 prefab and monster damage uses damage01.
        Assert.Equal("12", gameui.FindChild("damage02(Clone)").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(1, gameui.FindChild("damage01(Clone)").localScale.x, 1);
        // The slider is placed at the target's world position mapped into the UI.
        Assert.Equal(ui.WorldToUIPoint(target.transform), gameui.FindChild("hpslider02(Clone)").position);
        Assert.NotNull(Game.Find("UI/Guide01(Clone)"));
        Game.Wait(2);
        // After two seconds the damage numbers are gone and only the slider remains.
        Assert.Equal(1, gameui.childCount);
        ui.GotoBattle();
        Game.Wait(0.5f);
        Assert.NotNull(GameObject.Find("Battle"));
        ui.BacktoMain();
        Game.Wait(0.5f);
        Assert.Contains("[ShopBtn]", Game.Screen);
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void HeroComparerPutsTheTeamFirstThenQualityLevelAndId()
    {
        Game.Start();
        List<HeroSave> heros = GameManager.GetInstance().savedata.herosaves;
        heros.Add(new HeroSave { id = 4, lv = 1 });
        heros.Sort(new HeroComparer());
        // The new game has heroes 1, 2 and 3 with team {1, 2}. Team members come first, and hero 4
        // at level 1 comes before hero 3.
        Assert.Equal(new[] { 1, 2, 4, 3 }, heros.ConvertAll(h => h.id));
        GameManager.GetInstance().savedata.account.teamlist = new List<int> { 3 };
        heros.Sort(new HeroComparer());
        // With team {3}, hero 3 comes first and the others follow as 4, 2, 1.
        Assert.Equal(new[] { 3, 4, 2, 1 }, heros.ConvertAll(h => h.id));
    }

    [Fact]
    public void RedDotsAndLocksFollowTheSaveAndTheChannel()
    {
        StartOnMain();
        SaveData save = GameManager.GetInstance().savedata;
        System.Func<string, bool> shown = path => Game.Find("UI/Main/" + path).gameObject.activeSelf;
        Assert.False(shown("CoinFacBtn/red") || shown("TrainBtn/red"));
        Assert.True(shown("SettingBtn/lock") && shown("GiftBtn"));

        // Savings at the maximum of the coin factory for the account's top rank turn on the
        // factory's red dot.
        save.coinfactorysave.coinsavings = GameManager.GetInstance().GetCoinFacInfoById(save.account.toprank).maxcoin;
        save.trainsave.heroid = 2;
        save.trainsave.targetlv = 2;
        save.trainsave.traintime = System.DateTime.Now.AddMinutes(-4).ToString();
        MainPanel.GetInstance().RefreshRedPoint();
        Assert.True(shown("CoinFacBtn/red"));
        // A training of hero 2 to level 2 that started four minutes ago is not done, while at six
        // minutes the dot shows, so the training ends somewhere in between.
        Assert.False(shown("TrainBtn/red"));

        save.coinfactorysave.uplvtime = System.DateTime.Now.AddMinutes(1).ToString();
        save.trainsave.traintime = System.DateTime.Now.AddMinutes(-6).ToString();
        MainPanel.GetInstance().RefreshRedPoint();
        // An upgrade that is still running hides the factory dot even when savings are full.
        Assert.False(shown("CoinFacBtn/red"));
        Assert.True(shown("TrainBtn/red"));

        save.coinfactorysave.uplvtime = System.DateTime.Now.AddMinutes(-1).ToString();
        save.trainsave.updatetime = System.DateTime.Now.AddMinutes(1).ToString();
        MainPanel.GetInstance().RefreshRedPoint();
        Assert.True(shown("CoinFacBtn/red"));
        // A future updatetime hides the training dot again.
        Assert.False(shown("TrainBtn/red"));

        // These variables set the build's network and channel, and Game.Start in the next test
        // clears them.
        System.Environment.SetEnvironmentVariable("CASTLE_INTERNAL_NETWORK", "1");
        Game.Boot();
        Game.Press("ok");
        Assert.False(shown("GiftBtn") || shown("SettingBtn"));
        System.Environment.SetEnvironmentVariable("CASTLE_CHANNEL", "HneGameTV");
        Game.Boot();
        Game.Press("ok");
        // On the internal network the gift and settings buttons are hidden, and the HneGameTV
        // channel brings the gift button back.
        Assert.True(shown("GiftBtn"));
        Assert.Empty(PlayerLoop.Errors);
    }
}
