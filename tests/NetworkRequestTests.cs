using System;
using System.Net;
using System.Threading.Tasks;
using Xunit;

public class NetworkRequestTests
{
  [Fact]
  public async Task HighScoreRequestSendsItsParametersEscapedToTheServer()
  {
    using HttpListener listener = new HttpListener();
    int port = new Random().Next(20000, 40000);
    listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    listener.Start();
    Environment.SetEnvironmentVariable(UnityEngine.WWW.ServerVariable, "http://127.0.0.1:" + port);
    try
    {
      Task<HttpListenerContext> received = listener.GetContextAsync();
      DemonGetHighScoresRequest request = new DemonGetHighScoresRequest(1, 10);
      request.Initiate();

      HttpListenerContext context = await received.WaitAsync(TimeSpan.FromSeconds(10));
      Assert.Equal("/server/api/scores.xml?rankStart=1&rankEnd=10&version=3%2f1%2f2020", context.Request.RawUrl);
      context.Response.Close();
    }
    finally
    {
      Environment.SetEnvironmentVariable(UnityEngine.WWW.ServerVariable, null);
    }
  }
}
