/*
 * Runs a singleton popup that shows one hero. Refresh shows it, replaces any earlier hero model
 * with a prefab chosen by hero id and star, and sets a quality frame. While open, music is paused,
 * a "starup" sound plays and the panel is registered with UIControl. Closing through the Yes
 * button resumes the music and unregisters it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeBuyHero : PanelBase {

    private GameObject heroObj;

    private static NoticeBuyHero _instance;

    public NoticeBuyHero()
    {
    }

    //单例属性
    public static NoticeBuyHero GetInstance()
    {
        //如果静态对象为空时new出一个自己
        if (_instance == null)
        {
            _instance = new NoticeBuyHero();
        }

        return _instance;
    }

    public void Init(Transform t)
    {
        transform = t;
        t.FindChild("YesBtn").GetComponent<Button>().onClick.AddListener(ClickYes);
    }

    private void ClickYes()
    {
        Show(false);
    }

    public void Refresh(int heroid)
    {
        Show(true);
        RoleInfo roleinfo = GameManager.GetInstance().GetHeroInfo(heroid);
        HeroSave herosave = GameManager.GetInstance().GetHeroSaveInfo(heroid);
        // The previous model is destroyed so repeated Refresh calls keep only one hero on screen.
        if (heroObj)
        {
            Object.Destroy(heroObj);
        }
        // Built from id and star, e.g. id 12 with star 3 gives "hero012-3".
        string name = "hero0" + herosave.id + "-" + herosave.star;
        GameObject prefab = Resources.Load("role/" + name) as GameObject;
        // If no prefab matches, no model is shown, but the quality sprite below is still set.
        if (prefab != null)
        {
            GameObject model = Object.Instantiate(prefab) as GameObject;
            model.transform.SetParent(transform);
            model.name = name;
            model.transform.localPosition = new Vector3(0, 40, 0);
            model.transform.localScale = new Vector3(160, 160, 1);
            // Sorting order 5 keeps the skeleton drawn above its shadow at 4.
            model.transform.FindChild("New SkeletonAnimation").GetComponent<SkeletonAnimation>().renderer.sortingOrder = 5;
            model.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().sortingOrder = 4;
            heroObj = model;
        }
        Image quality = transform.FindChild("quality").GetComponent<Image>();
        quality.sprite = GameManager.GetInstance().GetSprite("UI/heroquality/" + roleinfo.quality.ToString());
        quality.SetNativeSize();
    }

    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            SoundManager.Pause();
            SoundManager.PlaySound("starup");
            UIControl.GetInstance().addUI(transform.gameObject);
        }
        else
        {
            SoundManager.Continue();
            UIControl.GetInstance().closeUI(transform.gameObject);
        }
    }
}
