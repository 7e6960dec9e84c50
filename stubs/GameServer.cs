// Stand-in for the game's server, the one OnlineClass talks to: plain HTTP on 127.0.0.1 at the port
// it is given. GET event serves the event file it is given; POST session is logged and kept nowhere;
// POST eventscore keeps the score posted, in memory; GET highscores?eventId=N answers two lines: that
// event's scores (the last posted per device), best first, then the nine tier scores, tier 1 first,
// a tier at each tenth of the list.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public sealed class GameServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string eventFile;
    readonly TextWriter log;
    readonly Dictionary<string, Dictionary<string, int>> scores = new Dictionary<string, Dictionary<string, int>>();

    /// <summary>The address to give OnlineClass.serverUrl.</summary>
    public readonly string url;
    /// <summary>Every request served, as "METHOD /path fields".</summary>
    public readonly List<string> requests = new List<string>();

    public GameServer(int port, string eventFile, TextWriter log = null)
    {
        this.eventFile = eventFile;
        this.log = log;
        url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            string call = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
            string fields = context.Request.HttpMethod == "POST" ? body : context.Request.Url.Query.TrimStart('?');
            requests.Add(call + " " + fields);
            log?.WriteLine("server: " + call + " " + fields);
            string answer;
            try
            {
                answer = Answer(call, HttpUtility.ParseQueryString(fields));
                if (answer == null) context.Response.StatusCode = 404;
            }
            catch (Exception e)
            {
                answer = e.Message;
                context.Response.StatusCode = 500;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    string Answer(string call, NameValueCollection form)
    {
        switch (call)
        {
            case "GET /event":
                return File.ReadAllText(eventFile);
            case "GET /highscores":
                List<int> list = Scores(form["eventId"]).Values.OrderByDescending(s => s).ToList();
                return string.Join(" ", list) + "\n"
                    + string.Join(" ", Enumerable.Range(1, 9).Select(tier => list.Count == 0 ? 0 : list[(tier * list.Count - 1) / 10]));
            case "POST /session":
                return "ok";
            case "POST /eventscore":
                Scores(form["eventId"])[form["deviceId"]] = int.Parse(form["score"]);
                return "ok";
        }
        return null;
    }

    Dictionary<string, int> Scores(string eventId)
    {
        if (!scores.ContainsKey(eventId)) scores[eventId] = new Dictionary<string, int>();
        return scores[eventId];
    }

    public void Dispose() => listener.Close();
}
