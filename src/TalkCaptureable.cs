/*
 * Negotiation capture. _Begin only queues a TalkResult for the player and this entity, and End is
 * called in this class only from ProcessTalkConclusion, so the outcome comes from outside this
 * class rather than from ticks or abilities. The demand table, the grant and rejection limits and
 * the empty-deck flag are only exposed through properties here. ReactTo counts ally deaths the
 * entity witnessed, and that count is the only state saved and loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;

[AddComponentMenu("Entity/Components/Captureables/Talk Captureable")]
public class TalkCaptureable : Captureable
{
  #region Properties
  public int allyDeathsObserved
  {
    get { return m_allyDeathsObserved; } 
  }
  public override bool alwaysPassEvents
  {
    get { return true; }
  }
  /// <summary>
  /// Player restriction is checked first, so when both sides have a no-talk enchantment the result
  /// is PlayerCannotTalk; a null enchantable counts as no restriction.
  /// </summary>
  protected override CaptureValidityResult _valid
  {
    get
    {
      if(Demon.player.enchantable != null && Demon.player.enchantable.AnyNoTalkEnchantment())
        return CaptureValidityResult.PlayerCannotTalk;

      if(entity.enchantable != null && entity.enchantable.AnyNoTalkEnchantment())
        return CaptureValidityResult.TargetCannotTalk;

      return CaptureValidityResult.NoProblem;
    }
  }
  /// <summary>
  /// Returns the serialized list itself, so changes made by callers affect this component.
  /// </summary>
  public List<DemandEntry> demandEntryTable
  {
    get { return m_demandEntryTable; }
  }
  public int demandGrantsRequired
  {
    get { return m_demandGrantsRequired; }
  }
  public int demandRejectionsAllowed
  {
    get { return m_demandRejectionsAllowed; }
  }
  public bool successOnEmptyDeck
  {
    get { return m_successOnEmptyDeck; }
  }
  #endregion /Properties
  

  #region Fields
  [SerializeField]
  protected int m_demandGrantsRequired = 1;

  [SerializeField]
  protected List<DemandEntry> m_demandEntryTable = new List<DemandEntry>();

  [SerializeField]
  protected int m_demandRejectionsAllowed = 0;
  [SerializeField]
  protected bool m_successOnEmptyDeck = false; // Whether a "no cards" reason results in failure or success.

  /// <summary>
  /// Changed in this class only by ReactTo and LoadFromXmlNode; _Begin does not reset it.
  /// </summary>
  protected int m_allyDeathsObserved = 0;
  #endregion /Fields


  #region Execution Methods
  public override void _Begin()
  {
    Demon.QueueResult(new TalkResult(Demon.player, entity, this));
  }
  #endregion /Execution Methods


  #region Ability Methods
  public override CaptureAbilityEvaluationResult _EvaluateAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition,
                                                         LinkedList<Entity> targetEntities)
  {
    // There are no problems when using abilities while talking.

    return CaptureAbilityEvaluationResult.NoProblem;
  }

  #endregion /Ability Methods


  protected override LinkedList<string> GetFailureStrings()
  {
    LinkedList<string> failureStrings = new LinkedList<string>();

    failureStrings.AddLast(" - Fail at negotiation.");

    return failureStrings;
  }

  protected override LinkedList<string> GetNotesStrings()
  {
    LinkedList<string> notesStrings = new LinkedList<string>();

    return notesStrings;
  }

  protected override LinkedList<string> GetSuccessStrings()
  {
    LinkedList<string> successStrings = new LinkedList<string>();

    successStrings.AddLast(" - Succeed at negotiation.");

    return successStrings;
  }


  #region Save/Load methods
  public override void LoadFromXmlNode(XmlNode node)
  {
    foreach(XmlNode childNode in node.ChildNodes)
    {
      switch(childNode.Name)
      {
      case "allyDeathsObserved":
        m_allyDeathsObserved = Convert.ToInt32(childNode.InnerText);
        break;
      }
    }
  }
  #endregion /Save/Load methods

  #region Ability Methods
  /// <summary>
  /// Does nothing, matching _EvaluateAbilityUse always returning NoProblem, so abilities never end
  /// the negotiation.
  /// </summary>
  public override void _ProcessAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities)
  {
  }
  /// <summary>
  /// Entry point for ending the negotiation: true ends the capture as successful, false as failed.
  /// </summary>
  public void ProcessTalkConclusion(bool successful)
  {
    if(successful)
      End(true);
    else End(false);
  }
  #endregion /Ability Methods


  /// <summary>
  /// Empty: the negotiation has no tick-driven time limit.
  /// </summary>
  public override void ProcessTick()
  {
  }


  #region Event Methods
  /// <summary>
  /// Conditions are ordered so the sightTracker null check runs before the tracker is used; the
  /// as-cast gives null for a target that is not a Character.
  /// </summary>
  public override void ReactTo(ReactionType reactionType, Entity source, Entity target)
  {
    if(reactionType == ReactionType.OtherDeath)
    {
      // If it wasn't us that died,
      // AND the dying entity was in our group,
      // AND the dying entity was something that the captureable entity saw die.  (Not doors!)
      if(target != entity && AiController.AreInSameGroup(entity.aiController, target.aiController) && 
          entity.sightTracker != null && entity.sightTracker.GetAllVisibleCharacters().Contains(target as Character) == true)
        m_allyDeathsObserved += 1;
    }
  }

  #endregion /Event Methods



  #region Save/Load methods
  /// <summary>
  /// Only the ally-death count is written; the demand settings come from serialized fields.
  /// </summary>
  public override XmlNode SaveToXmlNode(XmlDocument document)
  {
    XmlNode outerNode = document.CreateElement("Captureable");

    XmlUtility.AddInnerTextNode(outerNode, "allyDeathsObserved", m_allyDeathsObserved.ToString());

    return outerNode;
  }
  #endregion /Save/Load methods
}
