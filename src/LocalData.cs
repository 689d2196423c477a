/*
 * Plain data holders for two kinds of state: game tables of heroes, monsters, levels, factories,
 * castles, AI opponents, ranks and name or tip strings, grouped in LocalData, and the player's
 * progress, grouped in SaveData. The table types only hold fields. The save types add GetJson
 * methods that fill a LitJson JsonData object and return its JSON text, one record per call.
 * Integer lists in save records are written as one comma-joined string rather than a JSON array,
 * and some keys are capitalised while others are not, so any reader must match these exact keys
 * and formats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalData
{
    /// <summary>
    /// Every table list starts empty, so reading one before it is filled gives zero entries rather
    /// than null.
    /// </summary>
    public List<RoleInfo> heros = new List<RoleInfo>();
    public List<RoleInfo> monsters = new List<RoleInfo>();
    public List<LevelInfo> levels = new List<LevelInfo>();
    public List<CoinFacInfo> coinfacs = new List<CoinFacInfo>();
    public List<TrainInfo> trains = new List<TrainInfo>();
    public List<HeroUpdateInfo> heroupdateinfos = new List<HeroUpdateInfo>();
    public List<CastleInfo> castleinfos = new List<CastleInfo>();
    public List<AIInfo> ais = new List<AIInfo>();
    public List<LevelStarReward> levelstarrewards = new List<LevelStarReward>();
    public List<RankInfo> ranks = new List<RankInfo>();
    public List<string> tiplist = new List<string>();
    public List<string> name01list = new List<string>();
    public List<string> name02list = new List<string>();
    public List<string> wrongnamelist = new List<string>();
}
public class Annouce
{
    public String title;
    public String content;
}
public class RankInfo
{
    public int id;
    public String name;
    public int pic;
}
public class AIInfo
{
    public int id;
    public int idshow;
    public int step;
    public int lv;
    public int star;
    public int rank;
    public string name;
    public int coin;
    public List<int> teamlist = new List<int>();
    /// <summary>
    /// Each AIInfo gets its own three-element array from this initializer, so changing one
    /// instance's entries never touches another's; all three start at 1.
    /// </summary>
    public int[] castlelv = { 1, 1, 1 };
    public int winper;
}
public class HeroUpdateInfo
{
    public int id;
    public float time;
    public int quickprice;
}
public class TrainInfo
{
    public int id;
    public int max;
    public int pricetype;
    public int price;
    public int needtime;
    public int quickprice;
}
public class CastleInfo
{
    public int id;
    public int def1;
    public int def2;
    public int att;
    public int pricetype;//0是金币 1是钻石
    public int price;
}
public class CoinFacInfo
{
    public int id;
    public int coinperhour;
    public int maxcoin;
    public int price;//升级提升钱
    public int needtime;//需要升级时间
    public int quickprice;//快速连接价格
}
public class RoleInfo
{
    public int id;
    public Quality quality;
    public String name;
    public int hp;//hp上限
    public String des;//注释
    public int att;//攻击力
    public int def;//防御力
    public float speed;//速度
    public float attcd;//攻击速度
    public float attdis;//攻击距离
    public String weapon;//武器
    public float attgrow;
    public float defgrow;
    public float hpgrow;
    public int pricetype;//价格类型  0为金币 1为钻石
    public int price;//价格
    public int cost;//占用人口
    public int callcount;//孵化次数
    public int callcd;//孵化间隔
    public int HpPotential;//hp潜力
    public int AttPotential;//attack潜力
    public int DefPotential;//defence潜力
    public List<int> callnum = new List<int>();
    public Vector3 pos;//士兵的位置
    /// <summary>
    /// Starts at 10 for every new RoleInfo, unlike the other numeric fields, which start at 0.
    /// </summary>
    public float uioffset = 10f;
    public bool boss = false;//是否是boss
}
public class LevelInfo
{
    public int id;//关卡id
    public String name;//名称
    public String des; //描述
    public int teammonster;//嘲讽兵id
    public int hp;
    public int def;
    public float monsterlv;
    public List<timemonsterStruct> timemonsterlist = new List<timemonsterStruct>();//出现兵的时间间隔
    public List<int> appearmonsterlist = new List<int>();//每场战斗出现的敌人
    public List<fixedtimemonster> fixedmonster = new List<fixedtimemonster>();
}
public class fixedtimemonster
{
    //持续多久
    public float timecounting;
    //持续时间
    public int duration;
    //这个事间段怪物的id
    public int monster;
}
public class LevelStarReward
{
    public int id;
    public List<List<Reward>> rewardList = new List<List<Reward>>();
}
public class RewardInfo {
    public RewardType type;
    public int count;
}

/// <summary>
/// 玩家存档部分
/// </summary>
public class SaveData {
    public Account account = new Account();
    public List<HeroSave> herosaves = new List<HeroSave>();
    public List<PubSave> pubsaves = new List<PubSave>();
    public List<LevelSave> levelsaves = new List<LevelSave>();
    /// <summary>
    /// Unlike the list members, trainsave and coinfactorysave start as null and must be assigned
    /// before their GetJson can be called.
    /// </summary>
    public TrainSave trainsave;
    public CoinFactorySave coinfactorysave;
    public List<CastleSave> castlesaves = new List<CastleSave>();
    public List<LevelStarRewardSave> levelstarwardsaves = new List<LevelStarRewardSave>();
	public List<paystrInfo> paystrList=new List<paystrInfo>();

}
public class Account {
    public int coin;
    public int diamond;
    public List<int> lead = new List<int>();
    public List<int> teamlist = new List<int>();
    public string logindate;
    public string nickname;
    public int robcount;
    public int robai;
    public int rank;
    public int rankstar;
    public int toprank;
    public int unlockrob;
    //cloud player account
    public string UID;
    public int UserAccountID;
    public int saveid;
    public string saveaccount;
    public int oldsaveid;
    /// <summary>
    /// GetJson does not write autoSaveTime, saveid, saveaccount or oldsaveid, so they are absent
    /// from its JSON text.
    /// </summary>
    public DateTime autoSaveTime;
    public int pay;
    public int newversion;
    /// <summary>
    /// Writes the account under fixed keys; Coin, Diamond, Rank, Lead and Team are capitalised
    /// while the rest are lower-case. Both lead and teamlist need at least one entry, because the
    /// trailing comma is cut with Remove(Length - 1) and on an empty string that call throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public string GetJson() {
        LitJson.JsonData tmp = new LitJson.JsonData();
        tmp["Coin"] = coin;
        tmp["Diamond"] = diamond;
        // rank and rankstar share one key as "rank,rankstar", so rank 3 with 2 stars is stored as
        // "3,2".
        tmp["Rank"] = rank + "," + rankstar;
        tmp["logindate"] = logindate;
        tmp["nickname"] = nickname;
        string str = string.Empty;
        for (int i = 0; i < lead.Count; i++) {
            // For lead [4, 7] the loop builds "4,7," and the Remove below leaves "4,7".
            str += lead[i] + ",";
        }
        str = str.Remove(str.Length - 1);
        tmp["Lead"] = str;
        string str2 = string.Empty;
        for (int i = 0; i < teamlist.Count; i++) {
            str2 += teamlist[i] + ",";
        }
        str2 = str2.Remove(str2.Length - 1);
        tmp["Team"] = str2;


        tmp["robcount"] = robcount;
        tmp["robai"] = robai;
        tmp["toprank"] = toprank;
        tmp["unlockrob"] = unlockrob;
        tmp["UID"] = UID;
        tmp["UserAccountID"] = UserAccountID;
        tmp["pay"] = pay;
        tmp["newversion"] = newversion;
        return tmp.ToJson();
    }
}
public class PubSave {
    public int id;
    public DateTime refreshTime;
    public int buytime;
    public string GetJson() {
        LitJson.JsonData tmp = new LitJson.JsonData();
        tmp["id"] = id;
        // DateTime.ToString() with no arguments uses the current culture's format, so the stored
        // text depends on the device's locale settings.
        tmp["refreshTime"] = refreshTime.ToString();
        tmp["buytime"] = buytime;
        return tmp.ToJson();
    }
}
public class HeroSave {
    public int id;
    public int lv;
    public int star;
    public string GetJson() {
        LitJson.JsonData tmp = new LitJson.JsonData();
        tmp["id"] = id;
        tmp["lv"] = lv;
        tmp["star"] = star;
        return tmp.ToJson();
    }
}
public class LevelSave {
    public int id;
    public int star;
    public string GetJson() {
        LitJson.JsonData tmp = new LitJson.JsonData();
        tmp["id"] = id;
        tmp["star"] = star;
        return tmp.ToJson();
    }
}
public class TrainSave {
    public int lv;
    public int heroid;
    public string updatetime;
    public string traintime;
    public int targetlv;
    public string GetJson() {
        LitJson.JsonData tmp = new LitJson.JsonData();
        tmp["lv"] = lv;
        tmp["heroid"] = heroid;
        tmp["updatetime"] = updatetime;
        tmp["traintime"] = traintime;
        tmp["targetlv"] = targetlv;
        return tmp.ToJson();
    }
}
public class CoinFactorySave {
    public int coinsavings;
    public string lasttimeonline;
    public string uplvtime;
    public string GetJson() {
        LitJson.JsonData tmp = new LitJson.JsonData();
        tmp["coinsavings"] = coinsavings;
        tmp["lasttimeonline"] = lasttimeonline;
        tmp["uplvtime"] = uplvtime;
        return tmp.ToJson();
    }
}
public class CastleSave {
    public int id;
    public int lv;
    public string GetJson() {
        LitJson.JsonData tmp = new LitJson.JsonData();
        tmp["id"] = id;
        tmp["lv"] = lv;
        return tmp.ToJson();
    }
}
public class LevelStarRewardSave {
    public int id;
    public List<int> stat = new List<int>();
    /// <summary>
    /// Joins stat the same way as Account.GetJson: [1, 0, 1] becomes "1,0,1", and an empty stat
    /// list makes the Remove call throw.
    /// </summary>
    public string GetJson() {
        LitJson.JsonData tmp = new LitJson.JsonData();
        tmp["id"] = id;
        string str = string.Empty;
        for (int i = 0; i < stat.Count; i++) {
            str += stat[i] + ",";
        }
        str = str.Remove(str.Length - 1);
        tmp["stat"] = str;
        return tmp.ToJson();
    }
}
/// <summary>
/// This is a struct, so an element read from paystrList is a copy; changing a field such as
/// hasSendMessage only sticks once the changed copy is written back into the list.
/// </summary>
public struct paystrInfo {
	public int count;
	public string orderid;
	public string propid;
	public bool hasSendMessage;
	/// <summary>
	/// Writes only orderid, propid and count, under the keys OrderIDStr, PropID and Count;
	/// hasSendMessage is left out.
	/// </summary>
	public string GetJson() {
		LitJson.JsonData tmp = new LitJson.JsonData();
		tmp["OrderIDStr"] = orderid;
		tmp["PropID"] =propid;
		tmp["Count"] =count;
		return tmp.ToJson();
	}
}
