// Stand-in for the game server (notices and cloud saves), which is not part of this project: an
// HttpListener on 127.0.0.1 answering the protocol of the game's testHttp and ServerSaveData.
// Every answer is JSON {"status": int, "data": ...}: status 0 done, 4001 an upload from another
// device than the archive's, 4002 no such archive, 4003 no recoveries left on that side.
// Routes: GET notice (data: the list of {title, content} in the notices file, read at each
// request); form POSTs archive/configuration (data: the recovery thresholds), archive/add
// (account, device, name, data), archive/list (account), archive/load (id; data.data is the save),
// archive/update (id, device, name, data) and archive/mark (id, device: one recovery by the
// archive's own device or by another). Archives are kept in memory; an archive's fields are id,
// account, device, name, lastWriteTime ("yyyy-MM-dd HH:mm:ss"), sameDeviceAccessTimes and
// differentDeviceAccessTimes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServerStandIn
{
    public class GameServer
    {
        public const int SameDeviceAccessTimesThreshold = 3;
        public const int DifferentDeviceAccessTimesThreshold = 1;

        static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        class Archive
        {
            public long id;
            public string account, device, name, data;
            public DateTime lastWriteTime;
            public int same, different;

            public Dictionary<string, object> Info(bool withData)
            {
                Dictionary<string, object> d = new Dictionary<string, object>
                {
                    { "id", id }, { "account", account }, { "device", device }, { "name", name },
                    { "lastWriteTime", lastWriteTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) },
                    { "sameDeviceAccessTimes", same }, { "differentDeviceAccessTimes", different }
                };
                if (withData) d["data"] = data;
                return d;
            }
        }

        readonly HttpListener listener = new HttpListener();
        readonly List<Archive> archives = new List<Archive>();
        string noticesFile;

        /// <summary>The server's address, ending in "/".</summary>
        public string Url { get; private set; }

        /// <summary>Listens on 127.0.0.1 at the port, or at a free one for port 0.</summary>
        public static GameServer Start(int port, string noticesFile)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            GameServer server = new GameServer { noticesFile = noticesFile, Url = "http://127.0.0.1:" + port + "/" };
            server.listener.Prefixes.Add(server.Url);
            server.listener.Start();
            Task.Run(server.Serve);
            return server;
        }

        public void Stop()
        {
            listener.Close();
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Console.Error.WriteLine("game server: " + e.Message); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
            object reply;
            try { reply = Reply(context.Request.Url.AbsolutePath.Trim('/'), form); }
            catch (Exception e) { reply = null; context.Response.StatusCode = 500; Console.Error.WriteLine("game server: " + e.Message); }
            if (reply == null && context.Response.StatusCode == 200) context.Response.StatusCode = 404;
            byte[] bytes = Encoding.UTF8.GetBytes(reply == null ? "" : JsonSerializer.Serialize(reply, json));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static Dictionary<string, object> Status(int status, object data)
        {
            return new Dictionary<string, object> { { "status", status }, { "data", data } };
        }

        static string Field(Dictionary<string, string> form, string name)
        {
            string v;
            return form.TryGetValue(name, out v) ? v : "";
        }

        object Reply(string route, Dictionary<string, string> form)
        {
            switch (route)
            {
                case "notice":
                    return Status(0, JsonSerializer.Deserialize<JsonElement>(File.ReadAllText(noticesFile)));
                case "archive/configuration":
                    return Status(0, new Dictionary<string, object>
                    {
                        { "sameDeviceAccessTimesThreshold", SameDeviceAccessTimesThreshold },
                        { "differentDeviceAccessTimesThreshold", DifferentDeviceAccessTimesThreshold }
                    });
                case "archive/add":
                    Archive created = new Archive
                    {
                        id = archives.Count + 1, account = Field(form, "account"), device = Field(form, "device"),
                        name = Field(form, "name"), data = Field(form, "data"), lastWriteTime = DateTime.Now
                    };
                    archives.Add(created);
                    return Status(0, created.Info(false));
                case "archive/list":
                    return Status(0, archives.Where(x => x.account == Field(form, "account")).Select(x => x.Info(false)).ToList());
                case "archive/load":
                case "archive/update":
                case "archive/mark":
                    break;
                default:
                    return null;
            }
            Archive a = archives.Find(x => x.id.ToString() == Field(form, "id"));
            if (a == null) return Status(4002, null);
            string device = Field(form, "device");
            if (route == "archive/load") return Status(0, a.Info(true));
            if (route == "archive/update")
            {
                if (a.device != device) return Status(4001, a.Info(false));
                a.name = Field(form, "name");
                a.data = Field(form, "data");
                a.lastWriteTime = DateTime.Now;
                return Status(0, a.Info(false));
            }
            bool same = a.device == device;
            if ((same ? a.same : a.different) >= (same ? SameDeviceAccessTimesThreshold : DifferentDeviceAccessTimesThreshold))
                return Status(4003, a.Info(false));
            if (same) a.same++;
            else a.different++;
            return Status(0, a.Info(false));
        }
    }
}
