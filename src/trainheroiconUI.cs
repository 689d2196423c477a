/*
 * Drives one hero slot in the training list: Init binds the slot's child widgets and routes its
 * Button click to TrainPanel.ClickHero and its TVBtn choose callback to TrainPanel.ChooseHero.
 * Refresh shows the hero's quality background, name, level, portrait and an on-battle marker, and
 * hides the slot when there is no save. Init must run before either Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class trainheroiconUI{

	private  Image di;
	private  Text nameText;
	private  Image icon;
	private  Text lvText;
	private  GameObject on;

	private HeroSave herosave;


	private TVBtn btn;
	private Transform transform;

	public void Init(Transform t)
	{
		transform=t;
		t.GetComponent<Button>().onClick.AddListener(OnClick);
		btn=t.GetComponent<TVBtn>();
		btn.tvonchoose=OnChoose;
		on=t.FindChild("on").gameObject;
		di=t.FindChild("di").GetComponent<Image>();
		icon=t.FindChild("icon2").GetComponent<Image>();
		nameText=t.FindChild("name").GetComponent<Text>();
		lvText=t.FindChild("lv").GetComponent<Text>();
	}

	/// <summary>
	/// Keeps save for clicks and Refresh(); null hides the slot.
	/// </summary>
	public void Refresh(HeroSave save)
	{
		herosave=save;
		if(save!=null)
		{
			transform.gameObject.SetActive(true);
			RoleInfo info=GameManager.GetInstance().GetHeroInfo(save.id);
			// The quality enum's integer picks the background, e.g. quality 3 loads "UI/battle/3";
			// portraits are keyed by hero id.
			di.sprite=GameManager.GetInstance().GetSprite("UI/battle/"+(int)info.quality);
			nameText.text=info.name;
			lvText.text=""+save.lv;
			icon.sprite=GameManager.GetInstance().GetSprite("UI/heroicon/"+info.id);
			on.SetActive(GameManager.GetInstance().IsOnBattle(save.id)!=0);
		}
		else
		{
			transform.gameObject.SetActive(false);
		}

	}
	/// <summary>
	/// Redraws the slot from the save kept by the last Refresh(save).
	/// </summary>
	public void Refresh()
	{
		if(herosave!=null)
		{
			transform.gameObject.SetActive(true);
			RoleInfo info=GameManager.GetInstance().GetHeroInfo(herosave.id);
			di.sprite=GameManager.GetInstance().GetSprite("UI/battle/"+(int)info.quality);
			nameText.text=info.name;
			lvText.text=""+herosave.lv;
			icon.sprite=GameManager.GetInstance().GetSprite("UI/heroicon/"+info.id);
			on.SetActive(GameManager.GetInstance().IsOnBattle(herosave.id)!=0);
		}
		else
		{
			transform.gameObject.SetActive(false);
		}
	}

	public void OnChoose(object o)
	{
		TrainPanel.GetInstance().ChooseHero(herosave,btn);
	}

	void OnClick()
	{
		TrainPanel.GetInstance().ClickHero(herosave);
	}

}
