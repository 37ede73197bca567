using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Entity/Components/Captureables/Penalties/Effect Penalty")]
public class EffectPenalty : CapturePenalty
{
  /// <summary>
  /// Chooses who DetermineTargets collects for the penalty effects.
  /// </summary>
  protected enum EffectPenaltyTarget
  {
    Player,
    EnemiesInLevel,
    PlayerParty,
    VisibleEnemies,
    Self,
  }
  

  #region Fields
  [SerializeField]
  protected EffectPenaltyTarget m_effectPenaltyTarget = EffectPenaltyTarget.Player;
  [SerializeField]
  protected bool m_isSerious = false;
  [SerializeField]
  protected string m_notesString = string.Empty;
  [SerializeField]
  protected string m_onTriggerMessage = string.Empty;

  [SerializeField]
  protected List<Effect> m_effects = new List<Effect>();
  #endregion /Fields


  #region Methods
  public override LinkedList<string> GenerateNotesStrings()
  {
    LinkedList<string> notesStrings = new LinkedList<string>();

    // If we have no notes, return nothing.
    if(string.IsNullOrEmpty(m_notesString))
      return notesStrings;

    // Otherwise, word wrap the notes into lines.
    List<string> wordWrap = GrammarUtility.WordWrap(m_notesString, 40);

    // The first one gets prepended by a dash.
    if(wordWrap.Count >= 1)
    {
      notesStrings.AddLast(" - " + wordWrap[0]);
      wordWrap.RemoveAt(0);
    }

    // All other ones get prepended by spaces (of equal length).
    while(wordWrap.Count > 0)
    {
      notesStrings.AddLast("   " + wordWrap[0]);
      wordWrap.RemoveAt(0);
    }

    return notesStrings;
  }

  public override bool IsSerious()
  {
    return m_isSerious;
  }

  public override void ApplyPenalty(Entity captureableEntity)
  {
    // If we're supposed to apply this penalty to ourselves, but we're already dead, no reason to apply the penalty.
    if(m_effectPenaltyTarget == EffectPenaltyTarget.Self && captureableEntity.damageable != null && captureableEntity.damageable.health <= 0)
      return;

    LinkedList<Entity> targets = DetermineTargets(captureableEntity);

    // Serious penalties log as Warning, others as Caution; the message is queued even when
    // m_onTriggerMessage is empty.
    if(IsSerious())
      Demon.QueueResult(new MessageResult(m_onTriggerMessage, MessageColor.Warning, true));
    else Demon.QueueResult(new MessageResult(m_onTriggerMessage, MessageColor.Caution, true));

    foreach(Effect effect in m_effects)
    {
      foreach(Entity target in targets)
        effect.Process(captureableEntity, null, target, target.position, 100, 0);

      // A clean-up result is queued after each effect has hit every target, once per effect rather
      // than once overall.
      Demon.QueueResult(new CleanUpResult());
    }
  }

  #endregion /Methods

  
  #region Helper Methods
  protected LinkedList<Entity> DetermineTargets(Entity captureableEntity)
  {
    LinkedList<Entity> targets = new LinkedList<Entity>();

    switch(m_effectPenaltyTarget)
    {
      // Player
      case EffectPenaltyTarget.Player:
        targets.AddLast(Demon.player);
        break;

      // EnemiesInLevel
      case EffectPenaltyTarget.EnemiesInLevel:
        // Find any enemies.
        foreach(Character enemy in Demon.activeLevel.characters)
        {
          if(enemy.faction == Faction.Enemy)
            targets.AddLast(enemy);
        }
        break;

      // PlayerParty
      case EffectPenaltyTarget.PlayerParty:
        targets.AddLast(Demon.player);

        foreach(Character partyMember in Demon.player.actives)
          targets.AddLast(partyMember);

        break;

      // VisibleEnemies
      case EffectPenaltyTarget.VisibleEnemies:
        // The captureable itself is always included first, whatever its faction.
        targets.AddLast(captureableEntity);
         
        foreach(Character visibleCharacter in captureableEntity.sightTracker.GetAllVisibleCharacters())
        {
          // Ignore any already added (by the above line adding captureableEntity).
          // Also ignore any non-enemies.
          if(targets.Contains(visibleCharacter) == false && visibleCharacter.faction == Faction.Enemy)
            targets.AddLast(visibleCharacter);
        }
        break;

      // Self
      case EffectPenaltyTarget.Self:
        targets.AddLast(captureableEntity);

        break;
    }

    return targets;
  }
  #endregion /Helper Methods
}
