/*
 * Shows the saved account's coin, diamond and nickname in child Text objects named coin, diamond
 * and name; once the panel is set up, GameManager calls RefreshMoney again after each coin or
 * diamond change.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The account's coin, diamond and nickname on the main screen.
/// </summary>
public class AccountPanel : PopupPanel<AccountPanel>
{
    public override void Init(Transform t)
    {
        // base.Init sets transform, which both refreshes read, so it must run first.
        base.Init(t);
        RefreshMoney();
        RefreshName();
    }

    public void RefreshMoney()
    {
        transform.FindChild("coin").GetComponent<Text>().text = GameManager.GetInstance().savedata.account.coin + "";
        transform.FindChild("diamond").GetComponent<Text>().text = GameManager.GetInstance().savedata.account.diamond + "";
    }

    public void RefreshName()
    {
        transform.FindChild("name").GetComponent<Text>().text = GameManager.GetInstance().savedata.account.nickname;
    }
}
