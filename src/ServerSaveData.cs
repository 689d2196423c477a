using System;
using LitJson;
// PLACEHOLDER: signatures only, to be written for real.
public class ServerSaveData
{
    static ServerSaveData _instance;
    public static ServerSaveData GetInstance() { if (_instance == null) _instance = new ServerSaveData(); return _instance; }
    public GameArchiving gamearchiving = new GameArchiving();
    public Configuration conf = new Configuration();
    public void AddSaveData(Action<string> callback) { }
    public void UpdateSaveData(Action<string> callback) { }
    public void GetConfiguration(string account, Action<string> callback) { }
    public void LoadList(string account, Action<string> callback) { }
    public void LoadSaveData(GameArchiving ga, Action<string> callback) { }
    public void Mark(Action<string> callback) { }
    public string GetNoticeByStatus(int status) { return ""; }
}
public class Configuration
{
    public int SameDeviceAccessTimesThreshold;
    public int DifferentDeviceAccessTimesThreshold;
}
public class GameArchiving
{
    public long ID;
    public string Account;
    public string Device;
    public string Name;
    public DateTime LastWriteTime;
    public int SameDeviceAccessTimes;
    public int DifferentDeviceAccessTimes;
    public void ToGameArchiving(JsonData data) { }
}
