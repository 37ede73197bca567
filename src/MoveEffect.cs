/*
 * Moves the target to the target position, through an EntityMover visual if one is set. If the
 * cell is blocked and swapping is allowed, it swaps places with a non-hostile character instead.
 * The static CanEntitySwapWith and CalculateSwapValue hold the swap rule, which requires the
 * swapper's value to be strictly greater than the swappee's. The AI evaluation runs only with
 * m_evaluateIfAi. It rewards steps that bring a fleeing target nearer its flee point, or bring a
 * short-range target nearer its closest out-of-range enemy. It lowers the reward for cells inside
 * other characters' fire zones.
 */
using UnityEngine;
using System;

[AddComponentMenu("Effect/Move Effect")]
public class MoveEffect : Effect
{
	#region Serialized Protected Properties
	[SerializeField]
	protected bool m_allowSwap;

	[SerializeField]
	protected EntityMover m_entityMover;

	[SerializeField]
	protected bool m_isWarp;
	#endregion

	#region Properties

	#region Classification Properties
	public override bool aggro
	{
		get
		{
			return false;
		}
	}
	public override bool buffing
	{
		get
		{
			return false;
		}
	}
	public override bool damaging
	{
		get
		{
			return false;
		}
	}
	public override bool debuffing
	{
		get
		{
			return false;
		}
	}
	public override bool directlyDamaging
	{
		get
		{
			return false;
		}
	}
	public override bool helpful
	{
		get
		{
			return false;
		}
	}
	public override bool hostile
	{
		get
		{
			return false;
		}
	}
	public override bool movement
	{
		get
		{
			return !m_isWarp;
		}
	}
	public override bool restorative
	{
		get
		{
			return false;
		}
	}
	#endregion

	#endregion

	#region Methods

	#region Public Overrides
	[SerializeField]
	protected bool m_evaluateIfAi;

	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		if (m_evaluateIfAi)
		{
			// Staying in place, or a destination the target cannot enter, scores zero.
			if (target.position.x == targetPosition.x && 
			    target.position.y == targetPosition.y 
			    || !Demon.activeLevel.CanEntityMoveTo(target, targetPosition))
			{
				return 0;
			}
			
			if (target.aiController != null && target.aiController.mode == AiController.AiMode.Fleeing)
			{
				int dist1 = 0;
				// The gain is the path distance to the flee point now minus from the destination.
				// Example: 8 and 5 give 3, scoring 30000; gains of 1 or less score zero.
				dist1 = PathingUtility.GetPathDistanceTo(target, target.position, target.aiController.fleePoint, PathingMode.Medium );
				
				int dist2 = PathingUtility.GetPathDistanceTo(target, targetPosition, target.aiController.fleePoint, PathingMode.Medium);
				
				dist1 -= dist2;
				
				if (dist1 <= 1)
				{
					return 0;
				}
				
                int val = 10000;
				return val * dist1;
			}
			
			if (target.abilitySet != null && !target.abilitySet.isFullPacifist && target.sightTracker != null)
			{
				int longRange = target.abilitySet.longestHostileAbilityRange;			
				// Targets with a hostile range of 7 or more score zero; shorter-range targets are
				// scored on closing in.
				if (longRange >= 7)
				{
					return 0;
				}
				
				//spaces the AI wants to avoid
				int avoidValue = 0;
				
				Character closestEnemy = null;
				int enemyDist = int.MaxValue;
				
				foreach ( Character c in target.sightTracker.GetAllVisibleCharacters() )
				{
					// Enemies are hostile characters, and also friendly characters while the
					// target is charmed.
					if ( c.GetReaction(target) == Reaction.Hostile || c.GetReaction(target) == Reaction.Friendly && target.enchantable != null && target.enchantable.HasEnchantment(EnchantmentType.Charm) )
					{
						int dist = GridUtility.GetSightDistanceTo(target.position, c.position);
						//dont want to move closer to enemies
						if (dist <= longRange)
						{
							if (c.enchantable == null || !c.enchantable.HasEnchantment(EnchantmentType.Sleep))
							{
								return 0;
							}
						}
						
						// Only enemies beyond the target's range can become the closest enemy,
						// chosen by sight distance.
						if (dist < enemyDist && dist > longRange)
						{
							closestEnemy = c;
							enemyDist = dist;
						}
					}
					else if ( c.GetReaction(target) != Reaction.Friendly )
					{
						if (c.sightTracker != null)
						{
							foreach ( IVector2 vect in c.sightTracker.GetFireZone() )
							{
								if ( vect.x == targetPosition.x && vect.y == targetPosition.y )
								{
									if (!target.abilitySet.HasPassiveFlag(PassiveFlag.LowProfile))
									{
										// Each fire-zone entry matching the destination adds 3,
										// unless the target has LowProfile.
										avoidValue += 3;
									}
								}
							}
						}
						
						if ( c.InDanger() )
						{
							// For an endangered character, each visible foe of it covering the
							// destination lowers avoidValue by 10, or by 50 when the character is
							// a Summoner. A negative avoidValue raises the final score.
							foreach (Character c2 in target.sightTracker.GetAllVisibleCharacters())
							{
								if (c.GetReaction(c2) == Reaction.Hostile)
								{
									if (c2.sightTracker != null && c2.sightTracker.GetFireZone().Contains(targetPosition))
									{
										avoidValue -= 10;
										if (c is Summoner )//summoner ais only want to stay at range more
										{
											avoidValue -= 40;
										}
									}
								}
							}
						}
					}				
				}

				if (closestEnemy == null)
				{
					return 0;
				}
				
				int totalValueDist = 0;
				totalValueDist = PathingUtility.GetPathDistanceTo(target, target.position, closestEnemy.position, PathingMode.Medium);
				
				// The gain is the path distance to the closest enemy from here minus from the
				// destination; gains of 1 or less score zero.
				totalValueDist -= PathingUtility.GetPathDistanceTo(target, targetPosition, closestEnemy.position, PathingMode.Medium);
				
				if (totalValueDist <= 1)
				{
					return 0;
				}
                int totalValue = 10000;
				totalValue -= avoidValue * 1000;
				// Example: gain 3 with avoidValue 3 gives (10000 - 3000) * 3 = 21000. avoidValue
				// -10 gives 20000 * 3 = 60000.
				return totalValue * totalValueDist;
			}
			return 0;
		}
		
		return 0;
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// Targeting the current cell does nothing.
		if ( target.position.x == targetPosition.x && target.position.y == targetPosition.y )
		{
			return;	
		}
		if ( Demon.activeLevel.CanEntityMoveTo(target, targetPosition) )
		{
			if ( m_entityMover != null )
			{
				// On this path only VFX and clean-up are queued; no MoveResult is queued here.
				EntityMover p = GameObject.Instantiate(m_entityMover.gameObject).GetComponent<EntityMover>();
				p.position = target.position;
				p.LoadEntity(target, targetPosition);
				
				Demon.QueueResult(new ActivateVfxResult(p));
				Demon.QueueResult(new CleanUpResult());
			}
			else
			{
				Demon.QueueResult(new MoveResult(source, target, targetPosition, m_isWarp));
			}
		}
		else if ( !m_isWarp && m_allowSwap )
		{
			//swap
			Entity targetEntity = Demon.activeLevel.GetCell(targetPosition).character;
			// Only a character standing in the cell can be swapped with; an empty cell ends the
			// attempt.
			if ( targetEntity == null )
			{
				return;
			}
			if (!CanEntitySwapWith(target, targetEntity ))
			{
				return;
			}
			// Even when the swap rule allows it, the level must also permit both entities to
			// exchange cells.
			if ( Demon.activeLevel.CanEntitiesSwapPositions(target, targetEntity) )
			{
				Demon.QueueResult(new SwapResult(source, target, targetEntity));
			}
		}
	}
	
	public static bool CanEntitySwapWith ( Entity swapper, Entity swappee )
	{
        // Swaps are refused for null or non-Character participants, and when the swapper is
        // hostile to the swappee.
        if ((swapper == null) || (swappee == null) || (swapper.GetReaction(swappee) == Reaction.Hostile) || !(swapper is Character) || !(swappee is Character))
        {
            return false;
        }
        if (swappee.enchantable != null)
        {
            // A disabled or paralysed swappee, or one under HeldPlusPlus or any Mind-type
            // enchantment, cannot be displaced.
            if (swappee.enchantable.AnyDisablingEnchantment() || swappee.enchantable.HasEnchantment(EnchantmentType.Paralyze) || swappee.enchantable.AnyEnchantmentOfType(ResistanceType.Mind) || swappee.enchantable.HasEnchantment(EnchantmentType.HeldPlusPlus))
            {
                return false;
            }
        }
        // The comparison is strict, so two entities of equal value, even both int.MaxValue, cannot
        // swap.
        if (CalculateSwapValue(swapper) > CalculateSwapValue(swappee))
        {
            return true;
        }
		return false;
	}
	
	public static int CalculateSwapValue( Entity entity )
	{
        // Players and non-characters get the top value, so nothing can displace them.
        if (entity is Player || !(entity is Character))
        {
            return int.MaxValue;
        }
        // Sentinel tiers sit just below the player: the assist-captureable capture target and
        // fleeing AIs at MaxValue-1, leaderless AIs with no enemies in sight at MaxValue-2.
        if (entity == Demon.player.captureTargetEntity && entity.captureable is AssistCaptureable)
        {
            return (int.MaxValue - 1);
        }
        if ((entity.aiController != null) && (entity.aiController.mode == AiController.AiMode.Fleeing))
        {
            return (int.MaxValue - 1);
        }
        if (((entity.aiController != null) && (entity.aiController.leader == null)) && ((entity.sightTracker != null) && !entity.sightTracker.enemiesInSight))
        {
            return (int.MaxValue - 2);
        }
        if (((entity.rank == CharacterRank.Minion) || ((entity.damageable != null) && (entity.damageable.basePercentHealth <= 40))) || ((entity.enchantable != null) && entity.enchantable.AnyDisablingEnchantment()))
        {
            // Minions, characters at 40% base health or less, and disabled characters score 0, so
            // any positive value can displace them.
            return 0;
        }
        int swapValue = 0;
        int statValue = 0;
        if (entity.attributes != null)
        {
            // The base value is the character level, quadrupled for heroic characters; without
            // attributes, statValue stays 0 and the result is 0.
            swapValue = entity.attributes.currentLevel;
            if (entity.heroic)
            {
                swapValue *= 4;
            }
            if (entity.attributes != null && entity.abilitySet != null)
            {
                int offenseValue = 0;
                if (!entity.abilitySet.isPacifist && !entity.abilitySet.directAttacker)
                {
                    int physicalValue = 0;
                    int magicalValue = 0;
                    int statusValue = 0;
                    if (entity.abilitySet.usesPhysicalAccuracy && entity.abilitySet.usesPhysicalPower)
                    {
                        physicalValue = (entity.attributes.GetDerivedStatValue(DerivedStat.PhysicalAccuracy, -1) + entity.attributes.GetDerivedStatValue(DerivedStat.PhysicalPower, -1)) / 2;
                    }
                    else if (entity.abilitySet.usesPhysicalPower)
                    {
                        physicalValue = entity.attributes.GetDerivedStatValue(DerivedStat.PhysicalPower, -1);
                    }
                    else if (entity.abilitySet.usesPhysicalAccuracy)
                    {
                        physicalValue = entity.attributes.GetDerivedStatValue(DerivedStat.PhysicalAccuracy, -1);
                    }
                    if (entity.abilitySet.usesMagicalAccuracy && entity.abilitySet.usesMagicalPower)
                    {
                        magicalValue = (entity.attributes.GetDerivedStatValue(DerivedStat.MagicalAccuracy, -1) + entity.attributes.GetDerivedStatValue(DerivedStat.MagicalPower, -1)) / 2;
                    }
                    else if (entity.abilitySet.usesMagicalPower)
                    {
                        magicalValue = entity.attributes.GetDerivedStatValue(DerivedStat.MagicalPower, -1);
                    }
                    else if (entity.abilitySet.usesMagicalAccuracy)
                    {
                        magicalValue = entity.attributes.GetDerivedStatValue(DerivedStat.MagicalAccuracy, -1);
                    }
                    if (entity.abilitySet.usesStatusAccuracy)
                    {
                        statusValue = entity.attributes.GetDerivedStatValue(DerivedStat.StatusAccuracy, -1);
                    }
                    // Offense is the largest of 25, physical plus a tenth of status, magical plus
                    // a tenth of status, or status alone. Example: physical 60 and status 30 give
                    // 63, and Speed 120 scales it to 75.
                    offenseValue = Mathf.Max(new int[] { 25, physicalValue + (statusValue / 10), magicalValue + (statusValue / 10), statusValue });
                    offenseValue = (offenseValue * entity.attributes.GetDerivedStatValue(DerivedStat.Speed, -1)) / 100;
                }
                else if (entity.abilitySet.directAttacker)
                {
                    // Direct attackers get a flat 25 and pacifists a flat 10, with no Speed
                    // scaling.
                    offenseValue = 25;
                }
                else
                {
                    offenseValue = 10;
                }
                // Defense averages three parts: the physical defense and evasion mean, the magical
                // mean, and status evasion. The result is then scaled by Health as a percent.
                int defenseValue = ((((entity.attributes.GetDerivedStatValue(DerivedStat.PhysicalDefense, -1) + entity.attributes.GetDerivedStatValue(DerivedStat.PhysicalEvasion, -1)) / 2) + ((entity.attributes.GetDerivedStatValue(DerivedStat.MagicalDefense, -1) + entity.attributes.GetDerivedStatValue(DerivedStat.MagicalEvasion, -1)) / 2)) + entity.attributes.GetDerivedStatValue(DerivedStat.StatusEvasion, -1)) / 3;
                defenseValue = (defenseValue * entity.attributes.GetDerivedStatValue(DerivedStat.Health, -1)) / 100;
                if ((defenseValue > 100) && entity.abilitySet.HasPassiveFlag(PassiveFlag.LowProfile))
                {
                    // LowProfile doubles the excess over 100: 130 becomes 160.
                    defenseValue += defenseValue - 100;
                }
                statValue = (offenseValue * 2) + defenseValue;
            }
        }
        // Example: level 10 with statValue 2*75 + 160 = 310 gives 10*310/100 = 31.
        swapValue = (swapValue * statValue) / 100;
        if ((entity.damageable != null) && (entity.damageable.basePercentHealth <= 50))
        {
            // At 50% base health or less the value is quartered. Lacking stamina for the costliest
            // ability then cuts it to 90%.
            swapValue /= 4;
        }
        if ((entity.abilitySet != null) && (entity.abilitySet.stamina < entity.abilitySet.maximumStaminaCost))
        {
            swapValue = (swapValue * 9) / 10;
        }
        return swapValue;
	}
	#endregion

	#endregion
}
