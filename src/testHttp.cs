using System;
using LitJson;
// PLACEHOLDER: signatures only, to be written for real.
public class testHttp
{
    static testHttp _instance;
    public static testHttp GetInstance() { if (_instance == null) _instance = new testHttp(); return _instance; }
    public void Init() { }
    public void GetNotice(Action<JsonData> callback) { }
}
