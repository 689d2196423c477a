/*
 * Runs the main menu as a lazily created singleton that is not a MonoBehaviour, so Init must be
 * called once with the panel's root before anything else. Init binds the menu buttons, picks
 * button visibility by SDK channel, and adds a MonoComponent whose OnUpdate drives two timers. One
 * timer checks the cloud save every minute; the other cycles scrolling announcements from
 * GameManager's AnnounceList while this panel is on top. Each sub-panel button builds its panel
 * from a Resources prefab on first use and shows it every time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using GSDKUnityLib;
using LitJson;

public class MainPanel : PanelBase
{
    /// <summary>
    /// The single shared instance returned by GetInstance; every *Btn handler that parents to
    /// GetInstance().transform relies on Init having been run on this same object.
    /// </summary>
    private static MainPanel _instance;

    /// <summary>
    /// Compared with UIControl.NowShowControlUITV so the announcement countdown only advances while
    /// this panel is the visible one.
    /// </summary>
    private ControlUITV control;

    /// <summary>
    /// Added to the root in Init; it calls Update every frame and runs the ShowAnnounce coroutine.
    /// </summary>
    private MonoComponent mono;
    private Tweener announceTween;
    private Text announceText;

    public bool noticeunlocksave = false;

    /// <summary>
    /// Seconds the panel must be on top, after one announcement finishes scrolling, before the next
    /// one starts.
    /// </summary>
    private int checkAnnounceTimeConst = 60;//公告栏切换时间
    /// <summary>
    /// -1 means no announcement has been shown yet, so the first pick is random rather than
    /// sequential.
    /// </summary>
    private int announceIndex = -1;
    /// <summary>
    /// Countdown state: at 0 or above it ticks down, between -10 and 0 it starts a scroll, and -20
    /// marks a scroll in progress. The first announcement therefore appears after 3 visible
    /// seconds.
    /// </summary>
    private float checkAnnounceTime = 3;

    /// <summary>
    /// Starts at 0, so the first Update runs the save check immediately and then every 60 seconds.
    /// </summary>
    private float checkMinuteTime = 0;

    /// <summary>
    /// In minutes, compared against TotalMinutes since account.autoSaveTime.
    /// </summary>
    private int saveSpace = 20;//自动存档的时间间隔

    public MainPanel()
    {
    }

    //单例属性
    public static MainPanel GetInstance()
    {
        //如果静态对象为空时new出一个自己
        if (_instance == null)
        {
            _instance = new MainPanel();
        }

        return _instance;
    }

    /// <summary>
    /// Assigns transform and control first because RefreshSave, the button lookups and the back
    /// callback all read them.
    /// </summary>
    public void Init(Transform t)
    {
        transform = t;
        control = t.GetComponent<ControlUITV>();

        testHttp.GetInstance().Init();

        AccountPanel.GetInstance().Init(t.FindChild("AccountPanel"));
        PreparePanel.GetInstance().Init(t.FindChild("PreparePanel"));
        t.FindChild("CastleBtn").GetComponent<Button>().onClick.AddListener(CastleBtn);
        t.FindChild("ShopBtn").GetComponent<Button>().onClick.AddListener(ShopBtn);
        t.FindChild("LevelBtn").GetComponent<Button>().onClick.AddListener(LevelBtn);
        t.FindChild("TrainBtn").GetComponent<Button>().onClick.AddListener(TrainBtn);
        t.FindChild("PubBtn").GetComponent<Button>().onClick.AddListener(PubBtn);
        t.FindChild("RobBtn").GetComponent<Button>().onClick.AddListener(RobBtn);
        t.FindChild("ArenaBtn").GetComponent<Button>().onClick.AddListener(ArenaBtn);
        t.FindChild("CoinFacBtn").GetComponent<Button>().onClick.AddListener(CoinFacBtn);
        t.FindChild("GiftBtn").GetComponent<Button>().onClick.AddListener(GiftBtn);
        t.FindChild("SettingBtn").GetComponent<Button>().onClick.AddListener(SettingBtn);


        // On the internal network the gift-code button is hidden unless the channel is one of the
        // five listed; on any other network it is always shown.
        if (GSDKpay.IsInternalNetwork && GSDK.Instance.GSDKChannelName != "eGameINTV" && GSDK.Instance.GSDKChannelName != "HneGameTV" && GSDK.Instance.GSDKChannelName != "SceGameTV" && GSDK.Instance.GSDKChannelName != "AheGameTV" && GSDK.Instance.GSDKChannelName != "HbeGameTV")
        {
            t.FindChild("GiftBtn").gameObject.SetActive(false);
        }
        else
        {
            t.FindChild("GiftBtn").gameObject.SetActive(true);
        }


        t.FindChild("ExitBtn").GetComponent<Button>().onClick.AddListener(ExitBtn);

        // On this channel the shop button is hidden, and ExchangePanel is built once as a direct
        // child of the main root rather than under InitPanel.
        if (GSDK.Instance.GSDKChannelName == "SceGameTV")
        {
            t.FindChild("ShopBtn").gameObject.SetActive(false);
            if (ExchangePanel.GetInstance().transform == null)
            {
                GameObject tempprefab = Resources.Load("UI/Exchange") as GameObject;
                GameObject temp = Object.Instantiate(tempprefab) as GameObject;
                temp.SetActive(false);
                temp.transform.SetParent(GetInstance().transform);
                temp.name = "ExchangePanel";
                temp.transform.localScale = Vector3.one;
                temp.transform.localPosition = Vector3.zero;
                ExchangePanel.GetInstance().Init(temp.transform);
            }
        }

        // false only updates the settings button and its lock; it never turns on the red dot here.
        RefreshSave(false);

        mono = t.gameObject.AddComponent<MonoComponent>();
        mono.OnUpdate = Update;
        // When the UI returns to this panel, a pending noticeunlocksave request shows
        // NoticeUnlockSave exactly once, because the flag is cleared before showing.
        transform.GetComponent<ControlUITV>().onPanelBack = () => {
            if (noticeunlocksave)
            {
                noticeunlocksave = false;
                NoticeUnlockSave.GetInstance().Show(true);
            }
        };

        announceText = transform.FindChild("AnnouceUI/Text").GetComponent<Text>();
    }

    /// <summary>
    /// Called once a minute from Update. It returns early unless an account exists, meaning pay,
    /// saveaccount and saveid all differ from zero/"0". Otherwise it uploads once at least
    /// saveSpace minutes have passed: with autoSaveTime 10:00, a check at 10:20 gives 20 ≥ 20 and
    /// calls SaveGame.
    /// </summary>
    private void doSaveUpdate()
    {
        //判断是否已经创过角色
        if (GameManager.GetInstance().savedata.account.pay == 0 || GameManager.GetInstance().savedata.account.saveaccount == "0" || GameManager.GetInstance().savedata.account.saveid == 0)
        {
            return;
        }

        //如果当前时间比最后保存的时间大
        if ((System.DateTime.Now - GameManager.GetInstance().savedata.account.autoSaveTime).TotalMinutes >= saveSpace)
        {
            //进行上传存档操作
            SaveGame();
        }
    }

    /// <summary>
    /// Public so other code can force an upload; it uses the same account guard as doSaveUpdate.
    /// The result arrives asynchronously through the callback, and only its status is logged.
    /// </summary>
    public void SaveGame()
    {
        //判断是否已经创过角色
        if (GameManager.GetInstance().savedata.account.pay == 0 || GameManager.GetInstance().savedata.account.saveaccount == "0" || GameManager.GetInstance().savedata.account.saveid == 0)
        {
            return;
        }

        ServerSaveData.GetInstance().UpdateSaveData(result =>
        {
            // A literal "Error" result skips parsing and logs nothing.
            if (!result.Equals("Error"))
            {
                Debug.Log("存档时间：" + System.DateTime.Now.ToString());

                // The reply must be JSON with an integer "status"; 0 is success and any other
                // value is logged as the error code.
                JsonData data = JsonMapper.ToObject(result);
                if ((int)data["status"] == 0)
                {
                    Debug.Log("存档成功！");
                }
                else
                {
                    Debug.LogError("存档失败！错误码：" + (int)data["status"]);
                }
            }
        });
    }

    /// <summary>
    /// Only reached when AnnounceList is non-empty. The first call picks a random index in [0,
    /// Count), since the integer Random.Range excludes the upper bound; later calls step forward
    /// and wrap. With Count 3 and index 2, the next index is 3, which wraps to 0.
    /// </summary>
    private void SetAnnounceIndex()
    {
        if (announceIndex == -1)
        {
            announceIndex = Random.Range(0, GameManager.GetInstance().AnnounceList.Count);
        }
        else
        {
            announceIndex++;
            if (announceIndex >= GameManager.GetInstance().AnnounceList.Count)
            {
                announceIndex = 0;
            }
        }
    }

    /// <summary>
    /// Sizes the text box at 25 units per character and places it at x 571. After 3 seconds it
    /// scrolls left linearly over 15 seconds to 571 − 1136 − preferredWidth; a width of 400 ends at
    /// x −965. On completion it hides the bar and restarts the 60-second countdown.
    /// </summary>
    IEnumerator ShowAnnounce()
    {
        SetAnnounceIndex();
        announceText.text = GameManager.GetInstance().AnnounceList[announceIndex];
        announceText.GetComponent<RectTransform>().sizeDelta = new Vector2(announceText.text.Length * 25,93.4f);
        announceText.transform.localPosition = new Vector3(571,107);
        announceText.transform.parent.gameObject.SetActive(true);
        // The text rests at its start position before moving, and the countdown stays at -20
        // throughout.
        yield return new WaitForSeconds(3);
        int targetx = (int)announceText.transform.localPosition.x - 1136 - (int)announceText.preferredWidth;
        announceTween = announceText.transform.DOLocalMoveX(targetx, 15).SetEase(Ease.Linear).OnComplete(() =>
        {
            announceText.transform.parent.gameObject.SetActive(false);
            checkAnnounceTime = checkAnnounceTimeConst;
        });
    }

    /// <summary>
    /// With an empty AnnounceList nothing happens and the countdown stays frozen. A frame that
    /// takes the countdown just below zero (0.01 − 0.016 = −0.006) falls inside (−10, 0) on the
    /// next frame and starts a scroll.
    /// </summary>
    private void CheckAnnounce()
    {
        if (GameManager.GetInstance().AnnounceList.Count > 0)
        {
            if (checkAnnounceTime >= 0 && UIControl.NowShowControlUITV == control)
            {
                checkAnnounceTime -= Time.deltaTime;
            }
            else if (checkAnnounceTime < 0 && checkAnnounceTime > -10)
            {
                // −20 lies outside both branches, so no second coroutine starts until the tween's
                // OnComplete sets the countdown back to 60.
                checkAnnounceTime = -20;
                mono.StartCoroutine(ShowAnnounce());
            }
        }
    }

    /// <summary>
    /// The minute timer runs whether or not this panel is on top; only the announcement countdown
    /// depends on visibility.
    /// </summary>
    private void Update()
    {
        checkMinuteTime -= Time.deltaTime;
        if (checkMinuteTime < 0)
        {
            checkMinuteTime = 60;
            doSaveUpdate();
        }

        CheckAnnounce();
    }

    /// <summary>
    /// Uses the platform's own exit flow when the SDK provides one and exits only if it reports
    /// true; otherwise it asks for confirmation before Application.Quit.
    /// </summary>
    private void ExitBtn()
    {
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
            NoticeUI.GetInstance().Refresh("是否确认退出游戏", () => {
                Quit();
            }, true, false);
        }
    }

    private void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Every panel opener below follows the same pattern: load the prefab, keep it inactive, parent
    /// it under the root (usually InitPanel), reset its scale and position, and Init it once; later
    /// presses only call Show.
    /// </summary>
    private void GiftBtn()
    {
        if (GiftCodePanel.GetInstance().transform == null)
        {
            GameObject tempprefab = Resources.Load("UI/GiftCodePanel") as GameObject;
            GameObject temp = Object.Instantiate(tempprefab) as GameObject;
            temp.SetActive(false);
            temp.transform.SetParent(GetInstance().transform.FindChild("InitPanel"));
            temp.name = "GiftCodePanel";
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            GiftCodePanel.GetInstance().Init(temp.transform);
        }
        GiftCodePanel.GetInstance().Show(true);
    }

    private void ShopBtn()
    {
        if (ShopUI.GetInstance().transform == null)
        {
            GameObject tempprefab = Resources.Load("UI/ShopPanel") as GameObject;
            GameObject temp = Object.Instantiate(tempprefab) as GameObject;
            temp.SetActive(false);
            temp.transform.SetParent(GetInstance().transform.FindChild("InitPanel"));
            temp.name = "ShopPanel";
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            ShopUI.GetInstance().Init(temp.transform);
        }
        ShopUI.GetInstance().Show(true);
    }

    /// <summary>
    /// Settings open with a save account and id, or with any payment. A paying player without a
    /// save account passes here, yet SaveGame still returns early for them.
    /// </summary>
    public void SettingBtn()
    {
        if ((GameManager.GetInstance().savedata.account.saveaccount != "0" && GameManager.GetInstance().savedata.account.saveid != 0) || GameManager.GetInstance().savedata.account.pay != 0)//有账号
        {
            if (SettingPanel.GetInstance().transform == null)
            {
                GameObject tempprefab = Resources.Load("UI/SettingPanel") as GameObject;
                GameObject temp = Object.Instantiate(tempprefab) as GameObject;
                temp.SetActive(false);
                temp.transform.SetParent(GetInstance().transform.FindChild("InitPanel"));
                temp.name = "SettingPanel";
                temp.transform.localScale = Vector3.one;
                temp.transform.localPosition = Vector3.zero;
                SettingPanel.GetInstance().Init(temp.transform);
            }
            SettingPanel.GetInstance().Show(true);
        }
        else
        {
            // Confirming the prompt opens the shop through ShopBtn.
            NoticeUI.GetInstance().Refresh("充值任意金额开启云存档功能!", () =>
            {
                ShopBtn();
            },false,false);
        }
    }

    public void CastleBtn()
    {
        if (CastleUpPanel.GetInstance().transform == null)
        {
            GameObject tempprefab = Resources.Load("UI/CastleUpPanel") as GameObject;
            GameObject temp = Object.Instantiate(tempprefab) as GameObject;
            temp.SetActive(false);
            temp.transform.SetParent(GetInstance().transform.FindChild("InitPanel"));
            temp.name = "CastleUpPanel";
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            CastleUpPanel.GetInstance().Init(temp.transform);
        }
        CastleUpPanel.GetInstance().Show(true);
    }

    public void LevelBtn()
    {
        if (LevelPanel.GetInstance().transform == null)
        {
            GameObject tempprefab = Resources.Load("UI/LevelPanel") as GameObject;
            GameObject temp = Object.Instantiate(tempprefab) as GameObject;
            temp.SetActive(false);
            // transform here is the singleton's own, the same object GetInstance().transform
            // refers to in the openers above.
            temp.transform.SetParent(transform.FindChild("InitPanel"));
            temp.name = "LevelPanel";
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            LevelPanel.GetInstance().Init(temp.transform);
        }
        LevelPanel.GetInstance().Show(true);
    }

    public void TrainBtn()
    {
        if (TrainPanel.GetInstance().transform == null)
        {
            GameObject tempprefab = Resources.Load("UI/TrainPanel") as GameObject;
            GameObject temp = Object.Instantiate(tempprefab) as GameObject;
            temp.SetActive(false);
            temp.transform.SetParent(transform.FindChild("InitPanel"));
            temp.name = "TrainPanel";
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            TrainPanel.GetInstance().Init(temp.transform);
        }
        TrainPanel.GetInstance().Show(true);
    }

    public void PubBtn()
    {
        if (PubPanel.GetInstance().transform == null)
        {
            GameObject tempprefab = Resources.Load("UI/PubPanel") as GameObject;
            GameObject temp = Object.Instantiate(tempprefab) as GameObject;
            temp.SetActive(false);
            temp.transform.SetParent(transform.FindChild("InitPanel"));
            temp.name = "PubPanel";
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            PubPanel.GetInstance().Init(temp.transform);
        }
        PubPanel.GetInstance().Show(true);
    }

    private void RobBtn()
    {
        // Robbery is gated by account.unlockrob; while it is 0 only a notice is shown and no panel
        // is built.
        if (GameManager.GetInstance().savedata.account.unlockrob != 0)
        {
        if (RobPanel.GetInstance().transform == null)
        {
            GameObject tempprefab = Resources.Load("UI/RobPanel") as GameObject;
            GameObject temp = Object.Instantiate(tempprefab) as GameObject;
            temp.SetActive(false);
            temp.transform.SetParent(transform.FindChild("InitPanel"));
            temp.name = "RobPanel";
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            RobPanel.GetInstance().Init(temp.transform);
        }
        RobPanel.GetInstance().Show(true);
        }
        else
        {
            NoticeUI.GetInstance().Refresh("通关征战1-10后开启");
        }
    }

    private void ArenaBtn()
    {
        if (ArenaPanel.GetInstance().transform == null)
        {
            GameObject tempprefab = Resources.Load("UI/ArenaPanel") as GameObject;
            GameObject temp = Object.Instantiate(tempprefab) as GameObject;
            temp.SetActive(false);
            temp.transform.SetParent(transform.FindChild("InitPanel"));
            temp.name = "ArenaPanel";
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            ArenaPanel.GetInstance().Init(temp.transform);
        }
        ArenaPanel.GetInstance().Show(true);
    }

    private void CoinFacBtn()
    {
        if (GoldFactoryPanel.GetInstance().transform == null)
        {
            GameObject tempprefab = Resources.Load("UI/GoldFactoryPanel") as GameObject;
            GameObject temp = Object.Instantiate(tempprefab) as GameObject;
            temp.SetActive(false);
            temp.transform.SetParent(transform.FindChild("InitPanel"));
            temp.name = "GoldFactoryPanel";
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            GoldFactoryPanel.GetInstance().Init(temp.transform);
        }
        GoldFactoryPanel.GetInstance().Show(true);
    }

    /// <summary>
    /// Parented directly to the main root rather than InitPanel, as is SettingDesPanel below.
    /// </summary>
    public void OpenNamePanel()
    {
        if (NamePanel.GetInstance().transform == null)
        {
            GameObject tempprefab = Resources.Load("UI/NamePanel") as GameObject;
            GameObject temp = Object.Instantiate(tempprefab) as GameObject;
            temp.SetActive(false);
            temp.transform.SetParent(transform);
            temp.name = "NamePanel";
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            NamePanel.GetInstance().Init(temp.transform);
        }
        NamePanel.GetInstance().Show(true);
    }

    public void OpenSettingDesPanel()
    {
        if (SettingDesPanel.GetInstance().transform == null)
        {
            GameObject tempprefab = Resources.Load("UI/SettingDesPanel") as GameObject;
            GameObject temp = Object.Instantiate(tempprefab) as GameObject;
            temp.SetActive(false);
            temp.transform.SetParent(transform);
            temp.name = "SettingDesPanel";
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            SettingDesPanel.GetInstance().Init(temp.transform);
        }
        SettingDesPanel.GetInstance().Show(true);
    }

    /// <summary>
    /// A different panel from GiftCodePanel, which GiftBtn opens.
    /// </summary>
    public void OpenGift()
    {
        if (GiftPanel.GetInstance().transform == null)
        {
            GameObject tempprefab = Resources.Load("UI/GiftPanel") as GameObject;
            GameObject temp = Object.Instantiate(tempprefab) as GameObject;
            temp.SetActive(false);
            temp.transform.SetParent(transform.FindChild("InitPanel"));
            temp.name = "GiftPanel";
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            GiftPanel.GetInstance().Init(temp.transform);
        }
        GiftPanel.GetInstance().Show(true);
    }

    //刷新所有红点
    public void RefreshRedPoint()
    {
        //金币工厂红点
        bool cfred = false;
        // Coin factory dot. While an upgrade time is stored (not "0"), the dot lights once that
        // time has passed, and an unparseable time leaves it off. Otherwise it lights when savings
        // exactly equal maxcoin for the account's toprank.
        if (GameManager.GetInstance().savedata.coinfactorysave != null)
        {
            if (GameManager.GetInstance().savedata.coinfactorysave.uplvtime != "0")
            {
                System.DateTime dt;

                if (System.DateTime.TryParse(GameManager.GetInstance().savedata.coinfactorysave.uplvtime, out dt))
                {
                    // A time span of zero or less means the stored finish time is now or in the
                    // past.
                    System.TimeSpan ts = dt - System.DateTime.Now;
                    if (ts.TotalSeconds <= 0)
                    {
                        cfred = true;
                    }
                }
            }
            else
            {
                CoinFacInfo temp = GameManager.GetInstance().GetCoinFacInfoById(GameManager.GetInstance().savedata.account.toprank);
                if (temp.maxcoin == GameManager.GetInstance().savedata.coinfactorysave.coinsavings)
                {
                    cfred = true;
                }
            }
        }
        transform.FindChild("CoinFacBtn/red").gameObject.SetActive(cfred);

        //升级红点
        bool trainred = false;
        // Training dot. A stored updatetime is parsed with DateTime.Parse, which throws on a
        // malformed string, unlike the TryParse used above.
        if (GameManager.GetInstance().savedata.trainsave.updatetime != "0")
        {
            System.DateTime dt = System.DateTime.Parse(GameManager.GetInstance().savedata.trainsave.updatetime);
            System.TimeSpan ts = dt-System.DateTime.Now;
            if (ts.TotalSeconds <= 0)
            {
                trainred = true;
            }
        }
        else if(GameManager.GetInstance().savedata.trainsave.heroid != 0)
        {
            HeroSave temp = GameManager.GetInstance().GetHeroSaveInfo(GameManager.GetInstance().savedata.trainsave.heroid);
            float time = GameManager.GetInstance().GetHeroUpdateTime(temp.lv,GameManager.GetInstance().savedata.trainsave.targetlv);
            System.DateTime dt2 = System.DateTime.Parse(GameManager.GetInstance().savedata.trainsave.traintime).AddMinutes(time);
            System.TimeSpan ts = dt2 - System.DateTime.Now;
            if (ts.TotalSeconds <= 0)
            {
                trainred = true;
            }
        }
        transform.FindChild("TrainBtn/red").gameObject.SetActive(trainred);
    }

    public void RefreshRob()
    {
        // The lock icon shows exactly while unlockrob is 0, matching the gate in RobBtn.
        transform.FindChild("RobBtn/lock").gameObject.SetActive(GameManager.GetInstance().savedata.account.unlockrob==0);
    }

    /// <summary>
    /// Internal-network platforms and cyberTV hide the settings button entirely. Elsewhere it shows
    /// with a lock unless unlocked by the same rule as SettingBtn. b set to true lights the red
    /// dot; false leaves its current state alone.
    /// </summary>
    public void RefreshSave(bool b)
    {
        if (GSDK.Instance.IsInternalNetworkPlatform() || GSDK.Instance.GSDKChannelName == "cyberTV")//如果是内网渠道
        {
            transform.FindChild("SettingBtn").gameObject.SetActive(false);
        }
        else
        {
            bool unlocked = ((GameManager.GetInstance().savedata.account.saveaccount != "0" && GameManager.GetInstance().savedata.account.saveid != 0) || GameManager.GetInstance().savedata.account.pay != 0);
            
            transform.FindChild("SettingBtn").gameObject.SetActive(true);
            transform.FindChild("SettingBtn/lock").gameObject.SetActive(!unlocked);
            if (b)
            {
                transform.FindChild("SettingBtn/red").gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// The robbery lock is refreshed every time the panel is shown or hidden.
    /// </summary>
    public override void Show(bool b)
    {
        base.Show(b);
        RefreshRob();
    }
}
