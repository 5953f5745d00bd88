// Stand-in for the game's server, on 127.0.0.1 only. It keeps its data in one JSON file and speaks the protocol of
// the game's requests: fields cmd, time, build, store, content, sign (MD5 of cmd+time+build+store+content+app key) in
// the query (GET) or form body (POST) of /<cmd>; reply {"result":1,"msg":..,"content":..} or
// {"result":0,"msg":..,"errorCode":n}. Also the rate switch (/checkRate), the version record (/version), the stats
// paths (/level/<json>, /event/<json>, /levelstat/<json>, /playerinfo/<json>) and the update files under /res/ (from a
// folder: /res/Android/<resource version>/manifest.dat and the bundle files it names).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    public class Server
    {
        public class Life { public string Kind; public string Sender; public string Receiver; }
        public class Gift { public int type; public int gold; public int ap; public int level; public bool used; }
        public class Stat { public string Path; public string Json; }

        public class Data
        {
            public string AppKey = "YOUR_APP_KEY";                  // the signing key the game's requests use
            public Dictionary<string, string> Users = new Dictionary<string, string>();     // loginId -> saved record
            public List<Life> Lives = new List<Life>();             // lives sent (until taken) and asked for (until checked)
            public bool GiftCodeEnabled = true;
            public Dictionary<string, Gift> GiftCodes = new Dictionary<string, Gift>
            {
                { "GIFT100", new Gift { type = 1, gold = 100 } }
            };
            public int InterstitialLevel = 20;
            public int InterstitialProb = 50;
            public int VersionCode = 60;                            // the newest build's version code
            public string ResourceVersion = "60";                   // the update files' folder: /res/Android/<it>/
            public bool RateEnable = true;
            public int RateUI = 1;
            public List<Stat> Stats = new List<Stat>();              // stats and player snapshots, in arrival order
        }

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        readonly object _lock = new object();
        readonly string _resFolder;
        HttpListener _listener;
        Data _data;

        public string DataFile { get; private set; }
        public string Url { get; private set; }

        public Server(string dataFile, string resFolder = null)
        {
            DataFile = dataFile;
            _resFolder = resFolder;
            _data = File.Exists(dataFile) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), Options) : new Data();
            Save();
        }

        // The data as saved (a copy read from the file).
        public Data Read()
        {
            lock (_lock) return JsonSerializer.Deserialize<Data>(File.ReadAllText(DataFile), Options);
        }

        // Port 0 picks a free loopback port.
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            _listener.Close();
        }

        async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            int status = 200;
            byte[] body;
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (path.StartsWith("/res/") && _resFolder != null)
                {
                    string file = Path.GetFullPath(Path.Combine(_resFolder, Uri.UnescapeDataString(path.Substring(5))));
                    if (file.StartsWith(Path.GetFullPath(_resFolder)) && File.Exists(file)) body = File.ReadAllBytes(file);
                    else { status = 404; body = Encoding.UTF8.GetBytes("not found"); }
                }
                else
                {
                    body = Encoding.UTF8.GetBytes(Answer(ctx.Request));
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            ctx.Response.StatusCode = status;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        string Answer(HttpListenerRequest request)
        {
            // The stats paths carry their JSON as the last path segment.
            string raw = request.RawUrl.Split('?')[0];
            foreach (var kind in new[] { "level", "event", "levelstat", "playerinfo" })
            {
                if (raw.StartsWith("/" + kind + "/"))
                {
                    var stat = new Stat { Path = kind, Json = Uri.UnescapeDataString(raw.Substring(kind.Length + 2)) };
                    JsonNode.Parse(stat.Json);
                    lock (_lock) { _data.Stats.Add(stat); Save(); }
                    return "ok";
                }
            }
            if (raw == "/version")
            {
                lock (_lock) return new JsonObject { ["versionCode"] = _data.VersionCode, ["resourceVersion"] = _data.ResourceVersion }.ToJsonString();
            }
            if (raw == "/checkRate")
            {
                lock (_lock) return new JsonObject { ["Enable"] = _data.RateEnable, ["UI"] = _data.RateUI }.ToJsonString();
            }

            var fields = System.Web.HttpUtility.ParseQueryString(request.Url.Query);
            if (request.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    fields.Add(System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd()));
            }
            string cmd = fields["cmd"], content = fields["content"] ?? "";
            if (cmd == null || raw != "/" + cmd) return Fail(404, "unknown path " + raw);
            lock (_lock)
            {
                if (fields["sign"] != Md5(cmd + fields["time"] + fields["build"] + fields["store"] + content + _data.AppKey))
                    return Fail(1, "bad sign");
                return Command(cmd, content == "" ? null : JsonNode.Parse(content));
            }
        }

        string Command(string cmd, JsonNode content)
        {
            switch (cmd)
            {
                case "login":
                {
                    string saved;
                    _data.Users.TryGetValue((string)content["loginId"], out saved);
                    return Ok(saved ?? "");
                }
                case "savedata":
                    _data.Users[(string)content["loginId"]] = (string)content["data"];
                    Save();
                    return Ok("saved");
                case "sendlife":
                case "requestlife":
                    foreach (var r in content["receiver_list"].AsArray())
                        _data.Lives.Add(new Life { Kind = cmd == "sendlife" ? "give" : "request", Sender = (string)content["sender_id"], Receiver = (string)r["id"] });
                    Save();
                    return Ok("sent");
                case "checkgivelife":
                case "checkrequestlife":
                {
                    string kind = cmd == "checkgivelife" ? "give" : "request", me = (string)content["fbId"];
                    var senders = new JsonArray();
                    foreach (var l in _data.Lives.FindAll(l => l.Kind == kind && l.Receiver == me)) senders.Add(l.Sender);
                    if (kind == "request")   // a request is handed over with the check; a life stays until it is taken
                    {
                        _data.Lives.RemoveAll(l => l.Kind == kind && l.Receiver == me);
                        Save();
                    }
                    return Ok("", new JsonObject { ["sender_list"] = senders });
                }
                case "takelife":
                {
                    string sender = (string)content["sender_id"], me = (string)content["receiver_list"][0]["id"];
                    int i = _data.Lives.FindIndex(l => l.Kind == "give" && l.Sender == sender && l.Receiver == me);
                    if (i < 0) return Fail(3001, "No life to take");
                    _data.Lives.RemoveAt(i);
                    Save();
                    return Ok("taken");
                }
                case "enablegiftcode":
                    return Ok(_data.GiftCodeEnabled ? "true" : "false");
                case "usegiftcode":
                {
                    Gift gift;
                    if (!_data.GiftCodeEnabled || !_data.GiftCodes.TryGetValue((string)content["giftCode"] ?? "", out gift))
                        return Fail(2001, "Invalid gift code");
                    if (gift.used) return Fail(2002, "This gift code has been used");
                    gift.used = true;
                    Save();
                    return Ok("Gift received!", new JsonObject { ["type"] = gift.type, ["gold"] = gift.gold, ["ap"] = gift.ap, ["level"] = gift.level });
                }
                case "gameoption":
                    // The game reads the content as JSON text.
                    return Ok("", new JsonObject { ["interstitialLevel"] = _data.InterstitialLevel, ["interstitialProb"] = _data.InterstitialProb }.ToJsonString());
                default:
                    return Fail(404, "unknown cmd " + cmd);
            }
        }

        static string Ok(string msg, JsonNode content = null)
        {
            return new JsonObject { ["result"] = 1, ["msg"] = msg, ["content"] = content }.ToJsonString();
        }

        static string Fail(int errorCode, string msg)
        {
            return new JsonObject { ["result"] = 0, ["msg"] = msg, ["errorCode"] = errorCode }.ToJsonString();
        }

        static string Md5(string text)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }

        void Save()
        {
            File.WriteAllText(DataFile, JsonSerializer.Serialize(_data, Options));
        }
    }
}
