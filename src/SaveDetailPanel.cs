/*
 * Shows a summary of one cloud save and, on confirmation, replaces the current game with it.
 * Refresh stores the GameArchiving record and fetches its data through ServerSaveData; on success
 * the panel is shown and filled with coins, diamonds, furthest level, nickname, rank icon and star
 * lights. The restore button asks for confirmation, fetches the save again, hands it to
 * GameManager, marks it on the server and then reloads through the loading scene. The panel is a
 * lazily created singleton whose GameObject is built from a prefab in Show and destroyed on hide.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SaveDetailPanel : PanelBase {

    /// <summary>
    /// Created once by GetInstance and kept after its GameObject is destroyed; gamearchiving keeps
    /// the last record passed to Refresh.
    /// </summary>
    static SaveDetailPanel Instance;
    AccountPanel accountUI;
    GameArchiving gamearchiving;
    public static SaveDetailPanel GetInstance() {
        if (Instance == null) {
            Instance = new SaveDetailPanel();
        }
        return Instance;
    }

    /// <summary>
    /// Called from Show right after the prefab is instantiated: the close button hides and destroys
    /// the panel, and findBackBtn asks for confirmation before restoring.
    /// </summary>
    public void Init(Transform t) {
        transform = t;
        ControlUITV mycontrolui = transform.GetComponent<ControlUITV>();

        Transform closeBtnT = t.FindChild("CloseBtn");
        closeBtnT.GetComponent<Button>().onClick.AddListener(() => {
            Show(false);
        });
        List<TVBtn> list = new List<TVBtn>();
        list.Add(t.FindChild("findBackBtn").GetComponent<TVBtn>());
        t.FindChild("findBackBtn").GetComponent<Button>().onClick.AddListener(OnClick);
    }
    public void Refresh(GameArchiving ga) {
        gamearchiving = ga;
        // The callback gets the raw response text. The literal "Error" marks a failed request and
        // shows the no-internet notice; a reply with a nonzero status neither shows nor updates
        // the panel.
        ServerSaveData.GetInstance().LoadSaveData(gamearchiving, (result) => {
            if (!result.Equals("Error")) {
                JsonData re = JsonMapper.ToObject(result);
                if ((int)re["status"] == 0) {
                    Show(true);
                    // The inner data value holds the save as JSON text, which is why it is turned
                    // into a string and parsed a second time.
                    JsonData data = re["data"]["data"];
                    JsonData load_save = JsonMapper.ToObject(data.ToString());
                    SaveData savedata = GameManager.GetInstance().GetSaveFromNet(load_save);
                    transform.FindChild("money/coin").GetComponent<Text>().text = savedata.account.coin + "";
                    transform.FindChild("money/diamond").GetComponent<Text>().text = savedata.account.diamond + "";
                    int maxlvl = 0;
                    for (int i = 0; i < savedata.levelsaves.Count; i++) {
                        if (savedata.levelsaves[i].id >= maxlvl) {
                            maxlvl = savedata.levelsaves[i].id;
                        }
                    }
                    // The highest stored level id plus 1 is shown in chapters of 20. For a highest
                    // id of 24, maxlvl is 25: chapter (24)/20+1 = 2 and level 25%20 = 5, giving
                    // "第2章5关". With no level saves the result is chapter 1, level 1. Chapters are
                    // capped at 10.
                    maxlvl++;
                    int maxchapter = (maxlvl - 1) / 20 + 1;
                    if (maxchapter > 10) {
                        maxchapter = 10;
                    }
                    int maxlevel = maxlvl % 20;
                    if (maxlevel == 0) {
                        maxlevel = 20;
                    }
                    transform.FindChild("levelrecord").GetComponent<Text>().text = "第" + maxchapter + "章" + maxlevel + "关";
                    RankInfo rinfo = GameManager.GetInstance().GetRankInfo(savedata.account.rank);
                    transform.FindChild("detail/name").GetComponent<Text>().text = savedata.account.nickname;
                    Image icon = transform.FindChild("detail/icon").GetComponent<Image>();
                    icon.sprite = GameManager.GetInstance().GetSprite("UI/rank/" + rinfo.pic);
                    icon.SetNativeSize();
                    List<GameObject> light = new List<GameObject>();
                    // Each child of detail/light is one star. The first rankstar children are
                    // switched on and the rest off, so rankstar 2 with five children lights two,
                    // and a value above the child count lights all of them.
                    foreach (Transform t in transform.FindChild("detail/light")) {
                        light.Add(t.gameObject);
                    }
                    transform.FindChild("detail/rank").GetComponent<Text>().text = rinfo.name; 
                    for (int i = 0; i < light.Count; i++) {
                        if (i < savedata.account.rankstar) {
                            light[i].SetActive(true);
                        } else {
                            light[i].SetActive(false);
                        }
                    }
                }
            } else {
                GameManager.GetInstance().NoticeNoInternet(null);
            }
        });
    }
    /// <summary>
    /// Fetches the save again instead of reusing what Refresh displayed, so the restore applies
    /// whatever the server holds when the player confirms.
    /// </summary>
    void RestoreSaveConnect() {
        ServerSaveData.GetInstance().LoadSaveData(gamearchiving, (result) => {
            if (!result.Equals("Error")) {
                RestoreSave(result);
            } else {
                GameManager.GetInstance().NoticeNoInternet(null);
            }
        });
    }
    void RestoreSave(string result) {
        JsonData re = JsonMapper.ToObject(result);
        if ((int)re["status"] == 0) {
            JsonData data = re["data"]["data"];
            JsonData load_save = JsonMapper.ToObject(data.ToString());
            // The save, account and id are applied before the server mark, so they stay in
            // GameManager even when the mark fails and no reload follows.
            GameManager.GetInstance().RestoreSave(load_save);
            GameManager.GetInstance().SetSaveAccount(gamearchiving.Account);
            GameManager.GetInstance().SetSaveID((int)gamearchiving.ID);
            //标记存档已经回记一次
            ServerSaveData.GetInstance().Mark((markresult) => {
                if (!markresult.Equals("Error")) {
                    re = JsonMapper.ToObject(markresult);
                    if ((int)re["status"] == 0) {
                        Reload();
                    } else {
                        if (gamearchiving.Device == GameManager.deviceID) {
                            Reload();
                        }
                    }
                } else {
                    Debug.LogError("网络故障！增加回档次数失败！");
                }
            });
        }
    }
    /// <summary>
    /// Closes the panels tied to the old save. SettingPanel is hidden and AccountPanel's money and
    /// name are refreshed only when those panels currently have a transform. It then sets main as
    /// the target of the loading scene and loads that scene.
    /// </summary>
    private void Reload() {
        Show(false);
        SaveListPanel.GetInstance().Show(false);
        if (SettingPanel.GetInstance().transform != null) {
            SettingPanel.GetInstance().Show(false);
        }
        if (AccountPanel.GetInstance().transform != null) {
            AccountPanel.GetInstance().RefreshMoney();
            AccountPanel.GetInstance().RefreshName();
        }
        Loading.LoadName = "main";
        Application.LoadLevel("loading");
    }
    public void OnClick() {
        // RestoreSaveConnect runs only if the player accepts the replacement warning.
        NoticeUI.GetInstance().Refresh("是否要恢复成这个存档,恢复后现有存档将被替换！", RestoreSaveConnect, true, false);
    }
    public override void Show(bool b) {
        // Rebuilds the panel from the UI/SaveDetailPanel prefab whenever no instance exists,
        // including after an earlier Show(false) destroyed it. The new panel goes under MainPanel
        // when that exists, otherwise under the object named UI.
        if (transform == null) {
            Transform parent;
            if (MainPanel.GetInstance().transform != null) {
                parent = MainPanel.GetInstance().transform;
            } else {
                parent = GameObject.Find("UI").transform;
            }
            GameObject prefab = Resources.Load("UI/SaveDetailPanel") as GameObject;
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            go.SetActive(false);
            go.transform.SetParent(parent);
            go.name = "SaveDetailPanel";
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            Init(go.transform);
        }

        // Hiding also removes the panel from UIControl and destroys its GameObject, so every
        // reopen starts from a fresh copy of the prefab.
        base.Show(b);
        if (b) {
            UIControl.GetInstance().addUI(transform.gameObject);
        } else {
            UIControl.GetInstance().closeUI(transform.gameObject);
            GameObject.Destroy(transform.gameObject);
        }
    }
}
