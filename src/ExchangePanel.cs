using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Where a channel without a shop makes up a shortfall of coins.
/// </summary>
public class ExchangePanel : PopupPanel<ExchangePanel>
{
    public void Refresh(int cha)
    {
        transform.FindChild("cha").GetComponent<Text>().text = cha + "";
        Show(true);
    }
}
