/*
 * Applies a status enchantment from a source entity to a target and reports it to the player.
 * Process first cancels opposing stat pairs, then escalates a repeated Held or Poison into its
 * stronger tier by a random roll, then halves the duration when the target has a matching
 * resistance passive. It hands the final type and duration to the target's enchantable component,
 * plays a status animation, and plays floating text only on a fresh application. It then notifies
 * the active level by resistance category and writes a coloured log message. Every path returns
 * true.
 */
using UnityEngine;

public class EnchantResult : Result
{
    protected Entity m_source;
    protected Entity m_target;
    /// <summary>
    /// Requested duration. Process may raise it to a replaced tier's remaining duration and then
    /// halve it for a resistance passive, so afterwards it holds the value actually passed to
    /// ApplyEnchantment.
    /// </summary>
    protected int m_duration;
    /// <summary>
    /// Requested type. Process may replace Held with HeldPlus or HeldPlusPlus, and Poison with
    /// PoisonPlus or PoisonPlusPlus. Every later step uses the replaced value, including the
    /// resistance lookup, both VFX tables and the message text.
    /// </summary>
    protected EnchantmentType m_enchantmentType;

    /// <summary>
    /// Floating-text animation for each enchantment type, indexed by the type's integer value, so
    /// entry i must belong to the type whose value is i. It is read only when ApplyEnchantment
    /// returns Applied. Both tables hold 39 entries in the same order, and a type whose value is 39
    /// or higher makes the lookup throw IndexOutOfRangeException.
    /// </summary>
    protected static CommonVfxId[] k_enchantTextVfx = new CommonVfxId[] {
        CommonVfxId.None,
        CommonVfxId.InfectAddedText,
        CommonVfxId.EvasionDownAddedText,
        CommonVfxId.None,
        CommonVfxId.AccuracyDownAddedText,
        CommonVfxId.StunAddedText,
        CommonVfxId.EvasionUpAddedText,
        CommonVfxId.ChillAddedText,
        CommonVfxId.ShockAddedText,
        CommonVfxId.AccuracyUpAddedText,
        CommonVfxId.PoisonAddedText,
        CommonVfxId.OffenseUpAddedText,
        CommonVfxId.OffenseDownAddedText,
        CommonVfxId.DefenseUpAddedText,
        CommonVfxId.DefenseDownAddedText,
        CommonVfxId.RegenAddedText,
        CommonVfxId.GuiltAddedText,
        CommonVfxId.PariahAddedText,
        CommonVfxId.SleepAddedText,
        CommonVfxId.PanicAddedText,
        CommonVfxId.PoisonPlusAddedText,
        CommonVfxId.PoisonPlusPlusAddedText,
        CommonVfxId.SpeedUpAddedText,
        CommonVfxId.SpeedDownAddedText,
        CommonVfxId.MendedAddedText,
        CommonVfxId.AgonyAddedText,
        CommonVfxId.HeroismAddedText,
        CommonVfxId.CharmAddedText,
        CommonVfxId.MuteAddedText,
        CommonVfxId.ParalyzeAddedText,
        CommonVfxId.IgniteAddedText,
        CommonVfxId.HexAddedText,
        CommonVfxId.HeldAddedText,
        CommonVfxId.HeldPlusAddedText,
		CommonVfxId.HeldPlusPlusAddedText,
        CommonVfxId.BlindAddedText,
        CommonVfxId.MeltingAddedText,
        CommonVfxId.HardenAddedText,
        CommonVfxId.StoneAddedText,
    };

    /// <summary>
    /// Status animation for each enchantment type, indexed the same way as k_enchantTextVfx. It is
    /// looked up for every result that gets past NotApplied, Bounced included, so a new type needs
    /// an entry at the same position in both tables.
    /// </summary>
    protected static CommonVfxId[] k_enchantBuffVfx = new CommonVfxId[] {
        CommonVfxId.None,
        CommonVfxId.InfectDebuff,
        CommonVfxId.EvasionDebuff,
        CommonVfxId.DistrustDebuff,
        CommonVfxId.AccuracyDebuff,
        CommonVfxId.StunDebuff,
        CommonVfxId.EvasionBuff,
        CommonVfxId.ChillDebuff,
        CommonVfxId.ShockDebuff,
        CommonVfxId.AccuracyBuff,
        CommonVfxId.PoisonDebuff,
        CommonVfxId.OffenseBuff,
        CommonVfxId.OffenseDebuff,
        CommonVfxId.DefenseBuff,
        CommonVfxId.DefenseDebuff,
        CommonVfxId.RegenBuff,
        CommonVfxId.GuiltDebuff,
        CommonVfxId.PariahDebuff,
        CommonVfxId.SleepDebuff,
        CommonVfxId.PanicDebuff,
        CommonVfxId.PoisonPlusDebuff,
        CommonVfxId.PoisonPlusPlusDebuff,
        CommonVfxId.SpeedBuff,
        CommonVfxId.SpeedDebuff,
        CommonVfxId.MendedDebuff,
        CommonVfxId.AgonyDebuff,
        CommonVfxId.HeroismBuff,
        CommonVfxId.CharmDebuff,
        CommonVfxId.MuteDebuff,
        CommonVfxId.ParalyzeDebuff,
        CommonVfxId.IgniteDebuff,
        CommonVfxId.HexDebuff,
        CommonVfxId.HeldDebuff,
        CommonVfxId.HeldPlusDebuff,
		CommonVfxId.HeldPlusPlusDebuff,
        CommonVfxId.BlindDebuff,
        CommonVfxId.MeltingDebuff,
        CommonVfxId.HardenDebuff,
        CommonVfxId.StoneDebuff,
    };

    /// <summary>
    /// Only stores the arguments. Target must be non-null because Process dereferences it at once,
    /// and source must be non-null whenever the type is Poison, since its ability set is read then.
    /// </summary>
    public EnchantResult(Entity source, Entity target, int duration, EnchantmentType enchantmentType)
    {
        m_source = source;
        m_target = target;
        m_duration = duration;
        m_enchantmentType = enchantmentType;
    }

    /// <summary>
    /// None of the three scheduling flags is set for this result; what each flag changes is decided
    /// by the Result base class and whoever runs results.
    /// </summary>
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

    /// <summary>
    /// The return value carries nothing, as it is true on every path. The outcome lives in the
    /// target's enchantable state, the results handed to Demon and the log.
    /// </summary>
    public override bool Process()
    {
        // A dead target, or one without an enchantable component, gets nothing: no cancellation,
        // no animation and no message.
        if (m_target.IsAlive() && m_target.enchantable != null)
        {
            // Opposing stat pairs cancel instead of stacking. Requesting OffenseDown on a target
            // that holds OffenseUp only hands a removal of OffenseUp to Demon and returns, so
            // OffenseDown itself is not applied by this call. The same holds for each Up/Down pair
            // of Offense, Accuracy, Defense, Evasion and Speed, in both directions.
            if (m_enchantmentType == EnchantmentType.OffenseDown && m_target.enchantable.HasEnchantment(EnchantmentType.OffenseUp))
            {
                Demon.InterruptResult(new DisenchantResult(m_source, m_target, EnchantmentType.OffenseUp));
                return true;
            }

            if (m_enchantmentType == EnchantmentType.OffenseUp && m_target.enchantable.HasEnchantment(EnchantmentType.OffenseDown))
            {
                Demon.InterruptResult(new DisenchantResult(m_source, m_target, EnchantmentType.OffenseDown));
                return true;
            }

            if (m_enchantmentType == EnchantmentType.AccuracyDown && m_target.enchantable.HasEnchantment(EnchantmentType.AccuracyUp))
            {
                Demon.InterruptResult(new DisenchantResult(m_source, m_target, EnchantmentType.AccuracyUp));
                return true;
            }

            if (m_enchantmentType == EnchantmentType.AccuracyUp && m_target.enchantable.HasEnchantment(EnchantmentType.AccuracyDown))
            {
                Demon.InterruptResult(new DisenchantResult(m_source, m_target, EnchantmentType.AccuracyDown));
                return true;
            }

            if (m_enchantmentType == EnchantmentType.DefenseDown && m_target.enchantable.HasEnchantment(EnchantmentType.DefenseUp))
            {
                Demon.InterruptResult(new DisenchantResult(m_source, m_target, EnchantmentType.DefenseUp));
                return true;
            }

            if (m_enchantmentType == EnchantmentType.DefenseUp && m_target.enchantable.HasEnchantment(EnchantmentType.DefenseDown))
            {
                Demon.InterruptResult(new DisenchantResult(m_source, m_target, EnchantmentType.DefenseDown));
                return true;
            }

            if (m_enchantmentType == EnchantmentType.EvasionDown && m_target.enchantable.HasEnchantment(EnchantmentType.EvasionUp))
            {
                Demon.InterruptResult(new DisenchantResult(m_source, m_target, EnchantmentType.EvasionUp));
                return true;
            }

            if (m_enchantmentType == EnchantmentType.EvasionUp && m_target.enchantable.HasEnchantment(EnchantmentType.EvasionDown))
            {
                Demon.InterruptResult(new DisenchantResult(m_source, m_target, EnchantmentType.EvasionDown));
                return true;
            }

            if (m_enchantmentType == EnchantmentType.SpeedDown && m_target.enchantable.HasEnchantment(EnchantmentType.SpeedUp))
            {
                Demon.InterruptResult(new DisenchantResult(m_source, m_target, EnchantmentType.SpeedUp));
                return true;
            }

            if (m_enchantmentType == EnchantmentType.SpeedUp && m_target.enchantable.HasEnchantment(EnchantmentType.SpeedDown))
            {
                Demon.InterruptResult(new DisenchantResult(m_source, m_target, EnchantmentType.SpeedDown));
                return true;
            }

            // Held escalates through three tiers. The checks run in the order Held, HeldPlus,
            // HeldPlusPlus, and a target holding none of them keeps the request as plain Held.
            if (m_enchantmentType == EnchantmentType.Held)
            {
                // Unity's integer Random.Range excludes the upper bound, so roll is 1 to 100 and
                // roll <= N succeeds N times in 100.
                int roll = Random.Range(1, 101);

                // Increase if holding
                if (m_target.enchantable.HasEnchantment(EnchantmentType.Held))
                {
                    // There is a 66 in 100 chance to upgrade. On a failed roll the request stays
                    // Held, and ApplyEnchantment receives plain Held again for the existing Held.
                    if (roll <= 66)
                    {
                        m_enchantmentType = EnchantmentType.HeldPlus;

                        // The upgraded tier keeps the longer of the two durations. For example, a
                        // request of 3 against 5 remaining on Held becomes HeldPlus with duration
                        // 5; a request of 7 against 5 keeps 7.
                        if (m_duration < m_target.enchantable.GetEnchantmentDuration(EnchantmentType.Held))
                        {
                            m_duration = m_target.enchantable.GetEnchantmentDuration(EnchantmentType.Held);
                        }

                        // Removing the lower tier after the upgrade leaves the target with only
                        // the new tier instead of Held and HeldPlus together.
                        m_target.enchantable.RemoveEnchantment(EnchantmentType.Held);
                    }
                }
                // Increase if + holding
                else if (m_target.enchantable.HasEnchantment(EnchantmentType.HeldPlus))
                {
                    // There is a 43 in 100 chance to reach HeldPlusPlus, with the same duration
                    // carry-over and removal of the lower tier as above.
                    if (roll <= 43)
                    {
                        m_enchantmentType = EnchantmentType.HeldPlusPlus;

                        if (m_duration < m_target.enchantable.GetEnchantmentDuration(EnchantmentType.HeldPlus))
                        {
                            m_duration = m_target.enchantable.GetEnchantmentDuration(EnchantmentType.HeldPlus);
                        }

                        m_target.enchantable.RemoveEnchantment(EnchantmentType.HeldPlus);
                    }
                    else
                    {
                        // A failed roll turns the request into HeldPlus, so it lands on the
                        // existing HeldPlus rather than adding plain Held beside it.
                        m_enchantmentType = EnchantmentType.HeldPlus;
                    }
                }
                // Keep if already very tightly
                else if (m_target.enchantable.HasEnchantment(EnchantmentType.HeldPlusPlus))
                {
                    // At the top tier a further Held request is applied as HeldPlusPlus, with no
                    // roll.
                    m_enchantmentType = EnchantmentType.HeldPlusPlus;
                }
            }

            // Poison follows the same three-tier scheme as Held, with 50 and 25 in 100 as the
            // upgrade chances.
            if (m_enchantmentType == EnchantmentType.Poison)
            {
                int roll = Random.Range(1, 101);

                if (m_source.abilitySet != null && m_source.abilitySet.HasPassiveFlag(PassiveFlag.VileAlchemy))
                {
                    // A roll of -1 is at or below every threshold, so a source with VileAlchemy
                    // always upgrades an existing Poison or PoisonPlus.
                    roll = -1;
                }

                // Increase if poisoned
                if (m_target.enchantable.HasEnchantment(EnchantmentType.Poison))
                {
                    // Half of re-poisonings upgrade to PoisonPlus, keeping the longer duration and
                    // removing plain Poison; a failed roll applies plain Poison again.
                    if (roll <= 50)
                    {
                        m_enchantmentType = EnchantmentType.PoisonPlus;

                        if (m_duration < m_target.enchantable.GetEnchantmentDuration(EnchantmentType.Poison))
                        {
                            m_duration = m_target.enchantable.GetEnchantmentDuration(EnchantmentType.Poison);
                        }

                        m_target.enchantable.RemoveEnchantment(EnchantmentType.Poison);
                    }
                }
                // Increase if + poisoned
                else if (m_target.enchantable.HasEnchantment(EnchantmentType.PoisonPlus))
                {
                    // There is a 25 in 100 chance to reach PoisonPlusPlus. Otherwise the request
                    // becomes PoisonPlus so it lands on the existing tier.
                    if (roll <= 25)
                    {
                        m_enchantmentType = EnchantmentType.PoisonPlusPlus;

                        if (m_duration < m_target.enchantable.GetEnchantmentDuration(EnchantmentType.PoisonPlus))
                        {
                            m_duration = m_target.enchantable.GetEnchantmentDuration(EnchantmentType.PoisonPlus);
                        }

                        m_target.enchantable.RemoveEnchantment(EnchantmentType.PoisonPlus);
                    }
                    else
                    {
                        m_enchantmentType = EnchantmentType.PoisonPlus;
                    }
                }
                // Keep if already very poisoned
                else if (m_target.enchantable.HasEnchantment(EnchantmentType.PoisonPlusPlus))
                {
                    // A target already at PoisonPlusPlus receives PoisonPlusPlus again, with no
                    // roll.
                    m_enchantmentType = EnchantmentType.PoisonPlusPlus;
                }
            }

            // Resistance passives on the target halve the duration. Each passive checks a
            // different set of resistance categories and an enchantment has one category, so at
            // most one halving applies. The category is looked up after escalation, so an upgrade
            // to PoisonPlus is judged by PoisonPlus's category.
            if (m_target.abilitySet != null)
            {
                // Types listed in k_loseATurnEnchantments skip every halving and keep their full
                // duration.
                if (!Enchantable.k_loseATurnEnchantments.Contains(m_enchantmentType))
                {
                    if (m_target.abilitySet.HasPassiveFlag(PassiveFlag.IronHeart) && Enchantable.k_enchantmentResistanceTypes[(int)m_enchantmentType] == ResistanceType.Body)
                    {
                        // Integer arithmetic rounds down: 5 becomes 250 / 100 = 2, and 1 becomes
                        // 0.
                        m_duration = m_duration * 50 / 100;
                    }

                    if (m_target.abilitySet.HasPassiveFlag(PassiveFlag.IronMind) && Enchantable.k_enchantmentResistanceTypes[(int)m_enchantmentType] == ResistanceType.Mind)
                    {
                        m_duration = m_duration * 50 / 100;
                    }

                    // IronForm halves Matter enchantments except Harden, which keeps its full
                    // duration even on an IronForm target.
                    if (m_target.abilitySet.HasPassiveFlag(PassiveFlag.IronForm) && Enchantable.k_enchantmentResistanceTypes[(int)m_enchantmentType] == ResistanceType.Matter && m_enchantmentType != EnchantmentType.Harden)
                    {
                        m_duration = m_duration * 50 / 100;
                    }

                    // IronSpirit covers both the Light and the Dark category.
                    if (m_target.abilitySet.HasPassiveFlag(PassiveFlag.IronSpirit))
                    {
                        if (Enchantable.k_enchantmentResistanceTypes[(int)m_enchantmentType] == ResistanceType.Light || Enchantable.k_enchantmentResistanceTypes[(int)m_enchantmentType] == ResistanceType.Dark)
                        {
                            m_duration = m_duration * 50 / 100;
                        }
                    }

                    if (m_target.abilitySet.HasPassiveFlag(PassiveFlag.IronWill) && Enchantable.k_enchantmentResistanceTypes[(int)m_enchantmentType] == ResistanceType.Debuff)
                    {
                        m_duration = m_duration * 50 / 100;
                    }

                    // IronCore covers the Fire, Ice and Electricity categories together.
                    if (m_target.abilitySet.HasPassiveFlag(PassiveFlag.IronCore))
                    {
                        if (Enchantable.k_enchantmentResistanceTypes[(int)m_enchantmentType] == ResistanceType.Fire || Enchantable.k_enchantmentResistanceTypes[(int)m_enchantmentType] == ResistanceType.Ice || Enchantable.k_enchantmentResistanceTypes[(int)m_enchantmentType] == ResistanceType.Electricity)
                        {
                            m_duration = m_duration * 50 / 100;
                        }
                    }
                }
            }

            // ApplyEnchantment decides the outcome. Not applied (no enchantment type, or no stacking
            // rule for it) ends processing with no effects and no message; Stone clears Harden only
            // if it actually reached the target.
            EnchantmentResult result = m_target.enchantable.ApplyEnchantment(m_enchantmentType, m_source, m_duration);

            if (result == EnchantmentResult.NotApplied)
            {
                return true;
            }

            if (m_enchantmentType == EnchantmentType.Stone && m_target.enchantable.HasEnchantment(EnchantmentType.Harden))
            {
                m_target.enchantable.RemoveEnchantment(EnchantmentType.Harden);
            }

            {
                // The status animation is looked up for Applied, DurationExtended and Bounced
                // alike and placed on the target. Positioning is skipped if Get returned null.
                Vfx vfx = CommonVfxSet.Get(k_enchantBuffVfx[(int)m_enchantmentType]);

                if (vfx != null)
                {
                    vfx.position = m_target.position;
                }

                // Only a fresh application adds the floating text. An extension or a bounce shows
                // the status animation alone.
                if (result == EnchantmentResult.Applied)
                {
                    Vfx vfx2 = CommonVfxSet.Get(k_enchantTextVfx[(int)m_enchantmentType]);

                    if (vfx2 != null)
                    {
                        vfx2.position = m_target.position;
                    }

                    // Both animations go to Demon in one ActivateMultipleVfxResult, so they are
                    // activated as a single result rather than as two.
                    Demon.InterruptResult(new ActivateMultipleVfxResult(new Vfx[] { vfx, vfx2 }));
                }
                else
                {
                    Demon.InterruptResult(new ActivateVfxResult(vfx));
                }
            }

            // A bounce stops after its animation: no level reaction and no log message.
            if (result == EnchantmentResult.Bounced)
            {
                return true;
            }

            // Tells the active level about the affliction according to the enchantment's
            // resistance category, passing source and target. Light and Dark share one reaction
            // type.
            switch (Enchantable.k_enchantmentResistanceTypes[(int)m_enchantmentType])
            {
                case ResistanceType.Body:
                    Demon.activeLevel.ReactTo(ReactionType.FriendlyBodyAfflicted, m_source, m_target);
                    break;
                case ResistanceType.Debuff:
                    Demon.activeLevel.ReactTo(ReactionType.FriendlyDebuffAfflicted, m_source, m_target);
                    break;
                case ResistanceType.Light:
                    Demon.activeLevel.ReactTo(ReactionType.FriendlyLightDarkAfflicted, m_source, m_target);
                    break;
                case ResistanceType.Dark:
                    Demon.activeLevel.ReactTo(ReactionType.FriendlyLightDarkAfflicted, m_source, m_target);
                    break;
                case ResistanceType.Matter:
                    Demon.activeLevel.ReactTo(ReactionType.FriendlyMatterAfflicted, m_source, m_target);
                    break;
                case ResistanceType.Mind:
                    Demon.activeLevel.ReactTo(ReactionType.FriendlyMindAfflicted, m_source, m_target);
                    break;
                // Categories without a case here, such as Fire, Ice and Electricity, trigger no
                // reaction.
                default:
                    break;
            }

            // The log line is built from actionText. A type that leaves it empty for this result
            // ends at the empty check below with no message.
            string actionText = string.Empty;
            string messageEnding = string.Empty;
            // Set for beneficial types. It flips the colour choice below, so a buff on an enemy is
            // shown as a caution and a buff on the player's side is shown as good.
            bool positiveInversion = false;
            // Set for severe types. On the player entity itself it raises the message from Caution
            // to Warning.
            bool magnifiedMessage = false;

            // Most cases set text only for Applied and DurationExtended, so any other result value
            // leaves actionText empty and writes no message. Distrust, Stun, Shock and Heroism set
            // their text whatever the result.
            switch (m_enchantmentType)
            {
                case EnchantmentType.Infection:
					if (result == EnchantmentResult.Applied)
					{
						actionText = "are infected";
					}
					else if (result == EnchantmentResult.DurationExtended)
					{
						actionText = "will be infected longer";
					}
					break;
                case EnchantmentType.EvasionDown:
                    // The player is described from the inside with "feel" and other entities from
                    // the outside with "look"; the extension texts differ in the same way.
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "feel less evasive";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "feel like you will be less evasive longer";
                        }
                    }
                    else
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "look less evasive";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be less evasive longer";
                        }
                    }
                    break;
                case EnchantmentType.Distrust:
                    // Distrust gets the same text for fresh and extended applications and is
                    // marked beneficial for colouring.
                    actionText = "look surly";
                    positiveInversion = true;
                    break;
                case EnchantmentType.AccuracyDown:
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "feel less accurate";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "feel like you will be less accurate longer";
                        }
                    }
                    else
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "look less accurate";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be less accurate longer";
                        }
                    }
                    break;
                case EnchantmentType.Stun:
                    // Stun's text does not distinguish a fresh application from an extension, and
                    // it is always magnified.
                    actionText = "are stunned";
                    magnifiedMessage = true;
                    break;
                case EnchantmentType.EvasionUp:
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "feel more evasive";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "feel like you will be more evasive longer";
                        }
                    }
                    else
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "look more evasive";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be more evasive longer";
                        }
                    }
                    positiveInversion = true;
                    break;
                case EnchantmentType.Chill:
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "feel cold";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "feel like you will be cold longer";
                        }
                    }
                    else
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "start shivering";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be shivering longer";
                        }
                    }
                    break;
                case EnchantmentType.Shock:
                    actionText = "are shocked";
                    magnifiedMessage = true;
                    break;
				case EnchantmentType.Ignite:
					if (result == EnchantmentResult.Applied)
					{
						actionText = "are set on fire";
					}
					else if (result == EnchantmentResult.DurationExtended)
					{
						actionText = "will be burning longer";
					}
					break;
                case EnchantmentType.AccuracyUp:
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "feel more accurate";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "feel like you will be more accurate longer";
                        }
                    }
                    else
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "look more accurate";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be more accurate longer";
                        }
                    }
                    positiveInversion = true;
                    break;
                case EnchantmentType.Poison:
                    if (result == EnchantmentResult.Applied)
                    {
                        actionText = "are poisoned";
                    }
                    else if (result == EnchantmentResult.DurationExtended)
                    {
                        actionText = "will be poisoned longer";
                    }
                    break;
                case EnchantmentType.OffenseUp:
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "feel more powerful";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "feel like you will be more powerful longer";
                        }
                    }
                    else
                    {
						if (result == EnchantmentResult.Applied)
                        {
                            actionText = "look more powerful";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be more powerful longer";
                        }
                    }
                    positiveInversion = true;
                    break;
                case EnchantmentType.OffenseDown:
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "feel weaker";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "feel like you will be weaker longer";
                        }
                    }
                    else
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "look weaker";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be weaker longer";
                        }
                    }
                    break;
                case EnchantmentType.DefenseUp:
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "feel protected";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "feel like you will be protected longer";
                        }
                    }
                    else
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "look protected";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be protected longer";
                        }
                    }
                    positiveInversion = true;
                    break;
                case EnchantmentType.DefenseDown:
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "feel vulnerable";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "feel like you will be vulnerable longer";
                        }
                    }
                    else
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "look vulnerable";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be vulnerable longer";
                        }
                    }
                    break;
                case EnchantmentType.Regen:
                    if (result == EnchantmentResult.Applied)
                    {
                        actionText = "begin to regenerate";
                    }
                    else if (result == EnchantmentResult.DurationExtended)
                    {
                        actionText = "will regenerate longer";
                    }
                    positiveInversion = true;
                    break;
                case EnchantmentType.Guilt:
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "feel guilty";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be guilty longer";
                        }
                    }
                    else
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "look guilty";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be guilty longer";
                        }
                    }
                    break;
                case EnchantmentType.Pariah:
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "feel isolated";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be a pariah longer";
                        }
                    }
                    else
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "look worried";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be a pariah longer";
                        }
                    }
                    break;
                case EnchantmentType.Sleep:
                    if (result == EnchantmentResult.Applied)
                    {
                        actionText = "fall asleep";
                    }
                    else if (result == EnchantmentResult.DurationExtended)
                    {
                        actionText = "will be asleep longer";
                    }
                    magnifiedMessage = true;
                    break;
                case EnchantmentType.Panic:
                    if (result == EnchantmentResult.Applied)
                    {
                        actionText = "lose control";
                    }
                    else if (result == EnchantmentResult.DurationExtended)
                    {
                        actionText = "will be panicking longer";
                    }
                    magnifiedMessage = true;
                    break;
                case EnchantmentType.PoisonPlus:
                    if (result == EnchantmentResult.Applied)
                    {
                        actionText = "are badly poisoned";
                    }
                    else if (result == EnchantmentResult.DurationExtended)
                    {
                        actionText = "will be badly poisoned longer";
                    }
                    // PoisonPlus and PoisonPlusPlus are magnified while plain Poison is not, so
                    // only the stronger tiers can reach Warning.
                    magnifiedMessage = true;
                    break;
                case EnchantmentType.PoisonPlusPlus:
                    if (result == EnchantmentResult.Applied)
                    {
                        actionText = "are terribly poisoned";
                    }
                    else if (result == EnchantmentResult.DurationExtended)
                    {
                        actionText = "will be terribly poisoned longer";
                    }
                    magnifiedMessage = true;
                    break;
                case EnchantmentType.SpeedUp:
                    if (result == EnchantmentResult.Applied)
                    {
                        actionText = "speed up";
                    }
                    else if (result == EnchantmentResult.DurationExtended)
                    {
                        actionText = "will be sped up longer";
                    }
                    positiveInversion = true;
                    break;
                case EnchantmentType.SpeedDown:
                    if (result == EnchantmentResult.Applied)
                    {
                        actionText = "slow down";
                    }
                    else if (result == EnchantmentResult.DurationExtended)
                    {
                        actionText = "will be slow longer";
                    }
                    magnifiedMessage = true;
                    break;
                case EnchantmentType.Mended:
                    // Mended and Agony set no text, so after the animation and any level reaction
                    // they end at the empty-text check with no log message.
                    actionText = string.Empty;
                    break;
                case EnchantmentType.Agony:
                    actionText = string.Empty;
                    break;
                case EnchantmentType.Heroism:
                    // Heroism's text ignores the result, so an extension is reported the same as a
                    // fresh gain.
                    if (m_target is Player)
                    {
                        actionText = "feel much more powerful";
                    }
                    else
                    {
                        actionText = "look much more powerful";
                    }
                    positiveInversion = true;
                    break;
                case EnchantmentType.Charm:
					if (result == EnchantmentResult.Applied)
					{
						actionText = "are charmed";
					}
					else if (result == EnchantmentResult.DurationExtended)
					{
						actionText = "will be charmed longer";
					}
					magnifiedMessage = true;
					break;
                case EnchantmentType.Mute:
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "fall silent";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be silent longer";
                        }
                    }
                    else
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "fall silent";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be silent longer";
                        }
                    }
                    // Mute is magnified only when the target is the player and the player's
                    // ability set reports mutableActives above zero. On anyone else it stays an
                    // ordinary message.
                    if (m_target is Player && Demon.player.abilitySet.mutableActives > 0)
                    {
                        magnifiedMessage = true;
                    }
                    break;
                case EnchantmentType.Hex:
                    if (m_target is Player)
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "feel frail";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be frail longer";
                        }
                    }
                    else
                    {
                        if (result == EnchantmentResult.Applied)
                        {
                            actionText = "cringe";
                        }
                        else if (result == EnchantmentResult.DurationExtended)
                        {
                            actionText = "will be frail longer";
                        }
                    }
                    magnifiedMessage = true;
                    break;
                case EnchantmentType.Paralyze:
                    if (result == EnchantmentResult.Applied)
                    {
                        actionText = "are paralyzed";
                    }
                    else if (result == EnchantmentResult.DurationExtended)
                    {
                        actionText = "will be paralyzed longer";
                    }
                    magnifiedMessage = true;
                    break;
                case EnchantmentType.Held:
                    if (result == EnchantmentResult.Applied)
                    {
                        actionText = "are restrained";
                    }
                    else if (result == EnchantmentResult.DurationExtended)
                    {
                        actionText = "will be restrained longer";
                    }
                    break;
				case EnchantmentType.HeldPlus:
					if (result == EnchantmentResult.Applied)
					{
						actionText = "are tightly restrained";
					}
					else if (result == EnchantmentResult.DurationExtended)
					{
						actionText = "will be tightly restrained longer";
					}
					break;
				case EnchantmentType.HeldPlusPlus:
					if (result == EnchantmentResult.Applied)
					{
						actionText = "are completely restrained";
					}
					else if (result == EnchantmentResult.DurationExtended)
					{
						actionText = "will be completely restrained longer";
					}
					// Among the Held tiers only HeldPlusPlus sets magnifiedMessage; Held and
					// HeldPlus log at ordinary severity.
					magnifiedMessage = true;
					break;
                case EnchantmentType.Blind:
                    if (result == EnchantmentResult.Applied)
                    {
                        actionText = "are blinded";
                    }
                    else if (result == EnchantmentResult.DurationExtended)
                    {
                        actionText = "will be blinded longer";
                    }

                    // The target is registered with SightTracker for both a fresh application and
                    // an extension, before the message is written.
                    SightTracker.RegisterForUpdate(m_target as Character);

                    if (m_target is Player)
                    {
                        // When the player is blinded, sight is recomputed for everyone at once.
                        // The level is then redrawn around the player's position after the
                        // renderer's remembered last position is cleared.
                        SightTracker.UpdateAllSight();

                        Demon.legoRendererGrid.ClearLastRenderPosition();
                        Demon.legoRendererGrid.RenderLevel(Demon.activeLevel, m_target.position);
                    }
                    magnifiedMessage = true;
                    break;
				case EnchantmentType.Melting:
					if (result == EnchantmentResult.Applied)
					{
						actionText = "begin to melt";
					}
					else if (result == EnchantmentResult.DurationExtended)
					{
						actionText = "will be melting longer";
					}
					break;
				case EnchantmentType.Harden:
					if (result == EnchantmentResult.Applied)
					{
						actionText = "are turning to stone";
					}
					else if (result == EnchantmentResult.DurationExtended)
					{
						actionText = "will be turning to stone longer";
					}
					magnifiedMessage = true;
					break;
				case EnchantmentType.Stone:
					if (result == EnchantmentResult.Applied)
					{
						actionText = "are petrified";
					}
					else if (result == EnchantmentResult.DurationExtended)
					{
						actionText = "will be petrified longer";
					}
					magnifiedMessage = true;
					break;
            }

            // No text means no message. The enchantment, animation and level reaction have already
            // happened by this point.
            if (actionText == string.Empty)
            {
                return true;
            }

            // Caution or Warning is used when the effect is bad for the player's side: a harmful
            // type on a Player-faction target, or a beneficial type on any other target. For
            // example, OffenseUp on an enemy has positiveInversion set and a non-Player faction,
            // so it logs as Caution. OffenseDown on the same enemy logs as Good.
            if (((m_target.faction == Faction.Player) && !positiveInversion) || (m_target.faction != Faction.Player && positiveInversion))
            {
                // Warning with the extra flag is reserved for magnified messages about the player
                // entity itself. A magnified message about another Player-faction entity stays
                // Caution.
                if (magnifiedMessage && m_target == Demon.player)
                {
                    MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, actionText, "!", messageEnding, string.Empty), MessageColor.Warning, true);
                }
                else
                {
                    MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, actionText, "!", messageEnding, string.Empty), MessageColor.Caution, false);
                }
            }
            else
            {
                // Good covers harmful types on non-Player-faction targets and beneficial types on
                // Player-faction targets.
                MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_target, null, actionText, "!", messageEnding, string.Empty), MessageColor.Good, false);
            }
        }

        // Also reached directly when the target is dead or has no enchantable component.
        return true;
    }
}
