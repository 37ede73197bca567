/*
 * Holds one ghost record: name, spawn and kill counters, numeric id and an XML string.
 */
using UnityEngine;

public class CompleteGhostData
{
    public CompleteGhostData()
    {
    }

    public string name = string.Empty;

    public int randomSpawnCount = 0;
    public int killCount = 0;
    public int ghostId = 0;
    public string ghostXml = string.Empty;
}
