/*
 * Exposes a base amount, set in the inspector and defaulting to one, through a read-only property.
 */
using UnityEngine;

[AddComponentMenu("Entity/Types/Item/Currency")]
public class Currency : Item
{
	[SerializeField] protected int	m_baseAmount = 1;
	
	public int	baseAmount	{ get { return (m_baseAmount); } }
}
