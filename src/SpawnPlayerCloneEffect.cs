/*
 * Builds a wraith from the player's own current state. It serializes the global player's ghost
 * data into a fresh XML document, wraps that markup in a CompleteGhostData record with neutral
 * bookkeeping fields, and queues a warning message followed by the wraith spawn. The AI score is
 * fixed at zero, and none of the method arguments affect what is spawned.
 */
using System.Xml;
using UnityEngine;

/* 
Represents an effect that spawns a wraith built from the player's own ghost data, after warning the player with a message.
*/
[AddComponentMenu("Effect/Spawn Player Clone Effect")]
public class SpawnPlayerCloneEffect : Effect
{
    public override bool aggro { get { return false; } }
    public override bool buffing { get { return false; } }
    public override bool damaging { get { return false; } }
    public override bool debuffing { get { return false; } }
    public override bool helpful { get { return false; } }
    public override bool directlyDamaging { get { return false; } }
    public override bool hostile { get { return false; } }
    public override bool movement { get { return false; } }
    public override bool restorative { get { return false; } }

    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        int targetFactor = 0;

        return targetFactor;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        XmlDocument doc = XmlUtility.CreateXmlDocument();
        // A "Ghosts" element is appended as the document root before the player's ghost data is
        // generated against the same document.
        XmlNode node = doc.CreateElement("Ghosts");
        doc.AppendChild(node);

        // The ghost data is tagged with the active level's display name, so it depends on the
        // current floor when the effect fires.
        XmlNode playerGhostNode = Demon.player.GenerateGhostData(doc, Demon.activeLevel.displayName);

        CompleteGhostData getGhostData = new CompleteGhostData();
        // The bookkeeping fields are emptied or zeroed and ghostId is set to -1, so ghostXml is
        // the only field carrying the player's data.
        getGhostData.name = string.Empty;
                
        getGhostData.randomSpawnCount = 0;
        getGhostData.killCount = 0;                
        getGhostData.ghostId = -1;
        // OuterXml includes the node's own element tag as well as its children, so the whole ghost
        // node is stored as one string.
        getGhostData.ghostXml = playerGhostNode.OuterXml;

        // The message is queued before the spawn result, so it comes earlier in the result queue.
        Demon.QueueResult(new MessageResult("You feel a sudden eerie sense of dread...", MessageColor.Warning, true));
        Demon.QueueResult(new SpawnRelicWraithResult(getGhostData));
    }
}
