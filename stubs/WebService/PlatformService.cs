// Stand-in for the platform's web service and file storage. Not the service: an HTTP server on
// 127.0.0.1 with its state in memory, seeded from seed.json (users, worlds, plugins). It answers
// the endpoints the project calls in the JSON they read ("error" is "False" on success), records
// every POST it receives, and on any other path stores a PUT body and serves it on GET, as
// pre-signed storage URLs do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

public sealed class PlatformService : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly JsonArray users, worlds, plugins;
    readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
    readonly Dictionary<string, byte[]> storage = new Dictionary<string, byte[]>();
    readonly List<Request> received = new List<Request>();
    readonly System.Random random = new System.Random();

    public string BaseUrl { get; }

    public PlatformService(string seedFile = null)
    {
        JsonNode seed = JsonNode.Parse(File.ReadAllText(seedFile ?? Path.Combine(AppContext.BaseDirectory, "seed.json")));
        users = seed["users"].AsArray();
        worlds = seed["worlds"].AsArray();
        plugins = seed["plugins"].AsArray();
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        BaseUrl = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(BaseUrl + "/");
        listener.Start();
        Task.Run(Serve);
    }

    /// <summary>A POST received: its path, content type, body, and form fields where it is a form.</summary>
    public record Request(string path, string contentType, string body, Dictionary<string, string> fields);

    /// <summary>The POSTs received so far, oldest first.</summary>
    public List<Request> Received { get { lock (received) return received.ToList(); } }
    public JsonArray WorldsOf(string userID) { lock (received) return Cards(worlds, userID); }
    public JsonArray PluginsOf(string userID) { lock (received) return Cards(plugins, userID); }
    public byte[] Stored(string path) { lock (received) return storage.TryGetValue(path, out byte[] body) ? body : null; }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            try { Handle(context); }
            catch (Exception e) { Reply(context, 500, e.Message); }
        }
    }

    void Handle(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        byte[] body;
        using (var buffer = new MemoryStream()) { context.Request.InputStream.CopyTo(buffer); body = buffer.ToArray(); }
        lock (received)
        {
            if (context.Request.HttpMethod == "PUT") { storage[path] = body; Reply(context, 200, ""); return; }
            if (context.Request.HttpMethod == "GET")
            {
                if (storage.TryGetValue(path, out byte[] stored)) Reply(context, 200, stored, "application/octet-stream");
                else Reply(context, 404, "Not Found");
                return;
            }
            string text = Encoding.UTF8.GetString(body), contentType = context.Request.ContentType;
            var query = HttpUtility.ParseQueryString(contentType == "application/x-www-form-urlencoded" ? text : "");
            var fields = query.AllKeys.Where(k => k != null).ToDictionary(k => k, k => query[k]);
            received.Add(new Request(path, contentType, text, fields));
            Reply(context, 200, Answer(path, fields).ToJsonString());
        }
    }

    JsonObject Answer(string path, Dictionary<string, string> form)
    {
        string Field(string name) => form.TryGetValue(name, out string value) ? value : null;
        if (path == "/Login/newLogin.php")
        {
            JsonNode user = users.FirstOrDefault(u => (string)u["username"] == Field("username") && (string)u["password"] == Field("password"));
            if (user == null) return Error("Incorrect username or password.");
            string token = Guid.NewGuid().ToString("N");
            sessions[token] = (string)user["userID"];
            return new JsonObject { ["error"] = "False", ["userID"] = (string)user["userID"], ["sessionToken"] = token };
        }

        string userID = Field("userID");
        if (Field("sessionToken") == null || !sessions.TryGetValue(Field("sessionToken"), out string owner) || owner != userID)
            return Error("Invalid session, please log in again.");
        switch (path)
        {
            case "/SdkPlatform/displayMyWorlds.php": return Ok(Cards(worlds, userID));
            case "/SandBox/myPlugins.php": return Ok(Cards(plugins, userID));
            case "/SdkPlatform/generateNewShareCode.php": return NewShareCode(worlds, userID, Field("worldKey"), Field("isClonable"));
            case "/SandBox/generateShareCodePlugin.php": return NewShareCode(plugins, userID, Field("pluginKey"), Field("isClonable"));
            case "/SdkPlatform/deleteWorld.php": return Delete(worlds, userID, Field("worldKey"));
            case "/SandBox/deletePlugin.php": return Delete(plugins, userID, Field("pluginKey"));
            case "/eventStats/updateEventStats.php":
            case "/eventStats/submitClickSlotEvent.php": return Ok(null);
            default: return Error("Unknown endpoint " + path);
        }
    }

    static string KeyOf(JsonNode card) => (string)(card["worldData"]?["worldKey"] ?? card["pluginKey"]);

    static JsonArray Cards(JsonArray cards, string userID) =>
        new JsonArray(cards.Where(c => (string)c["owner"] == userID).Select(c => c.DeepClone()).ToArray());

    JsonObject NewShareCode(JsonArray cards, string userID, string key, string isClonable)
    {
        JsonNode card = cards.FirstOrDefault(c => (string)c["owner"] == userID && KeyOf(c) == key);
        if (card == null) return Error("Not found: " + key);
        string code = new string(Enumerable.Range(0, 8).Select(_ => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[random.Next(32)]).ToArray());
        card[isClonable == "true" ? "shareCode" : "shareCodeB"] = code;
        return new JsonObject { ["error"] = "False", ["shareCode"] = code };
    }

    JsonObject Delete(JsonArray cards, string userID, string key)
    {
        JsonNode card = cards.FirstOrDefault(c => (string)c["owner"] == userID && KeyOf(c) == key);
        if (card == null) return Error("Not found: " + key);
        cards.Remove(card);
        return Ok(null);
    }

    static JsonObject Ok(JsonArray data) => data == null ? new JsonObject { ["error"] = "False" } : new JsonObject { ["error"] = "False", ["data"] = data };
    static JsonObject Error(string message) => new JsonObject { ["error"] = message };

    static void Reply(HttpListenerContext context, int status, string text) => Reply(context, status, Encoding.UTF8.GetBytes(text), "application/json");
    static void Reply(HttpListenerContext context, int status, byte[] body, string contentType)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    public void Dispose() => listener.Close();
}
