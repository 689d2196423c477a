/*
 * Wraps the GSDK payment SDK as one shared instance that maps 1-based prop numbers to rows of a
 * fixed price table and credits diamonds or coins after a successful payment. Init must run first:
 * it caches the network flag, builds myShopList from the channel's list and, when order checking
 * is on, registers returnCheckOrder so pending orders reach RecordPayStr and GameManager. CallPay
 * closes the cancontrol gate, and onpay fills the shared payinfo and starts the async payment. The
 * result callback reopens the gate, calls BuySuccess on success and deletes the stored order;
 * BuySuccess credits the player and saves through MainPanel.
 */
using System;
using UnityEngine;
using GSDKUnityLib;
using GSDKUnityLib.Pay;

public class GSDKpay {

    /// <summary>
    /// Single PayInfo reused by every purchase; returnCheckOrder also reads it, so a recovered
    /// order is recorded with whatever prop ID the last onpay set.
    /// </summary>
    private PayInfo payinfo = new PayInfo();
    /// <summary>
    /// Gate against starting a second payment: CallPay clears it, and the payment result callback
    /// and BuySuccess set it back to true.
    /// </summary>
    private bool cancontrol = true;
    public Action<PayInfo,PayResultInfo> payCallback;

    /// <summary>
    /// 查询本地订单标识，true开启，false不开启。
    /// </summary>
    public static bool IsCheckOrder = false;
    /// <summary>
    /// When set, payment results on a Windows platform are forced to Failure so the order-recovery
    /// path can be exercised.
    /// </summary>
    private static bool openWindowsCheckOrder = false;
    /// <summary>
    /// Price override in the SDK's price units; any value above zero replaces every prop's price in
    /// onpay.
    /// </summary>
    public static int openTestPay = 0;
    /// <summary>
    /// Entries are 1-based row numbers into prop, not prop ID strings; GetShopList subtracts one.
    /// </summary>
    private int[] propIDList1 = new int[] {1,2,3,4,5,6};//默认计费点列表
    private int[] propIDList2 = new int[] {1,2,8,4,5,9}; //湖南电视台列表
    private int[] propIDList3 = new int[] {3,7}; //四川电视台列表
    /// <summary>
    /// Repeated entries produce repeated shop rows that point at the same prop row.
    /// </summary>
    private int[] propIDList4 = new int[] {1,1,2,4,4,5};//安徽电视台
    private int[] propIDList5 = new int[] {10,10,11,12,12,13};//河北电视台
    /// <summary>
    /// Filled by GetShopList with references to prop rows; each row holds ID, price in hundredths,
    /// name, description, diamonds granted and coins granted.
    /// </summary>
    public string[][] myShopList;
    //计费点列表 
    public string[][] prop = new string[][] {
        new string[] {"001","500","50钻石" ,"50钻石","50","0"},
        new string[] {"002","1000","110钻石","110钻石","110","0"},
        new string[] {"003","2000","240钻石","240钻石","240","0"},
        new string[] {"004","500","25000金币","25000金币","0","25000"},
        new string[] {"005","1000","55000金币","55000金币","0","55000"},
        new string[] {"006","2000","120000金币","120000金币","0","120000"},
        new string[] {"007","200","地爆天星","地爆天星","0","0"},
        new string[] {"008","1500","180钻石","180钻石","180","0"},
        new string[] {"009","1500","80000金币","80000金币","0","80000"},
        new string[] {"010","200","30钻石","30钻石","30","0"},
        new string[] {"011","300","50钻石","50钻石","50","0"},
        new string[] {"012","200","12000金币","12000金币","0","12000"},
        new string[] {"013","300","20000金币","20000金币","0","20000"}
    }; 


    public static bool IsInternalNetwork = false;
    static GSDKpay _instance = new GSDKpay(); 
    public static GSDKpay GetInstance(){
        return _instance;
    }

    public void Init() {
        Debug.Log("GSDKChannelName:" + GSDK.Instance.GSDKChannelName);
        Debug.Log("IsInternalNetworkPlatform:" + GSDK.Instance.IsInternalNetworkPlatform());

        IsInternalNetwork = GSDK.Instance.IsInternalNetworkPlatform();
        GetShopList();

        // The SDK flag decides order checking, and returnCheckOrder is registered only in that
        // mode, so recovered orders arrive only then.
        IsCheckOrder = GSDK.Instance.GetIsOpenCheckOrder();
        Debug.Log("GSDK.Instance.GetIsOpenCheckOrder() :: " + IsCheckOrder);
        if (IsCheckOrder) {
            Debug.Log("开启补单~~");
        }

        if (IsCheckOrder) {
            //设置获取本地订单
            GSDK.Instance.SetReturnCheckOrder(returnCheckOrder);
        }
    }

    //查询本地订单返回
    public void returnCheckOrder(string checkorder)
    {
        Debug.Log("gsdkpay returnCheckOrder:" + checkorder);
        
        // Null or empty order strings are ignored; otherwise a result holding only the order ID is
        // stored for later recovery.
        if (!string.IsNullOrEmpty(checkorder))
        {
            PayResultInfo _payResult = new PayResultInfo();
            _payResult.OrderIDStr = checkorder;
            RecordPayStr(payinfo, _payResult);
        }
        
    }

    /*保存订单*/
    public static void RecordPayStr(PayInfo payInfo, PayResultInfo payResult) {

        // Recording also happens in the Windows editor with order checking off, so the recovery
        // store can be tested there.
        if (IsCheckOrder || Application.platform == RuntimePlatform.WindowsEditor) {

            // Only an empty order ID is skipped; the stored entry is marked unsent and carries the
            // order ID and the prop ID string.
            if (payResult.OrderIDStr != string.Empty) {
                paystrInfo info = new paystrInfo();
                info.hasSendMessage = false;
                info.orderid = payResult.OrderIDStr;
                info.propid = payInfo.PropID;
                Debug.Log("记录订单号" + payResult.OrderIDStr + "订单字符串长度" + payResult.OrderIDStr.Length);
                GameManager.GetInstance().InsertPayStr(info);
            }
        }
    }

    public int[] GetPropList() {
        // Four channel names pick their own lists; any other name falls back to the default list.
        if (GSDK.Instance.GSDKChannelName == "HneGameTV") {
            return propIDList2;
        } else if(GSDK.Instance.GSDKChannelName == "SceGameTV") {
            return propIDList3;
        } else if(GSDK.Instance.GSDKChannelName == "AheGameTV") {
            return propIDList4;
        } else if(GSDK.Instance.GSDKChannelName == "HbeGameTV") {
            return propIDList5;
        } else {
            return propIDList1;
        }
    }

    public void GetShopList() {
        int[] money = GetPropList();
        myShopList = new string[money.Length][];
        for (int i = 0; i < money.Length; i++) {
            // Example: the default list {1..6} picks rows "001" to "006"; the last list turns
            // 10,10,11 into rows "010","010","011". A list value of 0 or above 13 throws
            // IndexOutOfRangeException.
            myShopList[i] = prop[money[i] - 1];
        }
    }

    public void CallPay(int propID) {

        // While a payment is pending, further calls return without effect, except on two channels
        // that bypass the gate and so can start overlapping payments.
        if (cancontrol || GSDK.Instance.GSDKChannelName == "leTV" || GSDK.Instance.GSDKChannelName == "miTV") {
            cancontrol = false;
        } else {
            return;
        }
        // Clearing keeps a callback from an earlier call from firing for this payment.
        payCallback = null;
        onpay(propID);
    }

    public void CallPay(int propID,Action<PayInfo,PayResultInfo> Callback) {
        if (cancontrol || GSDK.Instance.GSDKChannelName == "leTV" || GSDK.Instance.GSDKChannelName == "miTV") {
            cancontrol = false;
        } else {
            return;
        }
        payCallback = Callback;
        onpay(propID);
    }

    void onpay(int propID) {

        // propID is 1-based: propID 8 reads row "008" with price 1500; values outside 1..13 throw
        // here, before the SDK is called.
        payinfo.PropID = prop[propID - 1] [0];
        payinfo.PriceInCurrency = long.Parse(prop[propID - 1][1]);
        // Example: openTestPay 1 charges 1 for any prop.
        if (openTestPay > 0) {
            payinfo.PriceInCurrency = openTestPay;
        }
        // One channel gets a fixed prefix on the display name.
        if (GSDK.Instance.GSDKChannelName == "AheGameTV") {
            payinfo.PropName = "城堡战争_"+prop[propID - 1][2];
        } else {
            payinfo.PropName = prop[propID - 1][2];
        }
        payinfo.PropDesc = prop[propID - 1] [3];
        // User ID and account both come from the saved account ID; the server ID is always "0".
        payinfo.UserID = GameManager.GetInstance().savedata.account.UserAccountID.ToString();
        payinfo.ServerID = "0";
        payinfo.UserAccount = GameManager.GetInstance().savedata.account.UserAccountID.ToString();
        GSDK.Instance.StartPayAsync(payinfo, (payResult) => {
            // The gate reopens for every result status before anything else runs.
            cancontrol = true;
            if(Util.IsPlatformWindows() && openWindowsCheckOrder){
                Debug.Log("补单测试,使支付失败！");
                payResult.Status = EPayResultStatus.Failure;
            }
            // On success the prop is credited, then the stored order is deleted by order ID, then
            // the caller's callback runs once and is cleared.
            if (payResult.Status == EPayResultStatus.Success) {
                Debug.Log("支付成功~~");
                BuySuccess (payinfo);
                GameManager.GetInstance().DeletePayStr(payResult.OrderIDStr);

                if(payCallback != null){
                    payCallback(payinfo,payResult);
                    payCallback = null;
                }

            } else if (payResult.Status == EPayResultStatus.InProcessing) {
                Debug.Log("支付取消~~");
            } else {
                Debug.Log("支付失败~~");
            }
            
            // After success the callback is already cleared; on cancel or failure it runs only for
            // prop "007", and it is cleared either way.
            if (payCallback != null) {
                if (payinfo.PropID == "007") {
                    payCallback(payinfo, payResult);
                }
                
                payCallback = null;
            }
            return;
        });
        return;
        
    }

    /// <summary>
    /// 额外每次买东西的操作
    /// </summary>
	public void BuySuccess (PayInfo info) {
        cancontrol = true;
        // Compares the prop ID's numeric value with the row count, so "013" passes and "014"
        // returns; the gate was already reopened above.
        if (int.Parse(info.PropID) > prop.Length) {
            return;
        }
        
        string[] propdetail = prop[int.Parse(info.PropID) - 1];
        // Example: price 1500 gives 15; integer division drops any remainder, so 250 would give 2.
        int rmb = int.Parse(propdetail[1]) / 100; //使用人民币大单位进行记录，单位到整数 这里的1指的是0.01
        int getDiamond = int.Parse(propdetail[4]);
        int getCoin = int.Parse(propdetail[5]);

        Debug.Log("充值成功 PropID = " + info.PropID + " rmb(分)= " + propdetail[1] + " getDiamond= " + getDiamond + "  getCoin=" + getCoin);
        GameManager.GetInstance().AddPay(int.Parse(propdetail[1]) / 100);
        // Diamonds take priority, so a row granting both adds only diamonds; row "007" grants
        // neither and only updates the pay total and the save below.
        if (getDiamond > 0) {
            GameManager.GetInstance().AddDiamond(getDiamond);//钻石钱
            NoticeUI.GetInstance().Refresh("购买成功");
            AudioClip clip = Resources.Load("Sound/up") as AudioClip;
            AudioSource.PlayClipAtPoint(clip,Vector2.zero,0.5f);
        } else if(getCoin > 0){
            GameManager.GetInstance().AddCoin(getCoin);//金币钱
            NoticeUI.GetInstance().Refresh("购买成功");
            AudioClip clip = Resources.Load("Sound/up") as AudioClip;
            AudioSource.PlayClipAtPoint(clip, Vector2.zero, 0.5f);
        } else {

        }
        // Sets the save-unlock notice when, off the internal network and outside one channel, the
        // account's pay value equals this purchase's whole-unit price.
        if (GSDK.Instance.IsInternalNetworkPlatform() == false 
            && GSDK.Instance.GSDKChannelName != "cyberTV" 
            && GameManager.GetInstance().savedata.account.pay == (int.Parse(propdetail[1])/100))
        {
            MainPanel.GetInstance().noticeunlocksave = true;
        }
        // Refresh and save run after crediting, so the new totals are what gets saved.
        if (MainPanel.GetInstance().transform != null) {
            MainPanel.GetInstance().RefreshSave(false);
            MainPanel.GetInstance().SaveGame();
        }
            
    }

}
