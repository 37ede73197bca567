/*
 * Applies staggers to a target's actor, plays a stagger effect and logs a message. The wording and
 * colour depend on the new stagger total and on whose side the target is.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StaggerResult : Result
{
	protected Entity m_source;
	protected Entity m_target;
	protected int m_amount;

	public StaggerResult(Entity source, Entity target, int amount)
	{
		m_source = source;
		m_target = target;
		m_amount = amount;
	}

	public override bool forceNextFrame
	{
		get { return false; }
	}

	public override bool heavy
	{
		get { return false; }
	}

	public override bool requiresPlayerInput
	{
		get { return false; }
	}

	public override bool Process()
	{
		// Dead targets, targets without an actor, and targets already under a lose-a-turn
		// enchantment are left untouched.
		if (m_target.IsAlive() == false || m_target.actor == null || (m_target.enchantable != null && m_target.enchantable.AnyLoseATurnEnchantment() == true))
		{
			return true;
		}

		// The count before applying is kept to detect the player crossing into severe staggering.
		int preStaggerStaggers = m_target.actor.staggers;

		m_target.actor.ApplyStaggers(m_amount);

		Vfx staggerApplied = CommonVfxSet.Get(CommonVfxId.StaggerApplied);
		if (staggerApplied != null)
		{
			staggerApplied.position = m_target.position;
		}
		// The effect is passed to Demon.InterruptResult rather than queued.
		Demon.InterruptResult(new ActivateVfxResult(staggerApplied));

		string action = "stumble";
		string messageEnd = ".";
		bool severeAction = false;
		// Totals of 1 or less give "stumble.", 2 gives "stagger.", 3 or 4 give "stagger badly!",
		// and 5 or more give "are reeling!". Totals of 3 or more count as severe.
		if (m_target.actor.staggers <= 1)
		{
		}
		else if (m_target.actor.staggers == 2)
		{
			action = "stagger";
		}
		else if (m_target.actor.staggers == 3 || m_target.actor.staggers == 4)
		{
			action = "stagger";
			messageEnd = " badly!";
			severeAction = true;
		}
		else
		{
			action = "are";
			messageEnd = " reeling!";
			severeAction = true;
		}

		// Player-side targets get warning colours; staggering an enemy gets good-news colours.
		if (m_target.faction == Faction.Player)
		{
			bool doCallToAction = false;
			// For example, 2 staggers plus 1 gives 3, which crosses the threshold and raises the
			// call to action. Going from 3 to 4 does not.
			if (m_target is Player && preStaggerStaggers <= 2 && m_target.actor.staggers >= 3)
			{
				doCallToAction = true;
			}
			if (severeAction == true)
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, action, messageEnd), MessageColor.Warning, doCallToAction);
			}
			else
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, action, messageEnd), MessageColor.Caution, doCallToAction);
			}
		}
		else
		{
			if (severeAction == true)
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, action, messageEnd), MessageColor.VeryGood);
			}
			else
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, action, messageEnd), MessageColor.Good);
			}
		}

		return true;
	}
}
