// Stand-in for the Unity engine: WWW and WWWForm, real HTTP requests (GET, and POST for a form).
// The host part of a URL may be pointed at another server by the GAME_SERVER_URL setting.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
  public class WWWForm
  {
    internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

    public void AddField(string fieldName, string value) => m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
    public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
  }

  public class WWW : IDisposable
  {
    /// <summary>The environment variable that names the server (scheme, host and port) that requests go to.</summary>
    public const string k_serverVariable = "GAME_SERVER_URL";

    private static readonly HttpClient m_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    private readonly Task<(string text, string error)> m_request;

    public WWW(string url)
    {
      m_request = Send(() => m_client.GetAsync(Redirect(url)));
    }

    public WWW(string url, WWWForm form)
    {
      m_request = Send(() => m_client.PostAsync(Redirect(url), new FormUrlEncodedContent(form.m_fields)));
    }

    public bool isDone => m_request.IsCompleted;
    public string error => isDone ? m_request.Result.error : null;
    public string text => isDone ? m_request.Result.text : string.Empty;

    public static string EscapeURL(string s, Encoding e) => System.Web.HttpUtility.UrlEncode(s, e);

    public void Dispose()
    {
    }

    private static string Redirect(string url)
    {
      string server = Environment.GetEnvironmentVariable(k_serverVariable);
      if (string.IsNullOrEmpty(server))
      {
        return url;
      }
      Uri uri = new Uri(url);
      return server.TrimEnd('/') + uri.PathAndQuery;
    }

    /// <summary>How many requests have not finished yet, and how many were ever made.</summary>
    internal static int m_inFlight;
    internal static int m_made;

    private static async Task<(string, string)> Send(Func<Task<HttpResponseMessage>> request)
    {
      Interlocked.Increment(ref m_inFlight);
      Interlocked.Increment(ref m_made);
      try
      {
        using HttpResponseMessage response = await request();
        string body = await response.Content.ReadAsStringAsync();
        return response.IsSuccessStatusCode ? (body, null) : (body, ((int)response.StatusCode) + " " + response.ReasonPhrase);
      }
      catch (Exception exception)
      {
        return (string.Empty, exception.Message);
      }
      finally
      {
        Interlocked.Decrement(ref m_inFlight);
      }
    }
  }
}
