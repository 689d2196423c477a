/*
 * A lazily created singleton description panel that Init binds to a scene Transform and that
 * CloseBtn hides; Show registers or unregisters its GameObject with UIControl.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

public class SettingDesPanel : PanelBase
{
    public static SettingDesPanel Instance;

    public static SettingDesPanel GetInstance()
    {
        if (Instance == null)
        {
            Instance = new SettingDesPanel();
        }
        return Instance;
    }

    public void Init(Transform t)
    {
        this.transform = t;
        Transform CloseBtn = t.FindChild("CloseBtn");
        CloseBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            Show(false);
        });
    }

    /// <summary>
    /// Uses transform, so Init must run before the first Show.
    /// </summary>
    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            UIControl.GetInstance().addUI(this.transform.gameObject);
        }
        else
        {
            UIControl.GetInstance().closeUI(this.transform.gameObject);
        }
    }
}
