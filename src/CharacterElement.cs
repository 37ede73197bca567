/*
 * Data component describing one starting element: two abilities, growth bonuses for five
 * attributes, a display name and lists of resistance types it grants or adds as weaknesses.
 * CreatePreviewPlayer reads these values to shape the new player, and the display name appears in
 * the creation messages.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;

using UnityEngine;

[AddComponentMenu("UI/Character Creation/Element")]
public class CharacterElement : MonoBehaviour
{
    [SerializeField] protected Ability                  m_firstAbility;
    [SerializeField] protected Ability                  m_secondAbility;
    [SerializeField] protected int                      m_strengthGrowth;
    [SerializeField] protected int                      m_magicGrowth;
    [SerializeField] protected int                      m_vitalityGrowth;
    [SerializeField] protected int                      m_agilityGrowth;
    [SerializeField] protected int                      m_cunningGrowth;
    [SerializeField] protected string                   m_displayName                       = String.Empty;
    /// <summary>
    /// A type may appear in several lists; the player build applies immunities, then resistances,
    /// then weaknesses.
    /// </summary>
    [SerializeField] protected List<ResistanceType>     m_immunitiesGranted                 = new List<ResistanceType>();
    [SerializeField] protected List<ResistanceType>     m_resistancesGranted                = new List<ResistanceType>();
    [SerializeField] protected List<ResistanceType>     m_weaknessesAdded                   = new List<ResistanceType>();

    public string           displayName         { get { return m_displayName; } }
    public Ability          firstAbility        { get { return m_firstAbility; } }
    public Ability          secondAbility       { get { return m_secondAbility; } }
    public int              strengthGrowth      { get { return m_strengthGrowth; } }
    public int              magicGrowth         { get { return m_magicGrowth; } }
    public int              vitalityGrowth      { get { return m_vitalityGrowth; } }
    public int              agilityGrowth       { get { return m_agilityGrowth; } }
    public int              cunningGrowth       { get { return m_cunningGrowth; } }
    /// <summary>
    /// These getters return the stored lists themselves, so a caller that changes them changes this
    /// element.
    /// </summary>
    public List<ResistanceType>     immunitiesGranted   { get { return m_immunitiesGranted; } }
    public List<ResistanceType>     resistancesGranted  { get { return m_resistancesGranted; } }
    public List<ResistanceType>     weaknessesAdded     { get { return m_weaknessesAdded; } }
}
