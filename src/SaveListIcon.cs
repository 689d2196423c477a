/*
 * Row view for one entry in the save list: SaveListIcon shows a save's name, last write time and
 * remaining retrieval count, and forwards TV focus to SaveListPanel and clicks to SaveDetailPanel.
 * SaveListIconComparor puts same-device rows first and newer saves before older ones. The caller
 * must set gamearchiving and isSameDevice, then call Init and then Refresh, because Refresh reads
 * both fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

public class SaveListIcon : PanelBase
{

    public GameArchiving gamearchiving;
    public TVBtn tvbtn;
    /// <summary>
    /// Set by Refresh; OnChoose reports it to SaveListPanel.chooseItem, so Refresh must run before
    /// the row can be chosen.
    /// </summary>
    private int index;
    public bool isSameDevice;

    public void Init(Transform t)
    {
        this.transform = t;
        tvbtn = t.GetComponent<TVBtn>();
        t.GetComponent<Button>().onClick.AddListener(OnClick);
        tvbtn.tvonchoose = OnChoose;
    }

    public void Refresh(int id)
    {
        this.index = id;
        transform.FindChild("nickname").GetComponent<Text>().text = "角色名：" + (gamearchiving.Name);
        transform.FindChild("time").GetComponent<Text>().text = "最后更新时间:" + gamearchiving.LastWriteTime.ToShortDateString() + " " + gamearchiving.LastWriteTime.ToShortTimeString();
        // isSameDevice picks which threshold and counter pair is read; a threshold of 0 leaves the
        // count label empty instead of showing a number.
        if (isSameDevice)
        {
            if (ServerSaveData.GetInstance().conf.SameDeviceAccessTimesThreshold == 0)
            {
                transform.FindChild("count").GetComponent<Text>().text = string.Empty;
            }
            else
            {
                int remaining = ServerSaveData.GetInstance().conf.SameDeviceAccessTimesThreshold - gamearchiving.SameDeviceAccessTimes;
                // Clamped so overuse shows 0: a threshold of 3 with 5 recorded accesses gives -2,
                // which is displayed as 0.
                if (remaining < 0)
                {
                    remaining = 0;
                }
                transform.FindChild("count").GetComponent<Text>().text = "剩余找回次数:" + remaining;
            }
        }
        else if (ServerSaveData.GetInstance().conf.DifferentDeviceAccessTimesThreshold == 0)
        {
            transform.FindChild("count").GetComponent<Text>().text = string.Empty;
        }
        else
        {
            int remaining = ServerSaveData.GetInstance().conf.DifferentDeviceAccessTimesThreshold - gamearchiving.DifferentDeviceAccessTimes;
            if (remaining < 0)
            {
                remaining = 0;
            }
            transform.FindChild("count").GetComponent<Text>().text = "剩余找回次数:" + remaining;
        }
    }

    void OnChoose(object obj)
    {
        SaveListPanel.GetInstance().chooseItem(index, true);
    }

    void OnClick()
    {
        SaveDetailPanel.GetInstance().Refresh(gamearchiving);
    }
}

public class SaveListIconComparor : IComparer<SaveListIcon>
{
    public int Compare(SaveListIcon x, SaveListIcon y)
    {
        // Rows in the same device group are ordered by LastWriteTime with the latest first; across
        // groups, the same-device row always sorts ahead.
        if (x.isSameDevice == y.isSameDevice)
        {
            if (x.gamearchiving.LastWriteTime > y.gamearchiving.LastWriteTime)
            {
                return -1;
            }
            else if (x.gamearchiving.LastWriteTime == y.gamearchiving.LastWriteTime)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            if (x.isSameDevice && !y.isSameDevice)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }
}
