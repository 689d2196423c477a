/*
 * Holds the config tables read from Data/localdata and the player's save, which Init loads from
 * savedata.db or, for a new game, from Data/newsave. Each method that changes the save writes the
 * whole save straight back to the file with WriteSave. BuildSave packs the parts into JSON through
 * their GetJson texts, and GetSaveFromNet reads that shape back with Items, Str, Int and Ints,
 * which give an empty list, null or 0 for missing keys. The cloud text and the file differ only in
 * the binding fields saveaccount and saveid, which Init and RestoreSave carry over by hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

/// <summary>
/// The config tables and the player's save. The save is one JSON object built from the GetJson
/// texts of LocalData.cs: "account", "herosaves", "pubsaves", "levelsaves", "trainsave",
/// "coinfactorysave", "castlesaves", "levelstarwardsaves", "paystrList". The cloud archive holds
/// that text; the local file savedata.db adds saveaccount and saveid to "account".
/// </summary>
public class GameManager
{
    /// <summary>
    /// Read once, when the type is first used; SavePath joins it with savedata.db.
    /// </summary>
    public static string persistendatapath = Application.persistentDataPath;
    public static string serialNum;
    /// <summary>
    /// ServerSaveData sends deviceID as the device field of its archive requests.
    /// </summary>
    public static string deviceID;

    /// <summary>
    /// Null until Init runs; the save-changing methods below read it or replace it.
    /// </summary>
    public SaveData savedata;
    public bool guiding;
    public List<string> AnnounceList = new List<string>();

    /// <summary>
    /// Filled by LoadLocalData; the lookups by id and GetHeroUpdateTime read it.
    /// </summary>
    private LocalData localdata;

    private static GameManager _instance;

    //单例属性
    public static GameManager GetInstance()
    {
        // Created on the first call, with no tables and no save until Init is called on it.
        if (_instance == null)
        {
            _instance = new GameManager();
        }

        return _instance;
    }

    /// <summary>
    /// Loads the config tables and the save. Without a save file the new game's save is read from
    /// Data/newsave and written at once.
    /// </summary>
    public void Init()
    {
        LoadLocalData();
        JsonData data;
        if (File.Exists(SavePath()))
        {
            data = JsonMapper.ToObject(File.ReadAllText(SavePath()));
        }
        else
        {
            // The bundled new-game save has the same shape as the file, so the code after this
            // reads both the same way.
            data = JsonMapper.ToObject((Resources.Load("Data/newsave") as TextAsset).text);
        }
        savedata = GetSaveFromNet(data);
        // Only the local file holds the binding; GetSaveFromNet leaves the save unbound.
        if (Str(data["account"], "saveaccount") != null)
        {
            savedata.account.saveaccount = Str(data["account"], "saveaccount");
        }
        // A missing saveid reads as 0, the same unbound value that GetSaveFromNet uses.
        savedata.account.saveid = Int(data["account"], "saveid");
        // Writing here creates savedata.db on a first start, so the next start takes the file
        // branch.
        WriteSave();
    }

    private static string SavePath()
    {
        return Path.Combine(persistendatapath, "savedata.db");
    }

    private void LoadLocalData()
    {
        JsonData data = JsonMapper.ToObject((Resources.Load("Data/localdata") as TextAsset).text);
        localdata = new LocalData();
        foreach (JsonData d in Items(data, "heros"))
        {
            RoleInfo info = new RoleInfo();
            info.id = Int(d, "id");
            info.name = Str(d, "name");
            // Quality is matched against the enum's member names, e.g. "blue" gives Quality.blue;
            // a missing quality makes Enum.Parse throw.
            info.quality = (Quality)Enum.Parse(typeof(Quality), Str(d, "quality"));
            localdata.heros.Add(info);
        }
        foreach (JsonData d in Items(data, "ranks"))
        {
            RankInfo info = new RankInfo();
            info.id = Int(d, "id");
            info.name = Str(d, "name");
            info.pic = Int(d, "pic");
            localdata.ranks.Add(info);
        }
        foreach (JsonData d in Items(data, "coinfacs"))
        {
            CoinFacInfo info = new CoinFacInfo();
            info.id = Int(d, "id");
            info.maxcoin = Int(d, "maxcoin");
            localdata.coinfacs.Add(info);
        }
        foreach (JsonData d in Items(data, "heroupdateinfos"))
        {
            HeroUpdateInfo info = new HeroUpdateInfo();
            info.id = Int(d, "id");
            // time goes through Str, so a JSON number is parsed from its text; a missing time
            // makes float.Parse throw.
            info.time = float.Parse(Str(d, "time"));
            localdata.heroupdateinfos.Add(info);
        }
    }

    /// <summary>
    /// 1-based place of the hero in the team, 0 when it is not in the team.
    /// </summary>
    public int IsOnBattle(int heroid)
    {
        // IndexOf finds the first match and gives -1 for none, which becomes 0; e.g. with teamlist
        // [5, 9], hero 9 gives 2.
        return savedata.account.teamlist.IndexOf(heroid) + 1;
    }

    public RoleInfo GetHeroInfo(int id)
    {
        // When no id matches, Find gives the element type's default (null for a class), so callers
        // must check the result.
        return localdata.heros.Find(r => r.id == id);
    }

    public HeroSave GetHeroSaveInfo(int id)
    {
        return savedata.herosaves.Find(h => h.id == id);
    }

    public CoinFacInfo GetCoinFacInfoById(int id)
    {
        return localdata.coinfacs.Find(c => c.id == id);
    }

    public RankInfo GetRankInfo(int rank)
    {
        return localdata.ranks.Find(r => r.id == rank);
    }

    /// <summary>
    /// Minutes from level lv to targetlv: the times of levels lv to targetlv - 1, e.g. 1 to 3 is
    /// the time of level 1 plus that of level 2.
    /// </summary>
    public float GetHeroUpdateTime(int lv, int targetlv)
    {
        float time = 0;
        foreach (HeroUpdateInfo info in localdata.heroupdateinfos)
        {
            // The range is half-open: lv 2 to 5 adds ids 2, 3 and 4, and a targetlv not above lv
            // adds nothing and gives 0.
            if (info.id >= lv && info.id < targetlv)
            {
                time += info.time;
            }
        }
        return time;
    }

    public Sprite GetSprite(string path)
    {
        // The as cast yields null when the asset is missing or is of another type.
        return Resources.Load(path) as Sprite;
    }

    public void NoticeNoInternet(string s)
    {
        // A null message falls back to the built-in network-error text.
        NoticeUI.GetInstance().Refresh(s == null ? "网络异常，请检查网络后重试" : s);
    }

    /// <summary>
    /// The save as the JSON text that the cloud archive holds.
    /// </summary>
    public string GetSaveJson()
    {
        return BuildSave().ToJson();
    }

    private JsonData BuildSave()
    {
        JsonData data = new JsonData();
        // Each part's GetJson text is parsed back into JsonData, so the parts nest as JSON objects
        // and arrays rather than as quoted strings.
        data["account"] = JsonMapper.ToObject(savedata.account.GetJson());
        data["herosaves"] = ToArray(savedata.herosaves.ConvertAll(s => s.GetJson()));
        data["pubsaves"] = ToArray(savedata.pubsaves.ConvertAll(s => s.GetJson()));
        data["levelsaves"] = ToArray(savedata.levelsaves.ConvertAll(s => s.GetJson()));
        data["trainsave"] = JsonMapper.ToObject(savedata.trainsave.GetJson());
        data["coinfactorysave"] = JsonMapper.ToObject(savedata.coinfactorysave.GetJson());
        data["castlesaves"] = ToArray(savedata.castlesaves.ConvertAll(s => s.GetJson()));
        data["levelstarwardsaves"] = ToArray(savedata.levelstarwardsaves.ConvertAll(s => s.GetJson()));
        data["paystrList"] = ToArray(savedata.paystrList.ConvertAll(s => s.GetJson()));
        return data;
    }

    /// <summary>
    /// Reads a save built by GetSaveJson. The result is unbound: saveaccount "0", saveid 0.
    /// </summary>
    public SaveData GetSaveFromNet(JsonData data)
    {
        SaveData save = new SaveData();
        JsonData a = data["account"];
        Account account = save.account;
        // These keys follow the account JSON that BuildSave takes from GetJson, e.g. Coin and
        // Diamond, not the field names.
        account.coin = Int(a, "Coin");
        account.diamond = Int(a, "Diamond");
        // Rank packs two numbers: "3,2" gives rank 3 and rankstar 2, and a missing or empty Rank
        // gives 0 for both.
        List<int> rank = Ints(Str(a, "Rank"));
        account.rank = rank.Count > 0 ? rank[0] : 0;
        account.rankstar = rank.Count > 1 ? rank[1] : 0;
        account.logindate = Str(a, "logindate");
        account.nickname = Str(a, "nickname");
        account.lead = Ints(Str(a, "Lead"));
        account.teamlist = Ints(Str(a, "Team"));
        account.robcount = Int(a, "robcount");
        account.robai = Int(a, "robai");
        account.toprank = Int(a, "toprank");
        account.unlockrob = Int(a, "unlockrob");
        account.UID = Str(a, "UID");
        account.UserAccountID = Int(a, "UserAccountID");
        account.pay = Int(a, "pay");
        account.newversion = Int(a, "newversion");
        // Init and RestoreSave set the binding again after this call.
        account.saveaccount = "0";

        foreach (JsonData d in Items(data, "herosaves"))
        {
            HeroSave hero = new HeroSave();
            hero.id = Int(d, "id");
            hero.lv = Int(d, "lv");
            hero.star = Int(d, "star");
            save.herosaves.Add(hero);
        }
        foreach (JsonData d in Items(data, "pubsaves"))
        {
            PubSave pub = new PubSave();
            pub.id = Int(d, "id");
            // A missing or unparsable refreshTime leaves DateTime.MinValue, because TryParse fails
            // without throwing.
            DateTime.TryParse(Str(d, "refreshTime"), out pub.refreshTime);
            pub.buytime = Int(d, "buytime");
            save.pubsaves.Add(pub);
        }
        foreach (JsonData d in Items(data, "levelsaves"))
        {
            LevelSave level = new LevelSave();
            level.id = Int(d, "id");
            level.star = Int(d, "star");
            save.levelsaves.Add(level);
        }

        // trainsave and coinfactorysave are single objects, indexed directly rather than through
        // Items, so the text must contain them.
        JsonData t = data["trainsave"];
        save.trainsave = new TrainSave();
        save.trainsave.lv = Int(t, "lv");
        save.trainsave.heroid = Int(t, "heroid");
        save.trainsave.updatetime = Str(t, "updatetime");
        save.trainsave.traintime = Str(t, "traintime");
        save.trainsave.targetlv = Int(t, "targetlv");

        JsonData c = data["coinfactorysave"];
        save.coinfactorysave = new CoinFactorySave();
        save.coinfactorysave.coinsavings = Int(c, "coinsavings");
        save.coinfactorysave.lasttimeonline = Str(c, "lasttimeonline");
        save.coinfactorysave.uplvtime = Str(c, "uplvtime");

        foreach (JsonData d in Items(data, "castlesaves"))
        {
            CastleSave castle = new CastleSave();
            castle.id = Int(d, "id");
            castle.lv = Int(d, "lv");
            save.castlesaves.Add(castle);
        }
        foreach (JsonData d in Items(data, "levelstarwardsaves"))
        {
            LevelStarRewardSave reward = new LevelStarRewardSave();
            reward.id = Int(d, "id");
            // stat is a comma list such as "1,0,1", read by Ints.
            reward.stat = Ints(Str(d, "stat"));
            save.levelstarwardsaves.Add(reward);
        }
        foreach (JsonData d in Items(data, "paystrList"))
        {
            paystrInfo pay = new paystrInfo();
            // The order's JSON keys differ from the field names: OrderIDStr, PropID and Count.
            pay.orderid = Str(d, "OrderIDStr");
            pay.propid = Str(d, "PropID");
            pay.count = Int(d, "Count");
            save.paystrList.Add(pay);
        }
        return save;
    }

    /// <summary>
    /// Replaces the save with a read one, keeping the current binding until the caller sets the
    /// archive's.
    /// </summary>
    public void RestoreSave(JsonData data)
    {
        SaveData save = GetSaveFromNet(data);
        // The save that was read comes back unbound, so the current binding is copied over before
        // the new save replaces savedata.
        save.account.saveaccount = savedata.account.saveaccount;
        save.account.saveid = savedata.account.saveid;
        savedata = save;
        WriteSave();
    }

    public void SetSaveAccount(string account)
    {
        savedata.account.saveaccount = account;
        WriteSave();
    }

    public void SetSaveID(int id)
    {
        savedata.account.saveid = id;
        WriteSave();
    }

    /// <summary>
    /// Records an order to check again later.
    /// </summary>
    public void InsertPayStr(paystrInfo info)
    {
        // Duplicates are not checked; FindPayStr later acts on the first entry with that orderid.
        savedata.paystrList.Add(info);
        WriteSave();
    }

    public void DeletePayStr(string orderid)
    {
        int i = FindPayStr(orderid);
        if (i >= 0)
        {
            savedata.paystrList.RemoveAt(i);
            WriteSave();
        }
    }

    public void UpdatePayStr(string orderid, int n)
    {
        int i = FindPayStr(orderid);
        if (i >= 0)
        {
            paystrInfo info = savedata.paystrList[i];
            // Storing the changed copy back at i keeps the change whether paystrInfo is a class or
            // a struct.
            info.count += n;
            savedata.paystrList[i] = info;
            WriteSave();
        }
    }

    public void UpdatePayStatus(string orderid, bool b)
    {
        int i = FindPayStr(orderid);
        if (i >= 0)
        {
            paystrInfo info = savedata.paystrList[i];
            info.hasSendMessage = b;
            savedata.paystrList[i] = info;
            WriteSave();
        }
    }

    private int FindPayStr(string orderid)
    {
        // A null orderid matches nothing, so the callers leave both the list and the file
        // untouched.
        return savedata.paystrList.FindIndex(p => orderid != null && p.orderid == orderid);
    }

    public void AddPay(int n)
    {
        savedata.account.pay += n;
        WriteSave();
    }

    public void AddDiamond(int n)
    {
        savedata.account.diamond += n;
        WriteSave();
        // Only Init sets transform, so the panel is refreshed only once its view exists; the save
        // is written either way.
        if (AccountPanel.GetInstance().transform != null)
        {
            AccountPanel.GetInstance().RefreshMoney();
        }
    }

    public void AddCoin(int n)
    {
        savedata.account.coin += n;
        WriteSave();
        if (AccountPanel.GetInstance().transform != null)
        {
            AccountPanel.GetInstance().RefreshMoney();
        }
    }

    /// <summary>
    /// Writes the save to savedata.db: the cloud text plus the binding (saveaccount, saveid).
    /// </summary>
    public void WriteSave()
    {
        JsonData data = BuildSave();
        // These two fields replace whatever GetJson put under the same keys, so the file always
        // holds the current binding.
        data["account"]["saveaccount"] = savedata.account.saveaccount;
        data["account"]["saveid"] = savedata.account.saveid;
        File.WriteAllText(SavePath(), data.ToJson());
    }

    private static JsonData ToArray(List<string> jsons)
    {
        JsonData array = new JsonData();
        // Typing the node as an array makes an empty list still write as [].
        array.SetJsonType(JsonType.Array);
        foreach (string json in jsons)
        {
            array.Add(JsonMapper.ToObject(json));
        }
        return array;
    }

    private static List<JsonData> Items(JsonData data, string key)
    {
        List<JsonData> items = new List<JsonData>();
        // A missing, null or non-array key gives an empty list, so the loops that read it run zero
        // times.
        if (data.ContainsKey(key) && data[key] != null && data[key].IsArray)
        {
            for (int i = 0; i < data[key].Count; i++)
            {
                items.Add(data[key][i]);
            }
        }
        return items;
    }

    private static string Str(JsonData data, string key)
    {
        if (!data.ContainsKey(key) || data[key] == null)
        {
            return null;
        }
        // ToString of a JSON number gives its digits, which Int then parses; a JSON string gives
        // its text.
        return data[key].ToString();
    }

    private static int Int(JsonData data, string key)
    {
        string s = Str(data, key);
        // A missing key reads as 0; text that is not a whole number makes int.Parse throw.
        return s == null ? 0 : int.Parse(s);
    }

    /// <summary>
    /// A comma list as GetJson packs it, e.g. "1,2,3".
    /// </summary>
    private static List<int> Ints(string s)
    {
        List<int> list = new List<int>();
        if (s == null)
        {
            return list;
        }
        foreach (string part in s.Split(','))
        {
            // Empty parts are skipped, so "" gives [] and "1,,2," gives [1, 2].
            if (part != "")
            {
                list.Add(int.Parse(part));
            }
        }
        return list;
    }
}
