/*
 * Removes one enchantment from a living, enchantable target in a single Process call and reports
 * it with floating text and a log line. A plain Poison or Held request is first raised to a
 * stronger level the target actually carries, and nothing happens if the resulting enchantment is
 * absent. The removed type selects a phrase for the log message and, through an array indexed by
 * the enum value, a text effect. Process always returns true.
 */
using UnityEngine;

///<summary>
/// Result that handles removal of visible enchantments when the enchantment fades
///</summary>
public class DisenchantResult : Result
{
	#region Members
	/// <summary>
	/// Indexed by (int)EnchantmentType, so entries must stay in enum order and cover every value; a
	/// value past the last entry throws IndexOutOfRangeException. None and Distrust map to
	/// CommonVfxId.None.
	/// </summary>
	protected static CommonVfxId[] k_disenchantTextVfx = new CommonVfxId[]
	{
		CommonVfxId.None,					// EnchantmentType.None = 0,

		CommonVfxId.InfectRemovedText,		// EnchantmentType.Infection = 1,
		CommonVfxId.EvasionDownRemovedText,	// EnchantmentType.EvasionDown = 2,
		CommonVfxId.None,					// EnchantmentType.Distrust = 3,
		CommonVfxId.AccuracyDownRemovedText,// EnchantmentType.AccuracyDown = 4,
		CommonVfxId.StunRemovedText,		// EnchantmentType.Stun = 5,
		CommonVfxId.EvasionUpRemovedText,	// EnchantmentType.EvasionUp = 6,
		CommonVfxId.ChillRemovedText,		// EnchantmentType.Chill = 7,
		CommonVfxId.ShockRemovedText,		// EnchantmentType.Shock = 8,
		CommonVfxId.AccuracyUpRemovedText,	// EnchantmentType.AccuracyUp = 9,
		CommonVfxId.PoisonRemovedText,		// EnchantmentType.Poison = 10,
		CommonVfxId.OffenseUpRemovedText,	// EnchantmentType.OffenseUp = 11,
		CommonVfxId.OffenseDownRemovedText, // EnchantmentType.OffenseDown = 12,
		CommonVfxId.DefenseUpRemovedText,	// EnchantmentType.DefenseUp = 13,
		CommonVfxId.DefenseDownRemovedText, // EnchantmentType.DefenseDown = 14,
		CommonVfxId.RegenRemovedText,		// EnchantmentType.Regen = 15,
		CommonVfxId.GuiltRemovedText,		// EnchantmentType.Guilt = 16,
		CommonVfxId.PariahRemovedText,		// EnchantmentType.Pariah = 17,
		CommonVfxId.SleepRemovedText,		// EnchantmentType.Sleep = 18,
		CommonVfxId.PanicRemovedText,		// EnchantmentType.Panic = 19,
		CommonVfxId.PoisonPlusRemovedText,	// EnchantmentType.PoisonPlus = 20,
		CommonVfxId.PoisonPlusPlusRemovedText,	// EnchantmentType.PoisonPlusPlus = 21,
		CommonVfxId.SpeedUpRemovedText,		// EnchantmentType.SpeedUp = 22,
		CommonVfxId.SpeedDownRemovedText,	// EnchantmentType.SpeedDown = 23,
		CommonVfxId.MendedRemovedText,		// EnchantmentType.Mended = 24,
		CommonVfxId.AgonyRemovedText,		// EnchantmentType.Agony = 25,
		CommonVfxId.HeroismRemovedText,		// EnchantmentType.Heroism = 26,
		CommonVfxId.CharmRemovedText,		// EnchantmentType.Charm = 27,
		CommonVfxId.MuteRemovedText,		// EnchantmentType.Mute = 28,
		CommonVfxId.ParalyzeRemovedText,	// EnchantmentType.Paralyze = 29,
		CommonVfxId.IgniteRemovedText,		// EnchantmentType.Ignite = 30,
		CommonVfxId.HexRemovedText,			// EnchantmentType.Hex = 31,
		CommonVfxId.HeldRemovedText,		// EnchantmentType.Held = 32,
		CommonVfxId.HeldPlusRemovedText,		// EnchantmentType.HeldPlus = 33,
		CommonVfxId.HeldPlusPlusRemovedText,		// EnchantmentType.HeldPlusPlus = 34,
		CommonVfxId.BlindRemovedText,		// EnchantmentType.Blind = 35,

		CommonVfxId.MeltingRemovedText,					// EnchantmentType.Melting = 36,
		CommonVfxId.HardenRemovedText,					// EnchantmentType.Harden = 37,
		CommonVfxId.StoneRemovedText,					// EnchantmentType.Stone = 38,
	};
	protected Entity m_source;
	protected Entity m_target;

	/// <summary>
	/// May be replaced in Process by a stronger Poison or Held level, so after Process runs it
	/// names what was actually removed.
	/// </summary>
	protected EnchantmentType m_enchantmentType;
	#endregion

	public DisenchantResult( Entity source, Entity target, EnchantmentType enchantmentType )
	{
		m_source = source;
		m_target = target;
		m_enchantmentType = enchantmentType;
	}

	#region Result Implementation
	public override bool forceNextFrame { get { return false; } }
	public override bool heavy { get { return false; } }
	public override bool requiresPlayerInput { get { return false; } }

	public override bool Process()
	{
		// Dead targets and targets without an enchantable component are skipped with no message.
		if ( m_target.IsAlive() && m_target.enchantable != null )
		{
			// Modify the incoming disenchant type if we are removing poison!
			if ( m_enchantmentType == EnchantmentType.Poison )
			{
				// PoisonPlus is checked before PoisonPlusPlus, so a target carrying both loses
				// PoisonPlus; with neither, plain Poison is kept.
				if ( m_target.enchantable.HasEnchantment( EnchantmentType.PoisonPlus ) )
				{
					m_enchantmentType = EnchantmentType.PoisonPlus;
				}
				else if ( m_target.enchantable.HasEnchantment( EnchantmentType.PoisonPlusPlus ) )
				{
					m_enchantmentType = EnchantmentType.PoisonPlusPlus;
				}
			}
			// Modify the incoming disenchant type if we are removing held!
			if ( m_enchantmentType == EnchantmentType.Held )
			{
				// Same ordering as poison: HeldPlus wins over HeldPlusPlus, and plain Held stays
				// when neither is present.
				if ( m_target.enchantable.HasEnchantment( EnchantmentType.HeldPlus ) )
				{
					m_enchantmentType = EnchantmentType.HeldPlus;
				}
				else if ( m_target.enchantable.HasEnchantment( EnchantmentType.HeldPlusPlus ) )
				{
					m_enchantmentType = EnchantmentType.HeldPlusPlus;
				}
			}

			// Make sure the enchant is actually there
			if ( !m_target.enchantable.HasEnchantment( m_enchantmentType ) )
				return true;

			// Removal happens before the message is built, so the Blind sight update below runs
			// after the enchantment is gone.
			m_target.enchantable.RemoveEnchantment( m_enchantmentType );

			// Create the message
			string disenchantVerb = string.Empty;
			string disenchantAdjective = string.Empty;
			// Set for Distrust, EvasionUp, AccuracyUp, OffenseUp, DefenseUp, Regen, SpeedUp and
			// Heroism; it inverts the log colour chosen at the end.
			bool lightMessage = false;
			// The adjective fills CreateActionMessage's adjective slot; for example OffenseDown
			// gives "return to normal" with "power". A type with no case here, such as None,
			// leaves both strings empty.
			switch ( m_enchantmentType )
			{
				case EnchantmentType.Infection:
					disenchantVerb = "are no longer infected";
					break;
				case EnchantmentType.EvasionDown:
					disenchantVerb = "return to normal";
					disenchantAdjective = "evasion";
					break;
				case EnchantmentType.Distrust:
					disenchantVerb = "look less surly";
					lightMessage = true;
					break;
				case EnchantmentType.AccuracyDown:
					disenchantVerb = "return to normal";
					disenchantAdjective = "accuracy";
					break;
				case EnchantmentType.Stun:
					disenchantVerb = "are no longer stunned";
					break;
				case EnchantmentType.EvasionUp:
					disenchantVerb = "return to normal";
					disenchantAdjective = "evasion";
					lightMessage = true;
					break;
				case EnchantmentType.Chill:
					disenchantVerb = "are no longer chilled";
					break;
				case EnchantmentType.Shock:
					disenchantVerb = "are no longer shocked";
					break;
				case EnchantmentType.Ignite:
					disenchantVerb = "are no longer on fire";
					break;
				case EnchantmentType.AccuracyUp:
					disenchantVerb = "return to normal";
					disenchantAdjective = "accuracy";
					lightMessage = true;
					break;
				case EnchantmentType.Poison:
					disenchantVerb = "are no longer poisoned";
					break;
				case EnchantmentType.OffenseUp:
					disenchantVerb = "return to normal";
					disenchantAdjective = "power";
					lightMessage = true;
					break;
				case EnchantmentType.OffenseDown:
					disenchantVerb = "return to normal";
					disenchantAdjective = "power";
					break;
				case EnchantmentType.DefenseUp:
					disenchantVerb = "return to normal";
					disenchantAdjective = "defense";
					lightMessage = true;
					break;
				case EnchantmentType.DefenseDown:
					disenchantVerb = "return to normal";
					disenchantAdjective = "defense";
					break;
				case EnchantmentType.Regen:
					disenchantVerb = "are no longer regenerating";
					lightMessage = true;
					break;
				case EnchantmentType.Guilt:
					disenchantVerb = "feel less guilty";
					break;
				case EnchantmentType.Pariah:
					disenchantVerb = "are less isolated";
					break;
				case EnchantmentType.Sleep:
					disenchantVerb = "wake up";
					break;
				case EnchantmentType.Panic:
					disenchantVerb = "calm down";
					break;
				case EnchantmentType.PoisonPlus:
					disenchantVerb = "are no longer badly poisoned";
					break;
				case EnchantmentType.PoisonPlusPlus:
					disenchantVerb = "are no longer terribly poisoned";
					break;
				case EnchantmentType.SpeedUp:
					disenchantVerb = "return to normal";
					disenchantAdjective = "speed";
					lightMessage = true;
					break;
				case EnchantmentType.SpeedDown:
					disenchantVerb = "return to normal";
					disenchantAdjective = "speed";
					break;
				case EnchantmentType.Mended:
					disenchantVerb = "can be mended again";
					break;
				case EnchantmentType.Agony:
					disenchantVerb = "are no longer in agony";
					break;
				case EnchantmentType.Heroism:
					disenchantVerb = "are no longer heroic";
					lightMessage = true;
					break;
				case EnchantmentType.Charm:
					disenchantVerb = "are no longer charmed";
					break;
				case EnchantmentType.Mute:
					disenchantVerb = "can speak again";
					break;
				case EnchantmentType.Hex:
					disenchantVerb = "look more confident";
					break;
				case EnchantmentType.Held:
					disenchantVerb = "can move freely again";
					break;
				case EnchantmentType.HeldPlus:
					disenchantVerb = "can move freely again";
					break;
				case EnchantmentType.HeldPlusPlus:
					disenchantVerb = "can move freely again";
					break;
				case EnchantmentType.Blind:
					disenchantVerb = "can see again";

					// Losing Blind queues a sight update for the target; for the player, all sight
					// is recomputed at once and the level is redrawn from the player's position
					// after its last render position is cleared.
					SightTracker.RegisterForUpdate( m_target as Character );
					if ( m_target is Player )
					{
						SightTracker.UpdateAllSight();
						Demon.legoRendererGrid.ClearLastRenderPosition();
						Demon.legoRendererGrid.RenderLevel( Demon.activeLevel, m_target.position );
					}
					break;
				case EnchantmentType.Melting:
					disenchantVerb = "are no longer melting";
					break;
				case EnchantmentType.Harden:
					disenchantVerb = "are no longer turning to stone";
					break;
				case EnchantmentType.Stone:
					disenchantVerb = "are no longer petrified";
					break;
				case EnchantmentType.Paralyze:
					disenchantVerb = "are no longer paralyzed";
					break;
			}

			// The effect is looked up by enum value, positioned only when the set returns one, and
			// queued through InterruptResult.
			Vfx vfx = CommonVfxSet.Get( k_disenchantTextVfx[ (int)m_enchantmentType ] );
			if ( vfx != null )
			{
				vfx.position = m_target.position;
			}
			Demon.InterruptResult( new ActivateMultipleVfxResult( new Vfx[] { vfx } ) );

			// Good when a player-faction target loses a non-light type or another faction loses a
			// light one, otherwise Caution; for example the player losing OffenseUp logs in
			// Caution, an enemy losing it in Good.
			if ( ( m_target.faction == Faction.Player && !lightMessage ) ||
					( m_target.faction != Faction.Player && lightMessage ) )
				MessageLog.AddMessage( GrammarUtility.CreateActionMessage( m_target, null, disenchantVerb, ".", disenchantAdjective, string.Empty ), MessageColor.Good, false );
			else
				MessageLog.AddMessage( GrammarUtility.CreateActionMessage( m_target, null, disenchantVerb, ".", disenchantAdjective, string.Empty ), MessageColor.Caution, false );
		}
		return true;
	}
	#endregion
}
