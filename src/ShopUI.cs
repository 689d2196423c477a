/*
 * Drives a shop panel that sells three coin packs and three diamond packs through a payment SDK,
 * and re-verifies saved unfinished orders. Init binds the panel's buttons and fills names and
 * prices from GSDKpay's shop list, where rows 0–2 are diamond packs and rows 3–5 are coin packs. A
 * pack button opens a NoticeUI confirmation whose confirm action calls CallPay with that row's
 * item id. Budan sends each eligible saved order to an async order check, and callback either
 * grants the item through BuySuccess or records the failure on the saved order. GetTargetAct and
 * GetNoticeWord let other screens pick a pack and its prompt text for a given shortfall.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;
using GSDKUnityLib;
using GSDKUnityLib.Pay;
using GSDKUnityLib.Pay.CheckOrder;
public class ShopUI : PanelBase {
	/// <summary>
	/// Lazily created by GetInstance; the constructor stays public, so other code can still make
	/// separate instances.
	/// </summary>
	static ShopUI _instance;

	public ShopUI() {
	}

	public static ShopUI GetInstance()
	{
		if (_instance == null) {
			_instance = new ShopUI ();
		}
		return _instance;
	}

	/// <summary>
	/// Must run before Show or any button handler, since it assigns the transform that Show and the
	/// TV-layout code use. Shop-list columns used here are 2 for the display name and 1 for the
	/// price, which is parsed with int.Parse and throws on non-numeric text.
	/// </summary>
	public void Init(Transform t)
	{
		transform = t;

		t.FindChild("CloseBtn").GetComponent<Button> ().onClick.AddListener (Close);

		t.FindChild("grid/coin01").GetComponent<Button> ().onClick.AddListener (buycoin01btn);
		t.FindChild("grid/coin02").GetComponent<Button> ().onClick.AddListener (buycoin02btn);
		t.FindChild("grid/coin03").GetComponent<Button> ().onClick.AddListener (buycoin03btn);

		t.FindChild("grid/diamond01").GetComponent<Button> ().onClick.AddListener (buydiamond01btn);
		t.FindChild("grid/diamond02").GetComponent<Button> ().onClick.AddListener (buydiamond02btn);
		t.FindChild("grid/diamond03").GetComponent<Button> ().onClick.AddListener (buydiamond03btn);

		t.FindChild("BudanBtn").GetComponent<Button> ().onClick.AddListener (Budan);

		// The button for Budan is bound above regardless, but is hidden when the SDK reports that
		// order checking is off.
		if (!GSDKpay.IsCheckOrder) {
			transform.FindChild("BudanBtn").gameObject.SetActive (false);
		}

        //同步数据

        t.FindChild("grid/coin01/NameText").GetComponent<Text>().text = GSDKpay.GetInstance().myShopList[3][2];
        // The coin slots read rows 3, 4 and 5, while the diamond slots below read rows 0, 1 and 2;
        // the other methods follow the same row mapping.
        t.FindChild("grid/coin01/PriceText").GetComponent<PriceText>().pricermb = int.Parse(GSDKpay.GetInstance().myShopList[3][1]);
        t.FindChild("grid/coin02/NameText").GetComponent<Text>().text = GSDKpay.GetInstance().myShopList[4][2];
        t.FindChild("grid/coin02/PriceText").GetComponent<PriceText>().pricermb = int.Parse(GSDKpay.GetInstance().myShopList[4][1]);
        t.FindChild("grid/coin03/NameText").GetComponent<Text>().text = GSDKpay.GetInstance().myShopList[5][2];
        t.FindChild("grid/coin03/PriceText").GetComponent<PriceText>().pricermb = int.Parse(GSDKpay.GetInstance().myShopList[5][1]);

        t.FindChild("grid/diamond01/NameText").GetComponent<Text>().text = GSDKpay.GetInstance().myShopList[0][2];
        t.FindChild("grid/diamond01/PriceText").GetComponent<PriceText>().pricermb = int.Parse(GSDKpay.GetInstance().myShopList[0][1]);
        t.FindChild("grid/diamond02/NameText").GetComponent<Text>().text = GSDKpay.GetInstance().myShopList[1][2];
        t.FindChild("grid/diamond02/PriceText").GetComponent<PriceText>().pricermb = int.Parse(GSDKpay.GetInstance().myShopList[1][1]);
        t.FindChild("grid/diamond03/NameText").GetComponent<Text>().text = GSDKpay.GetInstance().myShopList[2][2];
        t.FindChild("grid/diamond03/PriceText").GetComponent<PriceText>().pricermb = int.Parse(GSDKpay.GetInstance().myShopList[2][1]);
        // On these two channel names the cheapest coin and diamond packs are hidden, the TV focus
        // controller's XInit is set to 1, and grid spacing is widened to 50 so four cards lay out
        // evenly.
        if (GSDKUnityLib.GSDK.Instance.GSDKChannelName == "HbeGameTV" || GSDKUnityLib.GSDK.Instance.GSDKChannelName == "AheGameTV")
        {
            t.FindChild("grid/coin01").gameObject.SetActive(false);
            t.FindChild("grid/diamond01").gameObject.SetActive(false);
            ControlUITV tvControl = transform.GetComponent<ControlUITV>();
            tvControl.XInit = 1;

            t.FindChild("grid").GetComponent<GridLayoutGroup>().spacing = new Vector2(50, 0);
        }
    }
    /// <summary>
    /// Walks the saved pay records from last to first and, for each one not yet delivered, tried
    /// fewer than 3 times and holding an order id, marks it pending with UpdatePayStatus(id, true)
    /// before starting the async check. Results arrive in callback, one per started check, so
    /// several checks can be in flight at once.
    /// </summary>
    void Budan()
    {
        Debug.Log("点击补单~~~~~~~"+GameManager.GetInstance().savedata.paystrList.Count);
        for (int i = GameManager.GetInstance().savedata.paystrList.Count - 1; i >= 0; i--)
        {
            if (!GameManager.GetInstance().savedata.paystrList[i].hasSendMessage)
            {//没有发货才验证
                if (GameManager.GetInstance().savedata.paystrList[i].count < 3)
                {//小于次数才补单
                    if (!string.IsNullOrEmpty(GameManager.GetInstance().savedata.paystrList[i].orderid))
                    {
                        Debug.Log("开始补单~~~orderid:"+ GameManager.GetInstance().savedata.paystrList[i].orderid);
                        GameManager.GetInstance().UpdatePayStatus(GameManager.GetInstance().savedata.paystrList[i].orderid, true);
                        GSDKUnityLib.GSDK.Instance.StartCheckOrderAsync(GameManager.GetInstance().savedata.paystrList[i].orderid, callback);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the pending flag first, whatever the outcome.
    /// </summary>
    void callback(CheckOrderResultInfo result)
    {
        Debug.Log("收到回调"+result.Status+ "订单号"+result.Order);
        GameManager.GetInstance().UpdatePayStatus(result.Order, false);

        // On a valid result the product id is found by scanning the saved list for the first
        // record with the same order id; if none matches, propid stays empty and BuySuccess still
        // runs with an empty PropID.
        if (result.Status == ECheckOrderResultStatus.ECheckOrderResultStatus_Valid)
        {
            Debug.Log("验证成功，发货: " + result.Order);

            if (result.Order != string.Empty)
            {
                string propid = string.Empty;
                foreach(paystrInfo tempdata in GameManager.GetInstance().savedata.paystrList)
                {
                    if(tempdata.orderid == result.Order)
                    {
                        propid = tempdata.propid;break;
                    }
                }
                // The product id has already been read above, before DeletePayStr is called for
                // this order.
                GameManager.GetInstance().DeletePayStr(result.Order);
                PayInfo pif = new PayInfo();
                pif.PropID = propid;
                //各个渠道在购买成功处添加
                GSDKpay.GetInstance().BuySuccess(pif);
                
            }
            
        }
        else
        {
            // Any status other than valid goes here and calls UpdatePayStr(order, 1), so the saved
            // record is kept for a later Budan run.
            GameManager.GetInstance().UpdatePayStr(result.Order, 1);
            Debug.Log(string.Format("验证失败 {0} {1}", result.Status, (int)result.Status));
        }
    }

	void Close()
	{
		Show (false);
	}
	
	/// <summary>
	/// Besides the base show/hide, registers or unregisters the panel's GameObject with UIControl
	/// so it tracks which panels are open.
	/// </summary>
	public override void Show(bool b)
	{
		base.Show(b);
		if (b) 
		{
            UIControl.GetInstance().addUI(transform.gameObject);
		}
		else 
		{
            UIControl.GetInstance().closeUI(transform.gameObject);
		}
		
	}

    /// <summary>
    /// Returns the action that covers a shortfall of cha: type 1 means coins, anything else means
    /// diamonds. On the default path, cha 30000 coins is above 25000 and at most 55000, so
    /// buycoin02 is returned; cha 120 diamonds is above 110, so buydiamond03. On SceGameTV, coins
    /// open the exchange panel with cha captured in the lambda, and diamonds always use the first
    /// diamond pack.
    /// </summary>
    public System.Action GetTargetAct(int type,int cha)
    {
        if (GSDKUnityLib.GSDK.Instance.GSDKChannelName == "SceGameTV")
        {
            if (type == 1)
            {
                return () => ExchangePanel.GetInstance().Refresh(cha);
            }
            else
            {
                return buydiamond01;
            }
        }
        else if  (GSDKUnityLib.GSDK.Instance.GSDKChannelName == "HbeGameTV")
        {
            if (type == 1)
            {
                // This channel hides the first packs in Init, so only the second and third packs
                // are offered here.
                if (cha <= 12000) return buycoin02;
                else return buycoin03;
            }
            else
            {
                if (cha <= 30) return buydiamond02;
                else return buydiamond03;
            }
        }
        else
        {
            if (type == 1)
            {//金币 买
                if (cha <= 25000) return buycoin01;
                else if (cha <= 55000) return buycoin02;
                else return buycoin03;
            }
            else
            {//钻石 花
                if (cha <= 50) return buydiamond01;
                else if (cha <= 110) return buydiamond02;
                else return buydiamond03;
            }
        }
    }

    /// <summary>
    /// Builds the prompt for the same shortfall, but here the thresholds come from the shop list:
    /// column 5 of rows 3–4 for coins and column 4 of rows 0–1 for diamonds, rather than the fixed
    /// numbers in GetTargetAct. The price is shown in one of two ways. When GetExchangeName returns
    /// "Currency", column 1 is divided by 100 with integer division, so 600 shows 6 and 650 also
    /// shows 6. Otherwise the SDK converts column 1 through GetExchangePrice and appends the
    /// exchange name.
    /// </summary>
    public string GetNoticeWord(int type, int cha)
    {
        if (GSDKUnityLib.GSDK.Instance.GSDKChannelName == "SceGameTV")
        {
            if (type == 1)
            {
                // A fixed marker string rather than prompt text, matching the exchange-panel
                // action that GetTargetAct returns for this case.
                return "exchange";
            }
            else
            {
                string[] btnInfo = new string[6] { "0", "0", "0", "0", "0", "0" };
                btnInfo = GSDKpay.GetInstance().myShopList[0];
                if (GSDKUnityLib.GSDK.Instance.GetExchangeName() == "Currency")
                {
                    return "钻石不足\n是否花费" + int.Parse(btnInfo[1]) / 100 + "元购买" + btnInfo[2];
                }
                else
                {
                    return "钻石不足\n是否花费" + GSDKUnityLib.GSDK.Instance.GetExchangePrice(float.Parse(btnInfo[1])) + GSDKUnityLib.GSDK.Instance.GetExchangeName() + "购买" + btnInfo[2];
                }
            }
        }
        else
        {
            if (type == 1)
            {//金币 买
                // Checked in ascending row order, so a shortfall at or below row 3's threshold
                // picks the smallest coin pack and anything above row 4's falls through to row 5.
                if (cha <= int.Parse(GSDKpay.GetInstance().myShopList[3][5]))
                {
                    if (GSDKUnityLib.GSDK.Instance.GetExchangeName() == "Currency")
                    {
                        return "金币不足\n是否花费" + int.Parse(GSDKpay.GetInstance().myShopList[3][1]) / 100 + "元购买" + GSDKpay.GetInstance().myShopList[3][2];
                    }
                    else
                    {
                        return "金币不足\n是否花费" + GSDKUnityLib.GSDK.Instance.GetExchangePrice(float.Parse(GSDKpay.GetInstance().myShopList[3][1])) + GSDKUnityLib.GSDK.Instance.GetExchangeName() + "购买" + GSDKpay.GetInstance().myShopList[3][2];
                    }
                }
                else if (cha <= int.Parse(GSDKpay.GetInstance().myShopList[4][5]))
                {
                    if (GSDKUnityLib.GSDK.Instance.GetExchangeName() == "Currency")
                    {
                        return "金币不足\n是否花费" + int.Parse(GSDKpay.GetInstance().myShopList[4][1]) / 100 + "元购买" + GSDKpay.GetInstance().myShopList[4][2];
                    }
                    else
                    {
                        return "金币不足\n是否花费" + GSDKUnityLib.GSDK.Instance.GetExchangePrice(float.Parse(GSDKpay.GetInstance().myShopList[4][1])) + GSDKUnityLib.GSDK.Instance.GetExchangeName() + "购买" + GSDKpay.GetInstance().myShopList[4][2];
                    }
                }
                else
                {
                    if (GSDKUnityLib.GSDK.Instance.GetExchangeName() == "Currency")
                    {
                        return "金币不足\n是否花费" + int.Parse(GSDKpay.GetInstance().myShopList[5][1]) / 100 + "元购买" + GSDKpay.GetInstance().myShopList[5][2];
                    }
                    else
                    {
                        return "金币不足\n是否花费" + GSDKUnityLib.GSDK.Instance.GetExchangePrice(float.Parse(GSDKpay.GetInstance().myShopList[5][1])) + GSDKUnityLib.GSDK.Instance.GetExchangeName() + "购买" + GSDKpay.GetInstance().myShopList[5][2];
                    }
                }
            }
            else
            {//钻石 花
                // Same tiering for diamonds, with column 4 of rows 0 and 1 as the limits and row 2
                // as the fallback.
                if (cha <= int.Parse(GSDKpay.GetInstance().myShopList[0][4]))
                {
                    if (GSDKUnityLib.GSDK.Instance.GetExchangeName() == "Currency")
                    {
                        return "钻石不足\n是否花费" + int.Parse(GSDKpay.GetInstance().myShopList[0][1]) / 100 + "元购买" + GSDKpay.GetInstance().myShopList[0][2];
                    }
                    else
                    {
                        return "钻石不足\n是否花费" + GSDKUnityLib.GSDK.Instance.GetExchangePrice(float.Parse(GSDKpay.GetInstance().myShopList[0][1])) + GSDKUnityLib.GSDK.Instance.GetExchangeName() + "购买" + GSDKpay.GetInstance().myShopList[0][2];
                    }
                }
                else if (cha <= int.Parse(GSDKpay.GetInstance().myShopList[1][4]))
                {
                    if (GSDKUnityLib.GSDK.Instance.GetExchangeName() == "Currency")
                    {
                        return "钻石不足\n是否花费" + int.Parse(GSDKpay.GetInstance().myShopList[1][1]) / 100 + "元购买" + GSDKpay.GetInstance().myShopList[1][2];
                    }
                    else
                    {
                        return "钻石不足\n是否花费" + GSDKUnityLib.GSDK.Instance.GetExchangePrice(float.Parse(GSDKpay.GetInstance().myShopList[1][1])) + GSDKUnityLib.GSDK.Instance.GetExchangeName() + "购买" + GSDKpay.GetInstance().myShopList[1][2];
                    }
                }
                else
                {
                    if (GSDKUnityLib.GSDK.Instance.GetExchangeName() == "Currency")
                    {
                        return "钻石不足\n是否花费" + int.Parse(GSDKpay.GetInstance().myShopList[2][1]) / 100 + "元购买" + GSDKpay.GetInstance().myShopList[2][2];
                    }
                    else
                    {
                        return "钻石不足\n是否花费" + GSDKUnityLib.GSDK.Instance.GetExchangePrice(float.Parse(GSDKpay.GetInstance().myShopList[2][1])) + GSDKUnityLib.GSDK.Instance.GetExchangeName() + "购买" + GSDKpay.GetInstance().myShopList[2][2];
                    }
                }
            }
        }
    }
    /// <summary>
    /// Asks for confirmation and passes buycoin01 as the confirm action, so payment starts only
    /// after the player accepts. The two trailing true arguments are passed unchanged to
    /// NoticeUI.Refresh.
    /// </summary>
    void buycoin01btn()
    {
        NoticeUI.GetInstance().Refresh("是否确认购买" + GSDKpay.GetInstance().myShopList[3][2], buycoin01, true, true);
        // On this channel the TV focus in the dialog is moved to button 2 right after the dialog
        // is refreshed.
        if (GSDKUnityLib.GSDK.Instance.GSDKChannelName == "HneGameTV")
        {
            NoticeUI.GetInstance().transform.GetComponent<ControlUITV>().ChangeChooseBtn(2);
        }
    }
    /// <summary>
    /// Same confirmation flow for shop row 4.
    /// </summary>
    void buycoin02btn()
    {
        NoticeUI.GetInstance().Refresh("是否确认购买" + GSDKpay.GetInstance().myShopList[4][2], buycoin02, true, true);
        if (GSDKUnityLib.GSDK.Instance.GSDKChannelName == "HneGameTV")
        {
            NoticeUI.GetInstance().transform.GetComponent<ControlUITV>().ChangeChooseBtn(2);
        }
    }
    /// <summary>
    /// Same confirmation flow for shop row 5.
    /// </summary>
    void buycoin03btn()
    {
        NoticeUI.GetInstance().Refresh("是否确认购买" + GSDKpay.GetInstance().myShopList[5][2], buycoin03, true, true);
        if (GSDKUnityLib.GSDK.Instance.GSDKChannelName == "HneGameTV")
        {
            NoticeUI.GetInstance().transform.GetComponent<ControlUITV>().ChangeChooseBtn(2);
        }
    }
    /// <summary>
    /// Same confirmation flow for the first diamond pack, shop row 0.
    /// </summary>
    void buydiamond01btn()
    {
        NoticeUI.GetInstance().Refresh("是否确认购买" + GSDKpay.GetInstance().myShopList[0][2], buydiamond01, true, true);
        if (GSDKUnityLib.GSDK.Instance.GSDKChannelName == "HneGameTV")
        {
            NoticeUI.GetInstance().transform.GetComponent<ControlUITV>().ChangeChooseBtn(2);
        }
    }
    /// <summary>
    /// Same confirmation flow for shop row 1.
    /// </summary>
    void buydiamond02btn()
    {
        NoticeUI.GetInstance().Refresh("是否确认购买" + GSDKpay.GetInstance().myShopList[1][2], buydiamond02, true, true);
        if (GSDKUnityLib.GSDK.Instance.GSDKChannelName == "HneGameTV")
        {
            NoticeUI.GetInstance().transform.GetComponent<ControlUITV>().ChangeChooseBtn(2);
        }
    }
    /// <summary>
    /// Same confirmation flow for shop row 2.
    /// </summary>
    void buydiamond03btn()
    {
        NoticeUI.GetInstance().Refresh("是否确认购买" + GSDKpay.GetInstance().myShopList[2][2], buydiamond03, true, true);
        if (GSDKUnityLib.GSDK.Instance.GSDKChannelName == "HneGameTV")
        {
            NoticeUI.GetInstance().transform.GetComponent<ControlUITV>().ChangeChooseBtn(2);
        }
    }
    /// <summary>
    /// Column 0 of the row is parsed as the item id for CallPay; the completion delegate does
    /// nothing.
    /// </summary>
    void buycoin01()
    {
        GSDKpay.GetInstance().CallPay(int.Parse(GSDKpay.GetInstance().myShopList[3][0]),delegate { return; });
    }
    /// <summary>
    /// Pays for shop row 4 the same way.
    /// </summary>
    void buycoin02()
    {
        GSDKpay.GetInstance().CallPay(int.Parse(GSDKpay.GetInstance().myShopList[4][0]), delegate { return; });
    }
    /// <summary>
    /// Pays for shop row 5 the same way.
    /// </summary>
    void buycoin03()
    {
        GSDKpay.GetInstance().CallPay(int.Parse(GSDKpay.GetInstance().myShopList[5][0]), delegate { return; });
    }
    /// <summary>
    /// Pays for shop row 0, also used directly by GetTargetAct on SceGameTV.
    /// </summary>
    void buydiamond01()
    {
        GSDKpay.GetInstance().CallPay(int.Parse(GSDKpay.GetInstance().myShopList[0][0]), delegate { return; });
    }
    /// <summary>
    /// Pays for shop row 1 the same way.
    /// </summary>
    void buydiamond02()
    {
        GSDKpay.GetInstance().CallPay(int.Parse(GSDKpay.GetInstance().myShopList[1][0]), delegate { return; });
    }
    /// <summary>
    /// Pays for shop row 2 the same way.
    /// </summary>
    void buydiamond03()
    {
        GSDKpay.GetInstance().CallPay(int.Parse(GSDKpay.GetInstance().myShopList[2][0]), delegate { return; });
    }
}
