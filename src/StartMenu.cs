/*
 * Drives the game's start screen: on wake it records itself as the shared instance, initialises
 * the SDK and payment singletons, pulls storage paths and device identifiers from an Android
 * plugin into GameManager, and wires the start, find-back and exit buttons. Start then fetches
 * announcements and picks either the "save" or the "nosave" button group, handing the visible
 * buttons to the ControlUITV component for remote-control navigation. Both start buttons, and in
 * the no-save layout any direction key, lead to GotoMain, which goes through the loading scene to
 * "main". Update forwards Home and P key presses to the same Android plugin.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GSDKUnityLib;

/// <summary>
/// 游戏开始菜单控制UI
/// </summary>
public class StartMenu : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start before either button-layout method runs, and both layout methods use it.
    /// </summary>
    private ControlUITV control;          //按键控制
    private Transform startbtn;
    private Transform startBtn2;
    private Transform findBackBtn;

    /// <summary>
    /// 显示的按钮控制逻辑
    /// </summary>
    public List<ControlUITV> testlist;


    /// <summary>
    /// Set in Awake, so GetInstance returns null until this object has woken.
    /// </summary>
    private static StartMenu _instance;
    public static StartMenu GetInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        GSDK.Instance.Initialize(null);
        GSDKpay.GetInstance().Init();

        Debug.Log("GSDKChannelName " + GSDK.Instance.GSDKChannelName);

        UIControl.GetInstance().changeUIImmediatly(gameObject);

        // Every call in this block goes through Android Java classes. If one throws, for example
        // when not running on Android, the message is logged and startup continues, and the
        // GameManager fields assigned after the failing call keep their earlier values.
        try
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass js_storage = new AndroidJavaClass("com.daldemex.castle.Storage");


            //获取SDK外部路径
            string externalPath = js_storage.CallStatic<string>("GetExternalStoragePath", obj_Activity);
            //获取内部存储路径
            string internalPath = js_storage.CallStatic<string>("GetInternalStoragePath", obj_Activity);

            string externalSavePath = Path.Combine(externalPath, "savedata.db");//路径拼接
            string internalSavePath = Path.Combine(internalPath, "savedata.db");//路径拼接

            Debug.Log("通过安卓获取外部路径:" + externalSavePath);
            Debug.Log("通过安卓获取内部路径:" + internalSavePath);

            // Only the internal storage directory becomes the persistent data path; the two save
            // paths are just logged.
            GameManager.persistendatapath = internalPath;

            GameManager.serialNum = js_storage.CallStatic<string>("GetSerialNum", obj_Activity);
            GameManager.deviceID = js_storage.CallStatic<string>("GetAndroidID", obj_Activity);
        }
        catch (Exception e)
        {
            Debug.Log("路径获取错误" + e.Message);
        }
        // Runs after the Android lookups, whether or not they succeeded.
        GameManager.GetInstance().Init();
        startbtn = transform.FindChild("nosave/StartBtn");//游戏进入按钮 
        startBtn2 = transform.FindChild("save/startBtn2");

        startbtn.GetComponent<Button>().onClick.AddListener(GotoMain);
        startBtn2.GetComponent<Button>().onClick.AddListener(GotoMain);

        //设置按钮
        findBackBtn = transform.FindChild("save/findBackBtn");
        findBackBtn.GetComponent<Button>().onClick.AddListener(() => {
            SettingPanel.GetInstance().GetListBtn();
        });

        transform.FindChild("ExitBtn").GetComponent<Button>().onClick.AddListener(Exit);
        NoticeUI.GetInstance().Init(transform.FindChild("NoticeUI"));
        AnnoucePanel.GetInstance().Init(transform.FindChild("AnnoucePanel"));
        testHttp.GetInstance().Init();
    }

    void Start()
    {
        control = this.GetComponent<ControlUITV>();
        GetAnnouceList();
        // In the Windows editor the save layout is always shown, and the channel and save-data
        // checks are skipped.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            SetHaveSaveBtn();
            return;
        }

        // Internal-network builds and one named channel always get the single start button, the
        // same two cases in which GetAnnouceList skips the announcement request.
        if (GSDK.Instance.IsInternalNetworkPlatform() || GSDK.Instance.GSDKChannelName == "cyberTV")
        {
            SetNoSaveBtn();
        }
        else if (GameManager.GetInstance().savedata.account.saveaccount == "0" || GameManager.GetInstance().savedata.account.saveid == 0)
        {
            // Reached when the stored account string is "0" or the save id is 0. Either one alone
            // selects the save group with its find-back button.
            SetHaveSaveBtn();
        }
        else
        {
            SetNoSaveBtn();
        }

    }

    void Exit()
    {
        // When the platform supplies its own exit flow, that flow decides, and OnAppExiting runs
        // only if its callback reports true. Otherwise a confirmation notice is shown and
        // Application.Quit runs from its confirm callback.
        if (GSDK.Instance.hasPlatformExitGame())
        {
            GSDK.Instance.platformExitGame(exit =>
            {
                if (exit)
                {
                    GSDK.Instance.OnAppExiting();
                }
            });
        }
        else
        {
            NoticeUI.GetInstance().Refresh("是否退出游戏", () =>
            {
                Application.Quit();
            }, true, false);
        }
    }

    /// <summary>
    /// 获取公告信息
    /// </summary>
    public void GetAnnouceList()
    {
        if (GSDK.Instance.IsInternalNetworkPlatform() || GSDK.Instance.GSDKChannelName == "cyberTV")
        {
            return;
        }

        // The loading panel is shown before the notice request is sent.
        HttpLoadingPanel.GetInstance().Show(true);
        testHttp.GetInstance().GetNotice(result =>
        {
            List<Annouce> list = new List<Annouce>();
            for (int i = 0; i < result["data"].Count; i++)
            {
                string content = (string)result["data"][i]["content"];
                string title = (string)result["data"][i]["title"];
                // Only entries whose title ends in '*' are kept, with that one trailing star
                // removed: "Update*" becomes "Update", while a plain "Update" is dropped.
                if (title.EndsWith("*"))
                {
                    Annouce a = new Annouce();
                    a.title = title.Remove(title.Length - 1);
                    a.content = content;
                    list.Add(a);
                }
            }
            // An empty filtered list leaves the announcement panel untouched.
            if (list.Count > 0)
                AnnoucePanel.GetInstance().Refresh(list);
        });
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed from UIControl.controlList on every frame.
        testlist = UIControl.controlList;
        if (Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.P))
        {
            Debug.Log(" on enter home !");
            // A new Java class handle is created on each key press, and the plugin method receives
            // the current activity.
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass js_storage = new AndroidJavaClass("com.daldemex.castle.Storage");
            js_storage.CallStatic("responseKeyCodeHome", obj_Activity);
            Debug.Log(" Call enter home over ");
        }

        if (ControlUITV.GetKeyDownForChannel(KeyCode.Escape))
        {
        }
    }

    /// <summary>
    /// 设置界面有存档按钮显示
    /// </summary>
    void SetHaveSaveBtn()
    {
        // Only startBtn2 and findBackBtn become navigable, and StartBtn in the hidden group is
        // left out of the table.
        transform.FindChild("nosave").gameObject.SetActive(false);
        transform.FindChild("save").gameObject.SetActive(true);
        List<TVBtn> btn = new List<TVBtn>();
        btn.Add(startBtn2.GetComponent<TVBtn>());
        btn.Add(findBackBtn.GetComponent<TVBtn>());
        control.refreshButtonsTable(btn.ToArray(), btn.Count, btn.Count, 1, 0, 0);
    }

    /// <summary>
    /// 设置界面没有存档按钮显示
    /// </summary>
    void SetNoSaveBtn()
    {
        transform.FindChild("nosave").gameObject.SetActive(true);
        transform.FindChild("save").gameObject.SetActive(false);
        List<TVBtn> btn = new List<TVBtn>();
        btn.Add(startbtn.GetComponent<TVBtn>());
        // One lambda is assigned to all four direction actions, so in this layout any direction
        // key enters the game just as the start button does.
        control.upAction = control.downAction = control.leftAction = control.rightAction = obj =>
        {
            GotoMain();
        };
        control.refreshButtonsTable(btn.ToArray(), btn.Count, btn.Count, 1, 0, 0);
    }

    /// <summary>
    /// 进入主角界面
    /// </summary>
    public void GotoMain()
    {
        // The target scene name is stored before the loading scene is requested.
        Loading.LoadName = "main";
        Application.LoadLevel("loading");
    }
}
