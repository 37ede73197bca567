/*
 * Data component describing one summoning relic: the player prefab cloned for a new character, its
 * names and descriptions, and the elements offered after it is chosen.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Character Creation/Relic")]
public class Relic : MonoBehaviour
{
    [SerializeField] protected Player                           m_playerObject;
    [SerializeField] protected string                           m_shortName                         = System.String.Empty;
    [SerializeField] protected string                           m_listingDescription                = System.String.Empty;
    [SerializeField] protected string                           m_tooltipDescription                = System.String.Empty;
    /// <summary>
    /// Index order here is the order used by the element selection screen and by the stored element
    /// index.
    /// </summary>
    [SerializeField] protected List<CharacterElement>           m_primaryElementChoices             = new List<CharacterElement>();

    public string shortName
    {
        get
        {
            return m_shortName;
        }
    }

    public Player playerObject
    {
        get
        {
            return m_playerObject;
        }
    }

    public string listingDescription
    {
        get
        {
            return m_listingDescription;
        }
    }

    public string tooltipDescription
    {
        get
        {
            return m_tooltipDescription;
        }
    }

    /// <summary>
    /// Returns the stored list itself; character creation keeps that same list as its element
    /// choices.
    /// </summary>
    public List<CharacterElement> primaryElementChoices
    {
        get
        {
            return m_primaryElementChoices;
        }
    }
}
