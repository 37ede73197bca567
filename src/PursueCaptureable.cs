using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;

[AddComponentMenu("Entity/Components/Captureables/Pursue Captureable")]
public class PursueCaptureable : Captureable
{
  #region Fields
  protected int m_inSightTicks = 0;
  protected int m_outOfSightTicks = 0;

  [SerializeField]
  protected int m_inSightTicksRequired = 200;
  [SerializeField]
  protected int m_outOfSightTicksAllowed = 50;
  #endregion /Fields


  #region Execution Methods

  public override void _Begin()
  {
    m_inSightTicks = 0;
    m_outOfSightTicks = 0;

    // The target flees for the whole pursuit; _End puts it back to Normal mode.
    if(entity.aiController != null)
      entity.aiController.SetMode(AiController.AiMode.Fleeing);
  }


  public override void _End(bool successful)
  {
    m_inSightTicks = 0;
    m_outOfSightTicks = 0;
    
    if(entity.aiController != null)
      entity.aiController.SetMode(AiController.AiMode.Normal);
  }

  #endregion /Execution Methods


  #region Ability Methods
  public override CaptureAbilityEvaluationResult _EvaluateAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities)
  {
    // Player attempting to use a damaging ability without a reaction.
    if(source.faction == Faction.Player && ability.damaging == true && 
        ability.reactionTriggers.Count == 0 && targetEntities.Contains(entity) == true)
      return CaptureAbilityEvaluationResult.CertainViolation;

    return CaptureAbilityEvaluationResult.NoProblem;
  }

  #endregion /Ability Methods


  protected override LinkedList<string> GetFailureStrings()
  {
    LinkedList<string> failureStrings = new LinkedList<string>();

    failureStrings.AddLast(" - Use a damaging ability on " + GrammarUtility.ResolveSourceName(entity) + ".");
    failureStrings.AddLast(" - Lose sight of " + GrammarUtility.ResolveSourceName(entity) + " for ");
    // The out-of-sight allowance is shown in turns, rounded up: 50 allowed with 12 used gives (38
    // + 9) / 10 = 4 turns.
    failureStrings.AddLast(k_continuingStringHeader + (((m_outOfSightTicksAllowed-m_outOfSightTicks) + 9) / 10).ToString()+ " consecutive turns.");
    
    return failureStrings;
  }

  protected override LinkedList<string> GetNotesStrings()
  {
    LinkedList<string> notesStrings = new LinkedList<string>();

    notesStrings.AddLast(" - Remember, normal movement only costs");
    notesStrings.AddLast("   half a turn.");

    return notesStrings;
  }

  protected override LinkedList<string> GetSuccessStrings()
  {
    LinkedList<string> successStrings = new LinkedList<string>();

    successStrings.AddLast(" - Keep " + GrammarUtility.ResolveSourceName(entity) + " in sight for " + (((m_inSightTicksRequired-m_inSightTicks) + 9) / 10).ToString()+ " turn(s).");

    return successStrings;
  }


  #region Save/Load methods
  /// <summary>
  /// Both counters are restored independently; a missing child leaves that counter at its current
  /// value.
  /// </summary>
  public override void LoadFromXmlNode(XmlNode node)
  {
    foreach(XmlNode childNode in node.ChildNodes)
    {
      switch(childNode.Name)
      {
      case "inSightTicks":
        m_inSightTicks = Convert.ToInt32(childNode.InnerText);
        break;
      case "outOfSightTicks":
        m_outOfSightTicks = Convert.ToInt32(childNode.InnerText);
        break;
      }
    }
  }
  #endregion /Save/Load methods

  #region Ability Methods
  public override void _ProcessAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities)
  {
    // If this ability triggers negatively, end the pursuit and trigger any failure actions.
    if(EvaluateAbilityUse(ability, source, targetPosition, targetEntities) != CaptureAbilityEvaluationResult.NoProblem)
      End(false);

    // Otherwise, do nothing and allow the ability to trigger.
  }
  #endregion /Ability Methods



  public override void ProcessTick()
  {
    // Count ticks in sight while the player can see the target; otherwise count ticks out of sight.
    if(SightUtility.CanSee(Demon.player, Demon.player.position, entity.position) == true)
    {
      m_inSightTicks += 1;
      // Any tick in sight resets the out-of-sight streak; in-sight ticks are never reset, so they
      // need not be consecutive.
      m_outOfSightTicks = 0;
    }
    else m_outOfSightTicks += 1;
    
    // If enough ticks have passed (and we've kept the target in sight that entire time), trigger the success trigger and stop this captureable.
    if(m_inSightTicks >= m_inSightTicksRequired)
      End(true);

    // If we've lost sight of our target for too many ticks in a row, stop tracking and trigger the failure trigger.
    if(m_outOfSightTicks >= m_outOfSightTicksAllowed)
    {
      MessageLog.AddMessage(GrammarUtility.CreateActionMessage(entity, Demon.player, "have eluded", "!"), MessageColor.Warning);
      
      End(false);
    }

  }



  #region Save/Load methods
  public override XmlNode SaveToXmlNode(XmlDocument document)
  {
    XmlNode outerNode = document.CreateElement("Captureable");

    XmlUtility.AddInnerTextNode(outerNode, "inSightTicks", m_inSightTicks.ToString());
    XmlUtility.AddInnerTextNode(outerNode, "outOfSightTicks", m_outOfSightTicks.ToString());

    return outerNode;
  }
  #endregion /Save/Load methods
}
