// Stand-in for the game's servers: the HTTP host (one HttpListener on 127.0.0.1), routing, and the program's start.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Serves the four base URLs of TPConfig under one port: /umk (accounts, balance, withdrawals, WeChat),
    /// /game (game plays and awards, AES bodies), /strategy (switches, DES data) and /step (activation),
    /// plus /img/NAME.png for avatar and prize pictures.
    /// </summary>
    public sealed partial class ServerHost : IDisposable
    {
        public const int FallbackPort = 18080;

        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        Thread thread;
        volatile bool running;

        public int Port { get; }
        public string DataFile { get; }
        public string BaseUrl => $"http://127.0.0.1:{Port}";
        /// <summary>The server's whole state. Lock <see cref="Gate"/> while reading or changing it from another thread.</summary>
        public ServerState State { get; }
        public object Gate => gate;
        /// <summary>Receives one line per request when set (the program sets it; in-process hosts stay quiet).</summary>
        public Action<string> Log;

        ServerHost(int port, string dataFile)
        {
            Port = port;
            DataFile = dataFile;
            State = ServerState.Load(dataFile);
        }

        /// <summary>Loads the state from dataFile (a fresh one if absent) and starts listening on 127.0.0.1:port.</summary>
        public static ServerHost Start(int port, string dataFile)
        {
            var host = new ServerHost(port, dataFile);
            host.listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            host.listener.Start();
            host.running = true;
            host.thread = new Thread(host.Loop) { IsBackground = true, Name = "GameServer" };
            host.thread.Start();
            return host;
        }

        public void Stop()
        {
            if (!running) return;
            running = false;
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
            thread?.Join(2000);
        }

        public void Dispose() => Stop();

        /// <summary>Saves the state now (requests save it themselves; for callers that changed State directly).</summary>
        public void Save()
        {
            lock (gate) State.Save(DataFile);
        }

        void Loop()
        {
            while (running)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { break; }
                try { Handle(ctx); }
                catch (Exception e) { Log?.Invoke("error: " + e); try { ctx.Response.Abort(); } catch (Exception) { } }
            }
        }

        /// <summary>One request as the handlers see it.</summary>
        sealed class Req
        {
            public string Method, Path, Body, RawQuery, BaseUrl;
            public Dictionary<string, string> Query = new Dictionary<string, string>();
            public NameValueCollection Headers;
            public string Header(string name) => Headers[name] ?? "";
        }

        sealed class Reply
        {
            public int Status = 200;
            public string ContentType = "application/json; charset=utf-8";
            public byte[] Bytes;
            public bool Changed;

            public static Reply Json(JToken json, bool changed = false, int status = 200) =>
                new Reply { Bytes = Encoding.UTF8.GetBytes(json.ToString(Formatting.None)), Changed = changed, Status = status };

            public static Reply Text(string text, bool changed = false) =>
                new Reply { Bytes = Encoding.UTF8.GetBytes(text), Changed = changed, ContentType = "text/plain; charset=utf-8" };
        }

        void Handle(HttpListenerContext ctx)
        {
            // A POST without a length has already been answered 411 by HttpListener: do not act on it.
            if (ctx.Request.HttpMethod == "POST" && ctx.Request.Headers["Content-Length"] == null && !ctx.Request.HasEntityBody)
                return;
            var r = new Req
            {
                Method = ctx.Request.HttpMethod,
                Path = ctx.Request.Url.AbsolutePath,
                Headers = ctx.Request.Headers,
                BaseUrl = "http://" + ctx.Request.Url.Authority,
            };
            using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) r.Body = sr.ReadToEnd();
            var raw = ctx.Request.RawUrl ?? "";
            int q = raw.IndexOf('?');
            r.RawQuery = q < 0 ? "" : raw.Substring(q + 1);
            foreach (var pair in r.RawQuery.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                var key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                r.Query[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }

            Reply reply;
            lock (gate)
            {
                try { reply = Route(r); }
                catch (Exception e) { reply = Reply.Json(Err(500, "服务器错误: " + e.Message), false, 500); }
                if (reply.Changed) State.Save(DataFile);
            }
            Log?.Invoke($"{r.Method} {raw} -> {reply.Status} ({reply.Bytes.Length} bytes)");
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = reply.ContentType;
            ctx.Response.ContentLength64 = reply.Bytes.Length;
            ctx.Response.OutputStream.Write(reply.Bytes, 0, reply.Bytes.Length);
            ctx.Response.Close();
        }

        Reply Route(Req r)
        {
            var p = r.Path.TrimEnd('/');
            if (p.StartsWith("/img/") && p.EndsWith(".png") && r.Method == "GET")
                return new Reply { Bytes = Png(p.Substring(5, p.Length - 9)), ContentType = "image/png" };
            switch (p)
            {
                case "/umk/api/v1/login/visitor": return Need(r, "POST") ?? Login(r);
                case "/umk/api/v1/account/balances": return Need(r, "GET") ?? Balances(r);
                case "/umk/api/v1/withdrawals/amountType": return Need(r, "GET") ?? WithdrawOptions(r);
                case "/umk/api/v1/withdrawals": return Need(r, "GET") ?? WithdrawHistory(r);
                case "/umk/api/v1/withdrawal": return Need(r, "POST") ?? Withdraw(r);
                case "/umk/api/v1/userWxAppLogin": return Need(r, "POST") ?? BindWx(r);
                case "/game/api/v1/game/start":
                case "/game/api/v1/game/finished":
                case "/game/api/v1/game/doubled":
                case "/game/api/v1/game/dailyTask":
                case "/game/api/v1/stat":
                    return Need(r, "POST") ?? GameApi(r, p.Substring(p.LastIndexOf('/') + 1));
                case "/strategy/gateway/open/api/v1/ab/met": return Need(r, "POST") ?? Strategy(r, false);
                case "/strategy/gateway/open/api/v1/ab/expt": return Need(r, "POST") ?? Strategy(r, true);
                case "/step/api/v1/cb/activated": return Need(r, "GET") ?? Activated(r);
            }
            return Reply.Json(Err(404, "no such endpoint: " + r.Path), false, 404);
        }

        static Reply Need(Req r, string method) =>
            r.Method == method ? null : Reply.Json(Err(405, $"{r.Path} takes {method}"), false, 405);

        #region answers

        static readonly JsonSerializer Ser = JsonSerializer.Create(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

        static JToken J(object o) => o == null ? JValue.CreateNull() : o as JToken ?? JToken.FromObject(o, Ser);

        static JObject Ok(object data = null, string msg = "success")
        {
            var o = new JObject { ["code"] = 0, ["msg"] = msg };
            if (data != null) o["data"] = J(data);
            return o;
        }

        static JObject Err(int code, string msg) => new JObject { ["code"] = code, ["msg"] = msg };

        /// <summary>The sign header is the MD5 of the signed text (the JSON body, or the query string of a GET).</summary>
        static bool SignOk(Req r, string signed)
        {
            if (string.IsNullOrEmpty(signed)) return true;
            var sign = r.Header("sign");
            return sign == Crypto.Md5Hex(signed) || sign == Crypto.Md5Hex(Uri.UnescapeDataString(signed));
        }

        #endregion

        #region program

        /// <summary>The port of the base URLs in the game's TPConfig.json (looked up from here and from the program's folder upward), else 18080.</summary>
        public static int DefaultPort()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    foreach (var file in new[] { Path.Combine(dir.FullName, "src", "Resources", "TPConfig.json"), Path.Combine(dir.FullName, "Resources", "TPConfig.json") })
                    {
                        if (!File.Exists(file)) continue;
                        try
                        {
                            var url = (string)JObject.Parse(File.ReadAllText(file))["umkUrl"];
                            if (Uri.TryCreate(url, UriKind.Absolute, out var uri)) return uri.Port;
                        }
                        catch (Exception) { }
                    }
                }
            }
            return FallbackPort;
        }

        /// <summary>Usage: Server [PORT] [--data FILE]. Serves until killed.</summary>
        public static int Main(string[] args)
        {
            int port = 0;
            string data = Path.Combine("save", "server.json");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (int.TryParse(args[i], out var n)) port = n;
                else { Console.Error.WriteLine("usage: Server [PORT] [--data FILE]"); return 2; }
            }
            if (port == 0) port = DefaultPort();
            var host = Start(port, data);
            host.Log = line => Console.WriteLine("[server] " + line);
            Console.WriteLine($"[server] listening on http://127.0.0.1:{port}/ (umk, game, strategy, step), state in {Path.GetFullPath(data)}");
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { host.Stop(); done.Set(); };
            done.Wait();
            host.Stop();
            return 0;
        }

        #endregion

        #region pictures

        /// <summary>A 16x16 PNG of one colour taken from the name, for avatar and prize picture URLs.</summary>
        static byte[] Png(string name)
        {
            var h = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(name));
            const int size = 16;
            var raw = new MemoryStream();
            for (int y = 0; y < size; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < size; x++) { raw.WriteByte(h[0]); raw.WriteByte(h[1]); raw.WriteByte(h[2]); }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            ihdr[3] = size; ihdr[7] = size; ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var t = Encoding.ASCII.GetBytes(type);
            void U32(uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
            U32((uint)data.Length);
            s.Write(t); s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (var part in new[] { t, data })
                foreach (var b in part)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            U32(~crc);
        }

        #endregion
    }
}
