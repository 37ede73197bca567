/*
 * Exposes an active ability, set in the inspector, through a read-only property.
 */
using UnityEngine;

[AddComponentMenu("Entity/Types/Item/Consumable")]
public class Consumable : Item
{
	[SerializeField] private ActiveAbility	m_onUseAbility;
	
	public ActiveAbility	onUseAbility	{ get { return m_onUseAbility; } }
}
