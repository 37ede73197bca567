using System;
using System.Xml;
using UnityEngine;

/// @class Actor
///
/// An Actor is capable of executing actions. It has no external interface aside from connecting to the
/// game; some other Component will invoke methods on this one based on factors not governed by this Component.


[AddComponentMenu("Entity/Components/Actor")]
public class Actor: EntityComponent
{
	public const int k_energyPerAction = 1000;	/// How much energy it takes to execute an action.
	public const int k_defaultSpeed = 100;		/// Default magnitude of speed.
	/// <summary>
	/// Negative, so callers can tell it apart from any real surplus, which is always zero or more.
	/// </summary>
	public const int k_notReadyToAct = -k_energyPerAction;	/// Returned by ReadyToAct when the entity cannot act.
	public const int k_baseStaggerDenominator = 3;			/// So that the numerator can remain universal for easier work with integers.
	public const int k_staggerDenominatorIncrement = 1;		/// How many staggers adds from the base.
	
	protected int m_energy;      /// Can execute an action when energy >= k_energyPerAction.
	protected int m_staggers;    /// Number of successive npc reactions minus one in this sequence. Good for calculating diminishing move speed.
	
	
	/// Energy limits what you can do. An Entity with energy >= k_energyPerAction will be allowed to execute an action.
	public int energy { get { return m_energy; } }
	
	/// Number of successive npc reactions minus one in this sequence. Good for calculating diminishing move speed.
	public int staggers { get { return m_staggers; } }
	
	
	/// Adjust the energy by some amount. Use positive to recover energy, negative to spend it.
	public void AdjustEnergy(int adjustment)
	{
		m_energy += adjustment;
	}
	
	/// Called during actor or reactor action execution.
	public void ApplyStaggers(int staggers)
	{
		if(staggers <= 0)
		{
			return;
		}
		
		for(int i = 0; i < staggers; ++i)
		{
			// Each stagger costs less than the last: 1000/3 = 333, then 1000/4 = 250, then 1000/5
			// = 200, so repeated staggers have diminishing effect.
			m_energy -= k_energyPerAction / (k_baseStaggerDenominator + m_staggers);
			m_staggers += 1;
		}
	}


	/// Recover energy based on this entity's speed derived stat.
	public void ElapseGameTick()
	{
		// Sleep and Stone both stop energy at 999 here, and ReadyToAct checks both, so a
		// held actor already holding 1000 or more still cannot act.
		if(entity.enchantable != null && (entity.enchantable.HasEnchantment(EnchantmentType.Sleep) || entity.enchantable.HasEnchantment(EnchantmentType.Stone)))
		{
			if(m_energy < k_energyPerAction - 1)
			{
				// Multiplying and dividing by k_defaultSpeed leaves the speed stat unchanged in
				// integer math; the gain per tick equals Speed.
				AdjustEnergy(k_defaultSpeed * entity.attributes.GetDerivedStatValue(DerivedStat.Speed, -1) / k_defaultSpeed);
				
				if(m_energy > k_energyPerAction - 1)
				{
					// Clamp so one fast tick cannot carry the actor over the threshold while it is
					// held.
					m_energy = k_energyPerAction - 1;
				}
			}
			
			// Sleeping and petrified things recover energy only up to just below the action threshold,
			// so they cannot act while in that state.
			return;
		}
		
		AdjustEnergy(k_defaultSpeed * entity.attributes.GetDerivedStatValue(DerivedStat.Speed, -1) / k_defaultSpeed);
	}
	
	/// Do load stuff!
	public override void LoadFromXmlNode(XmlNode node)
	{
		foreach(XmlNode childNode in node.ChildNodes)
		{
			switch(childNode.Name)
			{
				case "energy":
				{
					// Convert.ToInt32 throws on text that is not an integer; children with other
					// names are ignored and leave the field unchanged.
					m_energy = Convert.ToInt32(childNode.InnerText);
					break;
				}
				
				case "staggers":
				{
					m_staggers = Convert.ToInt32(childNode.InnerText);
					break;
				}
			}
		}
	}
	
	/// Pay energy for doing a thing.
	public void PayAbilityEnergyCost(ActiveAbility ability)
	{
		m_energy -= ability.GetEnergyCost(entity);

		if(ability.reactionTriggers.Count == 0)
		{
			// Staggers reset only when the ability can trigger no reactions; otherwise the count
			// carries over into the next stagger sequence.
			m_staggers = 0; // We used a surprise attack so no one got to be surprised,
			               // thus no staggering.
		}
	}
	
	
	/// Determine how much energy we have above the amount needed to execute an action. k_notReadyToAct means the entity cannot act.
	public int ReadyToAct()
	{
		if(energy >= k_energyPerAction && (entity.enchantable == null || (!entity.enchantable.HasEnchantment(EnchantmentType.Sleep) && !entity.enchantable.HasEnchantment(EnchantmentType.Stone))))
		{
			return energy - k_energyPerAction;
		}
		
		return k_notReadyToAct;
	}
	
	/// Do save stuff!
	public override XmlNode SaveToXmlNode(XmlDocument document)
	{
		XmlNode node = document.CreateElement("Actor");
		
		// Protected resources.
		XmlUtility.AddInnerTextNode(node, "energy", m_energy.ToString());
		XmlUtility.AddInnerTextNode(node, "staggers", m_staggers.ToString());
		
		return node;
	}
	
	/// Time the entity needs to wait to have enough energy to take an action, assuming it does nothing else!
	public int TicksToAct()
	{
		int effS = k_defaultSpeed * entity.attributes.GetDerivedStatValue(DerivedStat.Speed, -1) / k_defaultSpeed;
		// Ceiling division: with energy 400 and effS 150, (1000 - 400 + 149) / 150 = 4 ticks.
		// Already at or above the threshold gives 0 through the clamp.
		int x = Mathf.Max(0, (k_energyPerAction - m_energy + effS - 1) / effS);
		
		return x;
	}
}
