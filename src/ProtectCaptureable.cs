/*
 * Protection capture. _Begin makes the entity follow the player as a player-faction ally. Each
 * ProcessTick then advances a tick counter, queues any scheduled attacker spawns whose time
 * matches, and succeeds when the counter reaches m_passedTicksRequired. A hostile, non-reaction,
 * not-alwaysSafe ability from a player-faction source that targets the entity ends it as failed.
 * Only the tick counter is saved.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;

[Serializable]
public class ProtectCaptureableSpawnData
{
  /// <summary>
  /// Tick on which this entry fires; it is compared for equality with the counter after the
  /// increment, so 1 means the first tick and values below 1 never fire.
  /// </summary>
  public int m_atTime;
  public SpawnTable m_spawnTable;
  public SpawnAppearanceType m_appearanceType;
}

[AddComponentMenu("Entity/Components/Captureables/Protect Captureable")]
public class ProtectCaptureable : Captureable
{
  #region Fields
  protected int m_passedTicks = 0;

  [SerializeField]
  protected int m_passedTicksRequired = 500;
  #endregion /Fields

  [SerializeField]
  private List<ProtectCaptureableSpawnData> m_spawnSchedule = new List<ProtectCaptureableSpawnData>();

  #region Execution Methods

  public override void _Begin()
  {
    m_passedTicks = 0;

    // Requires entity.aiController to be set, since the next line dereferences it without a check.
    AiController.DisposeLeader(Demon.activeLevel.characters, entity);

    entity.aiController.leader = Demon.player;

    entity.faction = Faction.Player;
  }


  public override void _End(bool successful)
  {
    m_passedTicks = 0;
  }

  #endregion /Execution Methods


  #region Ability Methods
  /// <summary>
  /// Unlike PatienceCaptureable, any player-faction source counts, not only the player, and the
  /// entity itself must be among the targets.
  /// </summary>
  public override CaptureAbilityEvaluationResult _EvaluateAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities)
  {
    // Player attempting to use an ability that harms this marked entity without a reaction AND it's not alwaysSafe/unexcluded.
    if(source.faction == Faction.Player && 
        ability.hostile == true && ability.alwaysSafe == false && 
        ability.reactionTriggers.Count == 0 && targetEntities.Contains(entity) == true)
      return CaptureAbilityEvaluationResult.CertainViolation;

    return CaptureAbilityEvaluationResult.NoProblem;
  }

  #endregion /Ability Methods



  protected override LinkedList<string> GetFailureStrings()
  {
    LinkedList<string> failureStrings = new LinkedList<string>();

    failureStrings.AddLast(k_newStringHeader + GrammarUtility.Capitalize(GrammarUtility.ResolveSourceName(entity)) + " is killed.");

    failureStrings.AddLast(" - Use a hostile ability on " + GrammarUtility.ResolveSourceName(entity) + ".");
    
    return failureStrings;
  }

  protected override LinkedList<string> GetNotesStrings()
  {
    LinkedList<string> notesStrings = new LinkedList<string>();


    notesStrings.AddLast(" - Additional enemies will come to attack.");
    notesStrings.AddLast(" - Target turns friendly and assists you.");

    return notesStrings;
  }

  protected override LinkedList<string> GetSuccessStrings()
  {
    LinkedList<string> successStrings = new LinkedList<string>();

    // Remaining ticks rounded up to turns: 500 required with 0 passed shows (500+9)/10 = 50; with
    // 491 passed, (9+9)/10 = 1.
    successStrings.AddLast(k_newStringHeader + ((((m_passedTicksRequired-m_passedTicks) + 9) / 10).ToString()) + " turn(s) elapse.");

    return successStrings;
  }


  #region Save/Load methods
  /// <summary>
  /// Restoring passedTicks also keeps schedule entries at or before that count from firing again,
  /// since spawns match only the exact tick.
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
    // If this ability triggers negatively, end the protect and trigger any failure actions.
    if(EvaluateAbilityUse(ability, source, targetPosition, targetEntities) != CaptureAbilityEvaluationResult.NoProblem)
      End(false);

    // Otherwise, do nothing and allow the ability to trigger.
  }
  #endregion /Ability Methods



  public override void ProcessTick()
  {
    m_passedTicks += 1;

    // Spawns are checked before the end test, so an entry timed exactly at m_passedTicksRequired
    // still fires on the final tick; entries sharing a time all fire.
    foreach(ProtectCaptureableSpawnData spawnData in m_spawnSchedule)
    {
      if(spawnData.m_atTime == m_passedTicks)
        Demon.QueueResult(new SpawnAttackersResult(entity, spawnData.m_spawnTable, spawnData.m_appearanceType));
    }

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
