using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A panel with one instance that the remote steers while it is shown: showing puts it on
/// UIControl's focus stack and hiding takes it off, as AnnoucePanel does; a CloseBtn in its view
/// hides it.
/// </summary>
public class PopupPanel<T> : PanelBase where T : PopupPanel<T>, new()
{
    private static T _instance;

    public static T GetInstance()
    {
        if (_instance == null)
        {
            _instance = new T();
        }
        return _instance;
    }

    public virtual void Init(Transform t)
    {
        transform = t;
        Transform close = t.FindChild("CloseBtn");
        if (close != null)
        {
            close.GetComponent<Button>().onClick.AddListener(() =>
            {
                Show(false);
            });
        }
    }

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
}

// The main screen's panels whose own scripts are not part of this project: each opens from its
// button and closes back to the main screen.
public class GiftCodePanel : PopupPanel<GiftCodePanel> { }
public class CastleUpPanel : PopupPanel<CastleUpPanel> { }
public class LevelPanel : PopupPanel<LevelPanel> { }
public class PubPanel : PopupPanel<PubPanel> { }
public class RobPanel : PopupPanel<RobPanel> { }
public class ArenaPanel : PopupPanel<ArenaPanel> { }
public class GoldFactoryPanel : PopupPanel<GoldFactoryPanel> { }
public class NamePanel : PopupPanel<NamePanel> { }
public class GiftPanel : PopupPanel<GiftPanel> { }
public class PreparePanel : PopupPanel<PreparePanel> { }
public class NoticeUpStar : PopupPanel<NoticeUpStar> { }
public class NoticeUpLv : PopupPanel<NoticeUpLv> { }
public class NoticeSkill : PopupPanel<NoticeSkill> { }
public class NoticeUnlockRob : PopupPanel<NoticeUnlockRob> { }
public class NoticeUnlockSave : PopupPanel<NoticeUnlockSave> { }
