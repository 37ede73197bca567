/*
 * Submits ghost data as a network put request. InputData fills the form with the floor, the level
 * and the serialized ghost XML, and GetNewGhostId reads back the id that the server assigns.
 */
using System.Xml;
using UnityEngine;

public class DemonPutGhostRequest : NetworkPutRequest
{
    public override string description
    {
        get
        {
            return "...Submitting Ghost...";
        }
    }

    protected override string baseUrl
    {
        get
        {
            return "http://game-server.example/server/api/ghosts.xml";
        }
    }

    /// <summary>
    /// Returns -1 when the request did not complete successfully, when the body is empty, or when
    /// no id child is found; a body of &lt;response&gt;&lt;id&gt;42&lt;/id&gt;&lt;/response&gt;
    /// gives 42.
    /// </summary>
    public int GetNewGhostId()
    {
        if (!ConfirmSuccessfulCompletion())
        {
            return -1;
        }

        string text = m_www.text;
        if (text == string.Empty)
        {
            return -1;
        }

        XmlDocument xmlDocument = new XmlDocument();
        // A null XmlResolver stops the parser from fetching external resources referenced in the
        // response.
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(text);
        XmlNode xmlNode = xmlDocument.GetElementsByTagName("response")[0];
        foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
        {
            switch (xmlNode2.Name)
            {
                case "id":
                    return System.Convert.ToInt32(xmlNode2.InnerText);
            }
        }
        return -1;
    }

    public void InputData(string floor, int level, XmlNode ghostData)
    {
        // A new form is created on each call, so fields never carry over from an earlier call.
        m_wwwForm = new WWWForm();
        m_wwwForm.AddField("hauntedFloor", floor);
        m_wwwForm.AddField("ghostLevel", level);
        m_wwwForm.AddField("ghostData", ghostData.OuterXml);
    }
}
