/*
 * Submits a high score with the same request pattern as the ghost upload. InputData packs the
 * score details and the ghost data into the form, and GetNewScoreId reads back the id the server
 * returns.
 */
using System.Xml;
using UnityEngine;

public class DemonPutHighScoreRequest : NetworkPutRequest
{
    public override string description
    {
        get
        {
            return "...Submitting Score...";
        }
    }

    protected override string baseUrl
    {
        get
        {
            return "http://game-server.example/server/api/scores.xml";
        }
    }

    /// <summary>
    /// Unlike the ghost request, the id sits one level deeper, under a data element:
    /// &lt;response&gt;&lt;data&gt;&lt;id&gt;7&lt;/id&gt;&lt;/data&gt;&lt;/response&gt; gives 7,
    /// and any failure gives -1.
    /// </summary>
    public int GetNewScoreId()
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
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(text);
        XmlNode xmlNode = xmlDocument.GetElementsByTagName("response")[0];
        // Only the first response element is searched, and the first id found inside any data
        // child is returned.
        foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
        {
            if (xmlNode2.Name == "data")
            {
                foreach (XmlNode xmlNode3 in xmlNode2.ChildNodes)
                {
                    switch (xmlNode3.Name)
                    {
                        case "id":
                            return System.Convert.ToInt32(xmlNode3.InnerText);
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// A fresh form replaces any earlier one on every call; ghostData is dereferenced for OuterXml,
    /// so a null node throws a NullReferenceException.
    /// </summary>
    public void InputData(string name, int score, int cycle, string location, string relic, string primaryElement, string secondaryElement, int ghostId, string hauntedFloor, int ghostLevel, XmlNode ghostData)
    {
        m_wwwForm = new WWWForm();
        m_wwwForm.AddField("name", name);
        m_wwwForm.AddField("score", score);
        m_wwwForm.AddField("cycle", cycle);
        m_wwwForm.AddField("location", location);
        // The version field is a fixed string and does not come from any parameter.
        m_wwwForm.AddField("version", "3/1/2020");
        m_wwwForm.AddField("relic", relic);
        m_wwwForm.AddField("primaryElement", primaryElement);
        m_wwwForm.AddField("secondaryElement", secondaryElement);
        m_wwwForm.AddField("ghostId", ghostId);
        m_wwwForm.AddField("hauntedFloor", hauntedFloor);
        m_wwwForm.AddField("ghostLevel", ghostLevel);
        m_wwwForm.AddField("ghostData", ghostData.OuterXml);
    }
}
