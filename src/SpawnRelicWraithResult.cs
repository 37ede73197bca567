/*
 * Builds a relic wraith from stored ghost data and brings it onto the active level near the
 * player. The ghost XML names the prefab type. A visible open cell with enough open neighbours is
 * chosen at random. A summon cloud, a clean-up, the placement and an initial deployment are then
 * queued as separate results. Each failure logs an error and ends the result without spawning.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class SpawnRelicWraithResult : Result {
    protected CompleteGhostData m_ghostData;


    public SpawnRelicWraithResult(CompleteGhostData ghostData)
	{
        m_ghostData = ghostData;
    }

	public override bool forceNextFrame
	{
		get { return false; }
	}

	public override bool heavy
	{
		get { return true; }
	}

	public override bool requiresPlayerInput
	{
		get { return false; }
	}

    public override bool Process()
    {
        XmlDocument xmlDoc = new XmlDocument();
        // The root element's relicWraithType attribute becomes the prefab name under
        // Prefabs/RelicWraith/.
        xmlDoc.LoadXml(m_ghostData.ghostXml);
        XmlNode rootNode = xmlDoc.DocumentElement;

        string relicWraithType = string.Empty;
        if (rootNode.Attributes["relicWraithType"] != null)
        {
            relicWraithType = rootNode.Attributes["relicWraithType"].Value;
        }
        else
        {
            Debug.LogError("SpawnRelicWraithResult.Process(): Failed due to no relic wraith type attribute.");
            return true;
        }

        List<IVector2> visiblePositions = new List<IVector2>(Demon.player.sightTracker.GetAllVisiblePositions());
        List<IVector2> cleanSpawnPositions = new List<IVector2>(visiblePositions.Count);

        // A visible cell qualifies when it is open and at least three of the cells GridUtility
        // returns for distance 1 around it are open.
        foreach (IVector2 visiblePosition in visiblePositions)
        {
            Cell cell = Demon.activeLevel.GetCell(visiblePosition);
            if (cell == null || cell.collision == true)
            {
                continue;
            }

            int foundEmptySurroundingCells = 0;
            LinkedList<IVector2> positions = GridUtility.GetPositionsAroundPoint(visiblePosition, 1, 1);
            foreach (IVector2 position in positions)
            {
                Cell checkCell = Demon.activeLevel.GetCell(position);
                if (checkCell == null || checkCell.collision == true)
                {
                    continue;
                }
                foundEmptySurroundingCells++;
                // Counting stops at three, since more open neighbours do not change the outcome.
                if (foundEmptySurroundingCells >= 3)
                {
                    break;
                }
            }

            if (foundEmptySurroundingCells >= 3)
            {
                cleanSpawnPositions.Add(visiblePosition);
            }
        }

        if (cleanSpawnPositions.Count == 0)
        {
            Debug.LogError("SpawnRelicWraithResult.Process(): Could not find a suitable position.");
            return true;
        }

        RelicWraith relicWraith = null;
        Object prefab = Resources.Load("Prefabs/RelicWraith/" + relicWraithType);
        Entity entity = null;
        if (prefab != null)
        {
            entity = (GameObject.Instantiate(prefab) as GameObject).GetComponent<Entity>();
        }
        // This check fails both when the prefab did not load and when its Entity component is not
        // a RelicWraith.
        if (entity is RelicWraith)
        {
            relicWraith = entity as RelicWraith;
            relicWraith.Initialize();
        }
        else
        {
            Debug.LogError("SpawnRelicWraithResult.Process(): Could not create relic wraith from " + relicWraithType);
            return true;
        }
        // Initialize runs before SetupFromGhostData.
        relicWraith.SetupFromGhostData(m_ghostData);

        IVector2 spawnPosition = cleanSpawnPositions[Random.Range(0, cleanSpawnPositions.Count)];

        // The cloud effect is queued before the AddEntityToLevelResult, so it is queued ahead of
        // the wraith's placement at the same position.
        Vfx summonCloud = CommonVfxSet.Get(CommonVfxId.SummonCloud);
        summonCloud.position = spawnPosition;
        Demon.QueueResult(new ActivateVfxResult(summonCloud));

        Demon.QueueResult(new CleanUpResult());

        Demon.QueueResult(new AddEntityToLevelResult(relicWraith, spawnPosition));
        Demon.QueueResult(new InitialDeploymentResult(relicWraith));

        return true;
    }
    
}
