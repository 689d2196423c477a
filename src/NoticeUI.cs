using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message: with OkBtn alone, or as a question whose YesBtn runs an action, with NoBtn when
/// cancel is asked for.
/// </summary>
public class NoticeUI : PopupPanel<NoticeUI>
{
    private Action action;
    private ControlUITV control;

    public override void Init(Transform t)
    {
        base.Init(t);
        control = t.GetComponent<ControlUITV>();
        t.FindChild("OkBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Show(false);
        });
        t.FindChild("NoBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Show(false);
        });
        t.FindChild("YesBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Hidden first, so a panel that the action opens goes on top of the one below.
            Show(false);
            if (action != null)
            {
                action();
            }
        });
    }

    public void Refresh(string s)
    {
        SetButtons(s, null, false, false);
    }

    public void Refresh(string s, Action act, bool cancel, bool b)
    {
        SetButtons(s, act, true, cancel);
    }

    void SetButtons(string s, Action act, bool question, bool cancel)
    {
        action = act;
        transform.FindChild("Text").GetComponent<Text>().text = s;
        transform.FindChild("OkBtn").gameObject.SetActive(!question);
        transform.FindChild("YesBtn").gameObject.SetActive(question);
        transform.FindChild("NoBtn").gameObject.SetActive(cancel);
        control.backBtn = transform.FindChild(question ? "NoBtn" : "OkBtn").gameObject;
        Show(true);
        control.refresh();
    }
}
