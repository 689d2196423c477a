using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The remote's steering of one panel: its buttons in a grid of xNum columns, the chosen one in
/// nowBtn. While the panel is UIControl.NowShowControlUITV, an arrow moves to the next active
/// button that way (or runs its action when one is set), OK clicks nowBtn and back clicks backBtn.
/// </summary>
public class ControlUITV : MonoBehaviour
{
    public TVBtn[] buttons = new TVBtn[0];
    public int xNum = 1;
    public int XInit;
    public int YInit;
    public TVBtn nowBtn;
    public bool isGetOldBut = true;
    public GameObject backBtn;
    public Action onPanelBack;
    public Action<object> upAction;
    public Action<object> downAction;
    public Action<object> leftAction;
    public Action<object> rightAction;

    // One key press is handled once, even when it puts another panel on top in the same frame.
    private static int handledFrame = -1;

    void Awake()
    {
        NumberButtons();
    }

    /// <summary>
    /// Takes count buttons laid out in rows of xNum; yNum (the rows, or 0) follows from them.
    /// The choice starts at column xInit of row yInit.
    /// </summary>
    public void refreshButtonsTable(TVBtn[] btns, int count, int xNum, int yNum, int xInit, int yInit)
    {
        buttons = new TVBtn[count];
        Array.Copy(btns, buttons, count);
        this.xNum = xNum > 0 ? xNum : 1;
        XInit = xInit;
        YInit = yInit;
        NumberButtons();
        refresh();
    }

    void NumberButtons()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetBtnIndex(i % xNum, i / xNum, i);
            buttons[i].SetMyControlUITV(this, 0, 0);
        }
    }

    /// <summary>
    /// Chooses the start button, or the first active one when it is hidden; the arrow shows only
    /// while this panel has the remote.
    /// </summary>
    public void refresh()
    {
        TVBtn start = null;
        int first = YInit * xNum + XInit;
        if (first < buttons.Length && CanChoose(buttons[first]))
        {
            start = buttons[first];
        }
        else
        {
            start = Array.Find(buttons, CanChoose);
        }
        Select(start);
    }

    public void ChangeChooseBtn(int index)
    {
        if (index >= 0 && index < buttons.Length)
        {
            Select(buttons[index]);
        }
    }

    void Select(TVBtn btn)
    {
        if (nowBtn != null && nowBtn != btn)
        {
            nowBtn.Choose(false);
        }
        nowBtn = btn;
        if (UIControl.NowShowControlUITV != this)
        {
            return;
        }
        if (nowBtn != null)
        {
            nowBtn.Choose(true);
        }
        else
        {
            UIControl.GetInstance().ChooseBtn(null);
        }
    }

    static bool CanChoose(TVBtn btn)
    {
        return btn != null && btn.gameObject.activeInHierarchy && btn.canchoose;
    }

    public static bool GetKeyDownForChannel(KeyCode key)
    {
        return Input.GetKeyDown(key);
    }

    void Update()
    {
        if (UIControl.NowShowControlUITV != this || !UIControl.CanResponseKeyControlUITV || handledFrame == Time.frameCount)
        {
            return;
        }
        if (GetKeyDownForChannel(KeyCode.UpArrow))
        {
            Arrow(upAction, 0, -1);
        }
        else if (GetKeyDownForChannel(KeyCode.DownArrow))
        {
            Arrow(downAction, 0, 1);
        }
        else if (GetKeyDownForChannel(KeyCode.LeftArrow))
        {
            Arrow(leftAction, -1, 0);
        }
        else if (GetKeyDownForChannel(KeyCode.RightArrow))
        {
            Arrow(rightAction, 1, 0);
        }
        else if (GetKeyDownForChannel(UIControl.DPAD_CENTER) || GetKeyDownForChannel(KeyCode.Return))
        {
            handledFrame = Time.frameCount;
            if (nowBtn != null)
            {
                nowBtn.tvOnClick();
            }
        }
        else if (GetKeyDownForChannel(KeyCode.Escape))
        {
            handledFrame = Time.frameCount;
            if (backBtn != null)
            {
                ExecuteEvents.Execute<IPointerClickHandler>(backBtn, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            }
        }
    }

    /// <summary>
    /// Moves from nowBtn along its row to the next button that can be chosen, or to the next row
    /// that has one, taking its button nearest to the column; stays when there is none.
    /// </summary>
    void Arrow(Action<object> action, int dx, int dy)
    {
        handledFrame = Time.frameCount;
        if (action != null)
        {
            action(nowBtn);
            return;
        }
        int i = Array.IndexOf(buttons, nowBtn);
        if (i < 0)
        {
            refresh();
            return;
        }
        int x = i % xNum;
        int y = i / xNum;
        if (dy == 0)
        {
            for (x += dx; x >= 0 && x < xNum && y * xNum + x < buttons.Length; x += dx)
            {
                if (CanChoose(buttons[y * xNum + x]))
                {
                    Select(buttons[y * xNum + x]);
                    return;
                }
            }
            return;
        }
        for (y += dy; y >= 0 && y * xNum < buttons.Length; y += dy)
        {
            TVBtn near = Nearest(y, x);
            if (near != null)
            {
                Select(near);
                return;
            }
        }
    }

    TVBtn Nearest(int y, int x)
    {
        for (int d = 0; d < xNum; d++)
        {
            foreach (int c in new int[] { x - d, x + d })
            {
                if (c >= 0 && c < xNum && y * xNum + c < buttons.Length && CanChoose(buttons[y * xNum + c]))
                {
                    return buttons[y * xNum + c];
                }
            }
        }
        return null;
    }
}
