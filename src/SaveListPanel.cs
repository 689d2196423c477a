/*
 * Lists an account's cloud saves in a scrollable, remote-controllable panel. Refresh asks the
 * server for the account's configuration and, on status 0, RefreshList fetches the saves, sorts
 * them and clones the hidden "save" template under the scroll grid for each one, passing their
 * TVBtn buttons to the panel's ControlUITV. chooseItem scrolls an entry toward the view center.
 * Show builds the panel from a prefab on demand and Show(false) destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class SaveListPanel : PanelBase {


	private ControlUITV control;
	private ScrollRect listui;
	private int current;
	private List<SaveListIcon> savelisticonlist=new List<SaveListIcon>();

	private static SaveListPanel _instance;

	public static SaveListPanel GetInstance()
	{
		if(_instance==null)
		{
			_instance=new SaveListPanel();
		}
		return _instance;
	}

	public void Init(Transform t)
	{
		transform=t;
		control=t.GetComponent<ControlUITV>();
		Transform btn=t.FindChild("CloseBtn");
		btn.GetComponent<Button>().onClick.AddListener(()=>{
			Show(false);
		});
		listui=t.FindChild("scroll").GetComponent<ScrollRect>();
	}




	/// <summary>
	/// Returns the world position of the rect's center whatever its pivot: with pivot (0,1) and
	/// size 200x100 the offset is (100,-50), moving from the top-left corner to the middle.
	/// </summary>
	Vector3 GetWidgetWorldPoint(RectTransform target) { 
		// pivot position + item size has to be included 
		Vector3 pivotOffset = new Vector3((0.5f - target.pivot.x) * target.rect.size.x, (0.5f - target.pivot.y) * target.rect.size.y, 0f); 
		Vector3 localPosition = target.localPosition + pivotOffset; 
		return target.parent.TransformPoint(localPosition); 
	}

	Vector3 GetWorldPointInWidget(RectTransform target, Vector3 worldPoint) { 
		return target.InverseTransformPoint(worldPoint); 
	}


	public void CenterOnItem(RectTransform target) 
	{
		RectTransform view = listui.GetComponent<RectTransform>();
		Vector3 viewLocalPos = GetWorldPointInWidget(listui.GetComponent<RectTransform>(), GetWidgetWorldPoint(target));


		Vector3 contentLocalPos = GetWorldPointInWidget(listui.GetComponent<RectTransform>(), GetWidgetWorldPoint(view));
		Vector3 diff = contentLocalPos - viewLocalPos; 
		diff.z = 0f; 
		// Dividing by the scrollable extent turns the gap into normalized scroll units: with
		// content height 1000, view height 400 and a 120 gap, y changes by 0.2.
		Vector2 normalizedDifference = new Vector2( 
			diff.x / (listui.content.rect.width - view.rect.width), 
			diff.y / (listui.content.rect.height - view.rect.height)
		); 
		
		// Subtracting from the current position and clamping to 0..1 keeps the target inside the
		// scroll range; the tween reaches it in one second.
		normalizedDifference=listui.normalizedPosition-normalizedDifference;
		normalizedDifference.x=Mathf.Clamp01(normalizedDifference.x);
		normalizedDifference.y=Mathf.Clamp01(normalizedDifference.y);		

		DOTween.To(()=>listui.normalizedPosition,x=>listui.normalizedPosition=x,normalizedDifference,1);
	} 

	/// <summary>
	/// Scrolls only when pos differs from the last chosen index, so with current starting at 0 a
	/// first choice of 0 does nothing; anim is not read.
	/// </summary>
	public void chooseItem(int pos,bool anim)
	{
		if(current!=pos)
		{
			current=pos;
			CenterOnItem(savelisticonlist[pos].transform.GetComponent<RectTransform>());
		}
	}


	public void Refresh(string saveaccount)
	{
		Show(true);
		transform.FindChild("accountname").GetComponent<Text>().text="账户名:"+saveaccount;
		transform.FindChild("note").GetComponent<Text>().text="...";
		// The callback gets the raw response text; the literal "Error" marks a failed request and
		// leads to the no-internet notice.
		ServerSaveData.GetInstance().GetConfiguration(saveaccount,(result)=>{
			if(!result.Equals("Error"))
			{
				JsonData data=JsonMapper.ToObject(result);
				if((int)data["status"]==0)
				{
					//swap to save list
					RefreshList(saveaccount);
				}
				else
				{
					Show(false);
				}
			}
			else
			{
				Show(false);
				GameManager.GetInstance().NoticeNoInternet(null);
			}
		});
	}



	public void RefreshList(string saveaccount)
	{
		List<TVBtn> btns=new List<TVBtn>();
		// Entries are sorted before any GameObject is created, so the index i passed to Refresh
		// matches on-screen order.
		ServerSaveData.GetInstance().LoadList(saveaccount,(result)=>
		                                      {
			if(!result.Equals("Error"))
			{
				JsonData data=JsonMapper.ToObject(result);
				if((int)data["status"]==0)
				{
					List<SaveListIcon> lists=new List<SaveListIcon>();
					if(data["data"].Count==0)
					{
						Debug.Log("帐号"+saveaccount+"没有存档");
						transform.FindChild("note2").gameObject.SetActive(true);
					}
					else
					{
						transform.FindChild("note2").gameObject.SetActive(false);
						for (int i=0;i<data["data"].Count;i++)
						{
							//create list
							SaveListIcon icon=new SaveListIcon();
							lists.Add(icon);
							GameArchiving a=new GameArchiving();
							a.ToGameArchiving(data["data"][i]);
							icon.gamearchiving=a;
							if(data["data"][i]["device"].ToString()==GameManager.deviceID)
							{
								icon.isSameDevice=true;
							}

						}
						lists.Sort(new SaveListIconComparor());

						GameObject obj=transform.FindChild("save").gameObject;
						for (int i=0;i<lists.Count;i++)
						{

							//create list
							GameObject temp = GameObject.Instantiate(obj) as GameObject;
							temp.SetActive(true);
							temp.transform.parent =listui.transform.FindChild("grid");
							temp.transform.localPosition = Vector3.zero;
							temp.transform.localScale = Vector3.one;
							lists[i].Init(temp.transform);
							lists[i].Refresh(i);
							btns.Add(lists[i].tvbtn);
						}

					}
					savelisticonlist=lists;
					//设置界面
					transform.FindChild("note").GetComponent<Text>().text="云存档数量:"+lists.Count;
				}
				else
				{
					//error
					Show(false);
				}
				// Runs for every non-Error reply, including a nonzero status after the panel was
				// hidden, in which case btns is empty.
				control.refreshButtonsTable(btns.ToArray(),btns.Count,1,btns.Count,0,0);
			}
			else
			{
				Show(false);
				GameManager.GetInstance().NoticeNoInternet(null);
			}
		});
	}
	

	public override void Show(bool b)
	{
		// When transform compares equal to null, as after Show(false) destroyed the object, the
		// panel is rebuilt from the UI/SaveListPanel prefab under the main panel or, failing that,
		// the UI object.
		if(transform==null)
		{
			Transform parent;
			if(MainPanel.GetInstance().transform!=null)
			{parent=MainPanel.GetInstance().transform;}
			else
			{parent=GameObject.Find("UI").transform;}
			GameObject obj=Resources.Load("UI/SaveListPanel") as GameObject;
			GameObject save = GameObject.Instantiate(obj) as GameObject;
			save.SetActive(false);
			save.transform.SetParent(parent);
			save.name="SaveListPanel";
			save.transform.localScale=Vector3.one;
			save.transform.localPosition=Vector3.zero;
			Init(save.transform);
		}

		base.Show(b);
		if(b)
		{
			// Showing pushes the panel's ControlUITV onto UIControl's stack; hiding pops it,
			// clears the icon list and destroys the object, so every open rebuilds the panel.
			UIControl.GetInstance().addUI(transform.gameObject);
		}
		else
		{
			UIControl.GetInstance().closeUI(transform.gameObject);
			savelisticonlist.Clear();
			GameObject.Destroy(transform.gameObject);
		}
		
	}
}
