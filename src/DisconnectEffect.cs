/*
 * Forcibly unsummons a demon from its summoner's active roster on a successful to-hit roll, and
 * scores that for the AI by how many active slots the summoner has free. EvaluateForAi and Process
 * share the same gates: the target's AI leader must be a Summoner, and the target must be one of
 * its active demons. A miss queues a resist result only when m_passResistResult is set.
 */
using UnityEngine;

[AddComponentMenu("Effect/Disconnect Effect")]
public class DisconnectEffect : Effect
{
	[SerializeField]
	protected bool m_passResistResult;

	/// <summary>
	/// Base hit chance, used by ToHitRoll in Process and scaled by aiming and resistance in the AI
	/// estimate.
	/// </summary>
	[SerializeField]
	protected int m_accuracy = 50;

	[SerializeField]
	protected AimingType m_aimingType = AimingType.NeutralStatus;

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
			return true;
		}
	}

	public override bool movement
	{
		get
		{
			return false;
		}
	}

	public override bool restorative
	{
		get
		{
			return false;
		}
	}

	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		if (!(AiController.GetLeaderOf(target.aiController) is Summoner))
		{
			return 0;
		}
		Summoner summoner = AiController.GetLeaderOf(target.aiController) as Summoner;
		if (!summoner.ActiveContains(target as Character))
		{
			return 0;
		}
		// Free slots are counted while this demon still occupies one; a full roster scores zero
		// when the summoner has QuickSummon.
		int freeSlots = Summoner.k_activeLimit - summoner.activeCount;
		if (freeSlots == 0 && summoner.HasUpgradeFlag(UpgradeFlag.QuickSummon))
		{
			return 0;
		}
		int basePercentHealth = 1;
		// Targets at or below 40 percent base health score zero. basePercentHealth defaults to 1
		// without a damageable and becomes the weight passed to ComputeEffectEval.
		if (target.damageable != null && target.damageable.basePercentHealth <= 40)
		{
			return 0;
		}
		if (target.damageable != null)
		{
			basePercentHealth = target.damageable.basePercentHealth;
		}
		if (target.enchantable != null && target.enchantable.AnyDisablingEnchantment())
		{
			return 0;
		}
		// QuickSummon counts as one fewer free slot. The value then grows with free slots: 0 gives
		// 50, 1 gives 200, 2 gives 500, and 3 or more scores zero.
		if (summoner.HasUpgradeFlag(UpgradeFlag.QuickSummon))
		{
			freeSlots--;
		}
		int disconnectValue = 0;
		if (freeSlots == 0)
		{
			disconnectValue = 50;
		}
		else if (freeSlots == 1)
		{
			disconnectValue = 200;
		}
		else if (freeSlots == 2)
		{
			disconnectValue = 500;
		}
		else
		{
			return 0;
		}
		// Accuracy is scaled up by the source's offensive aiming, down by the target's defensive
		// aiming, then by resistance. For example, 50 with offense 120 and defense 100 gives 60,
		// and a resistance of 80 leaves 48 before AdjustAccuracy.
		int accuracy = m_accuracy;
		accuracy = accuracy * CombatUtility.GetAimingValue(source, target, m_aimingType, CombatantRole.Offense, -1) / 100;
		accuracy = accuracy * 100 / CombatUtility.GetAimingValue(target, source, m_aimingType, CombatantRole.Defense, CombatUtility.GetSourceLevel(source));
		if (target.resistances != null)
		{
			accuracy = accuracy * target.resistances.GetResistanceValue(m_resistanceType) / 100;
		}
		accuracy = AiEvaluationUtility.AdjustAccuracy(accuracy);
		disconnectValue = disconnectValue * accuracy / 100;
		return AiEvaluationUtility.ComputeEffectEval(this, source, target, disconnectValue, basePercentHealth);
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		if (!(AiController.GetLeaderOf(target.aiController) is Summoner))
		{
			return;
		}
		Summoner summoner = AiController.GetLeaderOf(target.aiController) as Summoner;
		if (summoner.ActiveContains(target as Character))
		{
			Character character = target as Character;
			if (character != null)
			{
				if (CombatUtility.ToHitRoll(source, target, m_aimingType, m_resistanceType, m_accuracy))
				{
					Demon.QueueResult(new UnsummonResult(source, summoner, character));
				}
				else if (m_passResistResult)
				{
					Demon.QueueResult(new ResistResult(source, target));
				}
			}
		}
	}
}
