using UnityEngine;
using UnityEngine.UI;
using GSDKUnityLib;

/// <summary>
/// A pack's price (pricermb in fen) in its Text, worded as ShopUI.GetNoticeWord words it.
/// </summary>
public class PriceText : MonoBehaviour
{
    public int pricermb;

    void Start()
    {
        if (GSDK.Instance.GetExchangeName() == "Currency")
        {
            GetComponent<Text>().text = pricermb / 100 + "元";
        }
        else
        {
            GetComponent<Text>().text = GSDK.Instance.GetExchangePrice(pricermb) + GSDK.Instance.GetExchangeName();
        }
    }
}
