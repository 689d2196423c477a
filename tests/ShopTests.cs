/*
 * Drives shop flows by keys and direct calls: each channel's pack list, the exchange panel for a
 * channel without a shop, unpaid and paid purchases, re-checking stored orders, the settings pay
 * prompt, the pack offered for a shortfall, the price-list ids and a delivery past the list.
 * Channel and order-check options come from environment variables read through StartOnMain, which
 * sets one and boots again, or through GetShopList, which the table tests call before asking and
 * again after resetting the variables. Platform answers are primed on GSDK.Instance before the
 * presses that consume them.
 */
using System;
using System.Linq;
using GSDKUnityLib;
using GSDKUnityLib.Pay;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    const string Shop = "UI/Main/InitPanel/ShopPanel";
    /// <summary>
    /// Pack ids in grid order, used to read the visible rows and their name and price texts.
    /// </summary>
    static readonly string[] packs = { "coin01", "coin02", "coin03", "diamond01", "diamond02", "diamond03" };

    static Account Account
    {
        get { return GameManager.GetInstance().savedata.account; }
    }

    /// <summary>The main screen, on the channel or with re-checked orders when asked.</summary>
    static void StartOnMain(string setting = null, string value = null)
    {
        Game.Start();
        // The variable is set after the first start, then Game.Boot runs before the ok press that
        // enters the main screen.
        if (setting != null)
        {
            Environment.SetEnvironmentVariable(setting, value);
            Game.Boot();
        }
        Game.Press("ok");
    }

    static bool OnMain()
    {
        // True when key input is routed to the main screen's controller.
        return UIControl.NowShowControlUITV == Game.Find("UI/Main").GetComponent<ControlUITV>();
    }

    static string Shown(string path)
    {
        return Game.Find(path).GetComponent<Text>().text;
    }

    [Theory]
    [InlineData(null, "coin01", "25000金币 5元|55000金币 10元|120000金币 20元|50钻石 5元|110钻石 10元|240钻石 20元")]
    [InlineData("HbeGameTV", "coin02", "12000金币 2元|20000金币 3元|30钻石 2元|50钻石 3元")]
    [InlineData("AheGameTV", "coin02", "25000金币 5元|55000金币 10元|50钻石 5元|110钻石 10元")]
    public void ShopListsThePacksOfTheChannel(string channel, string first, string listing)
    {
        StartOnMain("CASTLE_CHANNEL", channel);
        // From CastleBtn, one down and three rights reach the shop button, which ok opens.
        foreach (string key in new[] { "down", "right", "right", "right", "ok" }) Game.Press(key);
        // Only active rows count, each read as "name price" and joined by bars.
        string shown = string.Join("|", packs.Where(p => Game.Find(Shop + "/grid/" + p).gameObject.activeSelf)
            .Select(p => Shown(Shop + "/grid/" + p + "/NameText") + " " + Shown(Shop + "/grid/" + p + "/PriceText")));
        Assert.Equal(listing, shown);
        Assert.Equal(first, Game.Chosen);
        // The re-check button stays hidden unless order checking is turned on.
        Assert.False(Game.Find(Shop + "/BudanBtn").gameObject.activeSelf);
        Game.Press("left");
        Game.Press("down");
        // Left then down moves from the first coin pack to the diamond pack in the same place,
        // such as coin02 to diamond02.
        Assert.Equal(first.Replace("coin", "diamond"), Game.Chosen);
        Game.Press("back");
        Assert.Equal("ShopBtn", Game.Chosen);
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void WithoutAShopCoinsComeFromTheExchangePanel()
    {
        // This channel hides the shop button; a coin shortfall of 3000 points to the exchange,
        // whose action opens the panel showing the 3000 missing.
        StartOnMain("CASTLE_CHANNEL", "SceGameTV");
        Assert.False(Game.Find("UI/Main/ShopBtn").gameObject.activeSelf);
        Assert.Equal("exchange", ShopUI.GetInstance().GetNoticeWord(1, 3000));
        ShopUI.GetInstance().GetTargetAct(1, 3000)();
        Game.Wait(0.5f);
        Assert.Equal("3000", Shown("UI/Main/ExchangePanel/cha"));
        Assert.Equal("CloseBtn", Game.Chosen);
        Game.Press("back");
        Assert.False(Game.Find("UI/Main/ExchangePanel").gameObject.activeSelf);
        Assert.Equal("CastleBtn", Game.Chosen);
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void UnpaidChangesNothingAndAPaidPurchaseDeliversAndUnlocksTheSave()
    {
        // With no success queued, confirming leaves diamonds and the pay total unchanged and
        // returns focus to diamond01.
        StartOnMain();
        int diamond = Account.diamond;
        Assert.True(Game.Find("UI/Main/SettingBtn/lock").gameObject.activeSelf);
        Game.Click("UI/Main/ShopBtn");
        Game.Press("down");
        Game.Press("ok");
        Assert.Contains("是否确认购买50钻石", Game.Screen);
        Assert.Equal("YesBtn", Game.Chosen);
        Game.Press("ok");
        Assert.Equal(diamond, Account.diamond);
        Assert.Equal(0, Account.pay);
        Assert.Equal("diamond01", Game.Chosen);

        // A paid 50-diamond pack adds 50 diamonds and its price of 5 to the pay total, and lifts
        // the save lock.
        GSDK.Instance.AnswerNextPay(EPayResultStatus.Success);
        Game.Press("ok");
        Game.Press("ok");
        Assert.Equal(diamond + 50, Account.diamond);
        Assert.Equal(5, Account.pay);
        Assert.Contains("购买成功", Game.Screen);
        Assert.False(Game.Find("UI/Main/SettingBtn/lock").gameObject.activeSelf);
        Game.Press("ok");
        // The cloud-save notice appears only after leaving the shop with back, not on the success
        // dialog.
        Assert.DoesNotContain("云存档功能已开启", Game.Screen);
        Game.Press("back");
        Assert.Contains("云存档功能已开启", Game.Screen);
        Game.Press("back");
        Assert.True(OnMain());
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void RecheckDeliversValidOrdersAndCountsInvalidOnesUpToThree()
    {
        // Order checking on shows the re-check button in the shop.
        StartOnMain("CASTLE_CHECK_ORDER", "1");
        int coin = Account.coin;
        Game.Click("UI/Main/ShopBtn");
        Assert.True(Game.Find(Shop + "/BudanBtn").gameObject.activeSelf);
        // An attempt the platform answers unpaid, whose order it then reports holding locally.
        Game.Press("right");
        Game.Press("ok");
        Game.Press("ok");
        GSDK.Instance.ReportLocalOrder("paid-later");
        GSDK.Instance.ReportLocalOrder("never-paid");
        GSDK.Instance.AnswerOrderValid("paid-later");
        // Both reported orders are stored, paid or not.
        Assert.Equal(2, GameManager.GetInstance().savedata.paystrList.Count);

        Game.Click(Shop + "/BudanBtn");
        // The valid order delivers the 55000-coin pack and adds its price of 10; the unpaid one
        // stays with one failed check and no message sent.
        Assert.Equal(coin + 55000, Account.coin);
        Assert.Equal(10, Account.pay);
        Assert.Contains("购买成功", Game.Screen);
        paystrInfo left = GameManager.GetInstance().savedata.paystrList.Single();
        Assert.Equal("never-paid", left.orderid);
        Assert.Equal(1, left.count);
        Assert.False(left.hasSendMessage);
        Game.Press("ok");

        // Two more checks raise the count to 3; after that even a valid answer delivers nothing
        // and the coins stay as they were.
        Game.Click(Shop + "/BudanBtn");
        Game.Click(Shop + "/BudanBtn");
        GSDK.Instance.AnswerOrderValid("never-paid");
        Game.Click(Shop + "/BudanBtn");
        Assert.Equal(3, GameManager.GetInstance().savedata.paystrList.Single().count);
        Assert.Equal(coin + 55000, Account.coin);
        Game.Press("back");
        Game.Press("back");
        Assert.Empty(PlayerLoop.Errors);
    }

    [Fact]
    public void SettingsAskForAPaymentAndOpenTheShop()
    {
        StartOnMain();
        // Down, down, right reaches the settings button, whose pay prompt leads into the shop with
        // coin01 chosen.
        Game.Press("down");
        Game.Press("down");
        Game.Press("right");
        Assert.Equal("SettingBtn", Game.Chosen);
        Game.Press("ok");
        Assert.Contains("充值任意金额开启云存档功能!", Game.Screen);
        Game.Press("ok");
        Assert.Same(Game.Find(Shop).GetComponent<ControlUITV>(), UIControl.NowShowControlUITV);
        Assert.Equal("coin01", Game.Chosen);
        Assert.Empty(PlayerLoop.Errors);
    }

    /// <summary>
    /// The chosen pack is the smallest that covers the shortfall: 25000 coins fits coin01 exactly,
    /// 25001 needs coin02's 55000, and 111 diamonds passes diamond02's 110 to diamond03's 240. A
    /// set exchange name replaces the price unit in the words.
    /// </summary>
    [Theory]
    [InlineData(null, null, 1, 25000, "buycoin01", "金币不足\n是否花费5元购买25000金币")]
    [InlineData(null, null, 1, 25001, "buycoin02", "金币不足\n是否花费10元购买55000金币")]
    [InlineData(null, null, 2, 111, "buydiamond03", "钻石不足\n是否花费20元购买240钻石")]
    [InlineData(null, "金豆", 2, 50, "buydiamond01", "钻石不足\n是否花费5金豆购买50钻石")]
    [InlineData("HbeGameTV", null, 1, 12000, "buycoin02", "金币不足\n是否花费2元购买12000金币")]
    [InlineData("HbeGameTV", null, 2, 31, "buydiamond03", "钻石不足\n是否花费3元购买50钻石")]
    [InlineData("SceGameTV", null, 2, 1, "buydiamond01", "钻石不足\n是否花费20元购买240钻石")]
    public void ShortfallPicksThePackAndItsWords(string channel, string exchange, int type, int cha, string act, string word)
    {
        Environment.SetEnvironmentVariable("CASTLE_CHANNEL", channel);
        Environment.SetEnvironmentVariable("CASTLE_EXCHANGE_NAME", exchange);
        try
        {
            // The shop list is rebuilt from the variables before asking, and rebuilt again after
            // they are cleared so the next test sees the default list.
            GSDKpay.GetInstance().GetShopList();
            // The action's delegate is compared by its method's name.
            Assert.Equal(act, ShopUI.GetInstance().GetTargetAct(type, cha).Method.Name);
            Assert.Equal(word, ShopUI.GetInstance().GetNoticeWord(type, cha));
        }
        finally
        {
            Environment.SetEnvironmentVariable("CASTLE_CHANNEL", null);
            Environment.SetEnvironmentVariable("CASTLE_EXCHANGE_NAME", null);
            GSDKpay.GetInstance().GetShopList();
        }
    }

    [Theory]
    [InlineData(null, "001 002 003 004 005 006")]
    [InlineData("HneGameTV", "001 002 008 004 005 009")]
    [InlineData("SceGameTV", "003 007")]
    [InlineData("AheGameTV", "001 001 002 004 004 005")]
    [InlineData("HbeGameTV", "010 010 011 012 012 013")]
    public void ShopListFollowsTheChannel(string channel, string ids)
    {
        Environment.SetEnvironmentVariable("CASTLE_CHANNEL", channel);
        try
        {
            GSDKpay.GetInstance().GetShopList();
            // The first field of each entry is its id; some channels list an id twice.
            Assert.Equal(ids, string.Join(" ", GSDKpay.GetInstance().myShopList.Select(p => p[0])));
        }
        finally
        {
            Environment.SetEnvironmentVariable("CASTLE_CHANNEL", null);
            GSDKpay.GetInstance().GetShopList();
        }
    }

    [Fact]
    public void BuySuccessPastThePriceListGivesNothing()
    {
        StartOnMain();
        int coin = Account.coin, diamond = Account.diamond;
        // No channel's list above goes past 013, so 014 lies past the price list: pay, coins and
        // diamonds stay unchanged and no success shows.
        GSDKpay.GetInstance().BuySuccess(new PayInfo { PropID = "014" });
        Game.Wait(0.5f);
        Assert.Equal(0, Account.pay);
        Assert.Equal(coin, Account.coin);
        Assert.Equal(diamond, Account.diamond);
        Assert.DoesNotContain("购买成功", Game.Screen);
        Assert.Empty(PlayerLoop.Errors);
    }
}
