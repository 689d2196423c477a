/*
 * Gives a UI element focus behaviour for key or remote navigation, where one button at a time is
 * chosen rather than pointed at. Choose(open) is the central call: it switches the highlight and
 * scale, and on selection runs onChoose, which fires either a click or the tvonchoose callback and
 * then applies a type-specific effect. ChangePos lifts an object, INPUT activates the InputField
 * and SCALE starts a child TweenScale; deselection reverses each effect. tvOnClick performs the
 * press itself, while the grid position and ControlUITV given through the setters are only stored.
 * openChoosePanel and CloseChoosePanel toggle extra child visuals in opposite directions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TVBtn : MonoBehaviour {
    public enum btnType {
        NULL,
        ChangePos,
        INPUT,//InputField
        SCALE
    }
    public btnType btntype = btnType.NULL;
    public bool isStaticBtn = false;
    /// <summary>
    /// Set in Awake from a child named choose when one exists; without it, UIControl is told to
    /// mark this button instead.
    /// </summary>
    private GameObject chooseEffect;
    public bool canEndToEnd = false;// canEndToEnd means if an endBtn can't find, if it can go to another end,default is false;
    public ControlUITV myControlUITV;
    public bool canchoose = true;//canchoose means you can choose it or not
    public bool touchToOnClick = false;
    public GameObject OnClickToOtherBtn;//指定按钮点击事件调用到另一个按钮的点击事件上				//如果touchToOnClick==true并且OnClickToOtherBtn不为空那么就调用OnClickToOtherBtn的点击事件
    public int IndexX;
    public int IndexY;
    public int btnIndex; //用作控件识别的引索 //The retrieval control identification
    public bool IsAnyKey = false;
    public int AppointLeftBtn = -1, AppointRightBtn = -1, AppointUpBtn = -1, AppointDownBtn = -1;
    private bool isOnChoose = false;
    [HideInInspector]
    public bool isonChooseSendMessage = false;

    #region add to MyTouch

    /// <summary>
    /// Optional hooks that receive this TVBtn; when tvonclick is set, it replaces the synthetic
    /// pointer click.
    /// </summary>
    public System.Action<object> tvonclick;
    public System.Action<object> tvonchoose;
    public System.Action<object> tvchoosefalse;
    /// <summary>
    /// A chooseScale of 0 turns off every scale change. mylocalScale is the size restored on
    /// deselection, and 0 there means 1.
    /// </summary>
    public float chooseScale = 1f;
    public float mylocalScale = 1f;
    public float chooseAddY = 0f;
    /// <summary>
    /// Captured on the first Choose of a ChangePos button rather than in Awake, so it records the
    /// position the object has at that moment.
    /// </summary>
    private Vector3 myinitpos = Vector3.zero;
    private bool getmyinitpos = false;
    public GameObject chooseAddYObj;
    #endregion

    private bool chooseNow;
    public bool hasOpenChoosePanel;
    public float hasChangePosY;
    private InputField inputfield;
    void Awake() {
        if (transform.FindChild("choose"))
            chooseEffect = transform.FindChild("choose").gameObject;
        if (chooseAddYObj == null)
            chooseAddYObj = this.transform.gameObject;
        // Only INPUT buttons cache an InputField, and it must sit on this same object, because
        // onChoose uses the cache without a null check.
        if (btntype == btnType.INPUT)
            this.inputfield = this.GetComponent<InputField>();
    }
    void Start() {

    }
    void Update() {
    }
    public void tvOnClick() {
		if(tvonclick!=null){
			tvonclick(this);
			return;
		}
        // ExecuteEvents.Execute targets only this GameObject and does not bubble to parents, so
        // the click handler must be on this object.
        ExecuteEvents.Execute<IPointerClickHandler>(this.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    public void ChooseNow(bool open) {
        this.Choose(open);
    }
    /// <summary>
    /// 选择特效
    /// </summary>
    /// <param name="open"></param>
    public void Choose(bool open) {
        setChooseUIActive(open);

        // Example: with chooseScale 1.2 and mylocalScale 1, a chosen button grows to 1.2 and
        // returns to 1 when deselected. A static button always takes the deselected size.
        if (open && !isStaticBtn) {
            if (chooseScale != 0) {
                transform.localScale = new Vector3(this.chooseScale, this.chooseScale);
            }
        }
        else {
            if (chooseScale != 0) {
                if (mylocalScale != 0) {
                    transform.localScale = new Vector3(this.mylocalScale, this.mylocalScale);
                }
                else {
                    transform.localScale = Vector3.one;
                }
            }
        }
        if (open) {
            this.onChoose();
        }
        else {
			if(tvchoosefalse!=null){
				tvchoosefalse(this);
			}
            if (btntype == btnType.ChangePos ) {
                if (chooseAddYObj == null)
                    chooseAddYObj = this.transform.gameObject;
                if (!getmyinitpos && chooseAddYObj != null) {
                    getmyinitpos = true;
                    myinitpos = chooseAddYObj.transform.localPosition;
                }
                if (getmyinitpos) {
                    if ((myinitpos.y != chooseAddYObj.transform.localPosition.y) && chooseAddYObj != null) {
                        chooseAddYObj.transform.localPosition = new Vector3(chooseAddYObj.transform.localPosition.x, this.myinitpos.y, chooseAddYObj.transform.localPosition.z);
                    }
                }
            }
            else if (btntype == btnType.INPUT) {
                if (inputfield)
                    inputfield.enabled = false;
            }
            else if (btntype == btnType.SCALE) {
                // SCALE buttons need a child named scale with a TweenScale. Deselection stops the
                // tween and resets that child to unit scale, so the next selection starts from 1.
                this.transform.FindChild("scale").GetComponent<TweenScale>().enabled = false;
                this.transform.FindChild("scale").localScale = Vector3.one;

            }
        }
        isOnChoose = open;
    }

    private void onChoose() {
        if (touchToOnClick) {
            // isOnChoose still holds the previous state here, because Choose sets it only at its
            // end. The click therefore fires only on the change from unchosen to chosen, and only
            // while the object is active. isonChooseSendMessage is true just for this synthetic
            // click, so handlers can tell it from a real press.
            if (!isOnChoose && this.gameObject.activeInHierarchy) {
                isonChooseSendMessage = true;
                ExecuteEvents.Execute<IPointerClickHandler>(this.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                isonChooseSendMessage = false;
            }
        }
		else{
			if(tvonchoose!=null&&this.gameObject.activeInHierarchy){
				tvonchoose(this);
			}
		}
        if (btntype == btnType.ChangePos ) {
            if (chooseAddYObj == null)
                chooseAddYObj = this.transform.gameObject;
            if (!getmyinitpos && chooseAddYObj != null) {
                getmyinitpos = true;
                myinitpos = chooseAddYObj.transform.localPosition;
            }
            if (getmyinitpos) {
                // Lifts only while y still equals the recorded start, so repeated selection does
                // not stack. With a start y of 0 and chooseAddY 10, the object moves to 10, a
                // second Choose(true) keeps it at 10, and Choose(false) puts it back at 0.
                if ((myinitpos.y == chooseAddYObj.transform.localPosition.y) && chooseAddYObj != null) {
                    chooseAddYObj.transform.localPosition = new Vector3(chooseAddYObj.transform.localPosition.x, chooseAddYObj.transform.localPosition.y + this.chooseAddY, chooseAddYObj.transform.localPosition.z);
                }
            }
        }
        else if (btntype == btnType.INPUT) {
            inputfield.enabled = true;
            inputfield.ActivateInputField();
        }
        else if (btntype == btnType.SCALE) {
            this.transform.FindChild("scale").GetComponent<TweenScale>().enabled = true;
        }
    }
    void setChooseUIActive(bool Active) {
        if (chooseEffect) {
            chooseEffect.SetActive(Active);
            if (Active) {
                // With its own choose child, the button shows that child and passes null to
                // UIControl.ChooseBtn; otherwise it passes its own transform. Deactivation changes
                // nothing unless a choose child exists.
                UIControl.GetInstance().ChooseBtn(null);
            }
        }
        else {
            if (Active) {
                UIControl.GetInstance().ChooseBtn(this.transform);
            }

        }

    }
    /// <summary>
    /// 設置本按鈕在總控制器裏的坐標
    /// 设置本按钮在总控制器里的坐标
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void SetBtnIndex(int x, int y, int index) {
        this.IndexX = x;
        this.IndexY = y;
        this.btnIndex = index;
    }
    /// <summary>
    /// 獲取本按鈕在總控制器裏的坐標
    /// 获取本按钮在总控制器里的坐标
    /// </summary>
    /// <returns></returns>
    public int[] GetBtnIndex() {
        // Returns a new array of IndexX and IndexY on every call; btnIndex is not part of it.
        return new int[] { IndexX, IndexY };
    }
    /// <summary>
    /// 賦值本按鈕控制器
    /// 赋值本按钮控制器
    /// </summary>
    /// <param name="uitv"></param>
    public void SetMyControlUITV(ControlUITV uitv, float scrollviewintX, float scrollviewintY) {
        this.myControlUITV = uitv;
    }
    /// <summary>
    /// addtouchMenubtn use it, when the player choose a btn.it will open choosePanel .
    /// 由addtouchMenubtn使用，在訪問栏切换按钮的时候，按銒有打开选择界面的效果。特別指定。
    /// </summary>
    /// <returns></returns>
    public bool openChoosePanel() {
        bool isChange = false;
        // Also switches the choose highlight on. CloseChoosePanel does not switch it off; that is
        // left to Choose(false).
        setChooseUIActive(true);
        if (chooseEffect != null && chooseEffect.transform.FindChild("choosep")) {
            chooseEffect.transform.FindChild("choosep").gameObject.SetActive(true);
            if (chooseEffect.transform.FindChild("Sprite (1)"))
                chooseEffect.transform.FindChild("Sprite (1)").gameObject.SetActive(false);
            if (chooseEffect.transform.FindChild("Sprite"))
                chooseEffect.transform.FindChild("Sprite").gameObject.SetActive(false);
        }

        if (transform.FindChild("NOChoosePanel") && transform.FindChild("NOChoosePanel").gameObject.activeSelf) {
            transform.FindChild("NOChoosePanel").gameObject.SetActive(false);
        }
        return isChange;


    }
    /// <summary>
    /// addtouchMenubtn use it, when the player close choose panel,.
    /// 由addtouchMenubtn使用，關閉訪問栏切换按钮的时候，按銒調用。
    /// </summary>
    public void CloseChoosePanel() {
        if (chooseEffect != null && chooseEffect.transform.FindChild("choosep")) {
            chooseEffect.transform.FindChild("choosep").gameObject.SetActive(false);
            if (chooseEffect.transform.FindChild("Sprite (1)"))
                chooseEffect.transform.FindChild("Sprite (1)").gameObject.SetActive(true);
            if (chooseEffect.transform.FindChild("Sprite"))
                chooseEffect.transform.FindChild("Sprite").gameObject.SetActive(true);
        }

        // Shows NOChoosePanel again only if it exists and is hidden, the reverse of the hide in
        // openChoosePanel.
        if (transform.FindChild("NOChoosePanel") && transform.FindChild("NOChoosePanel").gameObject.activeSelf == false) {
            transform.FindChild("NOChoosePanel").gameObject.SetActive(true);
        }


    }
}
