/*
 * Shows one announcement in a popup panel. Init stores the panel's transform and makes both the
 * close and ok buttons hide it. Refresh opens the panel and copies title and content from the
 * list's last entry. Show hands the panel object to UIControl to add or close. Init must run
 * first, since the others read transform.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AnnoucePanel : PanelBase {
    private ControlUITV control;

    private static AnnoucePanel _instance;

    public static AnnoucePanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AnnoucePanel();
        }
        return _instance;
    }

    public void Init(Transform t)
    {
        transform = t;
        control = t.GetComponent<ControlUITV>();
        Transform btn = t.FindChild("CloseBtn");
        btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            Show(false);
        });
        t.FindChild("okbtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Show(false);
        });
    }

    public void Refresh(List<Annouce> list)
    {
        Show(true);
        GameObject s = transform.FindChild("save").gameObject;
        // With an empty list the panel still opens, keeping whatever text it showed before.
        if (list.Count > 0)
        {
            s.transform.FindChild("title").GetComponent<Text>().text = list[list.Count - 1].title;
            s.transform.FindChild("content").GetComponent<Text>().text = list[list.Count - 1].content;
        }
       
    }


    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
            UIControl.GetInstance().addUI(transform.gameObject);
        else
            UIControl.GetInstance().closeUI(transform.gameObject);

    }
}
