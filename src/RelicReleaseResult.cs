/*
 * Empties a summoner's relic. Active characters are removed from its stable. Inactive ones are
 * summoned onto nearby free cells and put to sleep, or sent to the graveyard when no cell is left.
 * Finally the highest-level released character becomes leader of the rest. Spawn clouds, summons,
 * sleep enchantments and messages are queued in that order, with CleanUpResult between stages.
 */
using UnityEngine;
using System.Collections.Generic;

public class RelicReleaseResult : Result
{
	protected Summoner m_target;

	public RelicReleaseResult(Summoner target)
	{
		m_target = target;
	}

	public override bool forceNextFrame
	{
		get
		{
			return true;
		}
	}

	public override bool heavy
	{
		get
		{
			return true;
		}
	}

	public override bool requiresPlayerInput
	{
		get
		{
			return false;
		}
	}

	public override bool Process()
	{
		// The explode or malfunction message appears only when there are inactive characters.
		if (m_target.inactives.Count > 0)
		{
			if (m_target is RelicWraith)
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "explode", "!!", "relic", string.Empty), MessageColor.Caution, true);
			else
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, "malfunction", "!!", "relic", string.Empty), MessageColor.Caution, true);
		}

		List<Character> victims = new List<Character>(12);
		// Takes actives[0] on each pass, so the loop ends only because RemoveFromStable shrinks
		// actives. Leaders are cleared now and reassigned at the end.
		while (m_target.actives.Count > 0)
		{
			Character victim = m_target.actives[0];
			victims.Add(victim);
			m_target.RemoveFromStable(victim);

			if (victim.aiController != null)
				victim.aiController.leader = null;
		}

		LinkedList<IVector2> allPositions = GridUtility.GetPositionsAroundPoint(m_target.position, 1, 8);
		List<IVector2> availablePositions = new List<IVector2>(64);
		// Keeps only open cells the summoner can see. The count check runs before adding, so with
		// 3 inactives collection stops at 7 cells, that is twice the count plus one.
		foreach (IVector2 position in allPositions)
		{
			if (availablePositions.Count > m_target.inactives.Count * 2)
				break;

			Cell cell = Demon.activeLevel.GetCell(position);
			if (cell == null || cell.collision || SightUtility.CanSee(m_target, m_target.position, position) == false)
				continue;

			availablePositions.Add(position);
		}

		LinkedList<Character> inactiveVictims = new LinkedList<Character>(m_target.inactives);
		LinkedList<Character> sleepers = new LinkedList<Character>();
		List<IVector2> spawnPositions = new List<IVector2>();
		// Picks one random free cell per inactive character and queues a summon cloud on each. If
		// there are fewer cells than characters, the remainder stays unplaced.
		while (availablePositions.Count > 0 && spawnPositions.Count < inactiveVictims.Count)
		{
			IVector2 spawnPosition = availablePositions[Random.Range(0, availablePositions.Count)];
			availablePositions.Remove(spawnPosition);
			spawnPositions.Add(spawnPosition);

			Vfx spawnVfx = CommonVfxSet.Get(CommonVfxId.SummonCloud);
			spawnVfx.position = spawnPosition;
			Demon.QueueResult(new ActivateVfxResult(spawnVfx));
		}

		if (spawnPositions.Count > 0)
		{
			Demon.QueueResult(new CleanUpResult());

			// Cells are chosen at random, but characters are taken in list order. Each summoned
			// character becomes both a sleeper and a leader candidate.
			while (spawnPositions.Count > 0 && inactiveVictims.Count > 0)
			{
				IVector2 spawnPosition = spawnPositions[Random.Range(0, spawnPositions.Count)];
				spawnPositions.Remove(spawnPosition);
				Demon.QueueResult(new SummonResult(m_target, spawnPosition, m_target.GetSlotOfCharacter(inactiveVictims.First.Value)));
				// Adds the spawned sleeper into the leader election.
				victims.Add(inactiveVictims.First.Value);

				// Damaging enchantments are stripped from the summoner itself on every summon.
				if (m_target.enchantable != null)
				{
					foreach (EnchantmentType enchantment in Enchantable.k_damagingEnchantments)
						m_target.enchantable.RemoveEnchantment(enchantment);
				}

				sleepers.AddLast(inactiveVictims.First.Value);
				inactiveVictims.RemoveFirst();
			}
		}

		if (sleepers.Count > 0)
		{
			Demon.QueueResult(new CleanUpResult());

			bool showMessage = false;
			int i = 1;
			foreach (Character sleeper in sleepers)
			{
				// Sleep lengths grow by 20 per sleeper: 60, 80, 100 and so on.
				Demon.QueueResult(new EnchantResult(null, sleeper, 40 + i * 20, EnchantmentType.Sleep));
				showMessage = true;
				i++;
			}

			if (showMessage == true)
			{
				Demon.QueueResult(new CleanUpResult());
				Demon.QueueResult(new MessageResult("Remember, you can press 'c' to command your allies to attack Sleeping targets.", MessageColor.Tutorial, false));
			}
		}

		// Inactive characters that got no cell go to the graveyard.
		foreach (Character kill in inactiveVictims)
			Demon.AddToGraveyard(kill);

		if (victims.Count > 0)
		{
			// The leader is the first victim with attributes that has the highest current level;
			// ties keep the earlier one. Victims without attributes are skipped.
			Character lastLeader = null;
			foreach (Character victim in victims)
			{
				if (victim.attributes == null)
					continue;

				if (lastLeader == null)
				{
					lastLeader = victim;
					continue;
				}

				if (victim.attributes.currentLevel > lastLeader.attributes.currentLevel)
					lastLeader = victim;
			}

			// Every other victim with an AI controller follows the leader, and the leader itself
			// gets no leader.
			foreach (Character victim in victims)
			{
				if (victim.aiController == null)
					continue;

				if (victim == lastLeader)
					victim.aiController.leader = null;
				else
					victim.aiController.leader = lastLeader;
			}
		}

		return true;
	}
}
