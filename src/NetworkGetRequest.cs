using System.Collections.Generic;
using UnityEngine;
using System.Text;

public abstract class NetworkGetRequest
{
  /// <summary>
  /// Once set, status reports Failure, and neither Initiate nor Retry will start a transfer.
  /// </summary>
  protected bool m_forcedFailure = false;
  protected WWW m_www = null;

  public NetworkRequestStatus status
  {
    get
    {
      if (m_forcedFailure)
      {
        return NetworkRequestStatus.Failure;
      }

      // Reports NotInitiated until Initiate has created the WWW, and each such read also logs a
      // warning.
      if (m_www == null)
      {
        Debug.LogWarning("NetworkGetRequest.done: The request had not been initiated yet!");
        return NetworkRequestStatus.NotInitiated;
      }

      if (m_www.isDone)
      {
        // A finished transfer counts as Success only when its error text is null or empty.
        if (string.IsNullOrEmpty(m_www.error))
        {
          return NetworkRequestStatus.Success;
        }
        else
        {
          return NetworkRequestStatus.Failure;
        }
      }
      else
      {
        return NetworkRequestStatus.InProgress;
      }
    }
  }

  protected string url
  {
    get
    {
      string final = baseUrl;
      bool firstParam = true;

      // Keys are added unescaped and values UTF-8 escaped, in the dictionary's enumeration order;
      // page 2 and id 7 give baseUrl?page=2&id=7, and no parameters give baseUrl alone.
      foreach (KeyValuePair<string, string> entry in m_urlParameters)
      {
        if (firstParam)
        {
          final += "?";
        }
        else
        {
          final += "&";
        }

        final += entry.Key + "=" + WWW.EscapeURL(entry.Value, Encoding.UTF8);
        firstParam = false;
      }

      return final;
    }
  }

  protected abstract string baseUrl
  {
    get;
  }

  public abstract string description
  {
    get;
  }

  protected Dictionary<string, string> m_urlParameters = new Dictionary<string, string>();

  public void AddOrReplaceUrlParameter(string key, string value)
  {
    // Setting an existing key overwrites its value, so each key appears once in the url.
    if (m_urlParameters.ContainsKey(key) == false)
    {
      m_urlParameters.Add(key, value);
    }
    else
    {
      m_urlParameters[key] = value;
    }
  }

  public void AddOrReplaceUrlParameter(string key, int value)
  {
    AddOrReplaceUrlParameter(key, value.ToString());
  }

  protected bool ConfirmSuccessfulCompletion()
  {
    // Returns true only for Success; otherwise it logs the current state and returns false.
    if (status != NetworkRequestStatus.Success)
    {
      switch (status)
      {
        case NetworkRequestStatus.NotInitiated:
          Debug.LogError("NetworkGetRequest.ConfirmSuccessfulCompletion: The request has not been initiated yet!");
          break;
        case NetworkRequestStatus.InProgress:
          Debug.LogError("NetworkGetRequest.ConfirmSuccessfulCompletion: The request is still in progress!");
          break;
        case NetworkRequestStatus.Failure:
          Debug.LogError("NetworkGetRequest.ConfirmSuccessfulCompletion: The request failed.");
          break;
      }

      return false;
    }

    return true;
  }

  public void ForceFailure()
  {
    m_forcedFailure = true;
  }

  public virtual void Initiate()
  {
    if (m_forcedFailure)
    {
      Debug.LogWarning("NetworkGetRequest.Initiate: Cannot initiate a request that has been forced to fail!");
      return;
    }

    if (m_www == null)
    {
      // The url is built at this moment, so parameters added later affect only a Retry.
      m_www = new WWW(url);
    }
    else
    {
      // A second call leaves the running transfer untouched.
      Debug.LogWarning("NetworkGetRequest.Initiate: The request was already initiated!");
    }
  }

	public virtual void Retry()
	{
    if (m_forcedFailure)
    {
      Debug.LogWarning("NetworkGetRequest.Retry: Cannot retry a request that has been forced to fail!");
      return;
    }

    // Does nothing before Initiate; otherwise it disposes the old transfer and restarts with the
    // current url.
    if (m_www != null)
		{
      m_www.Dispose();
			m_www = new WWW(url);
		}
	}

  ~NetworkGetRequest()
  {
    // Disposes the transfer when the request object is collected.
    if (m_www != null)
    {
      m_www.Dispose();
    }
  }
}
