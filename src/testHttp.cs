using System;
using System.Collections;
using UnityEngine;
using LitJson;

/// <summary>
/// 游戏服务器请求：公告，以及 ServerSaveData 的存档请求都在这里的协程中等待回复。
/// </summary>
public class testHttp
{
    /// <summary>
    /// 游戏服务器地址，以 "/" 结尾；环境变量 CASTLE_SERVER_URL 可改写。
    /// </summary>
    public static string serverUrl = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CASTLE_SERVER_URL")) ? "http://127.0.0.1:8360/" : Environment.GetEnvironmentVariable("CASTLE_SERVER_URL");

    private static testHttp _instance;
    private MonoComponent mono;

    public static testHttp GetInstance()
    {
        if (_instance == null)
        {
            _instance = new testHttp();
        }
        return _instance;
    }

    /// <summary>
    /// Each scene calls it: the host of the previous scene went with that scene.
    /// </summary>
    public void Init()
    {
        mono = new GameObject("testHttp").AddComponent<MonoComponent>();
    }

    /// <summary>
    /// 获取公告。A failed request hides the loading panel and does not call back.
    /// </summary>
    public void GetNotice(Action<JsonData> callback)
    {
        Send(new WWW(serverUrl + "notice"), result =>
        {
            if (result.Equals("Error"))
            {
                return;
            }
            JsonData data = JsonMapper.ToObject(result);
            if ((int)data["status"] != 0)
            {
                return;
            }
            GameManager.GetInstance().AnnounceList.Clear();
            for (int i = 0; i < data["data"].Count; i++)
            {
                GameManager.GetInstance().AnnounceList.Add((string)data["data"][i]["content"]);
            }
            callback(data);
        });
    }

    /// <summary>
    /// Waits for the request, hides the loading panel, then calls back once: "Error" when it
    /// failed, else the reply's text.
    /// </summary>
    public void Send(WWW www, Action<string> callback)
    {
        mono.StartCoroutine(Wait(www, callback));
    }

    IEnumerator Wait(WWW www, Action<string> callback)
    {
        yield return www;
        // Hidden before the callback, which may show it again for its next request.
        if (HttpLoadingPanel.GetInstance().transform != null)
        {
            HttpLoadingPanel.GetInstance().Show(false);
        }
        if (www.error != null)
        {
            Debug.Log("请求失败：" + www.error);
            callback("Error");
        }
        else
        {
            callback(www.text);
        }
    }
}
