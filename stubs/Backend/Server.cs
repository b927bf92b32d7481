// Stands in for the game's server: a plain HTTP server on localhost:8888 (BackendService.GetBaseDomain with
// useLocalServer). It keeps in memory what the game sends while it runs, and answers from it: /health, /user,
// /seed, /highscore, /addscore and /cards. Encrypted bodies are read with the game's own EncryptionUtil.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using SimpleJSON;

public class Server : IDisposable
{
    public const int PageSize = 20;

    class User { public int id; public string name, mode, alias; }
    class Score { public int userID, points; public DateTime day; }

    readonly HttpListener listener = new HttpListener();
    readonly List<User> users = new List<User>();
    readonly List<Score> scores = new List<Score>();
    readonly Dictionary<int, Dictionary<string, int>> cards = new Dictionary<int, Dictionary<string, int>>();

    public static void Main(string[] args)
    {
        using (new Server(args.Length > 0 ? args[0] : "http://localhost:8888/"))
        {
            Console.WriteLine("Server stand-in listening on " + (args.Length > 0 ? args[0] : "http://localhost:8888/"));
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public Server(string prefix = "http://localhost:8888/")
    {
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Dispose() { listener.Close(); }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            int status = 200;
            string answer;
            try { answer = Answer(context.Request); }
            catch (Exception e) { status = 400; answer = "{\"error\":\"" + e.GetType().Name + "\"}"; }
            if (answer == null) { status = 404; answer = "{\"error\":\"not found\"}"; }
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + status + " " + answer);
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    string Answer(HttpListenerRequest request)
    {
        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        bool post = request.HttpMethod == "POST";
        switch (request.Url.AbsolutePath)
        {
            case "/health": return "{\"status\":\"ok\"}";
            case "/user": return post ? SaveUser(JSON.Parse(EncryptionUtil.Decrypt(body))) : null;
            case "/seed": return Find(request.QueryString["userName"], request.QueryString["loginMode"]) == null ? null
                    : "{\"seed\":\"" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(DateTime.UtcNow.ToString("yyyyMMdd"))), 0, 4) + "\"}";
            case "/highscore": return HighScores(request.QueryString, post ? JSON.Parse(body) : null);
            case "/addscore": return post ? AddScore(JSON.Parse(EncryptionUtil.Decrypt(body))) : null;
            case "/cards": return Cards(int.Parse(request.QueryString["userID"]), post ? JSON.Parse(EncryptionUtil.Decrypt(body)) : null);
            default: return null;
        }
    }

    User Find(string name, string mode) { return users.FirstOrDefault(u => u.name == name && u.mode == mode); }

    // A new name gets the next userID; a name that is taken answers error "1" with that user's ID.
    string SaveUser(JSONNode json)
    {
        string name = json["userName"], mode = json["loginMode"];
        if (string.IsNullOrEmpty(name)) throw new ArgumentException("userName");
        User user = Find(name, mode);
        if (user != null) return "{\"error\":\"1\",\"userID\":" + user.id + "}";
        user = new User { id = users.Count + 1, name = name, mode = mode, alias = json["alias"] };
        users.Add(user);
        return "{\"userID\":" + user.id + "}";
    }

    string AddScore(JSONNode json)
    {
        int userID = json["userID"].AsInt;
        if (users.All(u => u.id != userID)) throw new ArgumentException("userID");
        scores.Add(new Score { userID = userID, points = json["points"].AsInt, day = DateTime.UtcNow.Date });
        return "{}";
    }

    // Each user's best score, all time ("general") or today ("daily"), best first, by pages from 1; a friends list
    // (POST) keeps the scores of those friends and of the user who asks.
    string HighScores(System.Collections.Specialized.NameValueCollection query, JSONNode friends)
    {
        IEnumerable<Score> list = query["mode"] == "daily" ? scores.Where(s => s.day == DateTime.UtcNow.Date) : scores;
        if (friends != null)
        {
            HashSet<string> names = new HashSet<string> { query["userName"] };
            for (int i = 0; i < friends["friends"].Count; i++) names.Add(friends["friends"][i]["friendID"]);
            list = list.Where(s => names.Contains(users.First(u => u.id == s.userID).name));
        }
        JSONArray array = new JSONArray();
        foreach (Score best in list.GroupBy(s => s.userID).Select(g => g.OrderByDescending(s => s.points).First())
                     .OrderByDescending(s => s.points).Skip((int.Parse(query["page"]) - 1) * PageSize).Take(PageSize))
        {
            JSONClass row = new JSONClass();
            row.Add("userID", new JSONData(best.userID));
            row.Add("alias", new JSONData(users.First(u => u.id == best.userID).alias));
            row.Add("points", new JSONData(best.points));
            array.Add(row);
        }
        JSONClass root = new JSONClass();
        root.Add("scores", array);
        return root.ToString();
    }

    // Keeps the higher count of each card that a user sends, and answers the user's whole collection.
    string Cards(int userID, JSONNode sent)
    {
        Dictionary<string, int> collection;
        if (!cards.TryGetValue(userID, out collection)) cards[userID] = collection = new Dictionary<string, int>();
        for (int i = 0; sent != null && i < sent["cards"].Count; i++)
        {
            string id = sent["cards"][i]["cardId"];
            int count;
            collection.TryGetValue(id, out count);
            collection[id] = Math.Max(count, sent["cards"][i]["foundCount"].AsInt);
        }
        JSONArray array = new JSONArray();
        foreach (KeyValuePair<string, int> card in collection)
        {
            JSONClass row = new JSONClass();
            row.Add("cardId", new JSONData(card.Key));
            row.Add("foundCount", new JSONData(card.Value));
            array.Add(row);
        }
        JSONClass root = new JSONClass();
        root.Add("cards", array);
        return root.ToString();
    }
}
