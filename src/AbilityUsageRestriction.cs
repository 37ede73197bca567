/*
 * Base component for checks on a source using an ability on a target cell, with a flag for debug
 * messages.
 */
using UnityEngine;

public abstract class AbilityUsageRestriction : MonoBehaviour
{
	public abstract bool Check (ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages);
}
