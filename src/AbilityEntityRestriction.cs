/*
 * Base component for checks that judge one entity against an ability and the ability's source.
 */
using UnityEngine;

public abstract class AbilityEntityRestriction : MonoBehaviour
{
	public abstract bool Check (ActiveAbility ability, Entity source, Entity entityToCheck);
}
