using System;
using System.Globalization;
using UnityEngine;
using LitJson;

/// <summary>
/// 云存档请求。Each callback is answered once: "Error" when the request failed, else the reply's
/// JSON text, whose int "status" is 0 when done.
/// </summary>
public class ServerSaveData
{
    private static ServerSaveData _instance;

    /// <summary>
    /// The archive of this save, as the last creation or upload answered it.
    /// </summary>
    public GameArchiving gamearchiving = new GameArchiving();
    public Configuration conf = new Configuration();

    public static ServerSaveData GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ServerSaveData();
        }
        return _instance;
    }

    /// <summary>
    /// 新建存档：the bound account's archive for this device, with the save in it.
    /// </summary>
    public void AddSaveData(Action<string> callback)
    {
        Send("archive/add", SaveForm(), callback, data =>
        {
            gamearchiving.ToGameArchiving(data);
        });
    }

    /// <summary>
    /// 上传存档 to the bound archive; a successful upload restarts MainPanel's 20 minutes.
    /// </summary>
    public void UpdateSaveData(Action<string> callback)
    {
        WWWForm form = SaveForm();
        form.AddField("id", GameManager.GetInstance().savedata.account.saveid);
        Send("archive/update", form, callback, data =>
        {
            gamearchiving.ToGameArchiving(data);
            GameManager.GetInstance().savedata.account.autoSaveTime = DateTime.Now;
        });
    }

    public void GetConfiguration(string account, Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("account", account);
        Send("archive/configuration", form, callback, data =>
        {
            conf.SameDeviceAccessTimesThreshold = (int)data["sameDeviceAccessTimesThreshold"];
            conf.DifferentDeviceAccessTimesThreshold = (int)data["differentDeviceAccessTimesThreshold"];
        });
    }

    public void LoadList(string account, Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("account", account);
        Send("archive/list", form, callback, null);
    }

    public void LoadSaveData(GameArchiving ga, Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", ga.ID.ToString());
        Send("archive/load", form, callback, null);
    }

    /// <summary>
    /// 记录一次找回 of the archive now bound, by this device.
    /// </summary>
    public void Mark(Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", GameManager.GetInstance().savedata.account.saveid);
        form.AddField("device", GameManager.deviceID);
        Send("archive/mark", form, callback, null);
    }

    public string GetNoticeByStatus(int status)
    {
        switch (status)
        {
            case 4001:
                return "此存档已在其他设备绑定";
            case 4002:
                return "存档不存在";
            case 4003:
                return "找回次数已用完";
            default:
                return "服务器错误：" + status;
        }
    }

    WWWForm SaveForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("account", GameManager.GetInstance().savedata.account.saveaccount);
        form.AddField("device", GameManager.deviceID);
        form.AddField("name", GameManager.GetInstance().savedata.account.nickname);
        form.AddField("data", GameManager.GetInstance().GetSaveJson());
        return form;
    }

    /// <summary>
    /// done reads the reply's data when its status is 0, before the caller's callback.
    /// </summary>
    void Send(string route, WWWForm form, Action<string> callback, Action<JsonData> done)
    {
        testHttp.GetInstance().Send(new WWW(testHttp.serverUrl + route, form), result =>
        {
            if (done != null && !result.Equals("Error"))
            {
                JsonData reply = JsonMapper.ToObject(result);
                if ((int)reply["status"] == 0)
                {
                    done(reply["data"]);
                }
            }
            callback(result);
        });
    }
}

public class Configuration
{
    /// <summary>
    /// 同一设备、其他设备可找回的次数。
    /// </summary>
    public int SameDeviceAccessTimesThreshold;
    public int DifferentDeviceAccessTimesThreshold;
}

/// <summary>
/// 服务器上的一个存档。
/// </summary>
public class GameArchiving
{
    public long ID;
    public string Account;
    public string Device;
    public string Name;
    public DateTime LastWriteTime;
    public int SameDeviceAccessTimes;
    public int DifferentDeviceAccessTimes;

    public void ToGameArchiving(JsonData data)
    {
        ID = long.Parse(data["id"].ToString());
        Account = (string)data["account"];
        Device = (string)data["device"];
        Name = (string)data["name"];
        LastWriteTime = DateTime.Parse((string)data["lastWriteTime"], CultureInfo.InvariantCulture);
        SameDeviceAccessTimes = (int)data["sameDeviceAccessTimes"];
        DifferentDeviceAccessTimes = (int)data["differentDeviceAccessTimes"];
    }
}
