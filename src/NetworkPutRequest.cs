/*
 * A variant of the base request that sends the WWWForm in m_wwwForm along with the url, with the
 * same guards against forced failure and double initiation.
 */
using UnityEngine;

public abstract class NetworkPutRequest : NetworkGetRequest
{
  protected WWWForm m_wwwForm = null;

  public override void Initiate()
  {
    if (m_forcedFailure)
    {
      Debug.LogWarning("NetworkPutRequest.Initiate: Cannot initiate a request that has been forced to fail!");
      return;
    }

    if (m_www == null)
    {
      // Without form data no transfer starts, and status stays NotInitiated.
      if (m_wwwForm != null)
      {
        m_www = new WWW(url, m_wwwForm);
      }
      else
      {
        Debug.LogWarning("NetworkPutRequest.Initiate: No form data is present!");
      }
    }
    else
    {
      Debug.LogWarning("NetworkPutRequest.Initiate: The request was already initiated!");
    }
	}

	public override void Retry()
	{
    if (m_forcedFailure)
    {
      Debug.LogWarning("NetworkPutRequest.Retry: Cannot retry a request that has been forced to fail!");
      return;
    }

    if (m_www != null)
		{
      m_www.Dispose();
			// The retry resends the same form, with the url rebuilt from the current parameters.
			m_www = new WWW(url, m_wwwForm);
		}
	}
}
