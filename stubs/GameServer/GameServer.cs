// Stand-in for the game's server: sessions, receipt checks and chapter downloads over HTTP on
// loopback. Start: dotnet run --project stubs/GameServer -- <port> [--accept-receipts]. Receipts are
// turned down as invalid unless it was started with --accept-receipts; then a receipt is accepted when
// it names the product it is sent for, and the answer lists the chapters that product unlocks.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class GameServer
{
    private const int SUCCESS = 0, INVALID_SESSION = 2, INVALID_RECEIPT = 3, NOT_FOUND = 4;
    private readonly HttpListener listener = new HttpListener();
    private readonly bool acceptReceipts;
    private readonly ConcurrentDictionary<string, string> sessions = new ConcurrentDictionary<string, string>();
    private readonly ConcurrentDictionary<string, string> refreshTokens = new ConcurrentDictionary<string, string>();

    public GameServer(int port, bool acceptReceipts)
    {
        this.acceptReceipts = acceptReceipts;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public static void Main(string[] args)
    {
        GameServer server = new GameServer(int.Parse(args[0]), args.Contains("--accept-receipts"));
        server.Start();
        Console.WriteLine("Game server on http://127.0.0.1:" + args[0] + "/ (Enter stops it)");
        Console.ReadLine();
        server.Stop();
    }

    public void Start()
    {
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(context));
            }
        });
    }

    public void Stop() { listener.Close(); }

    private void Handle(HttpListenerContext context)
    {
        JsonElement body;
        using (StreamReader reader = new StreamReader(context.Request.InputStream))
            body = JsonDocument.Parse(reader.ReadToEnd()).RootElement;
        int status = SUCCESS;
        object answer = null;
        switch (context.Request.Url.AbsolutePath)
        {
            case "/session":
                string refresh = Text(body, "refresh_token");
                string playerKey;
                if (refresh == null || !refreshTokens.TryGetValue(refresh, out playerKey))
                {
                    playerKey = Text(body, "player_key") ?? "P" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
                    refresh = Guid.NewGuid().ToString("N");
                    refreshTokens[refresh] = playerKey;
                }
                string token = Guid.NewGuid().ToString("N");
                sessions[token] = playerKey;
                answer = new { session_token = token, player_key = playerKey, refresh_token = refresh };
                break;
            case "/iap":
                string[] chapters = null;
                if (!sessions.ContainsKey(context.Request.Headers["Session-Token"] ?? string.Empty)) status = INVALID_SESSION;
                else if (!acceptReceipts || (chapters = Unlocks(Text(body, "productid"), Text(body, "receipt"))) == null) status = INVALID_RECEIPT;
                else answer = new { chapters };
                break;
            case "/chapter":
                int chapter = body.GetProperty("chapter").GetInt32();
                if (chapter < 2 || chapter > 7) status = NOT_FOUND;
                else answer = "<VNChapter number=\"" + chapter + "\" />";
                break;
            default:
                status = NOT_FOUND;
                break;
        }
        string response = answer == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(answer as string ?? JsonSerializer.Serialize(answer)));
        byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { status_data = new { status_no = status, message = status == SUCCESS ? "OK" : "Refused" }, response }));
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    private static string Text(JsonElement body, string name)
    {
        return body.TryGetProperty(name, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
    }

    /// <summary>The chapters the product unlocks, or null when the receipt is not for that product.</summary>
    private static string[] Unlocks(string productId, string receipt)
    {
        try
        {
            if (JsonDocument.Parse(receipt).RootElement.GetProperty("Payload").GetString() != productId) return null;
        }
        catch (Exception) { return null; }
        int first;
        if (productId == "chapall" || productId == "chapallsale") first = 2;
        else if (productId == "chap3onwards") first = 3;
        else if (productId == "chap4onwards") first = 4;
        else if (productId.StartsWith("chap") && int.TryParse(productId.Substring(4), out int one) && one >= 2 && one <= 7)
            return new[] { one.ToString() };
        else return null;
        return Enumerable.Range(first, 8 - first).Select(c => c.ToString()).ToArray();
    }
}
