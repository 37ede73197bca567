/*
 * Serializable pairing of a Demand with an integer weight, editable in the Unity inspector; weight
 * defaults to 20.
 */
using System;
using UnityEngine;

[Serializable]
public class DemandEntry
{
  [SerializeField]
  private Demand m_demand = null;
  public Demand demand { get { return m_demand; } set { m_demand = value; } }

  [SerializeField]
  private int m_weight = 20;
  public int weight { get { return m_weight; } set { m_weight = value; } }
}
