/*
 * Hostile effect that captures a character for a Summoner source, scored by the AI at a flat 1000.
 * Process does nothing unless the source is a Summoner. Any Heroism on the target is queued for
 * removal first, with the character as both source and target of the disenchant, before the
 * CaptureResult is queued.
 */
using UnityEngine;

[AddComponentMenu("Effect/Recruit Effect")]
public class RecruitEffect : Effect {
	
	public override bool aggro { get { return false; } }
	public override bool buffing { get { return false; } }
	public override bool damaging { get { return false; } }
	public override bool debuffing { get { return false; } }
	public override bool directlyDamaging { get { return false; } }
	public override bool helpful { get { return false; } }
	public override bool hostile { get { return true; } }
	public override bool movement { get { return false; } }
	public override bool restorative { get { return false; } }
	
	public override int EvaluateForAi(
		Entity source,
		ActiveAbility sourceAbility,
		Entity target,
		IVector2 targetPosition,
		int attenuation,
		int parameter )
	{
		// This fixed score does not depend on the target, accuracy or threat.
		return 1000;
	}
	
	public override void Process(
		Entity source,
		ActiveAbility sourceAbility,
		Entity target,
		IVector2 targetPosition,
		int attenuation,
		int parameter )
	{
		Summoner summoner = source as Summoner;
		Character character = target as Character;
		
		if (summoner != null)
		{
			// We are swapping so get rid of heroism
			if (character.enchantable != null
				&& character.enchantable.HasEnchantment( EnchantmentType.Heroism ))
			{
				// This is queued before the CaptureResult, so it sits ahead of the capture in the
				// result queue.
				Demon.QueueResult( new DisenchantResult( character, character, EnchantmentType.Heroism ) );
			}
			
			Demon.QueueResult( new CaptureResult( summoner, character, false ) );
		}
	}
}
