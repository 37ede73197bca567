/*
 * Queues a SpawnMonstersResult for the source when processed. EvaluateForAi returns a fixed zero
 * and every category flag is false, so the AI gets no reason to choose it.
 */
using UnityEngine;

/*
Represents an effect that queues the spawning of monsters from its source.
*/
[AddComponentMenu("Effect/Spawn Monsters Effect")]
public class SpawnMonstersEffect : Effect
{
	public override bool aggro { get { return false; } }
	public override bool buffing { get { return false; } }
	public override bool damaging { get { return false; } }
	public override bool debuffing { get { return false; } }
	public override bool helpful { get { return false; } }
	public override bool directlyDamaging { get { return false; } }
	public override bool hostile { get { return false; } }
	public override bool movement { get { return false; } }
	public override bool restorative { get { return false; } }

	public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// A fixed zero: the AI evaluation gives this effect no value, whatever the target or
		// position.
		int targetFactor = 0;

		return targetFactor;
	}

	public override void Process(Entity source, ActiveAbility sourceAbility, Entity target, IVector2 targetPosition, int attenuation, int parameter)
	{
		// Target, position, attenuation and parameter are ignored. Only the source goes into the
		// result, which is queued rather than applied here.
		Demon.QueueResult(new SpawnMonstersResult(source));
	}
}
