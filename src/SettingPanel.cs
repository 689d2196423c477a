/*
 * Settings panel that binds the local save to a server account and keeps it in sync. Init wires
 * the buttons and calls Refresh, which picks a display state from the locally stored account and
 * then either uploads the save or shows its last write time. Uploads go through UpdateSave, whose
 * callback reads the JSON status and switches to the normal, network-error or bound-elsewhere
 * state. Login and GetListBtn start the GSDK WX login outside the Windows editor and use a fixed
 * account name inside it. Each state pairs SetControllerState with a refreshButtonsTable call, so
 * TV navigation only reaches the buttons that are visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GSDKUnityLib.Account.WXLogin;
using GSDKUnityLib;
using LitJson;
using DG;
using DG.Tweening;

public class SettingPanel : PanelBase
{
    private bool broken = false;
    private static SettingPanel _instance;
    /// <summary>
    /// Starts at -10 so the first click always passes the 10-second check in UpdateBtn, since
    /// realtimeSinceStartup is never negative.
    /// </summary>
    private int lastClickUpdateTime = -10;
    /// <summary>
    /// Added to the panel object in Init, with CloseBtn as its back button; every state change
    /// passes it the matching button list.
    /// </summary>
    private ControlUITV control;
    /// <summary>
    /// Formatted time from the last successful read, reused when a later request fails; null until
    /// one succeeds.
    /// </summary>
    private string lastWriteTime;
    /// <summary>
    /// Navigable buttons for state 0 (btns0), states 1 and 2 (btns1) and state 3 (btns2); each list
    /// must match the buttons SetControllerState makes visible.
    /// </summary>
    List<TVBtn> btns0 = new List<TVBtn>();
    List<TVBtn> btns1 = new List<TVBtn>();
    List<TVBtn> btns2 = new List<TVBtn>();

    public static SettingPanel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SettingPanel();
        }
        return _instance;
    }

    public void Init(Transform t)
    {
        this.transform = t;
        this.control = t.gameObject.AddComponent<ControlUITV>();
        Transform CloseBtn = t.FindChild("CloseBtn");
        CloseBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            Show(false);
        });
        this.control.backBtn = CloseBtn.gameObject;
        this.control.isGetOldBut = false;

        // Cleared first because the singleton outlives its panel object, which Show(false)
        // destroys, so Init can run again with a new Transform.
        btns0.Clear();
        btns1.Clear();
        btns2.Clear();
        btns0.Add(t.FindChild("SetAccountBtn").GetComponent<TVBtn>());
        btns0.Add(t.FindChild("desBtn").GetComponent<TVBtn>());
        btns1.Add(t.FindChild("updateBtn").GetComponent<TVBtn>());
        btns1.Add(t.FindChild("desBtn").GetComponent<TVBtn>());
        btns2.Add(t.FindChild("findBackBtn").GetComponent<TVBtn>());

        t.FindChild("SetAccountBtn").GetComponent<Button>().onClick.AddListener(Login);
        t.FindChild("updateBtn").GetComponent<Button>().onClick.AddListener(UpdateBtn);
        t.FindChild("findBackBtn").GetComponent<Button>().onClick.AddListener(GetListBtn);
        t.FindChild("desBtn").GetComponent<Button>().onClick.AddListener(DesBtn);
        // Runs last because it uses control and the button lists filled above.
        Refresh();
    }

    void Update()
    {
    }

    /// <summary>
    /// Hides every managed child, then shows the set for index: 0 unbound, 1 bound, 2 bound with a
    /// network error, 3 bound on another device.
    /// </summary>
    void SetControllerState(string s, int index)
    {
        Transform setAccountBtn = this.transform.FindChild("SetAccountBtn");
        Transform desBtn = this.transform.FindChild("desBtn");
        Transform note1 = this.transform.FindChild("note1");
        Transform accountName = this.transform.FindChild("accountname");
        Transform saveTime = this.transform.FindChild("savetime");
        Transform updateBtn = this.transform.FindChild("updateBtn");
        Transform findBackBtn = this.transform.FindChild("findBackBtn");
        Transform error = this.transform.FindChild("error");
        setAccountBtn.gameObject.SetActive(false);
        desBtn.gameObject.SetActive(false);
        note1.gameObject.SetActive(false);
        accountName.gameObject.SetActive(false);
        saveTime.gameObject.SetActive(false);
        updateBtn.gameObject.SetActive(false);
        findBackBtn.gameObject.SetActive(false);
        error.gameObject.SetActive(false);
        switch (index)
        {
            case 0:
                setAccountBtn.gameObject.SetActive(true);
                desBtn.gameObject.SetActive(true);
                note1.gameObject.SetActive(true);
                break;
            case 1:
                accountName.gameObject.SetActive(true);
                saveTime.gameObject.SetActive(true);
                desBtn.gameObject.SetActive(true);
                updateBtn.gameObject.SetActive(true);
                break;
            case 2:
                accountName.gameObject.SetActive(true);
                saveTime.gameObject.SetActive(true);
                desBtn.gameObject.SetActive(true);
                updateBtn.gameObject.SetActive(true);
                error.gameObject.SetActive(true);
                error.FindChild("note2").GetComponent<Text>().text = "网络异常" + '\n' + "请查看网络连接状态";
                break;
            case 3:
                accountName.gameObject.SetActive(true);
                saveTime.gameObject.SetActive(true);
                findBackBtn.gameObject.SetActive(true);
                error.gameObject.SetActive(true);
                error.FindChild("note2").GetComponent<Text>().text = "此存档已在其他设备绑定" + '\n' + "无法继续使用存档功能";
                break;
        }
    }

    void Refresh()
    {
        // Either a saveaccount of "0" or a saveid of 0 alone is enough to treat the account as
        // unbound and show state 0.
        if (GameManager.GetInstance().savedata.account.saveaccount == "0" || GameManager.GetInstance().savedata.account.saveid == 0)
        {
            SetControllerState("c1", 0);
            control.refreshButtonsTable(btns0.ToArray(),
                    btns0.Count,
                    btns0.Count,
                    0,
                    0,
                    0
                    );
        }
        else
        {
            SetControllerState("c1", 1);
            control.refreshButtonsTable(btns1.ToArray(),
                btns1.Count,
                btns1.Count,
                0,
                0,
                0
                );
            transform.FindChild("accountname").GetComponent<Text>().text = "账号ID：" + GameManager.GetInstance().savedata.account.saveaccount;
            // Placeholder text until RefreshLastWriteTime or the upload path replaces it.
            transform.FindChild("savetime").GetComponent<Text>().text = "???";
            // With a zero server ID the save is uploaded without a notice; otherwise only the
            // stored time is shown. On status 0 the upload callback calls Refresh again, which
            // repeats this check.
            if (ServerSaveData.GetInstance().gamearchiving.ID == 0)
            {
                UpdateSave(false);
            }
            else
            {
                RefreshLastWriteTime(true);
            }
        }
    }

    void DesBtn()
    {
        MainPanel.GetInstance().OpenSettingDesPanel();
    }


    void UpdateBtn()
    {
        // Allows one upload per 10 seconds: a click at 25.7 s stores 25 after truncation, so the
        // next accepted click comes at 35 s or later.
        if (Time.realtimeSinceStartup - lastClickUpdateTime >= 10)
        {
            lastClickUpdateTime = (int)Time.realtimeSinceStartup;
            UpdateSave(true);
        }
        else
        {
            NoticeUI.GetInstance().Refresh("点太快拉，请稍后再试");
        }
    }

    /// <summary>
    /// Lists the saves held by a login account in SaveListPanel; the Windows editor skips the login
    /// and uses a fixed name, and a cancelled login does nothing.
    /// </summary>
    public void GetListBtn()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            GSDK.Instance.ChangeWXLoginUUID();
            GSDK.Instance.StartWXLoginWithGUI(
                result =>
                {
                    switch (result.Status)
                    {
                        case EWXLoginResultStatus.Success:
                            SaveListPanel.GetInstance().Refresh("wx_" + result.wxAccountInfo.AccountID);
                            break;
                        case EWXLoginResultStatus.UserCancel:
                            break;
                        default:
                            GameManager.GetInstance().NoticeNoInternet("微信登录错误。result.Status:" + result.Status + "  =  " + (int)result.Status);
                            break;
                    }
                }
            );
        }
        else
        {
            SaveListPanel.GetInstance().Refresh("susu");
        }
    }

    /// <summary>
    /// On success it shows and caches the server's LastWriteTime; on failure it falls back to the
    /// cached text, or hides the label if nothing has been cached yet.
    /// </summary>
    void RefreshLastWriteTime(bool success)
    {
        if (success)
        {
            transform.FindChild("savetime").GetComponent<Text>().enabled = true;
            DateTime dt = ServerSaveData.GetInstance().gamearchiving.LastWriteTime;
            lastWriteTime = dt.ToShortDateString() + " " + dt.ToShortTimeString();
            transform.FindChild("savetime").GetComponent<Text>().text = "最后保存时间：" + lastWriteTime;
        }
        else
        {
            if (lastWriteTime != null)
            {
                transform.FindChild("savetime").GetComponent<Text>().enabled = true;
                transform.FindChild("savetime").GetComponent<Text>().text = "最后保存时间：" + lastWriteTime;
            }
            else
            {
                transform.FindChild("savetime").GetComponent<Text>().enabled = false;
            }
        }
    }

    /// <summary>
    /// shownotice controls whether the outcome is announced, so the automatic calls from Refresh
    /// and CreateAccount pass false and only the update button passes true.
    /// </summary>
    void UpdateSave(bool shownotice)
    {
        HttpLoadingPanel.GetInstance().Show(true);
        ServerSaveData.GetInstance().UpdateSaveData(result =>
        {
            // The literal "Error" marks a failed request; any other reply is parsed as JSON with
            // an integer status.
            if (result.Equals("Error"))
            {
                NoInternetRefresh();
                GameManager.GetInstance().NoticeNoInternet(null);
            }
            else
            {
                JsonData resultJd = JsonMapper.ToObject(result);
                if ((int)resultJd["status"] == 0)
                {
                    Refresh();
                    if (shownotice)
                    {
                        NoticeUI.GetInstance().Refresh("存档成功");
                    }
                }
                else
                {
                    // Status 4001 switches to state 3 with findBackBtn as the only navigable
                    // button; any other non-zero status keeps the current state and only shows a
                    // notice when asked.
                    if ((int)resultJd["status"] == 4001)
                    {
                        RefreshLastWriteTime(false);
                        SetControllerState("c1", 3);
                        control.refreshButtonsTable(btns2.ToArray(), btns2.Count, 1, 0, 0, 0);
                    }
                    if (shownotice)
                    {
                        NoticeUI.GetInstance().Refresh(ServerSaveData.GetInstance().GetNoticeByStatus((int)resultJd["status"]));
                    }
                }
            }
        });
    }

    /// <summary>
    /// State 2 keeps btns1 because updateBtn and desBtn stay visible, so the user can retry.
    /// </summary>
    void NoInternetRefresh()
    {
        Debug.Log("NoInternetRefresh");
        RefreshLastWriteTime(false);
        SetControllerState("c1", 2);
        control.refreshButtonsTable(btns1.ToArray(),
            btns1.Count,
            btns1.Count,
            0,
            0,
            0
            );
    }

    /// <summary>
    /// Binds a new account: outside the Windows editor the name is "wx_" plus the login's
    /// AccountID, inside it the fixed default; a cancelled login does nothing.
    /// </summary>
    void Login()
    {
        String accountname = "susu";
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            GSDK.Instance.ChangeWXLoginUUID();
            GSDK.Instance.StartWXLoginWithGUI(
                result =>
                {
                    switch (result.Status)
                    {
                        case EWXLoginResultStatus.Success:
                            accountname = "wx_" + result.wxAccountInfo.AccountID;
                            CreateAccount(accountname);
                            break;
                        case EWXLoginResultStatus.UserCancel:
                            break;
                        default:
                            NoticeUI.GetInstance().Refresh("登录发生错误" + (int)result.Status);
                            break;
                    }
                }
            );
        }
        else
        {
            CreateAccount(accountname);
        }
    }

    /// <summary>
    /// Stores the account name before the request is made. On status 0 the returned data fills
    /// gamearchiving, its ID is stored as the save ID, and UpdateSave(false) uploads the save and
    /// redraws through Refresh.
    /// </summary>
    private void CreateAccount(String n)
    {
        GameManager.GetInstance().SetSaveAccount(n);
        ServerSaveData.GetInstance().AddSaveData(result =>
        {
            if (!result.Equals("Error"))
            {
                JsonData resultJd = JsonMapper.ToObject(result);
                if ((int)resultJd["status"] == 0)
                {
                    Debug.Log("新建存档结果" + resultJd["data"].ToJson());
                    ServerSaveData.GetInstance().gamearchiving.ToGameArchiving(resultJd["data"]);
                    GameManager.GetInstance().SetSaveID((int)ServerSaveData.GetInstance().gamearchiving.ID);
                    NoticeUI.GetInstance().Refresh("绑定成功！");
                    UpdateSave(false);
                }
                else
                {
                    NoticeUI.GetInstance().Refresh("绑定失败" + '\n' + ServerSaveData.GetInstance().GetNoticeByStatus((int)resultJd["status"]));
                }
            }
            else
            {
                GameManager.GetInstance().NoticeNoInternet(null);
            }
        }
     );
    }

    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            UIControl.GetInstance().addUI(this.transform.gameObject);
        }
        else
        {
            UIControl.GetInstance().closeUI(this.transform.gameObject);
            // Because hiding destroys the panel object, Init must be given a new Transform before
            // the panel is shown again.
            GameObject.DestroyImmediate(this.transform.gameObject);
        }
    }
}
