/*
 * Capture challenge won by letting time pass. _Begin resets the tick count, makes the entity a
 * non-combatant and puts its AI, if any, in passive mode. Each ProcessTick adds one tick and ends
 * the capture as successful once the count reaches m_passedTicksRequired. Any ability with effects
 * and no reaction triggers that the player uses ends it as failed through _ProcessAbilityUse. Only
 * the elapsed tick count is saved and loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;

[AddComponentMenu("Entity/Components/Captureables/Patience Captureable")]
public class PatienceCaptureable : Captureable
{
  #region Properties
  public override bool forbidSummoning
  {
    get { return true; }
  }
  #endregion /Properties


  #region Fields
  /// <summary>
  /// Ticks elapsed since _Begin; reset on begin and end, and the only value SaveToXmlNode writes.
  /// </summary>
  protected int m_passedTicks = 0;

  [SerializeField]
  protected int m_passedTicksRequired = 200;
  #endregion /Fields


  #region Execution Methods

  public override void _Begin()
  {
    m_passedTicks = 0;

    entity.faction = Faction.NonCombatant;
    
    if(entity.aiController != null)
      entity.aiController.SetMode(AiController.AiMode.Passive);

    MessageLog.AddMessage("Press '.' to wait one turn, or while not in combat, press 'r' to wait the entire duration.", MessageColor.Tutorial);
  }


  public override void _End(bool successful)
  {
    m_passedTicks = 0;

    if(entity.aiController != null)
      entity.aiController.SetMode(AiController.AiMode.Normal);
  }

  #endregion /Execution Methods


  #region Ability Methods
  public override CaptureAbilityEvaluationResult _EvaluateAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities)
  {
    // Using any ability that isn't immediately cancelable. Abilities with reactions, like Defend, don't count.
    if(Demon.player == source && ability.effects.Length > 0 && ability.reactionTriggers.Count == 0)
      return CaptureAbilityEvaluationResult.CertainViolation;

    return CaptureAbilityEvaluationResult.NoProblem;
  }

  #endregion /Ability Methods



  protected override LinkedList<string> GetFailureStrings()
  {
    LinkedList<string> failureStrings = new LinkedList<string>();

    failureStrings.AddLast(" - Take any action.");
    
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

    // Remaining ticks are shown as turns rounded up, ten ticks per displayed turn: with 200
    // required and 0 passed, (200+9)/10 gives 20; with 195 passed, (5+9)/10 gives 1.
    successStrings.AddLast(" - Wait " + ((((m_passedTicksRequired-m_passedTicks) + 9) / 10).ToString()) + " turn(s).");

    return successStrings;
  }


  #region Save/Load methods
  /// <summary>
  /// Unknown child elements are ignored and a missing passedTicks keeps the current count;
  /// non-numeric text makes Convert.ToInt32 throw.
  /// </summary>
  public override void LoadFromXmlNode(XmlNode node)
  {
    foreach(XmlNode childNode in node.ChildNodes)
    {
      switch(childNode.Name)
      {
      case "passedTicks":
        m_passedTicks = Convert.ToInt32(childNode.InnerText);
        break;
      }
    }
  }
  #endregion /Save/Load methods

  #region Ability Methods
  public override void _ProcessAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities)
  {
    // Any evaluation other than NoProblem ends the capture as failed.
    if(EvaluateAbilityUse(ability, source, targetPosition, targetEntities) != CaptureAbilityEvaluationResult.NoProblem)
      End(false);
  }
  #endregion /Ability Methods



  public override void ProcessTick()
  {
    m_passedTicks += 1;

    // Uses >= so a loaded count already at or past the requirement still ends the capture on the
    // next tick.
    if(m_passedTicks >= m_passedTicksRequired)
      End(true);
  }



  #region Save/Load methods
  public override XmlNode SaveToXmlNode(XmlDocument document)
  {
    XmlNode outerNode = document.CreateElement("Captureable");

    XmlUtility.AddInnerTextNode(outerNode, "passedTicks", m_passedTicks.ToString());

    return outerNode;
  }
  #endregion /Save/Load methods
}
