/*
 * Singleton that manages the root UI canvas: Init binds the child panels and the "choose" arrow,
 * and an added MonoComponent drives Update so the arrow follows the selected button. controlList
 * is a stack of ControlUITV input handlers whose top is NowShowControlUITV; addUI pushes, closeUI
 * pops, and changeUI or changeUIImmediatly empty it and install one handler. It also spawns
 * guides, damage numbers and hp bars, converts world points to canvas positions and switches
 * scenes through the loading scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


public class UIControl : PanelBase {

	private MonoComponent mono;
	


	private Transform chooseobj;
	private Transform targettrans;
	public static KeyCode DPAD_CENTER=(KeyCode)10;
	public static ControlUITV NowShowControlUITV;
	public static bool CanResponseKeyControlUITV=true;

	public static List<ControlUITV> controlList=new List<ControlUITV>();

	private Canvas canvas;

	private static UIControl _instance;

	public static UIControl GetInstance()
	{
		if(_instance==null)
		{
			_instance=new UIControl();
		}
		return _instance;
	}


	public void Init(Transform t)
	{
		transform=t;
		// UIControl gets its frame updates only through this hook; mono must exist before
		// changeUI, which runs its coroutine on it.
		mono=transform.gameObject.AddComponent<MonoComponent>();
		mono.OnUpdate=Update;

		canvas=t.GetComponent<Canvas>();


		BattlePanel.GetInstance().Init(t.FindChild("Battle"));
		MainPanel.GetInstance().Init(t.FindChild("Main"));
		NoticeUI.GetInstance().Init(t.FindChild("NoticeUI"));
		NoticeUpStar.GetInstance().Init(t.FindChild("NoticeUpStar"));
		NoticeUpLv.GetInstance().Init(t.FindChild("NoticeUpLv"));
		NoticeBuyHero.GetInstance().Init(t.FindChild("NoticeBuyHero"));
		NoticeSkill.GetInstance().Init(t.FindChild("NoticeSkill"));
		NoticeUnlockRob.GetInstance().Init(t.FindChild("NoticeUnlockRob"));
		NoticeUnlockSave.GetInstance().Init(t.FindChild("NoticeUnlockSave"));

		chooseobj=t.FindChild("choose");
	}

	void Update()
	{

		// Re-copies the target's position every frame, so the arrow keeps up when the chosen
		// button moves, for example while a list scrolls.
		if(targettrans&&chooseobj.position!=targettrans.position)
		{
			chooseobj.position=targettrans.position;
		}
	}

	public void InitGuide(int id)
	{
			// Id 3 loads "UI/Guide03"; the guide is placed at the canvas origin.
			GameObject obj=Resources.Load("UI/Guide0"+id) as GameObject;
			GameObject guide=GameObject.Instantiate(obj) as GameObject;
			guide.transform.parent=transform;
			guide.transform.localPosition=Vector3.zero;
			guide.transform.localScale=Vector3.one;
	}

	public void InitDamage(int damage,Vector3 targetpos,RoleType type)
	{
		// Hero targets use damage02, all others damage01.
		GameObject obj=Resources.Load("UI/damage0"+((type==RoleType.hero)?2:1)) as GameObject;
		GameObject dam=GameObject.Instantiate(obj,transform.position,new Quaternion()) as GameObject;
		dam.transform.SetParent(BattlePanel.GetInstance().transform.FindChild("gameui"));
		dam.transform.localScale=Vector3.zero;
		dam.transform.position=WorldToUIPoint(targetpos);
		dam.GetComponent<Text>().text=damage+"";
	}

	public HpSlider InitHp(Transform taget,RoleType type,bool boss)
	{
		// A boss gets hpslider03 regardless of type; otherwise heroes get hpslider01 and others
		// hpslider02. The MoveToWorldPos component then positions the bar from taget.
		GameObject obj;
		if(boss)
		{obj=Resources.Load("UI/hpslider03") as GameObject;}
		else
		{obj=Resources.Load("UI/hpslider0"+((type==RoleType.hero)?1:2)) as GameObject;}
		GameObject hp=GameObject.Instantiate(obj,(transform.position-Vector3.left*100),new Quaternion()) as GameObject;
		hp.transform.SetParent(transform.FindChild("Battle/gameui"));
		hp.transform.localScale=Vector3.one;
		MoveToWorldPos move=hp.GetComponent<MoveToWorldPos>();
		move.taget=taget;
		return hp.GetComponent<HpSlider>();
	}


	public Vector3 WorldToUIPoint(Transform worldGo)
	{
		if(canvas)
		{
			// Projects through Camera.main to the screen, then back through the canvas camera,
			// keeping the canvas's own z; without a canvas it returns Vector3.zero.
			Vector3 ScreenPos = Camera.main.WorldToScreenPoint (worldGo.position); 
			Vector3 WorldPos = canvas.worldCamera.ScreenToWorldPoint (ScreenPos); 
			Vector3 NowPos = new Vector3( WorldPos.x,WorldPos.y,canvas.transform.position.z); 
			return NowPos;
		}
		return Vector3.zero;
	}

	public Vector3 WorldToUIPoint(Vector3 worldGo)
	{
		if(canvas)
		{
			Vector3 ScreenPos = Camera.main.WorldToScreenPoint (worldGo); 
			Vector3 WorldPos = canvas.worldCamera.ScreenToWorldPoint (ScreenPos); 
			Vector3 NowPos = new Vector3( WorldPos.x,WorldPos.y,canvas.transform.position.z); 
			return NowPos;
		}
		return Vector3.zero;
	}



	public void GotoBattle()
	{
		BattlePanel.GetInstance().Clear();
		MainPanel.GetInstance().Show(false);

		// While guiding, the battle panel is not installed as the input handler here.
		if(!GameManager.GetInstance().guiding)
		{
			GetInstance().changeUI(BattlePanel.GetInstance().transform.gameObject);
		}
		Loading.LoadName="battle";
		Application.LoadLevel("loading");
	}

	public void BacktoMain()
	{
		BattlePanel.GetInstance().Clear();
		BattlePanel.GetInstance().Show(false);
		Loading.LoadName="main";
		Application.LoadLevel("loading");
	}


	public  void addUI(GameObject obj)
	{
		// The current top loses its highlight; obj is pushed only if it has a ControlUITV and
		// isn't already the top, and with no buttons the arrow hides.
		if(NowShowControlUITV&&NowShowControlUITV.nowBtn!=null)
		NowShowControlUITV.nowBtn.Choose(false);
		ControlUITV ui=obj.GetComponent<ControlUITV>();
		if(ui&&NowShowControlUITV!=ui)
		{
			controlList.Add(ui);
			NowShowControlUITV=ui;
			ui.refresh();
			if(ui.buttons==null||ui.buttons.Length==0)
			{ChooseBtn(null);}
		}
	}

	/// <summary>
	/// Pops only when obj's panel is on top; the new top then refreshes, or with isGetOldBut
	/// re-highlights its last button. With no panel left the arrow hides.
	/// </summary>
	public  void closeUI(GameObject obj)
	{
		ControlUITV ui=obj.GetComponent<ControlUITV>();
		//如果管理器是由物体所控制的，那么关闭时需要将管理器解除并重新设置当前控制物体
		if(controlList.Count>0&&controlList[controlList.Count-1]==ui)
		{
			controlList.RemoveAt(controlList.Count-1);
			NowShowControlUITV=controlList.Count>0?controlList[controlList.Count-1]:null;

			if(NowShowControlUITV==null)
			{ChooseBtn(null);}
			else if(!NowShowControlUITV.isGetOldBut)
			{
				NowShowControlUITV.refresh();
			}
			else
			{
				if(NowShowControlUITV.nowBtn!=null)
				{NowShowControlUITV.nowBtn.Choose(true);}
				else
				{ChooseBtn(null);}
			}
		}
		// onPanelBack runs on whatever handler is on top afterwards, even when obj was not on top
		// and nothing was popped.
		if(NowShowControlUITV&&NowShowControlUITV.onPanelBack!=null)
		{NowShowControlUITV.onPanelBack();}
	}





	/// <summary>
	/// Unlike changeUI, this installs the new handler in the same frame.
	/// </summary>
	public void changeUIImmediatly(GameObject obj)
	{

		foreach(ControlUITV ui in controlList)
			{
				if(ui.nowBtn!=null)
				{ui.nowBtn.Choose(false);}
			}
		controlList.Clear();
		if(chooseobj)
		chooseobj.gameObject.SetActive(false);

		NowShowControlUITV=null;
		ControlUITV ui2=obj.GetComponent<ControlUITV>();
		if(ui2&&NowShowControlUITV!=ui2)
		{
			controlList.Add(ui2);
			NowShowControlUITV=ui2;
			ui2.refresh();
		}

	}

	/// <summary>
	/// 由管理器所控制的，将切换GameObject
	/// </summary>
	/// <param name="obj">Object.</param>
	public  void changeUI(GameObject obj)
	{
		foreach(ControlUITV ui in controlList)
			{
				if(ui.nowBtn!=null)
				{ui.nowBtn.Choose(false);}
			}
			controlList.Clear();
			NowShowControlUITV=null;

			// During the 0.01 s wait the stack is empty and NowShowControlUITV is null.
			mono.StartCoroutine(changeUIWaitTime(obj));
	}

	IEnumerator changeUIWaitTime(GameObject obj)
	{
		chooseobj.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.01f);
		ControlUITV ui=obj.GetComponent<ControlUITV>();
		if(ui&&NowShowControlUITV!=ui)
		{
			controlList.Add(ui);
			NowShowControlUITV=ui;
			ui.refresh();
			if(ui.buttons.Length==0)
			{
				ChooseBtn(null);
			}
		}
	}

	public void ChooseBtn(Transform trans)
	{
		//隐藏箭头
		if(trans==null||(!trans.gameObject.activeSelf))
		{
			if(chooseobj)
			chooseobj.gameObject.SetActive(false);

		}
		else
		{
			targettrans=trans;

			if(chooseobj)
			{
				chooseobj.gameObject.SetActive(true);
				chooseobj.position=trans.position;
			}
		}
	}
		

}
