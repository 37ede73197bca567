// A stand-in for the game's online server: an HTTP server on loopback that keeps in memory the
// scores and ghosts that the game posts, and answers the game's requests (high scores by rank
// range or by id, ghost stats, ghosts to spawn by floor, level or id) with the XML that the
// game's request classes read. Start: dotnet run --project stubs/GameServer -- PORT
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;

public sealed class GameServer : IDisposable
{
  private sealed class Score
  {
    public int id;
    public string name;
    public int score;
    public int cycle;
    public string location;
    public string version;
  }

  private sealed class Ghost
  {
    public int id;
    public int scoreId;
    public string name;
    public string hauntedFloor;
    public int level;
    public string data;
    public int randomSpawnCount;
    public int killCount;
  }

  private readonly HttpListener m_listener = new HttpListener();
  private readonly List<Score> m_scores = new List<Score>();
  private readonly List<Ghost> m_ghosts = new List<Ghost>();
  private readonly Random m_random = new Random();
  private readonly Task m_serving;

  /// <summary>The address to point the game at (its GAME_SERVER_URL).</summary>
  public string url { get; }

  public GameServer(int port)
  {
    url = "http://127.0.0.1:" + port;
    m_listener.Prefixes.Add(url + "/");
    m_listener.Start();
    m_serving = Task.Run(Serve);
  }

  public static void Main(string[] args)
  {
    int port = args.Length > 0 ? int.Parse(args[0]) : 8123;
    using GameServer server = new GameServer(port);
    Console.WriteLine("Game server stand-in listening at " + server.url + " (Ctrl+C to stop)");
    Thread.Sleep(Timeout.Infinite);
  }

  private async Task Serve()
  {
    while (m_listener.IsListening)
    {
      HttpListenerContext context;
      try
      {
        context = await m_listener.GetContextAsync();
      }
      catch (Exception) when (!m_listener.IsListening)
      {
        return;
      }
      try
      {
        NameValueCollection query = context.Request.QueryString;
        if (context.Request.HttpMethod == "POST")
        {
          using StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8);
          query = HttpUtility.ParseQueryString(reader.ReadToEnd());
        }
        XElement response;
        lock (m_scores)
        {
          response = Answer(context.Request.Url.AbsolutePath, context.Request.HttpMethod, query);
        }
        byte[] body = Encoding.UTF8.GetBytes(response == null ? string.Empty : response.ToString(SaveOptions.DisableFormatting));
        context.Response.StatusCode = response == null ? 404 : 200;
        context.Response.ContentType = "text/xml";
        await context.Response.OutputStream.WriteAsync(body);
      }
      catch (Exception exception)
      {
        context.Response.StatusCode = 500;
        Console.Error.WriteLine(exception);
      }
      context.Response.Close();
    }
  }

  private static int Number(NameValueCollection query, string key, int fallback = 0) => int.TryParse(query[key], out int value) ? value : fallback;

  private XElement Answer(string path, string method, NameValueCollection query)
  {
    switch (path)
    {
      case "/server/api/scores.xml" when method == "POST":
        return PostScore(query);
      case "/server/api/scores.xml":
        return query["id"] != null ? Scores(score => score.id == Number(query, "id")) : Scores(null, Number(query, "rankStart", 1), Number(query, "rankEnd", int.MaxValue));
      case "/server/api/ghosts.xml" when method == "POST":
        Ghost posted = AddGhost(0, query);
        return new XElement("response", new XElement("id", posted.id));
      case "/server/api/get_ghost_stats.xml":
        HashSet<int> ids = new HashSet<int>((query["scoreIds"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));
        return new XElement("response", m_ghosts.Where(ghost => ids.Contains(ghost.scoreId)).Select(ghost =>
          new XElement("data", new XElement("Name", ghost.name), new XElement("RandomSpawnCount", ghost.randomSpawnCount), new XElement("KillCount", ghost.killCount))));
      case "/server/api/spawn_ghost.xml":
        return Spawn(m_ghosts.Where(ghost => ghost.hauntedFloor == query["hauntedFloor"]));
      case "/server/api/spawn_ghost_by_level.xml":
        return Spawn(m_ghosts.Where(ghost => Math.Abs(ghost.level - Number(query, "ghostLevel")) <= Number(query, "offSet")));
      case "/server/api/spawn_ghost_by_id.xml":
        return Spawn(m_ghosts.Where(ghost => ghost.id == Number(query, "ghostId")));
    }
    return null;
  }

  /// <summary>Stores a score and the ghost it carries; the ghost that the score names (its killer) counts a kill.</summary>
  private XElement PostScore(NameValueCollection form)
  {
    Score score = new Score
    {
      id = m_scores.Count + 1, name = form["name"], score = Number(form, "score"), cycle = Number(form, "cycle", 1),
      location = form["location"], version = form["version"],
    };
    m_scores.Add(score);
    Ghost killer = m_ghosts.FirstOrDefault(ghost => ghost.id == Number(form, "ghostId", -1));
    if (killer != null)
    {
      killer.killCount++;
    }
    if (!string.IsNullOrEmpty(form["ghostData"]))
    {
      AddGhost(score.id, form);
    }
    return new XElement("response", new XElement("data", new XElement("id", score.id)));
  }

  private Ghost AddGhost(int scoreId, NameValueCollection form)
  {
    XElement data = XElement.Parse(form["ghostData"]);
    Ghost ghost = new Ghost
    {
      id = m_ghosts.Count + 1, scoreId = scoreId, name = (string)data.Attribute("name") ?? form["name"], hauntedFloor = form["hauntedFloor"],
      level = Number(form, "ghostLevel"), data = form["ghostData"],
    };
    m_ghosts.Add(ghost);
    return ghost;
  }

  /// <summary>The scores by rank (highest score first), those chosen by id or within the rank range.</summary>
  private XElement Scores(Func<Score, bool> chosen, int rankStart = 1, int rankEnd = int.MaxValue)
  {
    List<Score> ranked = m_scores.OrderByDescending(score => score.score).ThenBy(score => score.id).ToList();
    return new XElement("response", ranked.Select((score, index) => (score, rank: index + 1))
      .Where(entry => chosen != null ? chosen(entry.score) : entry.rank >= rankStart && entry.rank <= rankEnd)
      .Select(entry => new XElement("data", new XElement("id", entry.score.id), new XElement("rank", entry.rank), new XElement("name", entry.score.name),
        new XElement("score", entry.score.score), new XElement("cycle", entry.score.cycle), new XElement("location", entry.score.location), new XElement("version", entry.score.version))));
  }

  /// <summary>One of the ghosts that fit, chosen at random; it counts the spawn.</summary>
  private XElement Spawn(IEnumerable<Ghost> candidates)
  {
    List<Ghost> fitting = candidates.ToList();
    if (fitting.Count == 0)
    {
      return new XElement("response");
    }
    Ghost ghost = fitting[m_random.Next(fitting.Count)];
    ghost.randomSpawnCount++;
    return new XElement("response", new XElement("data", new XElement("Name", ghost.name), new XElement("RandomSpawnCount", ghost.randomSpawnCount),
      new XElement("KillCount", ghost.killCount), new XElement("GhostId", ghost.id), new XElement("GhostData", ghost.data)));
  }

  public void Dispose()
  {
    m_listener.Stop();
    m_listener.Close();
  }
}
