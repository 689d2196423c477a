using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The training ground: a slot for each hero of the save, made from the hidden grid/hero
/// template in HeroComparer's order. A chosen hero's name and level show beside the grid; OK on
/// a hero puts it into training for one level when no hero is training.
/// </summary>
public class TrainPanel : PopupPanel<TrainPanel>
{
    private List<trainheroiconUI> icons = new List<trainheroiconUI>();

    public override void Init(Transform t)
    {
        base.Init(t);
        icons.Clear();
        List<HeroSave> heros = new List<HeroSave>(GameManager.GetInstance().savedata.herosaves);
        heros.Sort(new HeroComparer());
        GameObject template = t.FindChild("grid/hero").gameObject;
        List<TVBtn> btns = new List<TVBtn>();
        foreach (HeroSave save in heros)
        {
            GameObject temp = Object.Instantiate(template) as GameObject;
            temp.SetActive(true);
            temp.name = "hero" + save.id;
            temp.transform.SetParent(t.FindChild("grid"));
            temp.transform.localScale = Vector3.one;
            trainheroiconUI icon = new trainheroiconUI();
            icon.Init(temp.transform);
            icon.Refresh(save);
            icons.Add(icon);
            btns.Add(temp.GetComponent<TVBtn>());
        }
        t.GetComponent<ControlUITV>().refreshButtonsTable(btns.ToArray(), btns.Count, 4, 0, 0, 0);
        RefreshTraining();
    }

    public void ChooseHero(HeroSave save, TVBtn btn)
    {
        transform.FindChild("heroname").GetComponent<Text>().text = GameManager.GetInstance().GetHeroInfo(save.id).name;
        transform.FindChild("herolv").GetComponent<Text>().text = "Lv." + save.lv;
    }

    public void ClickHero(HeroSave save)
    {
        TrainSave train = GameManager.GetInstance().savedata.trainsave;
        if (train.heroid != 0)
        {
            return;
        }
        train.heroid = save.id;
        train.traintime = System.DateTime.Now.ToString();
        train.targetlv = save.lv + 1;
        GameManager.GetInstance().WriteSave();
        RefreshTraining();
        MainPanel.GetInstance().RefreshRedPoint();
    }

    void RefreshTraining()
    {
        TrainSave train = GameManager.GetInstance().savedata.trainsave;
        Text text = transform.FindChild("training").GetComponent<Text>();
        text.text = train.heroid == 0 ? "" : "训练中：" + GameManager.GetInstance().GetHeroInfo(train.heroid).name + " → Lv." + train.targetlv;
    }
}
