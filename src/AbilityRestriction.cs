/*
 * Base component for checks that accept or reject an ability by its own properties alone.
 */
using UnityEngine;

public abstract class AbilityRestriction : MonoBehaviour
{
	public abstract bool Check(ActiveAbility ability);
}
