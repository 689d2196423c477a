using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

// PLACEHOLDER: signatures only, to be written for real.
public class GameManager
{
    public static string persistendatapath = Application.persistentDataPath;
    public static string serialNum;
    public static string deviceID;
    public SaveData savedata;
    public bool guiding;
    public List<string> AnnounceList = new List<string>();
    static GameManager _instance;
    public static GameManager GetInstance() { if (_instance == null) _instance = new GameManager(); return _instance; }
    public void Init() { }
    public int IsOnBattle(int heroid) { return 0; }
    public RoleInfo GetHeroInfo(int id) { return null; }
    public HeroSave GetHeroSaveInfo(int id) { return null; }
    public CoinFacInfo GetCoinFacInfoById(int id) { return null; }
    public RankInfo GetRankInfo(int rank) { return null; }
    public float GetHeroUpdateTime(int lv, int targetlv) { return 0; }
    public Sprite GetSprite(string path) { return null; }
    public void NoticeNoInternet(string s) { }
    public SaveData GetSaveFromNet(JsonData data) { return null; }
    public void RestoreSave(JsonData data) { }
    public void SetSaveAccount(string account) { }
    public void SetSaveID(int id) { }
    public void InsertPayStr(paystrInfo info) { }
    public void DeletePayStr(string orderid) { }
    public void UpdatePayStr(string orderid, int n) { }
    public void UpdatePayStatus(string orderid, bool b) { }
    public void AddPay(int n) { }
    public void AddDiamond(int n) { }
    public void AddCoin(int n) { }
    public void WriteSave() { }
}
