// Stand-in for the platform SDK GSDKUnityLib (channel, billing, order re-check, sign-in, exit),
// a billing and sign-in service that is not rebuilt here. Billing answers unpaid: a payment
// fails and an order re-check finds the order invalid, unless a test's own call (AnswerNextPay,
// AnswerOrderValid, ReportLocalOrder) says otherwise. Settings, read at each call:
// CASTLE_CHANNEL (channel name, default "castleTV"), CASTLE_INTERNAL_NETWORK (1: on the internal
// network), CASTLE_CHECK_ORDER (1: orders are re-checked), CASTLE_EXCHANGE_NAME (default
// "Currency"), CASTLE_ACCOUNT (the signed-in account id, default "10001") and
// CASTLE_PLATFORM_EXIT (1: the platform has its own exit flow, which confirms).
using System;
using System.Collections.Generic;
using GSDKUnityLib.Account.WXLogin;
using GSDKUnityLib.Pay;
using GSDKUnityLib.Pay.CheckOrder;

namespace GSDKUnityLib
{
    public class GSDK
    {
        public static readonly GSDK Instance = new GSDK();
        Action<string> returnCheckOrder;
        EPayResultStatus nextPay = EPayResultStatus.Failure;
        readonly HashSet<string> validOrders = new HashSet<string>();
        int orders;

        static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        public void Initialize(Action<bool> onInitialized) { if (onInitialized != null) onInitialized(true); }
        public string GSDKChannelName { get { return Setting("CASTLE_CHANNEL", "castleTV"); } }
        public bool IsInternalNetworkPlatform() { return Setting("CASTLE_INTERNAL_NETWORK", "0") == "1"; }
        public bool GetIsOpenCheckOrder() { return Setting("CASTLE_CHECK_ORDER", "0") == "1"; }
        public string GetExchangeName() { return Setting("CASTLE_EXCHANGE_NAME", "Currency"); }

        /// <summary>A price in fen in the platform's exchange unit: one unit a yuan.</summary>
        public float GetExchangePrice(float priceInFen) { return priceInFen / 100; }

        public void SetReturnCheckOrder(Action<string> callback) { returnCheckOrder = callback; }

        public void StartPayAsync(PayInfo info, Action<PayResultInfo> callback)
        {
            PayResultInfo result = new PayResultInfo { Status = nextPay, OrderIDStr = "order" + (++orders) };
            nextPay = EPayResultStatus.Failure;
            if (result.Status == EPayResultStatus.Success) validOrders.Add(result.OrderIDStr);
            callback(result);
        }

        public void StartCheckOrderAsync(string order, Action<CheckOrderResultInfo> callback)
        {
            callback(new CheckOrderResultInfo
            {
                Order = order,
                Status = validOrders.Contains(order) ? ECheckOrderResultStatus.ECheckOrderResultStatus_Valid : ECheckOrderResultStatus.ECheckOrderResultStatus_Invalid
            });
        }

        /// <summary>For a test: the next payment answers with this status.</summary>
        public void AnswerNextPay(EPayResultStatus status) { nextPay = status; }

        /// <summary>For a test: a re-check of this order finds it paid.</summary>
        public void AnswerOrderValid(string order) { validOrders.Add(order); }

        /// <summary>For a test: the platform reports an order it holds locally.</summary>
        public void ReportLocalOrder(string order) { if (returnCheckOrder != null) returnCheckOrder(order); }

        public bool hasPlatformExitGame() { return Setting("CASTLE_PLATFORM_EXIT", "0") == "1"; }
        public void platformExitGame(Action<bool> callback) { callback(true); }
        public void OnAppExiting() { UnityEngine.Application.Quit(); }

        public void ChangeWXLoginUUID() { }

        public void StartWXLoginWithGUI(Action<WXLoginResult> callback)
        {
            callback(new WXLoginResult { Status = EWXLoginResultStatus.Success, wxAccountInfo = new WXAccountInfo { AccountID = Setting("CASTLE_ACCOUNT", "10001") } });
        }
    }

    public static class Util
    {
        public static bool IsPlatformWindows() { return false; }
    }
}

namespace GSDKUnityLib.Pay
{
    public class PayInfo
    {
        public string PropID, PropName, PropDesc, UserID, ServerID, UserAccount;
        public long PriceInCurrency;
    }

    public enum EPayResultStatus { Success, InProcessing, Failure }

    public class PayResultInfo
    {
        public string OrderIDStr;
        public EPayResultStatus Status;
    }
}

namespace GSDKUnityLib.Pay.CheckOrder
{
    public enum ECheckOrderResultStatus { ECheckOrderResultStatus_Valid, ECheckOrderResultStatus_Invalid }

    public class CheckOrderResultInfo
    {
        public ECheckOrderResultStatus Status;
        public string Order;
    }
}

namespace GSDKUnityLib.Account.WXLogin
{
    public enum EWXLoginResultStatus { Success, UserCancel, Failure }

    public class WXAccountInfo
    {
        public string AccountID;
    }

    public class WXLoginResult
    {
        public EWXLoginResultStatus Status;
        public WXAccountInfo wxAccountInfo;
    }
}
