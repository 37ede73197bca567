/*
 * Defines the shared behaviour of abilities an entity actively uses on a grid: checking whether a
 * use is allowed, working out costs, finding the cells and entities a use reaches, carrying out
 * its effects, and scoring a use for the AI. Use runs CanUse, then applies paralysis, panic and
 * reaction-chance rolls, pays costs and calls ApplyEffects. ApplyEffects always follows the same
 * chain: firing line, predicted target position, target area, target entities, attenuation values,
 * hit rolls, effects, then passive follow-ups. Messages, visuals and many outcomes are queued on
 * Demon as results, and QueueCleanUpResult separates the stages. EvaluateForAi reuses the same
 * targeting methods but calls each effect's EvaluateForAi instead of Process.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Base for abilities that are used at a target position. Subclasses supply GetFiringLine and may
/// override GetTargetPosition, PredictTargetPositions, GetMaxRangeForUser and CanUseExtraChecks.
/// Targeting, hit rolls, effect processing and AI scoring are shared here and depend on the
/// serialized settings below.
/// </summary>
public abstract class ActiveAbility : Ability
{
	/// <summary>
	/// Full attenuation value. Throughout the class this value also serves as the 100 percent
	/// scale: chances, accuracies and costs are multiplied by a percentage and then divided by it.
	/// </summary>
	public const int k_attenuationAtCenter = 100;
	/// <summary>
	/// Attenuation at the far edge of an area. The same value 50 also caps parry, block and dodge
	/// chances in AI scoring, sets the paralysis failure chance in Use, and serves as the Twilight
	/// health threshold.
	/// </summary>
	protected const int k_attenuationAtEdge = 50;
	/// <summary>
	/// Lowest attenuation a target can be reduced to in GetAttenuationValueForTarget. The same
	/// value 10 is also the Guilt heal percentage and the weight of a nearly dead pariah in AI
	/// scoring.
	/// </summary>
	protected const int k_attenuationLimit = 10;

	/// <summary>
	/// Neutral aiming skips the parry roll. Unless m_useAttenuation is set, it also skips the block
	/// and dodge rolls. It also stops firing-line indicators at the predicted target.
	/// </summary>
	[SerializeField] protected AimingType m_aimingType;
	[SerializeField] protected AreaType m_areaType;
	/// <summary>
	/// For Circle, Burst and EnemyChain this is the inner bound of the ring searched around a
	/// point. For Circle and Burst it is also the start of the attenuation falloff.
	/// </summary>
	[SerializeField] protected int m_areaMinimum;
	/// <summary>
	/// Outer radius for Circle and Burst areas, and the jump distance for EnemyChain links. It is
	/// added to the range when the AI counts reachable visible targets.
	/// </summary>
	[SerializeField] protected int m_areaMaximum;
	/// <summary>
	/// When false, and for every EnemyChain ability, each target gets full attenuation 100 and full
	/// defense utilization 100, so block and dodge chances are not scaled down.
	/// </summary>
	[SerializeField] protected bool m_useAttenuation;
	/// <summary>
	/// When set, EvaluateAreaEffectUtilization returns the score unchanged, so area abilities are
	/// not penalized for catching few targets.
	/// </summary>
	[SerializeField] protected bool m_areaUnderusageOkay;
	/// <summary>
	/// When set, the cast message names the character standing on the first predicted target cell
	/// instead of using no object.
	/// </summary>
	[SerializeField] protected bool m_castMessageUseTarget;
	[SerializeField] protected Vfx m_castVfx;
	/// <summary>
	/// Charge abilities move the user to the landing point before the target. CanUse requires that
	/// landing cell to exist and be free of collision.
	/// </summary>
	[SerializeField] protected bool m_chargeAbility;
	/// <summary>
	/// Pull abilities move targets to the landing point next to the user, using the same validity
	/// check as charges.
	/// </summary>
	[SerializeField] protected bool m_pullAbility;
	/// <summary>
	/// When set, immune targets are dropped silently: they get no ImmuneResult and no effects.
	/// </summary>
	[SerializeField] protected bool m_ignoreImmuneResult;
	/// <summary>
	/// When set, ApplyEffects does not queue a NothingResult even if no result was queued after the
	/// cast message.
	/// </summary>
	[SerializeField] protected bool m_ignoreNothingResult;
	/// <summary>
	/// Smallest sight distance to the target allowed by CheckRange and searched by
	/// GetPossibleTargetPositions.
	/// </summary>
	[SerializeField] protected int m_minRange;
	/// <summary>
	/// When set, Use does not record this ability as lastUsedAbility, and the elemental cooldown
	/// effects are not added. The Tormentor bonus also skips this ability when its energy cost is 0
	/// and it has no reaction triggers.
	/// </summary>
	[SerializeField] protected bool m_neverLastUsedAbility;
	[SerializeField] protected Projectile m_projectile;
	/// <summary>
	/// Visual spawned on each target-area cell after the hit roll. If the prefab is a Projectile,
	/// it flies from the user to the cell instead.
	/// </summary>
	[SerializeField] protected Vfx m_splashVfx;
	/// <summary>
	/// Limits splash visuals to cells holding a target entity.
	/// </summary>
	[SerializeField] protected bool m_onlySplashEntities;
	[SerializeField] protected ReactionTarget m_reactionTarget;
	[SerializeField] protected int m_staminaCost;
	[SerializeField] protected bool m_usableWhileDisabled;
	/// <summary>
	/// Returned by usableWhenMuted. CanUse asks Enchantable.CanUseAbilityWhileMuted rather than
	/// reading the field itself.
	/// </summary>
	[SerializeField] protected bool m_usableWhenMuted;
	/// <summary>
	/// With alwaysSafe set, friendly targets get 0 defense utilization and skip the area-evasion
	/// reduction.
	/// </summary>
	[SerializeField] protected bool m_alwaysSafe;

	public abstract LinkedList<IVector2> GetFiringLine(Entity source, IVector2 targetPosition);

	/// <summary>
	/// Every restriction must pass for an entity to become a target in GetTargetEntities.
	/// Restrictions other than the enemy and non-enemy checks lower the AI's expected target count.
	/// </summary>
	[SerializeField] protected List<AbilityEntityRestriction> m_applicationRestrictions = new List<AbilityEntityRestriction>();
	/// <summary>
	/// Base to-hit percentage passed to CombatUtility.ToHitRoll. The Stormcaller passive can raise
	/// it by 15.
	/// </summary>
	[SerializeField] protected int m_accuracy = 85;
	/// <summary>
	/// An empty phrase means no cast message unless an item is being used.
	/// </summary>
	[SerializeField] protected string m_castVerbPhrase = string.Empty;
	/// <summary>
	/// Base energy cost, changed by GetEnergyCost. A cost of 0 is one of the conditions for
	/// IsCantripForUser.
	/// </summary>
	[SerializeField] protected int m_energyCost = 1000;
	[SerializeField] protected int m_maxRange = 1;
	/// <summary>
	/// Checked against the target cell in CanUse. Restrictions other than MustTargetEnemy and
	/// MustTargetNonEnemy also lower the AI's expected target count.
	/// </summary>
	[SerializeField] protected List<AbilityUsageRestriction> m_usageRestrictions = new List<AbilityUsageRestriction>();
	/// <summary>
	/// A non-empty list marks this as a reaction. That blocks direct use outside result processing,
	/// switches the disabled checks, sets suppressReactions on outcome messages, leaves
	/// lastUsedAbility unchanged and skips the FireLord, Guilt and Pariah follow-ups.
	/// </summary>
	[SerializeField] protected List<ReactionType> m_reactionTriggers = new List<ReactionType>();
	/// <summary>
	/// Percent roll for reactions. Below 100, Use continues only when a roll of 1 to 100 comes in
	/// under this value, so a chance of 30 lets rolls 1 to 29 through.
	/// </summary>
	[SerializeField] protected int m_reactionChance = 100;
	/// <summary>
	/// When false, QueueCleanUpResult queues nothing, so visuals and effects are not separated by
	/// clean-up results.
	/// </summary>
	[SerializeField] protected bool m_waitForVfx = true;

	public AimingType aimingType
	{
		get { return m_aimingType; }
	}
	
	public AreaType area
	{
		get { return m_areaType; }
	}

	public int areaMinimum
	{
		get { return m_areaMinimum; }
	}

	public int areaMaximum
	{
		get { return m_areaMaximum; }
	}

	public bool alwaysSafe
	{
		get { return m_alwaysSafe; }
	}

	public int baseStaminaCost
	{
		get { return m_staminaCost; }
	}

	public bool chargeAbility
	{
		get { return m_chargeAbility; }
	}

	public bool isMeleeAttack
	{
		// True only for hostile abilities whose range plus area maximum is exactly 1, for example
		// range 1 with area 0.
		get { return hostile && m_maxRange + areaMaximum == 1; }
	}

	public int minRange
	{
		get { return m_minRange; }
	}

	public ReactionTarget reactionTarget
	{
		get { return m_reactionTarget; }
	}

	public List<ReactionType> reactionTriggers
	{
		get { return m_reactionTriggers; }
	}

	public bool pullAbility
	{
		get { return m_pullAbility; }
	}

	public bool usableWhileDisabled
	{
		get { return m_usableWhileDisabled; }
	}

	public bool usableWhenMuted
	{
		get { return m_usableWhenMuted; }
	}

	/// <summary>
	/// Carries out one use after costs are paid and returns true on every path. Visuals come first,
	/// then hit rolls for each target, then outcome messages with the effects, then passive
	/// follow-ups fed by the tracking lists. parameter is passed to every effect. tamperedWith
	/// marks a panic retarget and keeps the capture target from judging the use.
	/// </summary>
	protected bool ApplyEffects(Entity source, IVector2 targetPosition, int parameter, Consumable sourceItem, bool tamperedWith)
	{
		// figure out our firing line
		LinkedList<IVector2> firingLine = GetFiringLine(source, targetPosition);
		
		// get our seed target position
		GetTargetPositionResult targetPositionResult = GetTargetPosition(source, targetPosition, firingLine);
		// Everything after this point aims at this resolved position; the raw targetPosition is
		// still used for landing points and some passive results.
		IVector2 finalTargetPosition = targetPositionResult.position;

		// use that to determine our target area
		LinkedList<Cell> targetArea = GetTargetArea(source, finalTargetPosition);
		
		// use that to figure out our target entities
		LinkedList<Entity> targetEntities = GetTargetEntities(source, targetArea);
		
		// calculate attenuation utilization
		Dictionary<Entity, int> attenuationDefenseUtilization = GetAttenuationDefenseUtilizationForEntities(source, finalTargetPosition, targetEntities);

		// we will need some things
		Dictionary<Entity, int> totalAttenuationValue = GetTotalAttenuationValueForEntities(source, finalTargetPosition, targetEntities);
		// The hit loop places each target in at most one outcome list. The first-generation loop
		// removes an entity from its list when it queues that entity's message, so each miss,
		// block, dodge, parry or immunity is reported once.
		LinkedList<Entity> successfulTargets = new LinkedList<Entity>();						// those who successfully hit
		LinkedList<Entity> missedTargets = new LinkedList<Entity>();							// those who were missed
		LinkedList<Entity> immuneTargets = new LinkedList<Entity>();							// those who were hit but are immune to the damage type

		LinkedList<Entity> dodgedTargets = new LinkedList<Entity>();							// those who dodged the hit
		LinkedList<Entity> blockedTargets = new LinkedList<Entity>();							// those who blocked the hit
		LinkedList<Entity> parriedTargets = new LinkedList<Entity>();							// those who parried the hit

		LinkedList<Entity> afflicterVictims = new LinkedList<Entity>();							// those who would potentially trigger Afflicter
		LinkedList<Entity> shockedTargets = new LinkedList<Entity>();							// those who were shocked
		LinkedList<Entity> affliction2Targets = new LinkedList<Entity>();						// those who were afflicted by body enchantments (for BloodRot, FleshRot, LungRot)
		LinkedList<Entity> meltTargets = new LinkedList<Entity>();								// those who would be affected by melting vapors

		// An item use takes priority over the cast verb phrase; only one of the two messages is
		// queued.
		if (sourceItem != null)
		{
			Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, sourceItem, "use", ".", string.Empty, string.Empty), MessageColor.Normal, forceMorePrompt: false));
		}
		else if (m_castVerbPhrase != string.Empty)
		{
			// Uses the first predicted collision point, not the position from GetTargetPosition,
			// to name the victim in the message.
			Cell firstTargetCell = Demon.activeLevel.GetCell(PredictTargetPositions(source, targetPosition, firingLine).First.Value);

			if(!m_castMessageUseTarget)
			{
				Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, null, m_castVerbPhrase, ".", string.Empty, string.Empty), MessageColor.Normal, forceMorePrompt: false));
			}
			else if(firstTargetCell != null && firstTargetCell.character != null)
			{
				Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, firstTargetCell.character, m_castVerbPhrase, ".", string.Empty, string.Empty), MessageColor.Normal, forceMorePrompt: false));
			}
			else
			{
				// Targeted cast messages with no character on the first predicted cell fall back
				// to the "nothing in particular" ending.
				Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, null, m_castVerbPhrase, " nothing in particular.", string.Empty, string.Empty), MessageColor.Normal, forceMorePrompt: false));
			}
		}

		// deal with all our AnimatableElements
		if (m_castVfx != null)
		{
			// The cast visual starts at the user. An EntityNudger also gets the user and the final
			// target, so it can animate the user toward that position.
			Vfx castVfx = GameObject.Instantiate(m_castVfx);
			castVfx.position = source.position;
			EntityNudger entityNudger = castVfx as EntityNudger;
			if (entityNudger)
			{
				entityNudger.LoadEntity(source, finalTargetPosition);
				Demon.QueueResult(new ActivateVfxResult(entityNudger));
			}
			else
			{
				Demon.QueueResult(new ActivateVfxResult(castVfx));
			}
		}

		// The capture target judges only uses by player-faction entities that are neither
		// panic-retargeted nor charmed.
		if (Demon.player.captureTarget != null)
		{
			if (source.faction == Faction.Player && !tamperedWith)
			{
				if(source.enchantable == null || !source.enchantable.HasEnchantment(EnchantmentType.Charm))
				{
					Demon.player.captureTarget.ProcessAbilityUse(this, source, finalTargetPosition, targetEntities);	// this may queue up results
				}
			}
		}

		// Separates the cast visuals from the projectile and hit stages that follow.
		QueueCleanUpResult();

		// Baseline for the NothingResult check at the end. Any result queued after this point,
		// clean-ups included, counts as something having happened.
		int countBeforeEffectResults = Demon.resultCount;
		// Effect components on this ability's object. The elemental cooldown effects may be added
		// below; the list is then split into effects on the user and first-generation effects on
		// targets.
		List<Effect> sourceEffects = new List<Effect>(GetComponents<Effect>());
		if (m_projectile != null)
		{
			Projectile projectile = ((GameObject)GameObject.Instantiate(m_projectile.gameObject)).GetComponent<Projectile>();

			LinkedList<IVector2> projectileFlightPlan = new LinkedList<IVector2>();
			// Line and SelfLine projectiles fly over the visible area cells in order.
			if (m_areaType == AreaType.Line || m_areaType == AreaType.SelfLine)
			{
				foreach (Cell areaCell in targetArea)
				{
					projectileFlightPlan.AddLast(areaCell.position);
				}
			}
			else if (this is AimedAbility || this is ProjectileAbility)
			{
				// Aimed and projectile abilities follow the firing line up to the resolved
				// position. When preHitCharacter is set, the flight stops one cell short of that
				// position.
				foreach (IVector2 position in firingLine)
				{
					if (position.x == targetPositionResult.position.x && position.y == targetPositionResult.position.y)
					{
						if (targetPositionResult.preHitCharacter == null)
						{
							projectileFlightPlan.AddLast(position);
						}
						break;
					}

					projectileFlightPlan.AddLast(position);
				}
			}
			else
			{
				// Other abilities fly a straight line from the user to the resolved position, with
				// 50 passed as the third argument.
				projectileFlightPlan = GridUtility.GetLineTo(source.position, targetPositionResult.position, k_attenuationAtEdge);
			}

			projectile.LoadFlightPlan(projectileFlightPlan, source.position, targetPosition);
			projectile.Hide();
			Demon.QueueResult(new ActivateVfxResult(projectile));
			QueueCleanUpResult();
		}

		// deal with dodges
		bool dodgedSomeone = false;
		// Characters already resolved while finding the target position. A dodge queues a
		// DodgeResult. For single-target abilities, every resolved character is also removed from
		// the targets; area abilities instead keep non-dodgers as misses.
		foreach(TargetResolution characterResolution in targetPositionResult.resolvedCharacters)
		{
			if(characterResolution.resolution == TargetResolutionType.Dodge)
			{
				Demon.QueueResult(new DodgeResult(source, characterResolution.entity, suppressReactions: m_reactionTriggers.Count > 0));
				if(m_areaType == AreaType.None)
				{
					targetEntities.Remove(characterResolution.entity);
				}

				// The Lucky Dodge cooldown is skipped when the dodge came from Low Profile.
				if(!characterResolution.lowProfileUsed)
				{
					PassiveBenefit.ApplyLuckyDodgeCooldown(characterResolution.entity, source, characterResolution.entity.abilitySet);
				}
				dodgedSomeone = true;
			}
			else if(m_areaType == AreaType.None)
			{
				Demon.QueueResult(new MissResult(source, characterResolution.entity, suppressReactions: m_reactionTriggers.Count > 0));
				targetEntities.Remove(characterResolution.entity);
				dodgedSomeone = true;
			}
			else
			{
				missedTargets.AddLast(characterResolution.entity);
			}
		}

		// A clean-up is queued only if a dodge or miss message was queued above.
		if(dodgedSomeone)
		{
			QueueCleanUpResult();
		}

		if (m_splashVfx != null)
		{
			// The array is sized for every area cell. When m_onlySplashEntities skips cells,
			// vfxCount counts only the filled slots at the front.
			Vfx[] splashVfxs = new Vfx[targetArea.Count];
			int vfxCount = 0;
			foreach (Cell cell in targetArea)
			{
				if (m_onlySplashEntities)
				{
					bool cellIsTouchingAnEntity = false;
					foreach (Entity entity in targetEntities)
					{
						if (entity.position.x == cell.position.x && entity.position.y == cell.position.y)
						{
							cellIsTouchingAnEntity = true;
						}
					}
					if (!cellIsTouchingAnEntity)
					{
						continue;
					}
				}

				Vfx vfxToSplash = ((GameObject)GameObject.Instantiate(m_splashVfx.gameObject)).GetComponent<Vfx>();
				Projectile vfxToSplashAsProjectile = vfxToSplash as Projectile;
				if (vfxToSplashAsProjectile == null)
				{
					vfxToSplash.position = cell.position;
					vfxToSplash.Hide();
				}
				else
				{
					vfxToSplashAsProjectile.LoadFlightPlan(GridUtility.GetLineTo(source.position, cell.position, k_attenuationAtEdge), source.position, cell.position);
					vfxToSplashAsProjectile.Hide();
				}
				splashVfxs[vfxCount] = vfxToSplash;
				++vfxCount;
			}

			// Non-chain splashes play together. EnemyChain splashes are queued one at a time with
			// a 0.01 second wait between them, in area order.
			if (m_areaType != AreaType.EnemyChain)
			{
				Demon.QueueResult(new ActivateMultipleVfxResult(splashVfxs));
				QueueCleanUpResult();
			}
			else
			{
				foreach (Vfx vfxToSplash in splashVfxs)
				{
					Demon.QueueResult(new ActivateVfxResult(vfxToSplash));
					Demon.QueueResult(new WaitResult(0.01f));
				}
				QueueCleanUpResult();
			}
		}

		// Elemental abilities add a cooldown effect when the user has that cooldown running and
		// this ability does not already carry that cooldown type. For example, a fire ability used
		// while Heat is above 0 adds the HeatCooldown effect.
		if (!m_neverLastUsedAbility)
		{
			if(m_resistanceType == ResistanceType.Fire && source.abilitySet.GetCooldownAmount(CooldownType.Heat) > 0 && !HasCooldownOfTypeForUser(CooldownType.Heat, source))
			{
				sourceEffects.Add(CommonEffectSet.Get(CommonEffectId.HeatCooldown));
			}

			if(m_resistanceType == ResistanceType.Ice && source.abilitySet.GetCooldownAmount(CooldownType.Cold) > 0 && !HasCooldownOfTypeForUser(CooldownType.Cold, source))
			{
				sourceEffects.Add(CommonEffectSet.Get(CommonEffectId.ColdCooldown));
			}

			if(m_resistanceType == ResistanceType.Electricity && source.abilitySet.GetCooldownAmount(CooldownType.Voltage) > 0 && !HasCooldownOfTypeForUser(CooldownType.Voltage, source))
			{
				sourceEffects.Add(CommonEffectSet.Get(CommonEffectId.VoltageCooldown));
			}
		}

		// Only effects marked sourceEffect run here, against the user at full attenuation 100.
		// Target effects wait for the first-generation loop.
		foreach (Effect component in sourceEffects)
		{
			// The compound effect is resolved against the landing point, while the non-charge
			// Process call below uses the resolved target position.
			Effect effectComponentToUse = component.ResolveCompoundEffect(source, this, source, GetLandingPoint(source, targetPosition), k_attenuationAtCenter, parameter);
			if (effectComponentToUse.sourceEffect)
			{
				// charge movement lands at the landing point, everything else uses the target position
				if (chargeAbility && effectComponentToUse is MoveEffect)
				{
					effectComponentToUse.Process(source, this, source, GetLandingPoint(source, targetPosition), k_attenuationAtCenter, parameter);
				}
				else
				{
					effectComponentToUse.Process(source, this, source, finalTargetPosition, k_attenuationAtCenter, parameter);
				}

				// track targets for follow-up passives
				if (effectComponentToUse is MeltingEffect)
				{
					// Melting on the user counts it as a vapor target unless it is immune to
					// Matter.
					if (source.resistances == null || source.resistances.GetResistanceLevel(ResistanceType.Matter) != ResistanceLevel.Immune)
					{
						meltTargets.AddLast(source);
					}
				}
				if (effectComponentToUse is ApplyEnchantmentEffect asEnchant && effectComponentToUse.lastResolution == Effect.EffectResolution.Success)
				{
					// The enchantment's mapped resistance decides Body afflictions, which feed the
					// BloodRot, FleshRot and LungRot passives.
					if (Enchantable.k_enchantmentResistanceTypes[(int)asEnchant.enchantmentType] == ResistanceType.Body)
					{
						affliction2Targets.AddLast(source);
					}
					if (asEnchant.enchantmentType == EnchantmentType.Shock)
					{
						shockedTargets.AddLast(source);
					}
					// Afflicter counts an entity when, after processing, it does not hold that
					// enchantment type and the effect's resistance is one of the six listed kinds.
					if (source.enchantable != null && !source.enchantable.HasEnchantment(asEnchant.enchantmentType))
					{
						if (asEnchant.resistanceType == ResistanceType.Body || asEnchant.resistanceType == ResistanceType.Mind || asEnchant.resistanceType == ResistanceType.Light || asEnchant.resistanceType == ResistanceType.Dark || asEnchant.resistanceType == ResistanceType.Debuff || asEnchant.resistanceType == ResistanceType.Matter)
						{
							afflicterVictims.AddLast(source);
						}
					}
				}

				QueueCleanUpResult();
			}
		}

		int accuracy = m_accuracy;
		// Stormcaller adds 15 to neutral electric abilities, for example 85 becomes 100.
		if(source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Stormcaller) && m_resistanceType == ResistanceType.Electricity && m_aimingType == AimingType.Neutral)
		{
			accuracy += 15;
		}

		// A target reported as preHitCharacter skips the to-hit roll. Everyone else rolls against
		// the adjusted accuracy; a failed roll puts them in missedTargets.
		foreach (Entity target in targetEntities)
		{
			if (targetPositionResult.preHitCharacter == target || CombatUtility.ToHitRoll(source, target, m_aimingType, ResistanceType.None, accuracy))
			{
				// Immunity stops only hostile abilities; an immune target of a helpful ability
				// still rolls defenses and can be hit.
				if (target.resistances != null && target.resistances.GetResistanceLevel(m_resistanceType) == ResistanceLevel.Immune && hostile)
				{
					if(!m_ignoreImmuneResult)
					{
						immuneTargets.AddLast(target);
					}
				}
				else
				{
					if (target.abilitySet != null)
					{
						// Neutral abilities cannot be parried. Random.Range(1, 101) returns 1 to
						// 100, so a roll at or below the chance succeeds that percent of the time;
						// Overpower halves it, for example 30 becomes 15.
						if (m_aimingType != AimingType.Neutral)
						{
							int parryChance = target.abilitySet.GetParryChance(this);
							if (source.abilitySet.HasPassiveFlag(PassiveFlag.Overpower))
							{
								parryChance /= 2;
							}
							if (UnityEngine.Random.Range(1, 101) <= parryChance)
							{
								parriedTargets.AddLast(target);
								continue;
							}
						}

						// Block and dodge scale with defense utilization: 0 at the attenuation
						// center removes them, and 100 at the edge keeps them whole. A 40 block
						// chance at utilization 50 becomes 20. Block is rolled first, and a
						// preHitCharacter can block but not dodge.
						if (m_aimingType != AimingType.Neutral || m_useAttenuation)
						{
							int blockChance = target.abilitySet.GetBlockChance(m_resistanceType);
							int dodgeChance = target.abilitySet.GetDodgeChance(source, false);
							blockChance = blockChance * attenuationDefenseUtilization[target] / k_attenuationAtCenter;
							dodgeChance = dodgeChance * attenuationDefenseUtilization[target] / k_attenuationAtCenter;
							if (source.abilitySet.HasPassiveFlag(PassiveFlag.Overpower))
							{
								blockChance /= 2;
								dodgeChance /= 2;
							}
							if (UnityEngine.Random.Range(1, 101) <= blockChance)
							{
								blockedTargets.AddLast(target);
								continue;
							}
							else if (targetPositionResult.preHitCharacter != target && UnityEngine.Random.Range(1, 101) <= dodgeChance)
							{
								dodgedTargets.AddLast(target);
								continue;
							}
						}
					}

					// Targets without an ability set cannot parry, block or dodge, so a passed
					// to-hit roll hits them.
					successfulTargets.AddLast(target);
				}
			}
			else
			{
				missedTargets.AddLast(target);
			}
		}

		// the first generation holds every effect that does not target the source
		LinkedList<Effect> firstGenerationEffects = new LinkedList<Effect>();
		// Effects not marked sourceEffect become the first generation, which is applied to every
		// target.
		foreach (Effect component in sourceEffects)
		{
			if(!component.sourceEffect)
			{
				firstGenerationEffects.AddLast(component);
			}
		}

		// Conditional effects granted by the user's ability set join the first generation when
		// their ability conditions accept this ability.
		if(source.abilitySet != null)
		{
			// add conditional effects granted to the user
			foreach (ConditionalEffect addedEffect in source.abilitySet.addedEffects)
			{
				if (addedEffect.EvaluateAbilityConditions(this))
				{
					firstGenerationEffects.AddLast(addedEffect);
				}
			}
		}

		// On-hit passives apply only when directlyDamaging is true. Most of them also require a
		// Slash, Impact or Pierce ability.
		bool queueOnHitPassives = false;
		if(directlyDamaging)
		{
			queueOnHitPassives = true;
		}

		if (queueOnHitPassives)
		{
			// EvaluateEffectsForAi builds the same list of on-hit passive effects. A passive added
			// or changed here needs the matching change there for the AI to value it.
			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Infectious))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Infectious));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Venomous))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Venomous));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Nightbringer))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Nightbringer));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Crusader))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Crusader));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Accursed))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Accursed));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Terrifying))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Terrifying));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Dominator))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Dominator));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.HeavyHanded))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Heavyhanded));
				}
			}

			// Aurastrike adds a damage effect and a matching enchantment for fire, electricity or
			// ice, chosen by the previous ability's element. Other elements add nothing.
			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Aurastrike))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					// Aurastrike takes its element from the user's previous ability.
					// Before a first ability, lastUsedAbility is the basic pass, never null.
					if(source.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Fire)
					{
						firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.AurastrikeFire));
						firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.AurastrikeIgnite));
					}
					else if(source.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Electricity)
					{
						firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.AurastrikeElectricity));
						firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.AurastrikeShock));
					}
					else if(source.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Ice)
					{
						firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.AurastrikeIce));
						firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.AurastrikeChill));
					}
				}
			}

			// Frostbite needs an ice ability instead of a physical one.
			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Frostbite) && m_resistanceType == ResistanceType.Ice)
			{
				firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Frostbite));
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.BrainKnocker))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.BrainKnocker));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Crippler))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Crippler));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Numbing))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Numbing));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.SilverHand))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.SilverHand));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Blinding))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Blinding));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Acidic))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Acidic));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Petrifying))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Petrifying));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Tangler))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					firstGenerationEffects.AddLast(CommonEffectSet.Get(CommonEffectId.Tangler));
				}
			}			
		}

		// Each first-generation effect visits every target in turn. A clean-up follows only if
		// that effect queued at least one result.
		foreach(Effect component in firstGenerationEffects)
		{
			int countBeforeEffectGeneration = Demon.resultCount;
			foreach (Entity target in targetEntities)
			{
				// The compound effect is resolved for every target, including those that did not
				// hit; only successful targets have it processed.
				Effect effectComponentToUse = component.ResolveCompoundEffect(source, this, target, finalTargetPosition, totalAttenuationValue[target], parameter);
				if (successfulTargets.Contains(target))
				{
					if (effectComponentToUse is MeltingEffect)
					{
						if (target.resistances == null || target.resistances.GetResistanceLevel(ResistanceType.Matter) != ResistanceLevel.Immune)
						{
							meltTargets.AddLast(target);
						}
					}

					// pull movement lands at the landing point, everything else uses the target position
					if (pullAbility && effectComponentToUse is MoveEffect)
					{
						// Pull movement sends the target to the landing point next to the user,
						// using the raw targetPosition.
						effectComponentToUse.Process(source, this, target, GetLandingPoint(source, targetPosition), totalAttenuationValue[target], parameter);
					}
					else
					{
						effectComponentToUse.Process(source, this, target, finalTargetPosition, totalAttenuationValue[target], parameter);
					}

					// track targets for follow-up passives
					if (effectComponentToUse is ApplyEnchantmentEffect asEnchant && effectComponentToUse.lastResolution == Effect.EffectResolution.Success)
					{
						// Successful enchantments feed BloodRot, FleshRot and LungRot for Body
						// afflictions, BoltChain, Thunderous and Galvanize for Shock, and
						// Afflicter.
						if (Enchantable.k_enchantmentResistanceTypes[(int)asEnchant.enchantmentType] == ResistanceType.Body)
						{
							affliction2Targets.AddLast(target);
						}
						if (asEnchant.enchantmentType == EnchantmentType.Shock)
						{
							shockedTargets.AddLast(target);
						}
						if(target.enchantable != null && !target.enchantable.HasEnchantment(asEnchant.enchantmentType))
						{
							if (asEnchant.resistanceType == ResistanceType.Body || asEnchant.resistanceType == ResistanceType.Mind || asEnchant.resistanceType == ResistanceType.Light || asEnchant.resistanceType == ResistanceType.Dark || asEnchant.resistanceType == ResistanceType.Debuff || asEnchant.resistanceType == ResistanceType.Matter)
							{
								afflicterVictims.AddLast(target);
							}
						}
					}
				}
				else if (missedTargets.Contains(target))
				{
					// Outcome messages are queued during the first effect that reaches the target.
					// Removing the target from the list keeps later effects from repeating the
					// message.
					Demon.QueueResult(new MissResult(source, target, suppressReactions: m_reactionTriggers.Count > 0));
					missedTargets.Remove(target);
				}
				else if (immuneTargets.Contains(target))
				{
					Demon.QueueResult(new ImmuneResult(source, target));
					immuneTargets.Remove(target);
				}
				else if (blockedTargets.Contains(target))
				{
					Demon.QueueResult(new BlockResult(source, target, m_reactionTriggers.Count > 0));
					blockedTargets.Remove(target);
					// A block also starts the blocker's Glacial Shell cooldown. A dodge starts the
					// dodger's Lucky Dodge cooldown.
					PassiveBenefit.ApplyGlacialShellCooldown(target, this, target.abilitySet);
				}
				else if (dodgedTargets.Contains(target))
				{
					Demon.QueueResult(new DodgeResult(source, target, suppressReactions: m_reactionTriggers.Count > 0));
					dodgedTargets.Remove(target);
					PassiveBenefit.ApplyLuckyDodgeCooldown(target, source, target.abilitySet);
				}
				else if (parriedTargets.Contains(target))
				{
					Demon.QueueResult(new ParryResult(source, target, m_reactionTriggers.Count > 0));
					parriedTargets.Remove(target);
				}
			}

			if(countBeforeEffectGeneration != Demon.resultCount)
			{
				QueueCleanUpResult();
			}
		}

		// Rabblerouser adds its effect to every target except the user, whatever the hit outcome,
		// for buffing abilities with Buff resistance.
		if (m_resistanceType == ResistanceType.Buff && buffing && source.abilitySet.HasPassiveFlag(PassiveFlag.Rabblerouser))
		{
			foreach (Entity target in targetEntities)
			{
				if (target != source)
				{
					CommonEffectSet.Get(CommonEffectId.Rabblerouser).Process(source, this, target, target.position, totalAttenuationValue[target], parameter);
				}
			}
			QueueCleanUpResult();
		}

		if (afflicterVictims.Count > 0 && source.abilitySet.HasPassiveFlag(PassiveFlag.Afflicter))
		{
			// Afflicter refreshes the user by 5 for each victim, for example 15 for three victims.
			RefreshResult refreshResult = new RefreshResult(source, source, 5 * afflicterVictims.Count, false, false);
			Demon.QueueResult(refreshResult);
			QueueCleanUpResult();
		}

		if (shockedTargets.Count > 0)
		{
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.BoltChain))
			{
				// BoltChain picks, for each shocked target, one random character of that target's
				// faction among its eight neighbours, if the capture target allows it. Two shocked
				// targets can pick the same character.
				List<Entity> boltTargets = new List<Entity>(shockedTargets.Count);
				foreach (Entity shockedTarget in shockedTargets)
				{
					List<Entity> boltCandidates = new List<Entity>(4);
					for (int row = -1; row <= 1; ++row)
					{
						for (int column = -1; column <= 1; ++column)
						{
							if (column == 0 && row == 0)
							{
								continue;
							}

							IVector2 adjacentTile = new IVector2(shockedTarget.position.x + column, shockedTarget.position.y + row);
							Cell cell = Demon.activeLevel.GetCell(adjacentTile);
							if (cell != null && cell.character != null && cell.character.faction == shockedTarget.faction)
							{
								if (Demon.player.captureTarget == null || Demon.player.captureTarget.EvaluateAbilityUse(CommonAbilitySet.Get(CommonAbilityId.BoltChain), source, adjacentTile, cell.character) == CaptureAbilityEvaluationResult.NoProblem)
								{
									boltCandidates.Add(cell.character);
								}
							}
						}
					}

					if (boltCandidates.Count > 0)
					{
						boltTargets.Add(boltCandidates[UnityEngine.Random.Range(0, boltCandidates.Count)]);
					}
				}

				if (boltTargets.Count > 0)
				{
					foreach (Entity boltTarget in boltTargets)
					{
						// All electricity hits are processed before one clean-up, then all shock
						// applications. lastResolution is read right after each Process call.
						CommonEffectSet.Get(CommonEffectId.BoltChainElectricity).Process(source, this, boltTarget, boltTarget.position, k_attenuationAtCenter, parameter);
						if (CommonEffectSet.Get(CommonEffectId.BoltChainElectricity).lastResolution == Effect.EffectResolution.Success)
						{
							if(!successfulTargets.Contains(boltTarget))
							{
								successfulTargets.AddLast(boltTarget);
							}
						}
					}

					QueueCleanUpResult();


					foreach (Entity boltTarget in boltTargets)
					{
						CommonEffectSet.Get(CommonEffectId.BoltChainShock).Process(source, this, boltTarget, boltTarget.position, k_attenuationAtCenter, parameter);

						if (CommonEffectSet.Get(CommonEffectId.BoltChainShock).lastResolution == Effect.EffectResolution.Success)
						{
							// Newly shocked bolt targets join shockedTargets, so Thunderous and
							// Galvanize below also count them; that order matters.
							if(!shockedTargets.Contains(boltTarget))
							{
								shockedTargets.AddLast(boltTarget);
							}
						}
					}

					QueueCleanUpResult();
				}
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.Thunderous))
			{
				ActiveAbility thunderwave = CommonAbilitySet.Get(CommonAbilityId.Thunderwave);
				foreach (Entity shockedTarget in shockedTargets)
				{
					// Thunderous queues a Thunderwave use on each shocked target's position, with
					// parameter -1, once the capture target allows it.
					if (Demon.player.captureTarget == null || Demon.player.captureTarget.EvaluateAbilityUse(thunderwave, source, shockedTarget.position, thunderwave.GetTargetEntities(source, shockedTarget.position)) == CaptureAbilityEvaluationResult.NoProblem)
					{
						Demon.QueueResult(new UseAbilityResult(thunderwave, source, shockedTarget.position, -1, null));
					}
				}
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.Galvanize))
			{
				// Galvanize refreshes the user by 30 for each shocked target, for example 90 for
				// three.
				RefreshResult refreshResult = new RefreshResult(source, source, 30 * shockedTargets.Count, false, false);
				Demon.QueueResult(refreshResult);
				QueueCleanUpResult();
			}
		}

		if (queueOnHitPassives && successfulTargets.Count > 0)
		{
			if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
			{
				if(source.abilitySet.HasPassiveFlag(PassiveFlag.Bloodlust))
				{
					// Bloodlust adds 5, 4, 3, 2 and 1 for successive hits and stops after five.
					// One hit gives 5, two give 9, three give 12, and five or more give 15.
					int percent = 5;
					int totalPercent = 0;
					for(int i = 0; i < successfulTargets.Count; ++i)
					{
						totalPercent += percent;
						percent--;
						if(percent == 0)
						{
							break;
						}
					}
					RefreshResult refreshResult = new RefreshResult(source, source, totalPercent, false, false);
					Demon.QueueResult(refreshResult);
					QueueCleanUpResult();
				}
				if (source.abilitySet.HasPassiveFlag(PassiveFlag.FirstBlood))
				{
					// First Blood queues one bonus ability use at most: the user must be at full
					// health and at least one successful target at full health.
					if(source.damageable != null && source.damageable.fullHealth)
					{
						foreach (Entity target in successfulTargets)
						{
							if (target.damageable != null && target.damageable.fullHealth)
							{
								Demon.QueueResult(new UseAbilityResult(CommonAbilitySet.Get(CommonAbilityId.FirstBloodBonus), source, source, parameter, null));
								break;
							}
						}
					}
				}
				if (source.abilitySet.HasPassiveFlag(PassiveFlag.Leadership))
				{
					Demon.QueueResult(new UseAbilityResult(CommonAbilitySet.Get(CommonAbilityId.Leadership), source, source, parameter, null));
				}
			}

			bool queuedHeadwindCall = false;
			// Headwind processes its effect on ice-hit targets whose last ability was a movement
			// ability.
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.Headwind) && m_resistanceType == ResistanceType.Ice)
			{
				foreach (Entity ent in successfulTargets)
				{
					if (ent.abilitySet != null && ent.abilitySet.lastUsedAbility.movement)
					{
						CommonEffectSet.Get(CommonEffectId.Headwind).Process(source, this, ent, ent.position, k_attenuationAtCenter, parameter);
						queuedHeadwindCall = true;
					}
				}
				
				if (queuedHeadwindCall)
				{
					QueueCleanUpResult();
				}
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.Tormentor))
			{
				// Tormentor skips an ability only when all three hold: it is never recorded as
				// last used, it costs no energy, and it has no reaction triggers. One refresh of 5
				// is queued at most, however many tormented targets were hit.
				if (!m_neverLastUsedAbility || m_energyCost != 0 || reactionTriggers.Count != 0)
				{
					foreach (Entity ent in successfulTargets)
					{
						if (ent.enchantable != null && ent.enchantable.AnyBadEnchantment())
						{
							RefreshResult refreshResult = new RefreshResult(source, source, 5, false, false);
							Demon.QueueResult(refreshResult);
							QueueCleanUpResult();
							break;
						}
					}
				}
			}

			// Icebreaker gathers every chilled successful target into one UseEffectResult instead
			// of processing each one.
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.Icebreaker))
			{
				LinkedList<Entity> icebreakTargets = new LinkedList<Entity>();
				foreach (Entity ent in successfulTargets)
				{
					if (ent.enchantable != null && ent.enchantable.HasEnchantment(EnchantmentType.Chill))
					{
						icebreakTargets.AddLast(ent);
					}
				}

				if (icebreakTargets.Count > 0)
				{
					Demon.QueueResult(new UseEffectResult(CommonEffectSet.Get(CommonEffectId.Icebreaker), source, this, icebreakTargets, targetPosition, k_attenuationAtCenter, parameter));
				}
			}

			// Hand of Light and Hand of Night collect physically hit targets that are weak to
			// Light or Dark and queue one effect result for each group.
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.HandOfLight))
			{
				if (m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					LinkedList<Entity> lightTargets = new LinkedList<Entity>();
					foreach (Entity ent in successfulTargets)
					{
						if (ent.resistances != null && ent.resistances.GetResistanceLevel(ResistanceType.Light) == ResistanceLevel.Weak)
						{
							lightTargets.AddLast(ent);
						}
					}

					if (lightTargets.Count > 0)
					{
						Demon.QueueResult(new UseEffectResult(CommonEffectSet.Get(CommonEffectId.HandOfLight), source, this, lightTargets, targetPosition, k_attenuationAtCenter, parameter));
					}
				}
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.HandOfNight))
			{
				if (m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					LinkedList<Entity> darkTargets = new LinkedList<Entity>();
					foreach (Entity ent in successfulTargets)
					{
						if (ent.resistances != null && ent.resistances.GetResistanceLevel(ResistanceType.Dark) == ResistanceLevel.Weak)
						{
							darkTargets.AddLast(ent);
						}
					}

					if (darkTargets.Count > 0)
					{
						Demon.QueueResult(new UseEffectResult(CommonEffectSet.Get(CommonEffectId.HandOfNight), source, this, darkTargets, targetPosition, k_attenuationAtCenter, parameter));
					}
				}
			}

			// These follow-ups run only for non-reaction abilities.
			if (m_reactionTriggers.Count == 0)
			{
				if (source.abilitySet.HasPassiveFlag(PassiveFlag.FireLord))
				{
					int amount = 0;
					foreach (Entity ent in successfulTargets)
					{
						if (ent.enchantable != null && ent.enchantable.HasEnchantment(EnchantmentType.Ignite))
						{
							amount++;
						}
					}
					if (amount > 0)
					{
						// FireLord heals 5 percent of the user's maximum health for each ignited
						// target hit; two ignited targets give 10 percent.
						Demon.QueueResult(new HealResult(source, source, source.damageable.GetPercentOfMaximumHealth(5) * amount, true, false));
						QueueCleanUpResult();
					}
				}

				int guiltAmount = 0;
				foreach (Entity ent in successfulTargets)
				{
					if (ent.enchantable != null && ent.enchantable.HasEnchantment(EnchantmentType.Guilt))
					{
						guiltAmount++;
					}
				}
				if (guiltAmount > 0)
				{
					// Guilt heals 10 percent of maximum health for each guilty target hit, with no
					// passive needed.
					Demon.QueueResult(new HealResult(source, source, source.damageable.GetPercentOfMaximumHealth(k_attenuationLimit) * guiltAmount, true, false));
					QueueCleanUpResult();
				}

				foreach (Entity ent in successfulTargets)
				{
					if (ent.enchantable != null && ent.enchantable.HasEnchantment(EnchantmentType.Pariah))
					{
						// Every pariah seen by the hit entity that is still on the level, friendly
						// to it and not the capture target takes 5 percent of its maximum health
						// as damage.
						LinkedList<Character> pariahs = ent.sightTracker.GetAllPariahCharacters();
						pariahs.Remove(ent as Character);
						
						foreach (Character pariah in pariahs)
						{
							if (Demon.activeLevel.Contains(pariah) && ent.GetReaction(pariah) == Reaction.Friendly && ent != pariah && Demon.player.captureTargetEntity != pariah)
							{
								Demon.QueueResult(new DamageResult(source, pariah, pariah.damageable.GetPercentOfMaximumHealth(5), true, ResistanceType.None, string.Empty, true, true));
							}
						}
						QueueCleanUpResult();
					}
				}
			}

			// Dreamstalker
			bool queueDisenchant = false;
			foreach (Entity ent in successfulTargets)
			{
				// check if this target is sleeping
				if (ent.enchantable != null && ent.enchantable.HasEnchantment(EnchantmentType.Sleep))
				{
					// dreamstalkers do not wake sleepers at full health
					bool alterSleep = false;
					if (source.abilitySet != null && ent.damageable != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Dreamstalker))
					{
						alterSleep = true;
						if (!ent.damageable.fullHealth)
						{
							alterSleep = false;
						}
						// A Dreamstalker still wakes a full-health target if this ability has a
						// maximum-health-reducing effect and the target's maximum health is
						// already below its base.
						if (HasEffectOfType<ReduceMaximumHealthEffect>() && ent.damageable.baseMaximumHealth > ent.damageable.maximumHealth)
						{
							alterSleep = false;
						}
					}
					if (!alterSleep)
					{
						Demon.QueueResult(new DisenchantResult(source, ent, EnchantmentType.Sleep));
						queueDisenchant = true;
					}
				}
			}
			if (queueDisenchant)
			{
				QueueCleanUpResult();
			}
		}

		// Each vapor passive processes every melt target at its total attenuation. The user's
		// entry of 100 comes from GetTotalAttenuationValueForEntities.
		if (meltTargets.Count > 0)
		{
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.BlindingVapor))
			{
				foreach (Entity meltTarget in meltTargets)
				{
					CommonEffectSet.Get(CommonEffectId.BlindingVapor).Process(source, this, meltTarget, meltTarget.position, totalAttenuationValue[meltTarget], parameter);
				}
				QueueCleanUpResult();
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.BurningVapor))
			{
				foreach (Entity meltTarget in meltTargets)
				{
					CommonEffectSet.Get(CommonEffectId.BurningVapor).Process(source, this, meltTarget, meltTarget.position, totalAttenuationValue[meltTarget], parameter);
				}
				QueueCleanUpResult();
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.ToxicVapor))
			{
				foreach (Entity meltTarget in meltTargets)
				{
					Effect effect = CommonEffectSet.Get(CommonEffectId.ToxicVapor);
					effect.Process(source, this, meltTarget, meltTarget.position, totalAttenuationValue[meltTarget], parameter);

					// Toxic Vapor successes join affliction2Targets, so the rot passives below
					// also act on them.
					if (effect.lastResolution == Effect.EffectResolution.Success)
					{
						affliction2Targets.AddLast(meltTarget);
					}
				}
				QueueCleanUpResult();
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.ChokingVapor))
			{
				foreach (Entity meltTarget in meltTargets)
				{
					CommonEffectSet.Get(CommonEffectId.ChokingVapor).Process(source, this, meltTarget, meltTarget.position, totalAttenuationValue[meltTarget], parameter);
				}
				QueueCleanUpResult();
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.DizzyingVapor))
			{
				foreach (Entity meltTarget in meltTargets)
				{
					CommonEffectSet.Get(CommonEffectId.DizzyingVapor).Process(source, this, meltTarget, meltTarget.position, totalAttenuationValue[meltTarget], parameter);
				}
				QueueCleanUpResult();
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.WitheringVapor))
			{
				foreach (Entity meltTarget in meltTargets)
				{
					CommonEffectSet.Get(CommonEffectId.WitheringVapor).Process(source, this, meltTarget, meltTarget.position, totalAttenuationValue[meltTarget], parameter);
				}
				QueueCleanUpResult();
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.CorrosiveVapor))
			{
				foreach (Entity meltTarget in meltTargets)
				{
					CommonEffectSet.Get(CommonEffectId.CorrosiveVapor).Process(source, this, meltTarget, meltTarget.position, totalAttenuationValue[meltTarget], parameter);
				}
				QueueCleanUpResult();
			}
		}

		if (affliction2Targets.Count > 0)
		{
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.BloodRot))
			{
				foreach (Entity affliction2Target in affliction2Targets)
				{
					// Rot passives act at full attenuation 100 on each Body-afflicted entity. An
					// entity appears once for each entry in the list.
					CommonEffectSet.Get(CommonEffectId.BloodRot).Process(source, this, affliction2Target, affliction2Target.position, k_attenuationAtCenter, parameter);
				}
				QueueCleanUpResult();
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.FleshRot))
			{
				foreach (Entity affliction2Target in affliction2Targets)
				{
					CommonEffectSet.Get(CommonEffectId.FleshRot).Process(source, this, affliction2Target, affliction2Target.position, k_attenuationAtCenter, parameter);
				}
				QueueCleanUpResult();
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.LungRot))
			{
				foreach (Entity affliction2Target in affliction2Targets)
				{
					CommonEffectSet.Get(CommonEffectId.LungRot).Process(source, this, affliction2Target, affliction2Target.position, k_attenuationAtCenter, parameter);
				}
				QueueCleanUpResult();
			}
		}

		// If nothing was queued since the baseline before the projectile stage, a NothingResult is
		// queued.
		if(!m_ignoreNothingResult && countBeforeEffectResults == Demon.resultCount)
		{
			Demon.QueueResult(new NothingResult());
		}

		return true;
	}

	/// <summary>
	/// Entities without an ability set pay nothing here. Stamina is checked only when the cost is
	/// above 0, and any running cooldown returned by GetCooldownsForUser blocks the use. Energy is
	/// not checked here.
	/// </summary>
	public bool CanPayCosts(Entity source, bool debugMessages = false)
	{
		if (source.abilitySet == null)
		{
			return true;
		}

		// check stamina cost
		if (source.abilitySet.stamina < GetStaminaCost(source) && GetStaminaCost(source) > 0)
		{
			if(debugMessages)
			{
				Debug.LogError("Ability.CanPayCosts: " + source.name + " does not have enough stamina to use " + name + ".");
			}
			return false;
		}

		// check cooldown costs
		foreach (CooldownData data in GetCooldownsForUser(source))
		{
			if (source.abilitySet.GetCooldownAmount(data.type) > 0)
			{
				if(debugMessages)
				{
					Debug.LogError("Ability.CanPayCosts: " + source.name + " has a " + data.type.ToString() + " cooldown.");
				}
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Checks run in a fixed order and stop at the first failure: reaction status, null or dead
	/// user, disabling enchantments, costs, range, target cell, usage restrictions, landing point,
	/// then subclass checks. With debugMessages set, most failures log why.
	/// </summary>
	public bool CanUse(Entity source, IVector2 targetPosition, int parameter = -1, bool debugMessages = false)
	{
		// make sure its not a reaction
		if (reactionTriggers.Count > 0)
		{
			// aura tick reactions may be used directly
			bool isAuraTick = false;
			// Aura-tick reactions are the exception; other reactions pass only while Demon is
			// processing results.
			if (reactionTriggers.Contains(ReactionType.AuraTick))
			{
				isAuraTick = true;
			}

			if (!Demon.ProcessingResults() && !isAuraTick)
			{
				if(debugMessages)
				{
					Debug.LogError("Ability.CanUse: " + name + " is a reaction, it cannot be directly used.");
				}
				return false;
			}
		}

		// make sure we exist
		if (source == null)
		{
			if(debugMessages)
			{
				Debug.LogError("Ability.CanUse: Source entity is null.");
			}
			return false;
		}

		// make sure we're able to do things
		if (!source.IsAlive())
		{
			if(debugMessages)
			{
				Debug.LogError("Ability.CanUse: " + source.name + " is dead and cannot use ");
			}
			return false;
		}

		// check to see if we are forcibly disabled by an enchantment
		if (reactionTriggers.Count == 0)
		{
			// Non-reaction uses are blocked by disabling enchantments unless usable while
			// disabled, by Mute or the strongest hold unless Enchantable allows this ability, and
			// by Blind when the target is more than 1 cell away.
			if (source.enchantable != null)
			{
				if (source.enchantable.AnyDisablingEnchantment() && !m_usableWhileDisabled)
				{
					if(debugMessages)
					{
						Debug.LogError("Ability.CanUse: " + source.name + " is disabled and cannot use " + name + ".");
					}
					return false;
				}
				if (source.enchantable.HasEnchantment(EnchantmentType.Mute) && !Enchantable.CanUseAbilityWhileMuted(this))
				{
					if(debugMessages)
					{
						Debug.LogError("Ability.CanUse: " + source.name + " is muted and cannot use " + name + ".");
					}
					return false;
				}
				if (source.enchantable.HasEnchantment(EnchantmentType.HeldPlusPlus) && !Enchantable.CanUseAbilityWhileMaximallyHeld(this))
				{
					if(debugMessages)
					{
						Debug.LogError("Ability.CanUse: " + source.name + " is fully held and cannot use " + name + ".");
					}
					return false;
				}
				if (source.enchantable.HasEnchantment(EnchantmentType.Blind) && GridUtility.GetSightDistanceTo(source.position, targetPosition) > 1)
				{
					if(debugMessages)
					{
						Debug.LogError("Ability.CanUse: " + source.name + " is blinded and cannot use " + name + " at range.");
					}
					return false;
				}
			}
		}
		else
		{
			if (source.enchantable != null)
			{
				// Reactions are blocked only by reactive disabling enchantments, and
				// m_usableWhileDisabled still overrides that.
				if (source.enchantable.AnyReactiveDisablingEnchantment() && !m_usableWhileDisabled)
				{
					if(debugMessages)
					{
						Debug.LogError("Ability.CanUse: " + source.name + " is disabled and cannot use " + name + ".");
					}
					return false;
				}
			}
		}

		// make sure we have the ability to pay the cost of using this ability
		if (!CanPayCosts(source, debugMessages))
		{
			return false;
		}

		// make sure the target is within range
		if (!CheckRange(source, targetPosition))
		{
			if(debugMessages)
			{
				Debug.LogError("Ability.CanUse: Target position of (" + targetPosition.x + ", " + targetPosition.y + ") is out of " + name + "'s range for " + source.name + " at (" + source.position.x + "," + source.position.y + ").");
			}
			return false;
		}

		// make sure the target cell exists
		Cell targetCell = Demon.activeLevel.GetCell(targetPosition);
		// A missing or solid target cell fails quietly, without a log message.
		if (targetCell == null)
		{
			return false;
		}

		// solid target cells cannot be targeted
		if (targetCell.solid)
		{
			return false;
		}

		// any additional restrictions on general usage
		foreach (AbilityUsageRestriction restriction in m_usageRestrictions)
		{
			if (!restriction.Check(this, source, targetCell, debugMessages))
			{
				return false;
			}
		}

		// charge and pull abilities need a valid landing point
		if (chargeAbility)
		{
			// Charge and pull uses need an existing landing cell without collision.
			IVector2 landingPoint = GetLandingPoint(source, targetPosition);
			Cell landingPointCell = Demon.activeLevel.GetCell(landingPoint);
			if (landingPointCell == null || landingPointCell.collision)
			{
				if(debugMessages)
				{
					Debug.LogError("Ability.CanUse: Landing point of (" + landingPoint.x + ", " + landingPoint.y + " is not valid!");
				}
				return false;
			}
		}
		else if (pullAbility)
		{
			IVector2 landingPoint = GetLandingPoint(source, targetPosition);
			Cell landingPointCell = Demon.activeLevel.GetCell(landingPoint);
			if (landingPointCell == null || landingPointCell.collision)
			{
				if(debugMessages)
				{
					Debug.LogError("Ability.CanUse: Landing point of (" + landingPoint.x + ", " + landingPoint.y + " is not valid!");
				}
				return false;
			}
		}

		if(!CanUseExtraChecks(source, targetCell, parameter, debugMessages))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Hook for subclasses; it receives the target cell after every shared check has passed.
	/// </summary>
	protected virtual bool CanUseExtraChecks(Entity source, Cell targetCell, int parameter = -1, bool debugMessages = false)
	{
		return true;
	}

	public bool CheckRange(Entity source, IVector2 targetPosition)
	{
		// Sight distance must fall within minimum range and user range, inclusive; with a minimum
		// of 2 and a maximum of 5, a target at distance 1 fails.
		int distanceToTarget = GridUtility.GetSightDistanceTo(source.position, targetPosition);

		if (distanceToTarget < m_minRange || distanceToTarget > GetMaxRangeForUser(source))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Creates one indicator for each cell in the target area around the first predicted position,
	/// parented to the player. Cells holding a target entity get the target prefab. Each indicator
	/// shows the positional attenuation at its cell, without per-target area evasion.
	/// </summary>
	public LinkedList<AffectedAreaIndicator> CreateAffectedAreaIndicators(Entity source, IVector2 originalTargetPosition, LinkedList<IVector2> firingLine)
	{
		IVector2 finalTargetPosition = PredictTargetPositions(source, originalTargetPosition, firingLine).First.Value;
		LinkedList<Cell> targetArea;
		IVector2 attenuationCenter = new IVector2(0, 0);
		LinkedList<Entity> targetEntities;
		LinkedList<AffectedAreaIndicator> indicators = new LinkedList<AffectedAreaIndicator>();

		targetArea = GetTargetArea(source, finalTargetPosition);
		attenuationCenter = GetAttenuationCenter(source, finalTargetPosition);
		targetEntities = GetTargetEntities(source, targetArea);

		foreach (Cell targetCell in targetArea)
		{
			bool containsEntity = false;

			foreach (Entity targetEntity in targetEntities)
			{
				if (targetCell.position.x == targetEntity.position.x && targetCell.position.y == targetEntity.position.y)
				{
					containsEntity = true;
				}
			}

			AffectedAreaIndicator affectedAreaIndicator = null;
			if (containsEntity)
			{
				affectedAreaIndicator = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Widgets/AffectedTargetIndicator"))).GetComponent<AffectedAreaIndicator>();
			}
			else
			{
				affectedAreaIndicator = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Widgets/AffectedAreaIndicator"))).GetComponent<AffectedAreaIndicator>();
			}

			affectedAreaIndicator.position = targetCell.position;
			affectedAreaIndicator.transform.parent = Demon.player.transform;

			int attenuationValue = GetAttenuationValueAtPosition(source, attenuationCenter, targetCell.position);
			affectedAreaIndicator.SetAttenuationValue(attenuationValue);

			indicators.AddLast(affectedAreaIndicator);
		}

		return indicators;
	}

	/// <summary>
	/// Creates indicators along the firing line, skipping the predicted target cell. Neutral
	/// abilities stop there; other abilities draw the rest of the line dimmed.
	/// </summary>
	public LinkedList<FiringLineIndicator> CreateFiringLineIndicators(IVector2 predictedTarget, LinkedList<IVector2> firingLine)
	{
		LinkedList<FiringLineIndicator> indicators = new LinkedList<FiringLineIndicator>();
		bool reachedPredictedTarget = false;
		foreach (IVector2 linePosition in firingLine)
		{
			// never draw anything at the predicted target point
			// neutral abilities draw nothing beyond it, others draw the rest dimmed
			if (linePosition.x == predictedTarget.x && linePosition.y == predictedTarget.y)
			{
				if (m_aimingType == AimingType.Neutral)
				{
					return indicators;
				}
				else
				{
					reachedPredictedTarget = true;
					continue;
				}
			}

			FiringLineIndicator newIndicator = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Widgets/FiringLineIndicator"))).GetComponent<FiringLineIndicator>();
			newIndicator.position = linePosition;
			newIndicator.transform.parent = Demon.player.transform;
			if (reachedPredictedTarget)
			{
				newIndicator.SetBrightness(IndicatorBrightness.Dim);
			}
			indicators.AddLast(newIndicator);
		}

		return indicators;
	}

	/// <summary>
	/// Returns null unless this is a charge or pull ability with a landing point; GetLandingPoint
	/// reports no landing point as (-1, -1).
	/// </summary>
	public LandingPointIndicator CreateLandingPointIndicator(Entity source, IVector2 targetPosition)
	{
		if (!chargeAbility && !pullAbility)
		{
			return null;
		}

		IVector2 landingPoint = GetLandingPoint(source, targetPosition);
		if (landingPoint.x == -1 || landingPoint.y == -1)
		{
			return null;
		}
		LandingPointIndicator indicator = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Widgets/LandingPointIndicator"))).GetComponent<LandingPointIndicator>();
		indicator.position = landingPoint;
		indicator.transform.parent = Demon.player.transform;
		return indicator;
	}

	/// <summary>
	/// Returns -10000 when CanUse fails or any check rejects a position. Only the first predicted
	/// position gets a full score; later predicted positions must each pass the quick hostility
	/// check, or the whole use scores -10000.
	/// </summary>
	public int EvaluateForAi(Entity source, IVector2 originalTargetPosition, int parameter = -1)
	{
		IVector2 fixedOriginalTargetPosition = originalTargetPosition;

		if (!CanUse(source, originalTargetPosition, parameter))
		{
			return -10000;
		}

		LinkedList<IVector2> firingLine = GetFiringLine(source, fixedOriginalTargetPosition);
		LinkedList<IVector2> possibleTargetPositions = PredictTargetPositions(source, originalTargetPosition, firingLine);
		bool isFirst = true;
		int ret = 0;
		foreach (IVector2 finalTargetPosition in possibleTargetPositions)
		{
			LinkedList<Cell> targetArea = GetTargetArea(source, finalTargetPosition);
			LinkedList<Entity> targetEntities = GetTargetEntities(source, targetArea);

			// the capture target must approve of the player's ability use
			if (Demon.player.captureTarget != null && source.faction == Faction.Player)
			{
				if (Demon.player.captureTarget.EvaluateAbilityUse(this, source, finalTargetPosition, targetEntities) != CaptureAbilityEvaluationResult.NoProblem)
				{
					return -10000;
				}
			}

			if (isFirst)
			{
				ret = EvaluateEffectsForAi(source, finalTargetPosition, targetArea, targetEntities, parameter);

				// an aggressive ability that misses the kill order target is not worth using
				if (aggro && source.aiController != null && source.aiController.killOrderTarget != null && !targetEntities.Contains(source.aiController.killOrderTarget) && ret >= 0)
				{
					return 0;
				}

				isFirst = false;
			}
			else
			{
				if (EvaluateEffectsForAiQuickAndDirty(source, finalTargetPosition, targetEntities, parameter) < 0)
				{
					return -10000;
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Scores a use: effects on the user, then each target's effect scores scaled by estimated
	/// accuracy, then melt, rot and on-hit passives. A score for the user and one for targets are
	/// summed, then adjusted for Aurastrike and area underuse. Any negative effect score rejects
	/// the use with -10000.
	/// </summary>
	public int EvaluateEffectsForAi(Entity source, IVector2 finalTargetPosition, LinkedList<Cell> targetArea, LinkedList<Entity> targetEntities, int parameter)
	{
		int evaluation = 0;

		Dictionary<Entity, int> attenuationDefenseUtilization = GetAttenuationDefenseUtilizationForEntities(source, finalTargetPosition, targetEntities);
		Dictionary<Entity, int> totalAttenuationValue = GetTotalAttenuationValueForEntities(source, finalTargetPosition, targetEntities);

		// first we look at source effects
		List<Effect> sourceEffects = new List<Effect>(GetComponents<Effect>());
		// Adds the same elemental cooldown effects as ApplyEffects, so the AI counts their cost.
		if (!m_neverLastUsedAbility)
		{
			if (m_resistanceType == ResistanceType.Fire && source.abilitySet.GetCooldownAmount(CooldownType.Heat) > 0 && !HasCooldownOfTypeForUser(CooldownType.Heat, source))
			{
				sourceEffects.Add(CommonEffectSet.Get(CommonEffectId.HeatCooldown));
			}

			if (m_resistanceType == ResistanceType.Ice && source.abilitySet.GetCooldownAmount(CooldownType.Cold) > 0 && !HasCooldownOfTypeForUser(CooldownType.Cold, source))
			{
				sourceEffects.Add(CommonEffectSet.Get(CommonEffectId.ColdCooldown));
			}

			if (m_resistanceType == ResistanceType.Electricity && source.abilitySet.GetCooldownAmount(CooldownType.Voltage) > 0 && !HasCooldownOfTypeForUser(CooldownType.Voltage, source))
			{
				sourceEffects.Add(CommonEffectSet.Get(CommonEffectId.VoltageCooldown));
			}
		}
		int sourceEvaluation = 0;
		foreach (Effect component in sourceEffects)
		{
			if (component.sourceEffect)
			{
				int evalResult = component.EvaluateForAi(source, this, source, finalTargetPosition, k_attenuationAtCenter, parameter);
				if(evalResult < 0)
				{
					return -10000;
				}

				sourceEvaluation += evalResult;
			}
		}

		// calculate attenutated accuracies
		Dictionary<Entity, int> attenutatedAccuracies = new Dictionary<Entity, int>();
		foreach (Entity target in targetEntities)
		{
			// Immune targets get accuracy 0, so every effect score on them scales to 0.
			if (target.resistances != null && target.resistances.GetResistanceLevel(m_resistanceType) == ResistanceLevel.Immune)
			{
				attenutatedAccuracies.Add(target, 0);
				continue;
			}

			// calculations
			int accuracy = m_accuracy;
			if(source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Stormcaller) && m_resistanceType == ResistanceType.Electricity && m_aimingType == AimingType.Neutral)
			{
				accuracy += 15;
			}
			if (m_aimingType != AimingType.Neutral)
			{
				// do the whole hit roll thing
				accuracy = accuracy * CombatUtility.GetAimingValue(source, target, m_aimingType, CombatantRole.Offense) / k_attenuationAtCenter;
				accuracy = accuracy * k_attenuationAtCenter / CombatUtility.GetAimingValue(target, source, m_aimingType, CombatantRole.Defense, CombatUtility.GetSourceLevel(source));
				if (accuracy > k_attenuationAtCenter)
				{
					accuracy = k_attenuationAtCenter;
				}

				if (target.abilitySet != null)
				{
					int parryChance = target.abilitySet.GetParryChance(this);
					if (source.abilitySet.HasPassiveFlag(PassiveFlag.Overpower))
					{
						parryChance /= 2;
					}
					// Parry, block and dodge chances are each capped at 50 for scoring, so none of
					// them alone cuts accuracy by more than half.
					if (parryChance > k_attenuationAtEdge)	// hardcap 50
					{
						parryChance = k_attenuationAtEdge;
					}
					accuracy = accuracy * (k_attenuationAtCenter - parryChance) / k_attenuationAtCenter;
				}
			}
			else
			{
				// Neutral abilities start from 100 here instead of m_accuracy, so the Stormcaller
				// bonus above does not change the score.
				accuracy = k_attenuationAtCenter;
			}

			if (m_aimingType != AimingType.Neutral || m_useAttenuation)
			{
				if (target.abilitySet != null)
				{
					int blockChance = target.abilitySet.GetBlockChance(m_resistanceType);
					int dodgeChance = target.abilitySet.GetDodgeChance(source, false);
					blockChance = blockChance * attenuationDefenseUtilization[target] / k_attenuationAtCenter;
					dodgeChance = dodgeChance * attenuationDefenseUtilization[target] / k_attenuationAtCenter;
					if (source.abilitySet.HasPassiveFlag(PassiveFlag.Overpower))
					{
						blockChance /= 2;
						dodgeChance /= 2;
					}
					if (blockChance > k_attenuationAtEdge)
					{
						blockChance = k_attenuationAtEdge;
					}
					if (dodgeChance > k_attenuationAtEdge)
					{
						dodgeChance = k_attenuationAtEdge;
					}
					// Block then dodge multiply in. At 70, a block of 20 gives 56, then a dodge of
					// 10 gives 50, before AiEvaluationUtility.AdjustAccuracy.
					accuracy = accuracy * (k_attenuationAtCenter - blockChance) / k_attenuationAtCenter;
					accuracy = accuracy * (k_attenuationAtCenter - dodgeChance) / k_attenuationAtCenter;
				}
			}
			
			accuracy = AiEvaluationUtility.AdjustAccuracy(accuracy);

			attenutatedAccuracies.Add(target, accuracy);
		}
		
		// then the effects on targets are evaluated
		LinkedList<Effect> deferredEffectComponents = new LinkedList<Effect>();
		foreach (Effect component in sourceEffects)
		{
			if(!component.sourceEffect)
			{
				deferredEffectComponents.AddLast(component);
			}
		}
		if(source.abilitySet != null)
		{
			// add conditional effects granted to the user
			foreach (ConditionalEffect addedEffect in source.abilitySet.addedEffects)
			{
				if (addedEffect.EvaluateAbilityConditions(this))
				{
					deferredEffectComponents.AddLast(addedEffect);
				}
			}
		}

		bool queueOnHitPassives = false;
		if(directlyDamaging)
		{
			queueOnHitPassives = true;
		}

		if (queueOnHitPassives)
		{
			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Infectious))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Infectious));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Venomous))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Venomous));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Nightbringer))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Nightbringer));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Crusader))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Crusader));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Accursed))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Accursed));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Terrifying))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Terrifying));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Dominator))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Dominator));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.HeavyHanded))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Heavyhanded));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Aurastrike))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					if(source.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Fire)
					{
						deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.AurastrikeFire));
						deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.AurastrikeIgnite));
					}
					else if(source.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Electricity)
					{
						deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.AurastrikeElectricity));
						deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.AurastrikeShock));
					}
					else if(source.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Ice)
					{
						deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.AurastrikeIce));
						deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.AurastrikeChill));
					}
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Frostbite) && m_resistanceType == ResistanceType.Ice)
			{
				deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Frostbite));
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.BrainKnocker))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.BrainKnocker));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Crippler))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Crippler));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Numbing))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Numbing));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.SilverHand))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.SilverHand));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Blinding))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Blinding));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Acidic))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Acidic));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Petrifying))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Petrifying));
				}
			}

			if(source.abilitySet.HasPassiveFlag(PassiveFlag.Tangler))
			{
				if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					deferredEffectComponents.AddLast(CommonEffectSet.Get(CommonEffectId.Tangler));
				}
			}	
		}

		int targetEvaluation = 0;
		LinkedList<Entity> highValueTargets = new LinkedList<Entity>();
		foreach (Effect component in deferredEffectComponents)
		{
			foreach (Entity entity in targetEntities)
			{
				if (!component.sourceEffect)
				{
					int evalResult = component.EvaluateForAi(source, this, entity, finalTargetPosition, totalAttenuationValue[entity], parameter);
					if(evalResult < 0)
					{
						return -10000;
					}
					// Each effect score is weighted by that target's estimated accuracy; 400 at
					// accuracy 50 becomes 200.
					evalResult = evalResult * attenutatedAccuracies[entity] / k_attenuationAtCenter;

					// Aggressive effects on the kill-order target score five times as much, unless
					// the user is a pacifist.
					if (component.aggro && source.aiController != null && !source.abilitySet.isPacifist && source.aiController.killOrderTarget == entity)
					{
						evalResult *= 5;
					}

					// innocence makes us wary of damaging targets at full health
					if (component.damaging && source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Innocence) && entity.damageable != null && entity.damageable.fullHealth)
					{
						if(entity.abilitySet == null || entity.abilitySet.isFullPacifist)
						{
							evalResult /= 2;
						}
						else
						{
							evalResult /= 3;
						}
					}

					// highvalue
					if (evalResult >= 833)
					{
						if (!highValueTargets.Contains(entity))
						{
							highValueTargets.AddLast(entity);
						}
					}

					targetEvaluation += evalResult;
				}
			}
		}

		foreach (Effect component in deferredEffectComponents)
		{
			// Only the first melting effect adds vapor scores. Targets immune to Matter are
			// skipped, and the vapor scores are not weighted by accuracy.
			if (component is MeltingEffect)
			{
				int meltableEvaluation = 0;
				int meltEvalResult = 0;
				foreach (Entity entity in targetEntities)
				{
					// check for immunity
					if (entity.resistances != null && entity.resistances.GetResistanceLevel(ResistanceType.Matter) == ResistanceLevel.Immune)
					{
						continue;
					}

					if (source.abilitySet.HasPassiveFlag(PassiveFlag.BlindingVapor))
					{
						meltEvalResult = CommonEffectSet.Get(CommonEffectId.BlindingVapor).EvaluateForAi(source, this, entity, entity.position, totalAttenuationValue[entity], parameter);
						if (meltEvalResult < 0)
						{							
							return -10000;
						}
						else
						{
							meltableEvaluation += meltEvalResult;
						}
					}

					if (source.abilitySet.HasPassiveFlag(PassiveFlag.BurningVapor))
					{
						meltEvalResult = CommonEffectSet.Get(CommonEffectId.BurningVapor).EvaluateForAi(source, this, entity, entity.position, totalAttenuationValue[entity], parameter);
						if (meltEvalResult < 0)
						{
							return -10000;
						}
						else
						{
							meltableEvaluation += meltEvalResult;
						}
					}

					if (source.abilitySet.HasPassiveFlag(PassiveFlag.ToxicVapor))
					{
						meltEvalResult = CommonEffectSet.Get(CommonEffectId.ToxicVapor).EvaluateForAi(source, this, entity, entity.position, totalAttenuationValue[entity], parameter);
						if (meltEvalResult < 0)
						{
							return -10000;
						}
						else
						{
							meltableEvaluation += meltEvalResult;
						}
					}

					if (source.abilitySet.HasPassiveFlag(PassiveFlag.ChokingVapor))
					{
						meltEvalResult = CommonEffectSet.Get(CommonEffectId.ChokingVapor).EvaluateForAi(source, this, entity, entity.position, totalAttenuationValue[entity], parameter);
						if (meltEvalResult < 0)
						{
							return -10000;
						}
						else
						{
							meltableEvaluation += meltEvalResult;
						}
					}

					if (source.abilitySet.HasPassiveFlag(PassiveFlag.DizzyingVapor))
					{
						meltEvalResult = CommonEffectSet.Get(CommonEffectId.DizzyingVapor).EvaluateForAi(source, this, entity, entity.position, totalAttenuationValue[entity], parameter);
						if (meltEvalResult < 0)
						{
							return -10000;
						}
						else
						{
							meltableEvaluation += meltEvalResult;
						}
					}

					if (source.abilitySet.HasPassiveFlag(PassiveFlag.WitheringVapor))
					{
						meltEvalResult = CommonEffectSet.Get(CommonEffectId.WitheringVapor).EvaluateForAi(source, this, entity, entity.position, totalAttenuationValue[entity], parameter);
						if (meltEvalResult < 0)
						{
							return -10000;
						}
						else
						{
							meltableEvaluation += meltEvalResult;
						}
					}

					if (source.abilitySet.HasPassiveFlag(PassiveFlag.CorrosiveVapor))
					{
						meltEvalResult = CommonEffectSet.Get(CommonEffectId.CorrosiveVapor).EvaluateForAi(source, this, entity, entity.position, totalAttenuationValue[entity], parameter);
						if (meltEvalResult < 0)
						{
							return -10000;
						}
						else
						{
							meltableEvaluation += meltEvalResult;
						}
					}

					targetEvaluation += meltableEvaluation;
				}

				// only the first melting effect counts
				break;
			}
		}
		if (source.abilitySet.HasPassiveFlag(PassiveFlag.BloodRot))
		{
			foreach (Effect component in deferredEffectComponents)
			{
				if (component is ApplyEnchantmentEffect && Enchantable.k_enchantmentResistanceTypes[(int)((ApplyEnchantmentEffect)component).enchantmentType] == ResistanceType.Body)
				{
					foreach (Entity entity in targetEntities)
					{
						// Rot scores are weighted by the base accuracy times the enchantment's own
						// accuracy value; at 80 and 50 that gives 40.
						int componentAccuracy = attenutatedAccuracies[entity] * ((ApplyEnchantmentEffect)component).GetAccuracyValue(source, this, entity, entity.position, k_attenuationAtCenter, parameter) / k_attenuationAtCenter;
						int bloodRotEvalResult = CommonEffectSet.Get(CommonEffectId.BloodRot).EvaluateForAi(source, this, entity, entity.position, k_attenuationAtCenter, parameter);
						if (bloodRotEvalResult < 0)
						{
							return -10000;
						}
						bloodRotEvalResult = bloodRotEvalResult * componentAccuracy / k_attenuationAtCenter;
						targetEvaluation += bloodRotEvalResult;
					}
				}
			}
		}

		if (source.abilitySet.HasPassiveFlag(PassiveFlag.FleshRot))
		{
			foreach (Effect component in deferredEffectComponents)
			{
				if (component is ApplyEnchantmentEffect && Enchantable.k_enchantmentResistanceTypes[(int)((ApplyEnchantmentEffect)component).enchantmentType] == ResistanceType.Body)
				{
					foreach (Entity entity in targetEntities)
					{
						int componentAccuracy = attenutatedAccuracies[entity] * ((ApplyEnchantmentEffect)component).GetAccuracyValue(source, this, entity, entity.position, k_attenuationAtCenter, parameter) / k_attenuationAtCenter;
						int fleshRotEvalResult = CommonEffectSet.Get(CommonEffectId.FleshRot).EvaluateForAi(source, this, entity, entity.position, k_attenuationAtCenter, parameter);
						if (fleshRotEvalResult < 0)
						{
							return -10000;
						}
						fleshRotEvalResult = fleshRotEvalResult * componentAccuracy / k_attenuationAtCenter;
						targetEvaluation += fleshRotEvalResult;
					}
				}
			}
		}

		if (source.abilitySet.HasPassiveFlag(PassiveFlag.LungRot))
		{
			foreach (Effect component in deferredEffectComponents)
			{
				if (component is ApplyEnchantmentEffect && Enchantable.k_enchantmentResistanceTypes[(int)((ApplyEnchantmentEffect)component).enchantmentType] == ResistanceType.Body)
				{
					foreach (Entity entity in targetEntities)
					{
						int componentAccuracy = attenutatedAccuracies[entity] * ((ApplyEnchantmentEffect)component).GetAccuracyValue(source, this, entity, entity.position, k_attenuationAtCenter, parameter) / k_attenuationAtCenter;
						int lungRotEvalResult = CommonEffectSet.Get(CommonEffectId.LungRot).EvaluateForAi(source, this, entity, entity.position, k_attenuationAtCenter, parameter);
						if (lungRotEvalResult < 0)
						{
							return -10000;
						}
						lungRotEvalResult = lungRotEvalResult * componentAccuracy / k_attenuationAtCenter;
						targetEvaluation += lungRotEvalResult;
					}
				}
			}
		}

		// hostile abilities that achieve nothing against their targets are not worth using
		if (hostile && deferredEffectComponents.Count > 0 && targetEvaluation == 0)
		{
			return 0;
		}
		
		if (queueOnHitPassives)
		{
			int bloodlustMultiplier = 0;
			int firstBloodBonus = 0;
			int guiltBonus = 0;
			int pariahBonus = 0;
			int tormentorBonus = 0;
			int unleashedPowerBonus = 0;
			int leadershipBonus = 0;

			// For each target, this gathers accuracy-weighted sums for the bonus passives and adds
			// the Headwind, Icebreaker and Hand scores directly.
			foreach (Entity entity in targetEntities)
			{
				if (m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
				{
					if (source.abilitySet.HasPassiveFlag(PassiveFlag.Bloodlust))
					{
						bloodlustMultiplier += attenutatedAccuracies[entity];
					}
					if (source.abilitySet.HasPassiveFlag(PassiveFlag.FirstBlood))
					{
						firstBloodBonus += attenutatedAccuracies[entity];
					}
					if (source.abilitySet.HasPassiveFlag(PassiveFlag.Leadership))
					{
						leadershipBonus += attenutatedAccuracies[entity];
					}
				}

				if(source.abilitySet.HasPassiveFlag(PassiveFlag.Headwind) && m_resistanceType == ResistanceType.Ice && entity.abilitySet != null && entity.abilitySet.lastUsedAbility.movement)
				{
					int ret = CommonEffectSet.Get(CommonEffectId.Headwind).EvaluateForAi(source, this, entity, entity.position, k_attenuationAtCenter, parameter);
					if(ret < 0)
					{
						return -10000;
					}
					ret = ret * attenutatedAccuracies[entity] / k_attenuationAtCenter;
					targetEvaluation += ret;
				}

				if (source.abilitySet.HasPassiveFlag(PassiveFlag.Icebreaker) && entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Chill))
				{
					int ret = CommonEffectSet.Get(CommonEffectId.Icebreaker).EvaluateForAi(source, this, entity, entity.position, k_attenuationAtCenter, parameter);
					if(ret < 0)
					{
						return -10000;
					}
					ret = ret * attenutatedAccuracies[entity] / k_attenuationAtCenter;
					targetEvaluation += ret;
				}

				if(source.abilitySet.HasPassiveFlag(PassiveFlag.HandOfLight))
				{
					if(m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
					{
						if(entity.resistances != null && entity.resistances.GetResistanceLevel(ResistanceType.Light) == ResistanceLevel.Weak)
						{
							int ret = CommonEffectSet.Get(CommonEffectId.HandOfLight).EvaluateForAi(source, this, entity, entity.position, k_attenuationAtCenter, parameter);
							if(ret < 0)
							{
								return -10000;
							}
							ret = ret * attenutatedAccuracies[entity] / k_attenuationAtCenter;
							targetEvaluation += ret;
						}
					}
				}

				if (source.abilitySet.HasPassiveFlag(PassiveFlag.HandOfNight))
				{
					if (m_resistanceType == ResistanceType.Slash || m_resistanceType == ResistanceType.Impact || m_resistanceType == ResistanceType.Pierce)
					{
						if (entity.resistances != null && entity.resistances.GetResistanceLevel(ResistanceType.Dark) == ResistanceLevel.Weak)
						{
							int ret = CommonEffectSet.Get(CommonEffectId.HandOfNight).EvaluateForAi(source, this, entity, entity.position, k_attenuationAtCenter, parameter);
							if (ret < 0)
							{
								return -10000;
							}
							ret = ret * attenutatedAccuracies[entity] / k_attenuationAtCenter;
							targetEvaluation += ret;
						}
					}
				}

				// The remaining checks need an enchantable target; others skip them.
				if(entity.enchantable == null)
				{
					continue;
				}
				
				if(source.abilitySet.HasPassiveFlag(PassiveFlag.Tormentor))
				{
					if (!m_neverLastUsedAbility || m_energyCost != 0 || reactionTriggers.Count != 0)
					{
						if (entity.enchantable.AnyBadEnchantment())
						{
							tormentorBonus += attenutatedAccuracies[entity];
						}
					}
				}

				if (m_reactionTriggers.Count == 0)
				{
					if (source.abilitySet.HasPassiveFlag(PassiveFlag.FireLord) && entity.enchantable.HasEnchantment(EnchantmentType.Ignite))
					{
						unleashedPowerBonus += attenutatedAccuracies[entity];
					}
					if (entity.enchantable.HasEnchantment(EnchantmentType.Guilt))
					{
						guiltBonus += attenutatedAccuracies[entity];
					}
					if (entity.enchantable.HasEnchantment(EnchantmentType.Pariah))
					{
						LinkedList<Character> pariahs = entity.sightTracker.GetAllPariahCharacters();
						pariahs.Remove(entity as Character);

						foreach (Character pariah in pariahs)
						{
							if (Demon.activeLevel.Contains(pariah) && entity.GetReaction(pariah) == Reaction.Friendly && Demon.player.captureTargetEntity != pariah)
							{
								if(pariah.damageable != null && pariah.damageable.percentHealth < 5)
								{
									// A pariah under 5 percent health adds ten times the accuracy
									// to the pariah bonus; other pariahs add it once.
									pariahBonus += attenutatedAccuracies[entity] * k_attenuationLimit;
								}
								else
								{
									pariahBonus += attenutatedAccuracies[entity];
								}
							}
						}
					}
				}

				// Hitting a sleeping target that is not the kill-order target rejects the use,
				// unless the Dreamstalker rule used in ApplyEffects keeps that target asleep.
				if (entity.enchantable.HasEnchantment(EnchantmentType.Sleep))
				{
					if(source.aiController == null || source.aiController.killOrderTarget != entity)
					{
						bool alterSleep = false;
						if (source.abilitySet != null && entity.damageable != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Dreamstalker))
						{
							alterSleep = true;
							if (!entity.damageable.fullHealth)
							{
								alterSleep = false;
							}
							if (HasEffectOfType<ReduceMaximumHealthEffect>() && entity.damageable.baseMaximumHealth > entity.damageable.maximumHealth)
							{
								alterSleep = false;
							}
						}
						if (!alterSleep)
						{
							return -10000;
						}
					}
				}
			}

			if(bloodlustMultiplier > 0)
			{
				// Summed accuracy becomes stamina points: two targets at 80 give 160 × 5 / 100 =
				// 8, capped at the stamina the user is missing. It doubles when stamina is below
				// twice maximumStaminaCost, and 8 adds 80 to the score.
				bloodlustMultiplier = Mathf.Min((bloodlustMultiplier * 5) / k_attenuationAtCenter, source.abilitySet.maximumStamina - source.abilitySet.stamina);
				if (source.abilitySet.stamina < source.abilitySet.maximumStaminaCost * 2)
				{
					bloodlustMultiplier *= 2;
				}
				targetEvaluation += 1000 * bloodlustMultiplier / k_attenuationAtCenter;
			}

			if(firstBloodBonus > 0)
			{
				if(firstBloodBonus > k_attenuationAtCenter)
				{
					firstBloodBonus = k_attenuationAtCenter;
				}
				// Summed accuracy, capped at 100, scales the AI score of the bonus ability used on
				// the user. It adds to the user's score, not the target score.
				sourceEvaluation += CommonAbilitySet.Get(CommonAbilityId.FirstBloodBonus).EvaluateForAi(source, source.position) * firstBloodBonus / k_attenuationAtCenter;
			}

			if(leadershipBonus > 0)
			{
				if(leadershipBonus > k_attenuationAtCenter)
				{
					leadershipBonus = k_attenuationAtCenter;
				}
				sourceEvaluation += CommonAbilitySet.Get(CommonAbilityId.Leadership).EvaluateForAi(source, source.position) * leadershipBonus / k_attenuationAtCenter;
			}

			if(tormentorBonus > 0)
			{
				if(tormentorBonus > k_attenuationAtCenter)
				{
					tormentorBonus = k_attenuationAtCenter;
				}
				tormentorBonus = Mathf.Min((tormentorBonus * 5) / k_attenuationAtCenter, source.abilitySet.maximumStamina - source.abilitySet.stamina);
				if (source.abilitySet.stamina < source.abilitySet.maximumStaminaCost * 2)
				{
					tormentorBonus *= 2;
				}
				targetEvaluation += 1000 * tormentorBonus / k_attenuationAtCenter;
			}

			if (unleashedPowerBonus > 0)
			{
				// The FireLord bonus is capped at (100 − health percent) / 5 × 100, for example
				// 800 at 60 percent health. It doubles at 40 percent health or below, and each
				// point adds 20 to the score.
				unleashedPowerBonus = Mathf.Min(unleashedPowerBonus, (k_attenuationAtCenter - source.damageable.percentHealth) / 5 * k_attenuationAtCenter);
				if (source.damageable.percentHealth <= 40)
				{
					unleashedPowerBonus *= 2;
				}
				targetEvaluation += 2000 * unleashedPowerBonus / k_attenuationAtCenter;
			}

			if(guiltBonus > 0)
			{
				// The Guilt bonus is capped at (100 − health percent) / 10 × 100, for example 400
				// at 60 percent health. It is multiplied by 5 at 40 percent health or below, and
				// each point adds 100.
				guiltBonus = Mathf.Min(guiltBonus, (k_attenuationAtCenter - source.damageable.percentHealth) / k_attenuationLimit * k_attenuationAtCenter);
				if(source.damageable.percentHealth <= 40)
				{
					guiltBonus *= 5;
				}
				targetEvaluation += 10000 * guiltBonus / k_attenuationAtCenter;
			}

			if(pariahBonus > 0)
			{
				targetEvaluation += 5000 * pariahBonus / k_attenuationAtCenter;
			}
		}

		evaluation = sourceEvaluation + targetEvaluation;

		// aurastrike favors following up with an elemental ability
		if(source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Aurastrike))
		{
			// After a non-elemental ability, an Aurastrike user values elemental abilities more:
			// with 2 expected physical targets the score is multiplied by (100 + 50 × 2) / 100 =
			// 2.
			if( source.abilitySet.lastUsedAbility.resistanceType != ResistanceType.Fire &&
			   	source.abilitySet.lastUsedAbility.resistanceType != ResistanceType.Electricity &&
				source.abilitySet.lastUsedAbility.resistanceType != ResistanceType.Ice)
			{
				if(resistanceType == ResistanceType.Fire ||
					resistanceType == ResistanceType.Electricity ||
					resistanceType == ResistanceType.Ice)
				{
					evaluation = evaluation * (k_attenuationAtCenter + k_attenuationAtEdge * source.abilitySet.bestPhysicalAttackExpectedTargets) / k_attenuationAtCenter;

				}
			}
		}

		// area of effect penalty adjustment
		// this limits the value of area abilities so that single target abilities look relatively good
		if (targetArea != null && targetArea.Count > 1)
		{
			evaluation = EvaluateAreaEffectUtilization(evaluation, source, targetArea.Count, highValueTargets);
		}

		return evaluation;
	}

	/// <summary>
	/// Lowers an area ability's score when it catches fewer high-value targets than its size calls
	/// for. Checks stop as soon as the target count meets the current expectation. Enemy AI marked
	/// ruthless, m_areaUnderusageOkay and one-cell areas are exempt.
	/// </summary>
	protected int EvaluateAreaEffectUtilization(int currentResult, Entity source, int areaSize, LinkedList<Entity> valuableTargets)
	{
		int ret = currentResult;

		// exceptions...
		if (areaSize <= 1 || m_areaUnderusageOkay || (source.aiController != null && source.aiController.ruthless && source.faction == Faction.Enemy))
		{
			return ret;
		}

		// large areas have to catch multiple targets or they are underutilized
		int maxRange = GetMaxRangeForUser(source);

		int minimumAcceptableTargets = 1;

		// larger areas expect more targets
		if (areaSize >= 16)
		{
			minimumAcceptableTargets = 4;
		}
		else if (areaSize >= 9)
		{
			minimumAcceptableTargets = 3;
		}
		else if(areaSize >= 3)
		{
			minimumAcceptableTargets = 2;
		}
		foreach (Entity ent in valuableTargets)
		{
			if (ent.heroic)
			{
				minimumAcceptableTargets -= 2;
			}
		}
		if (valuableTargets.Count >= minimumAcceptableTargets)
		{
			return ret;
		}

		// restrictions lower the number of targets we can expect
		bool restrictedApplication = false;
		// One application or usage restriction beyond the enemy and non-enemy checks lowers the
		// expectation by one. A second such restriction lowers it no further.
		foreach (AbilityEntityRestriction restriction in m_applicationRestrictions)
		{			
			if (restriction is EntityIsEnemy || restriction is EntityIsNotEnemy)
			{
				continue;
			}
			restrictedApplication = true;
			break;
		}
		foreach (AbilityUsageRestriction restriction in m_usageRestrictions)
		{
			if (restriction is MustTargetEnemy || restriction is MustTargetNonEnemy)
			{
				continue;
			}
			restrictedApplication = true;
			break;
		}
		if(restrictedApplication)
		{
			minimumAcceptableTargets--;
		}

		// helpful abilities expect one fewer target
		if (helpful)
		{
			minimumAcceptableTargets--;
		}
		if (valuableTargets.Count >= minimumAcceptableTargets)
		{
			return ret;
		}

		// lower the expectation to the number of visible targets that could be reached
		if (source.sightTracker != null)
		{
			// Visible characters of the high-value targets' factions that are not immune can lower
			// the expectation to their count.
			LinkedList<Entity> expectedTargetsMapped = new LinkedList<Entity>();
			LinkedList<Faction> targetFactions = new LinkedList<Faction>();
			foreach (Entity valuableTarget in valuableTargets)
			{
				if (!targetFactions.Contains(valuableTarget.faction))
				{
					targetFactions.AddLast(valuableTarget.faction);
				}
			}

			// calculate max range + distance to max possible consideration
			int maxConsideredRange = maxRange + m_areaMaximum;
			foreach(Entity mapped in source.sightTracker.GetAllVisibleCharacters())
			{
				if(!targetFactions.Contains(mapped.faction))
				{
					continue;
				}

				if(mapped.resistances != null && mapped.resistances.GetResistanceLevel(m_resistanceType) == ResistanceLevel.Immune)
				{
					continue;
				}

				// Characters whose last ability was BasicMove count one step closer. With range 4
				// and area maximum 2 the limit is 6, and a character counts only when its distance
				// plus 2 is at least 6.
				int distanceFromMax = GridUtility.GetSightDistanceTo(source.position, mapped.position);

				// targets that just moved count as one step closer
				if(mapped.abilitySet != null && mapped.abilitySet.lastUsedAbility == CommonAbilitySet.Get(CommonAbilityId.BasicMove))
				{
					distanceFromMax--;
				}

				if(distanceFromMax + 2 < maxConsideredRange)
				{
					continue;
				}

				expectedTargetsMapped.AddLast(mapped);
			}

			if(expectedTargetsMapped.Count < minimumAcceptableTargets)
			{
				minimumAcceptableTargets = expectedTargetsMapped.Count;
			}

			if (valuableTargets.Count >= minimumAcceptableTargets)
			{
				return ret;
			}
		}

		// penalize underutilization
		int numOfUnderTargets = minimumAcceptableTargets - valuableTargets.Count;
		if (numOfUnderTargets > 0)
		{
			ret -= 10000 * (numOfUnderTargets + (numOfUnderTargets - 1));
			if (ret < (10000 * (minimumAcceptableTargets - 1))/3)
			{
				return 0;
			}
		}

		return ret;
	}

	/// <summary>
	/// Returns -10000 if any non-immune target gets a hostile effect without being hostile to the
	/// user, or a non-hostile effect while hostile; otherwise it returns 10000. Only this object's
	/// own Effect components are checked.
	/// </summary>
	public int EvaluateEffectsForAiQuickAndDirty(Entity source, IVector2 finalTargetPosition, LinkedList<Entity> targetEntities, int parameter)
	{
		Effect[] effects = GetComponents<Effect>();
		foreach (Entity entity in targetEntities)
		{
			// check for immunity
			if (entity.resistances != null && entity.resistances.GetResistanceLevel(m_resistanceType) == ResistanceLevel.Immune)
			{
				continue;
			}

			// hostile effects must only hit hostile targets, others only non-hostile ones
			foreach (Effect effect in effects)
			{
				if (effect.hostile && source.GetReaction(entity) != Reaction.Hostile)
				{
					return -10000;
				}
				if (!effect.hostile && source.GetReaction(entity) == Reaction.Hostile)
				{
					return -10000;
				}
			}
		}

		return 10000;
	}

	/// <summary>
	/// Movement abilities get multiplicative adjustments: Swiftness 80 percent, Mobility 70
	/// percent, Chill 125 percent and 50 percent more per held level. Starting from 1000, Swiftness
	/// and Mobility together give 560. For a Summoner, relic summon and dismiss abilities return 0
	/// or 500 once the matching upgrade is held, replacing the calculated cost.
	/// </summary>
	public int GetEnergyCost(Entity source)
	{
		// passives
		int cost = m_energyCost;
		if (movement)
		{
			if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Swiftness))
			{
				cost = (cost * 80 / k_attenuationAtCenter);
			}
			if (source.abilitySet != null && source.abilitySet.HasPassiveFlag(PassiveFlag.Mobility))
			{
				cost = (cost * 70 / k_attenuationAtCenter);
			}
			if(source.enchantable != null)
			{
				if(source.enchantable.HasEnchantment(EnchantmentType.Chill))
				{
					cost = (cost * 125 / k_attenuationAtCenter);
				}
				if(source.enchantable.heldLevel > 0)
				{
					cost = (cost * (k_attenuationAtCenter + source.enchantable.heldLevel * 50) / k_attenuationAtCenter);
				}
			}
		}

		// summoner abilities have costs that can be dependent on its upgrades
		Summoner summoner = source as Summoner;
		if (summoner != null)
		{
			if (this is RelicSummonAbility)
			{
				if (summoner.HasUpgradeFlag(UpgradeFlag.QuickSummon))
				{
					return 0;
				}
				else if (summoner.HasUpgradeFlag(UpgradeFlag.FastSummon))
				{
					return 500;
				}
			}
			else if(this is RelicUnsummonAbility)
			{
				if (summoner.HasUpgradeFlag(UpgradeFlag.QuickDismiss))
				{
					return 0;
				}
				else if (summoner.HasUpgradeFlag(UpgradeFlag.FastDismiss))
				{
					return 500;
				}
			}
		}

		return cost;
	}

	/// <summary>
	/// Charge and pull abilities that are not projectile abilities have a landing point when the
	/// target is more than 1 cell away. Otherwise the result is (-1, -1).
	/// </summary>
	public IVector2 GetLandingPoint(Entity source, IVector2 targetPosition)
	{
		if (chargeAbility && !(this is ProjectileAbility) && GridUtility.GetSightDistanceTo(source.position, targetPosition) > 1)
		{
			LinkedList<IVector2> lineOfSight = SightUtility.GetLineOfFire(source.position, targetPosition, GetMaxRangeForUser(source));

			IVector2 landingPoint = new IVector2(-1, -1);
			// The first point of the line is dropped. A charge walks forward and stops before the
			// target or a missing cell, so it lands on the last cell before the target. If the
			// first cell after the start is already the target, the result stays (-1, -1).
			lineOfSight.RemoveFirst();
			foreach (IVector2 position in lineOfSight)
			{
				Cell cell = Demon.activeLevel.GetCell(position);
				if (cell == null || (targetPosition.x == position.x && targetPosition.y == position.y))
				{
					return landingPoint;
				}

				landingPoint = position;
			}

			return landingPoint;
		}
		else if (pullAbility && !(this is ProjectileAbility) && GridUtility.GetSightDistanceTo(source.position, targetPosition) > 1)
		{
			LinkedList<IVector2> lineOfSight = SightUtility.GetLineOfFire(source.position, targetPosition, GetMaxRangeForUser(source));

			IVector2 landingPoint = new IVector2(-1, -1);
			lineOfSight.RemoveFirst();
			// A pull walks the same line in reverse, toward the user, and stops at a missing cell
			// or the user's own position. The last cell it visits becomes the landing point.
			foreach (IVector2 position in lineOfSight.Reverse<IVector2>())
			{
				Cell cell = Demon.activeLevel.GetCell(position);
				if (cell == null || (source.position.x == position.x && source.position.y == position.y))
				{
					return landingPoint;
				}

				landingPoint = position;
			}

			return landingPoint;
		}

		return new IVector2(-1, -1);
	}

	/// <summary>
	/// Returns every position in the user's range ring that passes CanUse and that the user's sight
	/// tracker can see. The list is empty when costs cannot be paid or the user has no sight
	/// tracker.
	/// </summary>
	public LinkedList<IVector2> GetPossibleTargetPositions(Entity source, int parameter = -1)
	{
		LinkedList<IVector2> targetPositions = new LinkedList<IVector2>();
		if (!CanPayCosts(source))
		{
			return targetPositions;
		}

		LinkedList<IVector2> posibilities = GridUtility.GetPositionsAroundPoint(source.position, minRange, GetMaxRangeForUser(source));
		foreach (IVector2 position in posibilities)
		{
			if (CanUse(source, position, parameter) && source.sightTracker != null && source.sightTracker.CanSee(position))
			{
				targetPositions.AddLast(position);
			}
		}
		return targetPositions;
	}

	/// <summary>
	/// Discounts apply only to abilities the user has learned. Flat passive discounts come first,
	/// and Channeler or Serenity can set the cost to 0. Then brand percent and flat adjustments,
	/// halving for heroic users and the Summoner discount apply, and the result is clamped at 0. A
	/// cost of 40 with BlessWeaver on a buff becomes 35, or 17 for a heroic user.
	/// </summary>
	public int GetStaminaCost(Entity source)
	{
		int cost = m_staminaCost;
		if (source.abilitySet != null)
		{
			if(!source.abilitySet.GetAllLearnedAbilities().Contains(this))
			{
				return cost;
			}

			if (source.abilitySet.HasPassiveFlag(PassiveFlag.BlessWeaver) && m_resistanceType == ResistanceType.Buff)
			{
				cost -= 5;
			}
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.LifeGiver) && m_resistanceType == ResistanceType.Healing)
			{
				cost -= 5;
			}
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.StormLord) && source.sightTracker != null)
			{
				LinkedList<Character> visibleCharacters = source.sightTracker.GetAllVisibleCharacters();
				foreach (Character visibleCharacter in visibleCharacters)
				{
					if (visibleCharacter.enchantable != null && visibleCharacter.enchantable.HasEnchantment(EnchantmentType.Shock))
					{
						cost -= 20;
						break;
					}
				}
			}
			// Channeler zeroes the cost only for abilities carrying a Miracle cooldown. Discounts
			// below it can push the cost negative, and the final clamp restores 0.
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.Channeler) && HasCooldownOfTypeForUser(CooldownType.Miracle, source))
			{
				cost = 0;
			}
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.Twilight))
			{
				if (m_resistanceType == ResistanceType.Light || m_resistanceType == ResistanceType.Dark)
				{
					if (source.damageable != null && source.damageable.percentHealth <= k_attenuationAtEdge)
					{
						cost -= 10;
					}
				}
			}
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.EmberHeart) && m_resistanceType == ResistanceType.Fire && source.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Fire)
			{
				cost -= 5;
			}
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.FrozenHeart) && m_resistanceType == ResistanceType.Ice && source.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Ice)
			{
				cost -= 5;
			}
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.StormHeart) && m_resistanceType == ResistanceType.Electricity && source.abilitySet.lastUsedAbility.resistanceType == ResistanceType.Electricity)
			{
				cost -= 5;
			}
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.Ritualist) && m_staminaCost >= 20 && m_resistanceType != ResistanceType.Slash && m_resistanceType != ResistanceType.Impact && 
				m_resistanceType != ResistanceType.Pierce && m_resistanceType != ResistanceType.Defense && m_resistanceType != ResistanceType.None)
			{
				cost -= 5;
			}
			if (source.abilitySet.HasPassiveFlag(PassiveFlag.Serenity) && source.damageable != null && source.damageable.fullHealth && source.abilitySet.percentStaminaForAbilities >= k_attenuationAtCenter)
			{
				cost = 0;
			}
		}

		if(source.brandable != null)
		{
			cost = cost * (k_attenuationAtCenter - source.brandable.GetBrandEffectValue(BrandEffect.PercentSPCostAdjust)) / k_attenuationAtCenter;
			cost -= source.brandable.GetBrandEffectValue(BrandEffect.FlatSPCostAdjust);
		}

		if (source.heroic)
		{
			cost = (cost * k_attenuationAtEdge) / k_attenuationAtCenter;
		}

		Summoner summoner = source as Summoner;
		if(summoner != null)
		{
			// The Summoner discount is 17 percent per aux power level, capped at 50. At level 2
			// the discount is 34 percent, so 40 becomes 26.
			cost = (cost * (k_attenuationAtCenter - Mathf.Min(k_attenuationAtEdge, summoner.auxPowerLevel * 17))) / k_attenuationAtCenter;
		}

		if (cost < 0)
		{
			cost = 0;
		}
		
		return cost;
	}

	/// <summary>
	/// Range used by every targeting and scoring method here. EstimateExpectedTargetCount calls it
	/// with a null user, so an override must accept null.
	/// </summary>
	public virtual int GetMaxRangeForUser(Entity user)
	{
		return m_maxRange;
	}

	/// <summary>
	/// Fixed guess of how many targets the area catches, taken from the area settings only. A
	/// circle with a maximum above both its minimum and 1 gives 4. A cone needs its maximum above
	/// minimum + 1 for 4. Lines use the range.
	/// </summary>
	public int EstimateExpectedTargetCount()
	{
		switch(m_areaType)
		{
			case AreaType.None:
			{
				return 1;	// single target is one target
			}
			case AreaType.Circle:
			case AreaType.Burst:
			{
				if(m_areaMaximum == 0)
				{
					return 1;
				}
				else if(m_areaMaximum > m_areaMinimum && m_areaMaximum > 1)
				{
					return 4;
				}
				else
				{
					return 3;
				}
			}
			case AreaType.Cone:
			{
				if(m_areaMaximum == 0)
				{
					return 1;
				}
				else if(m_areaMaximum > m_areaMinimum + 1 && m_areaMaximum > 1)
				{
					return 4;
				}
				else
				{
					return 3;
				}
			}
			case AreaType.Line:
			{
				if(GetMaxRangeForUser(null) <= 1)
				{
					return 1;
				}
				else if(GetMaxRangeForUser(null) > 4)
				{
					return 3;
				}
				else
				{
					return 2;
				}
			}
			case AreaType.SelfLine:
			{
				if(GetMaxRangeForUser(null) <= 1)
				{
					return 2;
				}
				else if(GetMaxRangeForUser(null) > 4)
				{
					return 4;
				}
				else
				{
					return 3;
				}
			}
			default:
			{
				return 1;
			}
		}
	}

	/// <summary>
	/// Returns the point attenuation is measured from. Circle and Burst use the impact position,
	/// and EnemyChain or non-attenuated abilities keep it as well. Single-target, cone, line and
	/// self-line abilities measure from the user.
	/// </summary>
	protected IVector2 GetAttenuationCenter(Entity source, IVector2 impactPosition)
	{
		IVector2 attenuationCenter = new IVector2(impactPosition.x, impactPosition.y);
		if (!m_useAttenuation || m_areaType == AreaType.EnemyChain)
		{
			return attenuationCenter;
		}

		// the area type decides where attenuation is measured from
		switch (m_areaType)
		{
			case AreaType.None:
				{
					// single target centers relative to the source
					attenuationCenter = source.position;
					break;
				}
			case AreaType.Circle:
			case AreaType.Burst:
				{
					// circles center on the impact position
					break;
				}
			case AreaType.Cone:
			case AreaType.Line:
			case AreaType.SelfLine:
				{
					// lines and cones center on the source
					attenuationCenter = source.position;
					break;
				}
		}

		return attenuationCenter;
	}

	/// <summary>
	/// Falls linearly from 100 at the minimum distance to 50 at the maximum distance. Circle and
	/// Burst use sight distance; the other area types use walk distance. With minimum 1, maximum 5
	/// and distance 3: 100 × (100 × 2 + 50 × 2) / (100 × 4) = 75. Equal bounds return 100, which
	/// avoids dividing by zero.
	/// </summary>
	protected int GetAttenuationValueAtPosition(Entity source, IVector2 attenuationCenter, IVector2 hitPosition)
	{
		int attenuationValue = k_attenuationAtCenter;
		if (!m_useAttenuation || m_areaType == AreaType.EnemyChain)
		{
			return attenuationValue;
		}

		// attenuation falls from 100% at the minimum distance to 50% at the maximum distance
		int attenuationMinimum = 0;
		int attenuationMaximum = 0;
		int distanceEvaluatedFrom = 0;

		switch (m_areaType)
		{
			case AreaType.None:
				{
					attenuationMinimum = 1;	
					attenuationMaximum = GetMaxRangeForUser(source);
					distanceEvaluatedFrom = GridUtility.GetWalkDistanceTo(attenuationCenter, hitPosition);
					break;
				}
			case AreaType.Circle:
			case AreaType.Burst:
				{
					attenuationMinimum = m_areaMinimum;
					attenuationMaximum = m_areaMaximum;
					distanceEvaluatedFrom = GridUtility.GetSightDistanceTo(attenuationCenter, hitPosition);
					break;
				}
			case AreaType.Cone:
			case AreaType.Line:
				{
					attenuationMinimum = 1;
					attenuationMaximum = GetMaxRangeForUser(source);
					distanceEvaluatedFrom = GridUtility.GetWalkDistanceTo(attenuationCenter, hitPosition);
					break;
				}
			case AreaType.SelfLine:
				{
					attenuationMinimum = 0;
					attenuationMaximum = GetMaxRangeForUser(source);
					distanceEvaluatedFrom = GridUtility.GetWalkDistanceTo(attenuationCenter, hitPosition);
					break;
				}
		}

		if (attenuationMinimum == attenuationMaximum)
		{
			return attenuationValue;
		}
		attenuationValue = (k_attenuationAtCenter * ((k_attenuationAtCenter * (attenuationMaximum - distanceEvaluatedFrom)) + (k_attenuationAtEdge * (distanceEvaluatedFrom - attenuationMinimum)))) / (k_attenuationAtCenter * (attenuationMaximum - attenuationMinimum));
        return attenuationValue;
	}

	protected Dictionary<Entity, int> GetAttenuationDefenseUtilizationForEntities(Entity source, IVector2 impactPosition, LinkedList<Entity> entities)
	{
		Dictionary<Entity, int> attenuationDefenseUtilization = new Dictionary<Entity, int>();
		if (!m_useAttenuation || m_areaType == AreaType.EnemyChain)
		{
			foreach (Entity entity in entities)
			{
				attenuationDefenseUtilization.Add(entity, k_attenuationAtCenter);
			}
			return attenuationDefenseUtilization;
		}

		IVector2 attenuationCenter = GetAttenuationCenter(source, impactPosition);

		foreach (Entity entity in entities)
		{
			// friendly targets of safe or non-hostile abilities get no defense
			if (source.GetReaction(entity) == Reaction.Friendly)
			{
				if (alwaysSafe || !hostile)
				{
					attenuationDefenseUtilization.Add(entity, 0);
					continue;
				}
			}

			int attenuationValue = GetAttenuationValueAtPosition(source, attenuationCenter, entity.position);
			// Maps attenuation to defense utilization: 100 gives 0, 75 gives 50, and 50 gives 100,
			// so defenses grow toward the edge.
			int defenseUtilization = ((k_attenuationAtCenter - attenuationValue) * k_attenuationAtCenter) / k_attenuationAtEdge;

			attenuationDefenseUtilization.Add(entity, defenseUtilization);
		}

		return attenuationDefenseUtilization;
	}

	/// <summary>
	/// The user is added at 100 if missing. Effects and vapors that treat the user as a target can
	/// then read its entry without a missing-key failure.
	/// </summary>
	protected Dictionary<Entity, int> GetTotalAttenuationValueForEntities(Entity source, IVector2 impactPosition, LinkedList<Entity> entities)
	{
		Dictionary<Entity, int> attenuationValue = new Dictionary<Entity, int>();
		IVector2 attenuationCenter = GetAttenuationCenter(source, impactPosition);

		foreach (Entity entity in entities)
		{
			attenuationValue.Add(entity, GetAttenuationValueForTarget(source, attenuationCenter, entity));
		}

		if(!attenuationValue.ContainsKey(source))
		{
			attenuationValue.Add(source, k_attenuationAtCenter);
		}

		return attenuationValue;
	}

	/// <summary>
	/// After the positional value, a target whose area evasion exceeds 100 weakens the effect in
	/// proportion to its defense utilization, with a floor of 10. A value of 75 at utilization 50
	/// with evasion 140 gives an avoid of 20, so 75 × 100 / 120 = 62. Friendly targets of safe or
	/// non-hostile abilities return the positional value without the floor.
	/// </summary>
	protected int GetAttenuationValueForTarget(Entity source, IVector2 attenuationCenter, Entity target)
	{
		int attenuationValue = k_attenuationAtCenter;
		if (!m_useAttenuation || m_areaType == AreaType.EnemyChain)
		{
			return attenuationValue;
		}

		attenuationValue = GetAttenuationValueAtPosition(source, attenuationCenter, target.position);
		if (source.GetReaction(target) == Reaction.Friendly)
		{
			if (alwaysSafe || !hostile)
			{
				return attenuationValue;
			}
		}
		int defenseUtilization = ((k_attenuationAtCenter - attenuationValue) * k_attenuationAtCenter) / k_attenuationAtEdge;

		// apply modifiers for ability level vs target area evade
		int evadeAvoid = 0;
		if (target.attributes != null && defenseUtilization > 0)
		{
			if(source.attributes != null)
			{
				evadeAvoid = target.attributes.GetDerivedStatValue(DerivedStat.AreaEvasion, source.attributes.currentLevel) - k_attenuationAtCenter;
			}
			else
			{
				evadeAvoid = target.attributes.GetDerivedStatValue(DerivedStat.AreaEvasion, -1) - k_attenuationAtCenter;
			}
			evadeAvoid = evadeAvoid * defenseUtilization / k_attenuationAtCenter;
		}
		// Evasion below 100 gives a negative avoid, which leaves the value unchanged.
		if(evadeAvoid >= 0)
		{
			attenuationValue = attenuationValue * k_attenuationAtCenter / (k_attenuationAtCenter + evadeAvoid);
		}

		if (attenuationValue <= k_attenuationLimit)
		{
			attenuationValue = k_attenuationLimit;
		}

		return attenuationValue;
	}

	/// <summary>
	/// Collects cells by area shape, then keeps only the cells visible from the line-of-sight
	/// origin. That origin is the user, or the impact position for Circle and Burst.
	/// </summary>
	public LinkedList<Cell> GetTargetArea(Entity source, IVector2 impactPosition)
	{
		LinkedList<Cell> targetArea = new LinkedList<Cell>();
		IVector2 losSource = source.position;
		Cell cell = null;
		int distance = 0;
		switch (m_areaType)
		{
			case AreaType.None:
				{
					cell = Demon.activeLevel.GetCell(impactPosition);

					if (cell != null)
					{
						targetArea.AddLast(cell);
					}
					break;
				}
			case AreaType.Circle:
				{
					LinkedList<IVector2> tilesToConsider = GridUtility.GetPositionsAroundPoint(impactPosition, m_areaMinimum, m_areaMaximum);
					losSource = impactPosition;

					foreach (IVector2 position in tilesToConsider)
					{
						cell = Demon.activeLevel.GetCell(position);

						distance = GridUtility.GetSightDistanceTo(impactPosition, position);

						if (cell != null && distance <= m_areaMaximum && distance >= m_areaMinimum)
						{
							targetArea.AddLast(cell);
						}
					}
					break;
				}
			case AreaType.Burst:
				{
					LinkedList<IVector2> tilesToConsider = GridUtility.GetPositionsAroundPoint(impactPosition, m_areaMinimum, m_areaMaximum);
					losSource = impactPosition;

					foreach (IVector2 position in tilesToConsider)
					{
						cell = Demon.activeLevel.GetCell(position);

						distance = GridUtility.GetSightDistanceTo(impactPosition, position);

						// Burst excludes the user's own cell; Circle can include it.
						if (position.x == source.position.x && position.y == source.position.y)
						{
							continue;
						}

						if (cell != null && distance <= m_areaMaximum && distance >= m_areaMinimum)
						{
							targetArea.AddLast(cell);
						}
					}
					break;
				}
			case AreaType.Cone:
				{
					int maxRangeForUser = GetMaxRangeForUser(source);
					LinkedList<IVector2> tilesToConsider = GridUtility.GetPositionsAroundPoint(source.position, 1, maxRangeForUser);
					foreach (IVector2 position in tilesToConsider)
					{
						distance = GridUtility.GetSightDistanceTo(source.position, position);

						// cells within 45 degrees of the aiming direction are in the cone
						int angle = GridUtility.AngleBetweenPoints(source.position.x, source.position.y, position.x, position.y, impactPosition.x, impactPosition.y);
						// A cone holds cells within the user's range whose angle from the aiming
						// direction, measured at the user, is 45 degrees or less.
						if (angle <= 45 && distance <= maxRangeForUser)
						{
							cell = Demon.activeLevel.GetCell(position);

							if (cell != null)
							{
								targetArea.AddLast(cell);
							}
						}
					}

					break;
				}
			case AreaType.Line:
				{
					LinkedList<IVector2> position = GridUtility.GetLineThrough(source.position.x, source.position.y, impactPosition.x, impactPosition.y, GetMaxRangeForUser(source));
					// A Line starts after the user and ends at the first existing cell the user
					// cannot see. SelfLine keeps the user's own cell.
					position.Remove(source.position);

					foreach (IVector2 location in position)
					{
						Cell lineCell = Demon.activeLevel.GetCell(location);
						if (lineCell != null)
						{
							if (SightUtility.CanSee(source, losSource, lineCell.position))
							{
								targetArea.AddLast(lineCell);
							}
							else
							{
								break;
							}
						}
					}
					break;
				}
			case AreaType.EnemyChain:
				{
					LinkedList<IVector2> line = GridUtility.GetLineTo(source.position, impactPosition, k_attenuationAtEdge);
					line.Remove(source.position);

					// the chain jumps between characters of the same faction as the first target
					Faction lookForFaction = Faction.Enemy;
					Character lookForCharacter = null;
					IVector2 lineStart = impactPosition;
					GridDirection chainingDirection = GridDirection.None;
					LinkedList<Character> hitEntities = new LinkedList<Character>();

					Cell targetCell = Demon.activeLevel.GetCell(impactPosition);
					if (targetCell != null)
					{
						Character potentialCharacter = targetCell.character;
						if (potentialCharacter != null)
						{
							lookForFaction = potentialCharacter.faction;
							lookForCharacter = potentialCharacter;
							hitEntities.AddLast(potentialCharacter);
						}
					}

					do
					{
						if (lookForCharacter != null)
						{
							chainingDirection = GridUtility.GetDirectionTo(lineStart, lookForCharacter.position);
							lineStart = lookForCharacter.position;
							lookForCharacter = null;
						}

						LinkedList<IVector2> potentialLocations = GridUtility.GetPositionsAroundPoint(lineStart, m_areaMinimum, m_areaMaximum);
						LinkedList<Character> potentialCharacters = new LinkedList<Character>();
						foreach (IVector2 v in potentialLocations)
						{
							if (line.Contains(v))
							{
								continue;
							}

							Cell potentialCell = Demon.activeLevel.GetCell(v);
							if (potentialCell != null)
							{
								Character potentialCharacter = potentialCell.character;
								if (potentialCharacter != null && potentialCharacter.faction == lookForFaction && !hitEntities.Contains(potentialCharacter))
								{
									potentialCharacters.AddLast(potentialCharacter);
								}
							}
						}

						Character characterToChooseFrom = null;
						int characterChooseValue = -1;
						LinkedList<IVector2> bestLine = new LinkedList<IVector2>();

						foreach (Character c in potentialCharacters)
						{
							LinkedList<IVector2> potentialLine = GridUtility.GetLineTo(lineStart, c.position, k_attenuationAtEdge);
							potentialLine.Remove(lineStart);

							// validate this line
							bool validLine = true;
							// A link is rejected if it crosses the existing chain, goes beyond
							// range from the link start, or passes a cell the user cannot see. It
							// is also rejected if it meets a missing or colliding cell before
							// reaching the candidate, so the candidate's own cell may collide.
							foreach (IVector2 position in potentialLine)
							{
								// line cannot intersect itself
								if (line.Contains(position))
								{
									validLine = false;
									break;
								}

								// line must fit within max range
								if (GridUtility.GetSightDistanceTo(lineStart, position) > GetMaxRangeForUser(source))
								{
									validLine = false;
									break;
								}

								// source must be able to see all nodes
								if (!SightUtility.CanSee(source, source.position, position))
								{
									validLine = false;
									break;
								}

								// line must finish at the place
								if (position.x == c.position.x && position.y == c.position.y)
								{
									break;
								}

								// all nodes must exist and not collide
								if (Demon.activeLevel.GetCell(position) == null || Demon.activeLevel.GetCell(position).collision)
								{
									validLine = false;
									break;
								}
							}

							if (!validLine)
							{
								continue;
							}

							// favor shorter lines and lines that don't change direction
							int potentialLineValue = 80 - (potentialLine.Count * 10);
							GridDirection potentialDirection = GridUtility.GetDirectionTo(lineStart, c.position);
							if (potentialDirection == chainingDirection)
							{
								potentialLineValue += 8;
							}
							else if (GridUtility.GetAdjacentDirections(potentialDirection).Contains(chainingDirection))
							{
								potentialLineValue += 4;
							}
							else if (GridUtility.GetPerpendicularDirections(potentialDirection).Contains(chainingDirection))
							{
								potentialLineValue += 2;
							}

							if (potentialLineValue > characterChooseValue)
							{
								characterChooseValue = potentialLineValue;
								characterToChooseFrom = c;
								bestLine = new LinkedList<IVector2>(potentialLine);
							}
						}

						if (characterToChooseFrom != null)
						{
							lookForCharacter = characterToChooseFrom;
							hitEntities.AddLast(lookForCharacter);
							foreach (IVector2 position in bestLine)
							{
								line.AddLast(position);
							}
						}
					}
					while (lookForCharacter != null);

					foreach (IVector2 location in line)
					{
						Cell lineCell = Demon.activeLevel.GetCell(location);
						if (lineCell != null)
						{
							targetArea.AddLast(lineCell);
						}
					}
					break;
				}
			case AreaType.SelfLine:
				{
					LinkedList<IVector2> position = GridUtility.GetLineThrough(source.position.x, source.position.y, impactPosition.x, impactPosition.y, GetMaxRangeForUser(source));

					foreach (IVector2 location in position)
					{
						Cell lineCell = Demon.activeLevel.GetCell(location);
						if (lineCell != null)
						{
							if (SightUtility.CanSee(source, losSource, lineCell.position))
							{
								targetArea.AddLast(lineCell);
							}
							else
							{
								break;
							}
						}
					}
					break;
				}
		}

		// Every shape passes through this final visibility check, so cells hidden from the origin
		// are dropped even if the shape included them.
		LinkedList<Cell> successfulTargetArea = new LinkedList<Cell>();
		foreach (Cell potentialCell in targetArea)
		{
			if (SightUtility.CanSee(source, losSource, potentialCell.position))
			{
				successfulTargetArea.AddLast(potentialCell);
			}
		}
		return successfulTargetArea;
	}

	public LinkedList<Entity> GetTargetEntities(Entity source, IVector2 targetPosition)
	{
		LinkedList<Cell> targetArea = GetTargetArea(source, targetPosition);
		return GetTargetEntities(source, targetArea);
	}
	
	/// <summary>
	/// Takes every entity in each cell that passes all application restrictions. Portals need a
	/// PortalEffect and items need a GetEffect; interactables are skipped.
	/// </summary>
	public LinkedList<Entity> GetTargetEntities(Entity source, LinkedList<Cell> targetArea)
	{
		LinkedList<Entity> targetEntities = new LinkedList<Entity>();
		foreach (Cell cellWithEntities in targetArea)
		{
			foreach (Entity entity in cellWithEntities.entities)
			{
				bool restrictionFailed = false;
				foreach (AbilityEntityRestriction restriction in m_applicationRestrictions)
				{
					if (!restriction.Check(this, source, entity))
					{
						restrictionFailed = true;
						break;
					}
				}
				if (restrictionFailed)
				{
					continue;
				}

				// portals are only targeted by portal effects
				if (entity is Portal && !HasEffectOfType<PortalEffect>())
				{
					continue;
				}
				// items are only targeted by get effects
				if (entity is Item && !HasEffectOfType<GetEffect>())
				{
					continue;
				}
				// interactables are never targeted
				if (entity is Interactable)
				{
					continue;
				}

				targetEntities.AddLast(entity);
			}
		}

		return targetEntities;
	}

	/// <summary>
	/// Base version: the first predicted collision point becomes the position, and no characters
	/// are pre-resolved.
	/// </summary>
	public virtual GetTargetPositionResult GetTargetPosition(Entity source, IVector2 originalTargetPosition, LinkedList<IVector2> firingLine)
	{
		IVector2 finalTargetPosition = PredictTargetPositions(source, originalTargetPosition, firingLine).First.Value;
		return new GetTargetPositionResult { position = finalTargetPosition };
	}

	/// <summary>
	/// True only with an energy cost of 0 or less and exactly one cooldown for the user, that
	/// cooldown being Cantrip.
	/// </summary>
	public bool IsCantripForUser(Entity user)
	{
		if(m_energyCost > 0)
		{
			return false;
		}

		if(!HasCooldownOfTypeForUser(CooldownType.Cantrip, user))
		{
			return false;
		}

		if(GetCooldownsForUser(user).Count != 1)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Only projectile abilities pass through cells. A friendly character with Low Profile lets the
	/// shot pass, except on the original target cell.
	/// </summary>
	protected bool LowProfileActivates(Entity source, IVector2 originalTargetPosition, Cell consideredCell)
	{
		if(this is ProjectileAbility)
		{
			// we don't do friendly fire against the endpoint of the ability
			if (consideredCell.position.x != originalTargetPosition.x || consideredCell.position.y != originalTargetPosition.y)
			{
				// low profile applies
				if (consideredCell.character != null && source.GetReaction(consideredCell.character) == Reaction.Friendly)
				{
					if (consideredCell.character.abilitySet != null && consideredCell.character.abilitySet.HasPassiveFlag(PassiveFlag.LowProfile))
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Energy is paid through the actor and other costs through the ability set; an entity with
	/// neither pays nothing.
	/// </summary>
	protected void PayCosts(Entity source)
	{
		if (source.actor != null)
		{
			source.actor.PayAbilityEnergyCost(this);
		}
		if (source.abilitySet != null)
		{
			source.abilitySet.PayAbilityCosts(this);
		}
	}

	/// <summary>
	/// Lists, in firing-line order, each collision cell the line meets, skipping Low Profile
	/// friends, then the line's last point. If the line leaves the level, the last in-level cell is
	/// added instead and the line's end is not. An empty line returns null, so callers that read
	/// First need a non-empty line.
	/// </summary>
	public virtual LinkedList<IVector2> PredictTargetPositions(Entity source, IVector2 originalTargetPosition, LinkedList<IVector2> firingLine)
	{
		LinkedList<IVector2> finalTargetPosition = new LinkedList<IVector2>();

		Cell previousCell = null;
		bool reachedLimit = false;

		foreach (IVector2 position in firingLine)
		{
			Cell currentCell = Demon.activeLevel.GetCell(position);

			if (currentCell == null)
			{
				reachedLimit = true;

				// if the line leaves the level, the last valid cell becomes a target
				if (previousCell != null)
				{
					if (!finalTargetPosition.Contains(previousCell.position))
					{
						finalTargetPosition.AddLast(previousCell.position);
						break;
					}
				}
				break;
			}
			previousCell = currentCell;

			if (currentCell.collision)
			{
				if (LowProfileActivates(source, originalTargetPosition, currentCell))
				{
					continue;
				}
				finalTargetPosition.AddLast(position);
			}
		}

		if (firingLine.Count > 0)
		{
			if (!finalTargetPosition.Contains(firingLine.Last.Value) && !reachedLimit)
			{
				finalTargetPosition.AddLast(firingLine.Last.Value);
			}
		}
		else
		{
			Debug.LogError("ActiveAbility.PredictTargetPosition: Specified firing line was not valid!");
			return null;
		}
		return finalTargetPosition;
	}

	/// <summary>
	/// Every stage separator in this class goes through here, so m_waitForVfx turns all of them off
	/// together.
	/// </summary>
	protected void QueueCleanUpResult()
	{
		if (m_waitForVfx)
		{
			Demon.QueueResult(new CleanUpResult());
		}
	}

	/// <summary>
	/// Returns false when CanUse fails or a reaction misses its chance roll. Paralysis and panic
	/// can end the turn early, and those paths return true.
	/// </summary>
	public bool Use(Entity source, IVector2 targetPosition, int parameter = -1, Consumable sourceItem = null)
	{
		if (!CanUse(source, targetPosition, parameter, true))
		{
			return false;
		}

		bool hasBeenTampered = false;

		IVector2 actualUsageTargetPosition = new IVector2(targetPosition.x, targetPosition.y);

		if (source.enchantable != null)
		{
			// Paralysis stops a use that costs energy on a roll of 50 or less. Energy is paid and
			// lastUsedAbility becomes BasicPass only when the user has an actor.
			if (source.enchantable.HasEnchantment(EnchantmentType.Paralyze) && GetEnergyCost(source) > 0)
			{
				if (UnityEngine.Random.Range(1, 101) <= k_attenuationAtEdge)
				{
					if (source.faction == Faction.Player)
					{
						if (source is Player)
						{
							Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, null, "are paralyzed and cannot move", "!", string.Empty, string.Empty), MessageColor.Warning));
						}
						else
						{
							Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, null, "are paralyzed and cannot move", "!", string.Empty, string.Empty), MessageColor.Caution, forceMorePrompt: false));
						}
					}
					else
					{
						Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, null, "are paralyzed and cannot move", "!", string.Empty, string.Empty), MessageColor.Good, forceMorePrompt: false));
					}

					if (source.actor != null)
					{
						source.actor.PayAbilityEnergyCost(this);
						source.abilitySet.lastUsedAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
					}
					return true;
				}
			}

			if (source.enchantable.HasEnchantment(EnchantmentType.Panic) && m_energyCost > 0)
			{
				int panicRoll = UnityEngine.Random.Range(1, 101);
				// Panic uses one roll of 1 to 100. Rolls of 26 to 50 waste the turn with all costs
				// paid. Rolls of 51 and up retarget the use. Rolls of 1 to 25 continue normally.
				if (panicRoll >= 26 && panicRoll <= k_attenuationAtEdge)
				{
					if (source.faction == Faction.Player)
					{
						if (source is Player)
						{
							Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, null, "fumble around uselessly", "!", string.Empty, string.Empty), MessageColor.Warning));
						}
						else
						{
							Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, null, "fumble around uselessly", "!", string.Empty, string.Empty), MessageColor.Caution, forceMorePrompt: false));
						}
					}
					else
					{
						Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, null, "fumble around uselessly", "!", string.Empty, string.Empty), MessageColor.Good, forceMorePrompt: false));
					}					
						
					PayCosts(source);
					source.abilitySet.lastUsedAbility = CommonAbilitySet.Get(CommonAbilityId.BasicPass);
					return true;
				}
				else if (panicRoll >= 51)
				{
					if (source.faction == Faction.Player)
					{
						if (source is Player)
						{
							Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, null, "are out of control", "!", string.Empty, string.Empty), MessageColor.Warning));
						}
						else
						{
							Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, null, "are out of control", "!", string.Empty, string.Empty), MessageColor.Caution, forceMorePrompt: false));
						}
					}
					else
					{
						Demon.QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(source, null, "are out of control", "!", string.Empty, string.Empty), MessageColor.Good, forceMorePrompt: false));
					}

					hasBeenTampered = true;
					// A panicked use picks a random reachable position holding a character, or any
					// reachable position for BasicMove. With none available, the original target
					// stays, and the use is still marked as tampered.
					LinkedList<IVector2> potentialPositions = GetPossibleTargetPositions(source, parameter);
					List<IVector2> possibleTargets = new List<IVector2>(potentialPositions.Count);
					if (this != CommonAbilitySet.Get(CommonAbilityId.BasicMove))
					{
						foreach (IVector2 targetEntryPotential in potentialPositions)
						{
							if (Demon.activeLevel.GetCell(targetEntryPotential).character != null)
							{
								possibleTargets.Add(targetEntryPotential);
							}
						}
					}
					else
					{
						possibleTargets = new List<IVector2>(potentialPositions);
					}

					if (possibleTargets.Count > 0)
					{
						int randomIndex = UnityEngine.Random.Range(0, possibleTargets.Count);
						actualUsageTargetPosition = possibleTargets[randomIndex];
					}
				}
			}
		}

		// reactions only fire with their reaction chance
		if (reactionTriggers.Count != 0 && m_reactionChance < k_attenuationAtCenter && UnityEngine.Random.Range(1, 101) >= m_reactionChance)
		{
			return false;
		}

		// Costs are paid before effects are applied.
		PayCosts(source);
		ApplyEffects(source, actualUsageTargetPosition, parameter, sourceItem, hasBeenTampered);

		// Only non-reaction abilities that can be recorded become lastUsedAbility, after their
		// effects run, so passives during ApplyEffects still see the previous ability.
		if (reactionTriggers.Count == 0 && !m_neverLastUsedAbility && source.abilitySet != null)
		{
			source.abilitySet.lastUsedAbility = this;
		}

		if (sourceItem != null)
		{
			// The consumed item is deleted from the user's inventory after its effects are
			// applied.
			source.inventory.DeleteItem(sourceItem);
		}
		return true;
	}
}
