/*
 * A capture condition whose stated goal is defeating the entity within a tick limit. _Begin fully
 * heals the entity and can grant Heroism. ProcessTick counts ticks and ends the capture as failed
 * when m_ticksAllowed is reached. _End can heal the entity on failure and removes Heroism on
 * success. Only the tick count is saved and loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

[AddComponentMenu("Entity/Components/Captureables/Defeat Captureable")]
public class DefeatCaptureable : Captureable
{
	protected int m_ticks = 0;
	
	// Becomes heroic when the Demand is active.
	[SerializeField]
	protected bool m_becomeHeroic = false;
	
	// The number of ticks to allow before the Captureable is over.
	[SerializeField]
	protected int m_ticksAllowed = 100;
	
	// Heals fully if a Demand ends in failure.
	[SerializeField]
	protected bool m_healOnFailure = false;
	
	public override void _Begin()
	{
		m_ticks = 0;
		
		if(!entity.FullyHealed(false, false))
		{
			// Heals and posts the message only when the entity is not already at full health.
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(entity, null, "shake off previously taken damage", ".", string.Empty, string.Empty), MessageColor.Caution, false);
			entity.FullyHeal();
		}
		
		if(m_becomeHeroic && entity.enchantable != null)
		{
			// Heroism is applied as an interrupting result from the entity to itself.
			Demon.InterruptResult(new EnchantResult(entity, entity, -1, EnchantmentType.Heroism));
		}
	}
	
	public override void _End(bool successful)
	{
		m_ticks = 0;
		
		if(!successful && m_healOnFailure)
		{
			// In this case, "end() result stuff" includes fully healing the enemy when it's a failure.
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(entity, null, "shake off previously taken damage", ".", string.Empty, string.Empty), MessageColor.Caution, false);
			entity.FullyHeal();
		}
		// Heroism is removed only on a successful end.
		if(successful && m_becomeHeroic)
		{
			Demon.InterruptResult(new DisenchantResult(entity, entity, EnchantmentType.Heroism));
		}
	}
	
	/// <summary>
	/// Raises no objection to any ability use during this capture.
	/// </summary>
	public override CaptureAbilityEvaluationResult _EvaluateAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities)
	{
		return CaptureAbilityEvaluationResult.NoProblem;
	}
		
	protected override LinkedList<string> GetFailureStrings()
	{
		LinkedList<string> returnStrings = new LinkedList<string>();
		// Remaining ticks are shown as turns of ten ticks, rounded up by adding 9 before the
		// integer division; 100 allowed and 35 elapsed give (65 + 9) / 10 = 7.
		returnStrings.AddLast(k_newStringHeader + (((m_ticksAllowed - m_ticks) + 9) / 10).ToString() + " turn(s) elapse.");
		return returnStrings;
	}
	
	protected override LinkedList<string> GetNotesStrings()
	{
		LinkedList<string> returnStrings = new LinkedList<string>();
		returnStrings.AddLast(" - Fully heals when link is initiated.");
		
		if(m_healOnFailure)
		{
			returnStrings.AddLast(" - Fully heals if link fails.");
		}
		if(m_becomeHeroic)
		{
			returnStrings.AddLast(" - Becomes more powerful until the link succeeds.");
		}
		return returnStrings;
	}
	
	protected override LinkedList<string> GetSuccessStrings()
	{
		LinkedList<string> returnStrings = new LinkedList<string>();
		returnStrings.AddLast(" - Defeat " + GrammarUtility.ResolveSourceName(entity, string.Empty) + "!");
		return returnStrings;
	}

	public override void LoadFromXmlNode(XmlNode node)
	{
		foreach(XmlNode childNode in node.ChildNodes)
		{
			switch(childNode.Name)
			{
				case "ticks":
				// Only the ticks child is read, and other fields are left as they are.
				m_ticks = Convert.ToInt32(childNode.InnerText);
				break;
			}
		}
	}
	
	public override void _ProcessAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities)
	{
		
	}
		
	public override void ProcessTick()
	{
		m_ticks += 1;
		
		// Reaching the limit ends the capture as a failure with a warning message.
		if(m_ticks >= m_ticksAllowed)
		{
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(Demon.player, entity, "have run out of time to defeat", "!", string.Empty, string.Empty), MessageColor.Warning, false);
			End(false);
		}
	}
	
	public override XmlNode SaveToXmlNode(XmlDocument document)
	{
		XmlNode componentNode = document.CreateElement("Captureable");
		
		XmlUtility.AddInnerTextNode(componentNode, "ticks", m_ticks.ToString());
		
		return componentNode;
	}
}
