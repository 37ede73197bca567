/*
 * Moves the target entity to a random cell within m_radius of a chosen center and scores that move
 * for the AI. Both methods choose the center from m_centerPoint: either the jaunt target's own
 * position or the ability's target position. Process collects cells between distance 1 and
 * m_radius, keeps those that are in bounds, visible from the target and enterable, then picks one
 * at random. It then queues either a mover-driven visual sequence or a plain MoveResult. The AI
 * score weighs threat from visible hostiles against how much the target gains from being moved.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Effect/Jaunt Effect")]
public class JauntEffect : Effect
{
	#region Nested Types
	/// <summary>
	/// Selects the point the jaunt radius is measured from; both EvaluateForAi and Process switch
	/// on it.
	/// </summary>
	protected enum JauntRadiusCenter
	{
		CenterOnJauntTarget,
		CenterOnAbilityTarget
	}
	#endregion

	#region Serialized Protected Properties
	[SerializeField]
	protected JauntRadiusCenter m_centerPoint;
	[SerializeField]
	protected EntityMover m_entityMover;
	/// <summary>
	/// Maximum jaunt distance; the AI formulas below also compare attack ranges against it.
	/// </summary>
	[SerializeField]
	protected int m_radius = 7;
	[SerializeField]
	protected bool m_isWarp = true;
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
	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// (-1, -1) stays only if m_centerPoint matches neither enum case.
		IVector2 centerPoint = new IVector2(-1, -1);
		switch (m_centerPoint)
		{
			case JauntRadiusCenter.CenterOnJauntTarget:
			{
				centerPoint = target.position;
				break;
			}
			case JauntRadiusCenter.CenterOnAbilityTarget:
			{
				centerPoint = targetPosition;
                if (sourceAbility != null && sourceAbility.hostile)
                {
                    if (source.aiController != null && source.aiController.killOrderTarget != null)
                    {
                        if (Demon.activeLevel && Demon.activeLevel.GetCell(targetPosition).character == source.aiController.killOrderTarget)
                        {
                            // When a kill-order target stands on the targeted cell, the score is
                            // 10000 per cell the walk distance exceeds the radius. For example,
                            // distance 10 with radius 7 gives 30000, and a closer target gives a
                            // negative score. When the cell holds anyone else, the result is
                            // -10000.
                            return 10000 * (GridUtility.GetWalkDistanceTo(source.position, targetPosition) - m_radius);
                        }
                        else
                        {
                            return -10000;
                        }
                    }
                }
				break;
			}
		}
		
		int targetMoveValue = 0;
		
		// Pacifist targets, and targets below 40% base health, get the largest bonus of 100.
		if (target.abilitySet != null && target.abilitySet.isPacifist ||
			target.damageable != null && target.damageable.basePercentHealth < 40)
		{
			targetMoveValue = 100;
		}
		else
		{
			if (target.abilitySet != null)
			{
				if (target.abilitySet.longestHostileAbilityRange >= m_radius)
				{
					// Example: range 10 with radius 7 gives 100*3/10 = 30. A range below the
					// radius gives a negative value, e.g. range 4 with radius 7 gives -100*3/7 =
					// -42.
					targetMoveValue = Mathf.Min(100, 100*(target.abilitySet.longestHostileAbilityRange - m_radius) / target.abilitySet.longestHostileAbilityRange);
				}
				else
				{
					targetMoveValue = Mathf.Max(-100, -100*(m_radius - target.abilitySet.longestHostileAbilityRange) / m_radius);
				}
			}
			
			if (target.damageable != null)
			{
				// Healthier targets gain less from the move, so their bonus shrinks.
				targetMoveValue -= target.damageable.basePercentHealth;
			}
		}
		
		if (target.faction == Faction.Player && 
			GridUtility.GetSightDistanceTo(Demon.player.position, centerPoint) + m_radius > 8)
		{
				// Player targets are penalised once center distance plus radius exceeds 8.
				// Example: distance 5 with radius 7 gives 100*4/12 = 33.
				int value = 100*( GridUtility.GetSightDistanceTo(Demon.player.position, centerPoint) + m_radius - 8) / (GridUtility.GetSightDistanceTo(Demon.player.position, centerPoint) + m_radius);
				
				targetMoveValue -= value;
		}

		int moveValue = 0;
        bool enemyIsClose = false;
		if (target.sightTracker != null)
		{
			// Only hostile characters count, skipping disabled and pacifist ones. Each adds threat
			// when its longest hostile range falls short of distC plus the radius.
			foreach (Character c in target.sightTracker.GetAllVisibleCharacters())
			{
				if (target.GetReaction(c) != Reaction.Hostile)
				{
					continue;
				}
				if ((c.enchantable != null && c.enchantable.AnyDisablingEnchantment()) ||
					(c.abilitySet != null && c.abilitySet.isPacifist))
				{
					continue;
				}
				if (c.abilitySet != null)
				{
                    if (!enemyIsClose)
                    {
                        int distChar = GridUtility.GetSightDistanceTo(target.position, c.position);
                        // Adjacency is checked before the range test, so an adjacent hostile marks
                        // enemyIsClose even if it adds no value.
                        if (distChar <= 1)
                        {
                            enemyIsClose = true;
                        }
                    }
					int distC = GridUtility.GetSightDistanceTo(centerPoint, c.position);
					int newValue = 0;
					
					if (distC + m_radius > c.abilitySet.longestHostileAbilityRange)
					{
						// Example: distC 3, radius 7, range 5 gives 100*5/10 = 50. That becomes
						// 5000 if distC is within range, else 1250.
						newValue = 100*(distC + m_radius - c.abilitySet.longestHostileAbilityRange) / (distC + m_radius);
						
						if (distC <= c.abilitySet.longestHostileAbilityRange)
						{
							newValue = newValue * 10000 / 100;
						}
						else
						{
							newValue = newValue * 10000 / 400;
						}
					}
					else
					{
						continue;
					}
					
					moveValue += newValue;
				}
			}
		}
		
		// targetMoveValue acts as a percent adjustment: +30 yields 130% of moveValue, -100 yields
		// zero.
		int totalValue = moveValue*(100 + targetMoveValue)/100 ;

        // Without an adjacent counted hostile the score is zero, whatever the totals.
        if (!enemyIsClose)
        {
            return 0;
        }
		
		return totalValue;
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		IVector2 centerPoint = new IVector2(-1, -1);
		switch (m_centerPoint)
		{
			case JauntRadiusCenter.CenterOnJauntTarget:
			{
				centerPoint = target.position;
				break;
			}
			case JauntRadiusCenter.CenterOnAbilityTarget:
			{
				centerPoint = targetPosition;
				break;
			}
		}
		LinkedList<IVector2> positions = GridUtility.GetPositionsAroundPoint(centerPoint, 1, m_radius);
        // The capacity is only a sizing hint; the list grows as needed.
        List<IVector2> positionList = new List<IVector2>(m_radius*m_radius);
		foreach (IVector2 vector in positions)
		{
			// A destination must be in bounds, in line of sight from the target's current
			// position, and enterable by the target.
			if (Demon.activeLevel.IsInBounds(vector) && SightUtility.CanSee(target, target.position, vector) && Demon.activeLevel.CanEntityMoveTo(target, vector))
			{
                positionList.Add(vector);
			}
		}
		// With no valid cell nothing is queued.
		if (positionList.Count == 0)
		{
			return;
		}
        // The integer Random.Range excludes its upper bound, so every list index is possible.
        IVector2 newPosition = positionList[UnityEngine.Random.Range(0, positionList.Count)];

		if (m_entityMover != null)
		{
			// A fresh copy of the mover prefab starts at the target and is loaded with the
			// destination. VFX, clean-up and then a non-warp move are queued in that order.
			EntityMover p = GameObject.Instantiate(m_entityMover.gameObject).GetComponent<EntityMover>();
			p.position = target.position;
			p.LoadEntity(target, newPosition);
			
			Demon.QueueResult(new ActivateVfxResult(p));
			Demon.QueueResult(new CleanUpResult());
			Demon.QueueResult(new MoveResult(source, target, newPosition, false));
		}
		else
		{
            // Without a mover, m_isWarp alone decides whether the move is a warp.
            Demon.QueueResult(new MoveResult(source, target, newPosition, m_isWarp));
		}
	}
	#endregion

	#endregion
}
