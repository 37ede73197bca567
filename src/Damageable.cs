using System;
using System.Xml;
using UnityEngine;

[AddComponentMenu("Entity/Components/Damageable")]
public class Damageable : EntityComponent
{
    public const int k_baseRecycleGain = 201;
    public const int k_uniqueRecycleGain = 50;
    
    public const int k_healthCautionLevel = 67;
    public const int k_healthWarningLevel = 40;

    public const int k_healthDemonPreservationLevel = 40;

#region Private Data
    protected const int k_maximumHealthRegenMultiplier = 66;

    public const int k_maximumHealthModifierLimit = 33;

    protected const int k_normalRegenerationMultiplier = 100;

    protected static readonly IVector2[] k_healthBarAtlasCoords = new IVector2[10]
    {
        new IVector2(3, 3),
        new IVector2(2, 1), 
        new IVector2(1, 1), 
        new IVector2(0, 3), 
        new IVector2(0, 2), 
        new IVector2(0, 1), 
        new IVector2(3, 0), 
        new IVector2(2, 0),
        new IVector2(1, 0), 
        new IVector2(0, 0)
    };

    protected int m_maximumHealthModifier = 0;
    protected int m_regenProgress = 0;
    protected int m_summonerWarningTimeout;
    
    protected int m_health = 24;
    protected int m_maximumHealth = 24;
    
#endregion

#region Main Interface
    public int basePercentHealth
    {
        get
        {
            return (health * 100 / m_maximumHealth);
        }
    }

    public bool fullHealth
    {
        get
        {
            return (health == maximumHealth);
        }
    }

    /// <summary>
    /// Gets or sets the health
    /// This property represents the entities actual health value
    /// </summary>
    public int health
    {
        get
        {
            return m_health;
        }
        set
        {
            // An unchanged value skips the bar update. Other values are clamped to
            // 0..maximumHealth.
            if (m_health == value)
                return;
            
            if (value < 0)
                m_health = 0;
            else if (value > maximumHealth)
                m_health = maximumHealth;
            else
                m_health = value;
            
            UpdateHealthBar();
        }
    }

    /// <summary>
    /// This value represents the entity's maximum health as determined by its resistances and attributes.
    /// As such, this property may be under or over the actual total maximum health value.
    /// </summary>
    public int baseMaximumHealth
    {
        get { return m_maximumHealth; }
    }

    /// <summary>
    /// Represents this entity's maximum health value, including attribute, resistance and timed modifiers.
    /// </summary>
    public int maximumHealth
    {
        get { return m_maximumHealth + m_maximumHealthModifier; }
    }
    
    public int maximumHealthModifier
    {
        get { return m_maximumHealthModifier; }
    }

    public bool maximumHealthModifierAtMaximum
    {
        get { return m_maximumHealthModifier >= m_maximumHealth * k_maximumHealthModifierLimit / k_normalRegenerationMultiplier; }
    }

    /// <summary>
    /// The inverse of percentMaximumHealth. This represents the percentage of this entities maximum health that's actually available.
    /// </summary>
    public int percentHealth
    {
        get
        {
            if (maximumHealth > 0)
                return (health * 100 + maximumHealth - 1) / maximumHealth;
            else
                return 0;
        }
    }

    /// <summary>
    /// The percentage of this entities maximum health that's actually available as an entity.
    /// This property is used more for descriptive text than direct gameplay calculations.
    /// </summary>
    public int percentMaximumHealth
    {
        get
        {
            if (maximumHealth > 0)
                return (maximumHealth * 100 + baseMaximumHealth - 1) / baseMaximumHealth;
            else
                return 0;
        }
    }    
    
    public int baseRecycleGain
    {
        get
        {
            int recycleGain = 0;
            if (entity.attributes != null)
            {
                // Summon gold based on the level of the entity.
                recycleGain = entity.attributes.startingLevel * k_baseRecycleGain;
            }

            if (entity.unique)
                recycleGain += recycleGain * k_uniqueRecycleGain / k_normalRegenerationMultiplier;

            return recycleGain;
        }
    } 

    public void AdjustMaximumHealthModifier(Entity source, int amount, bool adjustHealth, bool forbidZeroCross = false)
    {
        int healthDelta = 0;
        
        // Store old maximum health for comparison later
        int oldMaximumHealth = maximumHealth;
        
        // When amount is less than zero...
        if (amount < 0)
        {
            // If zero cross is forbidden, then don't go under a maximumhealthmodifier of 0
            if (forbidZeroCross && amount < m_maximumHealthModifier * -1)
                amount = m_maximumHealthModifier * -1;
            
            // ... Adjust maximum health by subtracting the supplied value
            m_maximumHealthModifier = m_maximumHealthModifier + amount;
            
            // If maximumHealth is zero or less...
            if (maximumHealth <= 0)
            {
                // Force maximum health to 0
                m_maximumHealthModifier = -1 * m_maximumHealth;
                health = 0;
                
                // Announce death
                Demon.InterruptResult(new DeathResult(source,entity));
                
                // We're done. No need to do stuff for this entity anymore.
                return;
            }
            
            // Calculate difference between old maximum health and new maximum health
            healthDelta = maximumHealth - oldMaximumHealth;
            
            // Adjust the entities health by HP lost.
            if (adjustHealth && healthDelta != 0)
                Damage(source, healthDelta * -1, false, true);
            
            // If health is greater than maximum health... (if the player dons a hearty pendant, his HP cannot surpass
            //  his max HP)
            if (health > maximumHealth)
            {
                // Set it to its new maximum
                health = maximumHealth;
            }
        }

        // Same for when amount is greater than 0
        else if (amount > 0)
        {
            // If zero cross is forbidden, and maximum health modifier is > 0 (meaning maximum health modifier was originally
            //  > 0 after adjusting), then return, no adjustment because we don't want to surpass 0
            if (forbidZeroCross && m_maximumHealthModifier > 0)
                return;
            
            // If zero cross is forbidden, then don't go above 0
            if (forbidZeroCross && amount > m_maximumHealthModifier * -1)
                amount = m_maximumHealthModifier * -1;
            
            // ... Adjust it
            m_maximumHealthModifier = m_maximumHealthModifier + amount;
            
            // ... Ensure this value is valid
            if (m_maximumHealthModifier >= (m_maximumHealth * k_maximumHealthModifierLimit / k_normalRegenerationMultiplier))
                m_maximumHealthModifier = (m_maximumHealth * k_maximumHealthModifierLimit / k_normalRegenerationMultiplier);
            
            // ... Calculate difference between old maximumhealth and new maximumhealth
            healthDelta = maximumHealth - oldMaximumHealth;
            
            // ... And adjust health by HP gained
            if (adjustHealth && healthDelta != 0)
                Heal(healthDelta, true);
        }
    

        // Update the UI
        if (healthDelta != 0 && !adjustHealth)
            UpdateHealthBar();  
    }
    
    /// <summary>
    /// Seeds and calculates the max health of this entity based on a number of factors.
    /// </summary>
    public int CalculateMaximumHealth(int previewHealthStatModifier = 0, int previewResistanceHealthModifier = 0,
        int previewVitalityModifier = 0)
    {
        int healthTotal = 0;

        // Step 1.
        // Get health contribution from level
        if (entity.attributes != null)
        {
            // add Health from our level
            healthTotal = entity.attributes.currentLevel * 275 / k_normalRegenerationMultiplier;

            // Preview values are applied to the attributes only while the derived health stat is
            // read, then undone with the same condition, so the attributes end unchanged.
            if (previewVitalityModifier != 0 || previewHealthStatModifier != 0)
            {
                // apply temp values to the vitality stat

                entity.attributes.healthModifier += previewHealthStatModifier;
                entity.attributes.AdjustPrimaryStat(PrimaryStat.Vitality, previewVitalityModifier);
            }

            healthTotal = healthTotal * entity.attributes.GetDerivedStatValue(DerivedStat.Health) / k_normalRegenerationMultiplier;
            
            if (previewVitalityModifier != 0 || previewHealthStatModifier != 0)
            {
                // remove temp values from the vitality stat

                entity.attributes.healthModifier -= previewHealthStatModifier;
                entity.attributes.AdjustPrimaryStat(PrimaryStat.Vitality, -1 * previewVitalityModifier);
            }
        }
        else
        {
            healthTotal = 24;
        }

        // Apply resistance modifier

        if (entity.resistances != null && entity.resistances.appliesHealthModifier)
        {
            // Scales by (100 + modifier + preview) / 100; preview resistance counts only when
            // resistances apply.
            healthTotal = healthTotal * (k_normalRegenerationMultiplier + entity.resistances.healthModifier + previewResistanceHealthModifier) /
                          k_normalRegenerationMultiplier;
            // Note, healthModifier is a percentage in the form of '150'
        }

        return healthTotal;
    }
    
    public void Damage(Entity source, int amount, bool drainBonusMaxHP, bool forceSummonerWarnings = false)
    {
        // A dead entity ignores further damage, so its death is not announced twice.
        if (health <= 0 || amount <= 0)
            return;

        // Need to also keep track of HP drained
        // If health - amount is 0 or less
        if ((this.entity is Summoner) && (health - amount <= 0))
        {
            //Calculate amount of HP 'lost'. In the case of insufficient damage, the issue is that amount is greater
            //  than we actually lost.
            int actualLo = 1 + ((health - amount) * -1);

            //
            // DEVNOTE: 
            // What if amount is insanely high? HP will actually exceed the amount we'd otherwise get from
            //  percentHealing as seen below
            //
            
            // Calculate HP we'd otherwise have from precentHealing
            int hpPerc = actualLo * 2;
            
            // Don't let percentHealing go over maxHP. It probably wouldn't go over but we can't hurt to check
            if (hpPerc < maximumHealth)
            {
                // set health to 1
                health = 1;
                // remove twice the HP lost from maximum health
                AdjustMaximumHealthModifier(source, hpPerc * -1, false);
                
                // if this is the first summoner warning this level, print a warning message
                if (forceSummonerWarnings || m_summonerWarningTimeout <= 0)
                {
                    if (this.entity is Player)
                    {
                        Demon.InterruptResult(new MessageResult("Your relic struggles to keep you alive!", MessageColor.Warning, true));
                    }
                    else
                    {
                        Demon.InterruptResult(new MessageResult(
                            "The summoner's relic struggles to keep them alive!", MessageColor.Caution));
                    }
                    
                    if(!forceSummonerWarnings)
                        m_summonerWarningTimeout = 10;
                }
            }
            else
            {                                
                // not enough HP to enter percent healing. set HP to 0 and proceed to death result
                health -= amount;
                // Drives maximum health to exactly 0, so AdjustMaximumHealthModifier announces the
                // DeathResult; the return keeps the stable and death checks below from announcing
                // a second one.
                AdjustMaximumHealthModifier(source, (baseMaximumHealth + maximumHealthModifier) * -1, false);
                return;
            }
        }
        else
        {
            // Not a summoner, just take damage as usual
            health -= amount;
        }

        // If this entity has bonus maximum HP...
        if (m_maximumHealthModifier > 0 && drainBonusMaxHP)
        {
            // Take off around 1/3rd of the HP taken off always.
            int hpToDrain = amount / 3;
            
            // This guarantees max drain being the max bonus we get
            if (hpToDrain > m_maximumHealthModifier)
            {
                hpToDrain = m_maximumHealthModifier;
            }
            
            // Apply changes
            // Don't adjust health (obviously)
            AdjustMaximumHealthModifier(source, hpToDrain * -1, false);
        }
        
        // If health is 0...
        if (health <= 0)
        {
            health = 0;

            #region mark: Summoner code
            
            // New: Need to check if we have a summoner. If so, someone was possessed by somebody.
            Summoner leader = null;
            if (this.entity.aiController != null)
                leader = this.entity.aiController.leader as Summoner;
             
            // For leader, check if we were in his stable
            if (leader != null && leader.StableContains(entity as Character))
            {
                // do something to announce, "Player melee killed zombie, should summon back
                Demon.InterruptResult(new PreserveDemonResult(source, leader, entity));
            }
            else
            #endregion
            {
                Demon.InterruptResult(new DeathResult(source, entity));
            }   
        }
    } 
    #endregion

    #region mark: End of Turn Stuff 
    public int GetCurrentRegenerationRate()
    {
        // Get base regen
        int regenRate = k_normalRegenerationMultiplier;

        // Start counting regen we're not supposed to get
        int subtractedRegen = 0;

        // Step 0.1
        // fetch regen bonus from brands
        if (entity.brandable != null)
        {
            regenRate += entity.brandable.GetBrandEffectValue(BrandEffect.HPRegen);
        }

        // Step 0.2
        if (entity.enchantable != null)
        {
            // fetch regen bonus from regen enchanmtents
            if (entity.enchantable.HasEnchantment(EnchantmentType.Regen))
                regenRate += 1000;

            // fetch negative regen from poison enchantments
            if (entity.enchantable.HasEnchantment(EnchantmentType.Poison))
                subtractedRegen += 600;
            else if (entity.enchantable.HasEnchantment(EnchantmentType.PoisonPlus))
                subtractedRegen += 1200;
            else if (entity.enchantable.HasEnchantment(EnchantmentType.PoisonPlusPlus))
                subtractedRegen += 1800;

            // fetch negative regen from ignite
            if (entity.enchantable.HasEnchantment(EnchantmentType.Ignite))
                subtractedRegen += 600;

            // fetch negative regen from melting
            if (entity.enchantable.HasEnchantment(EnchantmentType.Melting))
                subtractedRegen += 600;
        }

        // Potentially get bonus regen from other sources

        if (entity.abilitySet != null)
        {
            if (entity.abilitySet.HasPassiveFlag(PassiveFlag.Warmth))
                regenRate += PassiveBenefit.GetWarmthBonusForEntity(entity) * 10;
            
            if (entity.abilitySet != null && entity.abilitySet.HasPassiveFlag(PassiveFlag.BrightBlood))
                regenRate += 200;

            if (entity.abilitySet.HasPassiveFlag(PassiveFlag.Malleable))
                regenRate = (regenRate * 125) / k_normalRegenerationMultiplier;
        }

        // Subtract subtracted regen from base
        if (entity.enchantable != null)
        {
            // ... If there is an infection ...or melting... or ignite...
            if (entity.enchantable.HasEnchantment(EnchantmentType.Infection) ||
                entity.enchantable.HasEnchantment(EnchantmentType.Melting) ||
                entity.enchantable.HasEnchantment(EnchantmentType.Ignite))
                regenRate = 0; // ... Entity does not get to have normal HP regen.
        }
        
        int netRegen = regenRate - subtractedRegen;

        // This entity cannot overheal.
        if (health >= maximumHealth)
        {
            // If we have a positive net
            if (netRegen > 0 && health == maximumHealth)
            {
                // Don't accumulate
                netRegen = 0;
            }
        }
 
        return netRegen;
    }

    // Run from end of turn. Do things like accumulate HP, boost HP back to normal, and decrement brand cooldowns.
    public void ElapseGameTick()
    {
        // Decrement summonerWarningTimeout
        if (m_summonerWarningTimeout > 0)
            m_summonerWarningTimeout--;
        
        // Always reset the accumulation of regen if we're at max HP
        if (health >= maximumHealth && m_regenProgress > 0)
        {
            m_regenProgress = 0;
        }
        
        // Accumulate
        m_regenProgress += (baseMaximumHealth * GetCurrentRegenerationRate() / k_normalRegenerationMultiplier);
        
        // If accumulation surpasses the threshold...
        while (m_regenProgress > 1000)
        {
            // subtract a bit from the accumulation
            m_regenProgress -= 1000;

            // Heal 1 (maybe change this in the future?)
            Heal(1, true);

            // Make sure we didn't overheal
            if (health >= maximumHealth)
            {
                health = maximumHealth;
                m_regenProgress = 0;
            }
        }
        
        // If accumulation surpasses the threshold...
        while (m_regenProgress < -1000)
        {
            // subtract a bit from the accumulation
            m_regenProgress += 1000;

            // Damage by 1 (maybe change this in the future?)
            if (health > 1 || Demon.activeLevel.Contains(entity)) // If we're above 1, or were in the middle of a level
            Damage(null, 1, false, false);
        }
    }

    public int GetPercentOfBaseMaximumHealth(int percentage)
    {
        // Rounds up. Example: 10% of 24 gives (240 + 99) / 100 = 3.
        return (baseMaximumHealth * percentage + 99) / k_normalRegenerationMultiplier;
    }

    public int GetPercentOfMaximumHealth(int percentage)
    {
        return (maximumHealth * percentage + 99) / k_normalRegenerationMultiplier;
    }

    public void Heal(int amount, bool bypassInfection)
    {
        if (health >= maximumHealth)
            return;

        // If this entity has active infection applied to it, we should not heal the standard amount due to the infection's healing penalty.
        if (!bypassInfection && entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Infection))
        {
            health += Mathf.Max(0, amount * 0 / k_normalRegenerationMultiplier);
        }
        else
        {
            health += amount;
        }

        // Again... this shouldn't really be necessary, but this is a safeguard to make sure we don't overhea.
        if (health > maximumHealth)
        {
            health = maximumHealth;
        }
    }
    #endregion

    /// <summary>
    /// Seeds this entity with some values. This should only really be called after a maximum health modifier has been baked into the death component
    /// </summary>
    public void Initialize()
    {
        // Refreshes the base first so the bonus percentage is taken from the current maximum.
        UpdateFromAttributes();

        int bonusModifier = 0;
        
        if (entity.faction != Faction.Player && entity.abilitySet != null && entity.abilitySet.maximumHealthDrainer)
            bonusModifier += 20;
        
        Summoner summoner = this.entity as Summoner;

        // Only non-player summoners can ever be eaten
        if (summoner != null && this.entity as Player == null)
        {
            // We only gain health from summons if our summoner actually has consume demon upgrade, and at least four summons in the stable.
            if (summoner.HasUpgradeFlag(UpgradeFlag.ConsumeDemon) && (summoner.stableSize >= 4))
            {
                // Add in bonus modifier of five per saved demon in excess of 3.
                bonusModifier += ((summoner as Summoner).stableSize - 3) * 5;
            }
        }

        if (entity.captureable != null && (entity.captureable as TalkCaptureable) != null)
        {
            TalkCaptureable capt = entity.captureable as TalkCaptureable;
            foreach (DemandEntry entry in capt.demandEntryTable)
            {
                if (entry.demand as MaximumHealthDemand != null)
                {
                    bonusModifier += 5;
                    // Only the first maximum-health demand counts.
                    break;
                }
            }
        }

        if (entity.unique)
            bonusModifier = bonusModifier * 3 / 2;

        AdjustMaximumHealthModifier(entity, (maximumHealth * bonusModifier / k_normalRegenerationMultiplier), false);

        //Update the entity's current health to its maximum health
        health = maximumHealth;
    }

    public override void LoadFromXmlNode(XmlNode node)
    {
        foreach (XmlNode childNode in node.ChildNodes)
        {
            switch(childNode.Name)
            {
                case "health":
                    // Fields are set directly, skipping the clamping in the health setter. Missing
                    // elements keep their current values and unknown ones are ignored; text that
                    // is not a number makes Convert.ToInt32 throw.
                    m_health = Convert.ToInt32(childNode.InnerText);
                    break;
                case "maximumHealth":
                    m_maximumHealth = Convert.ToInt32(childNode.InnerText);
                    break;
                case "maximumHealthModifier":
                    m_maximumHealthModifier = Convert.ToInt32(childNode.InnerText);
                    break;
                case "regenProgress":
                    m_regenProgress = Convert.ToInt32(childNode.InnerText);
                    break;
            }
        }
        
        UpdateHealthBar();
    }

    /// <summary>
    /// Gradually restores maximum health.
    /// </summary>
    public void RestoreMaximumHealth(int levelPercentage)
    {
        int percentRestoration = levelPercentage;

        // Double the restoration if this entity has bright blood.
        if (entity.abilitySet != null && entity.abilitySet.HasPassiveFlag(PassiveFlag.BrightBlood))
        {
            // Adds the full amount again, doubling it.
            percentRestoration += percentRestoration * 100 / k_normalRegenerationMultiplier;
        }

        // If maximumhealth is negative, perform the bleed restore
        if (m_maximumHealthModifier < 0)
        { 
            // doesn't care about zero crossing, as we just want to go back up towards 0
            AdjustMaximumHealthModifier(null,
                Mathf.Max(1, ((percentRestoration * m_maximumHealth + 99) / k_normalRegenerationMultiplier) * k_maximumHealthRegenMultiplier /
                             k_normalRegenerationMultiplier), false, true);
        }
    }
    
    public override XmlNode SaveToXmlNode(XmlDocument document)
    {
        // Element names must match the cases in LoadFromXmlNode. The summoner warning timeout is
        // not saved.
        XmlNode node = document.CreateElement("Damageable");    
        XmlUtility.AddInnerTextNode(node, "health", m_health.ToString());
        XmlUtility.AddInnerTextNode(node, "maximumHealth", m_maximumHealth.ToString());
        XmlUtility.AddInnerTextNode(node, "maximumHealthModifier", m_maximumHealthModifier.ToString());
        XmlUtility.AddInnerTextNode(node, "regenProgress", m_regenProgress.ToString());
        
        return node;
    }

    /// <summary>
    /// Recalculates maximumhealth from attributes
    /// Checks over current maximum health modifier and ensures it's still valid.
    /// Applies maximum health modifier and current health changes.
    /// Use Changes to base attributes.
    /// </summary>
    public void UpdateFromAttributes()
    {
        // Store last health value
        int lastBaseMaximumHealth = m_maximumHealth;

        // Calculate new health values from attributes
        m_maximumHealth = CalculateMaximumHealth();
        // Make sure we store the ratio for proper deltas
        // Note that ratio may be negative
        int ratio = m_maximumHealth * 100 / lastBaseMaximumHealth;
        // Adjust MaximumHealthModifier both to account for ratio
        m_maximumHealthModifier = m_maximumHealthModifier * ratio / k_normalRegenerationMultiplier;
        // It's possible that our adjustment to MaximumHealthModifier would not reflect a correct calculation
        // As such, we will apply some error handling.
        if (ratio != 100 && m_maximumHealthModifier != 0)
        {
            // 'Bump' the MaximumHealthModifier down by 1.
            m_maximumHealthModifier--;
        }
        
        // MaximumHealthModifier may have driven our actual max health higher than what the above calcualted formula
        //  would give. As such, we cross-check m_maximumHealthModifier and clamp it:
         
        // Cannot exceed 33% of base max health
        if (m_maximumHealthModifier > m_maximumHealth * k_maximumHealthModifierLimit / k_normalRegenerationMultiplier)
        {
            m_maximumHealthModifier = (m_maximumHealth * k_maximumHealthModifierLimit / k_normalRegenerationMultiplier);
        }
        
        // Cannot drive max health to 0 or less
        if (m_maximumHealthModifier + m_maximumHealth <= 0)
        {
            // Force maximum health to 1
            m_maximumHealthModifier = (-1 * (m_maximumHealth - 1));
        }      
        
        // Make sure we haven't over-healed
        if (health > maximumHealth)
        {
            health = maximumHealth;
        }

        // Update the UI
        UpdateHealthBar();
    }
    
    protected void UpdateHealthBar()
    {
        Transform bar = transform.Find("HealthBar(Clone)");
        if (bar == null)
        {
            var prefab = Resources.Load("Prefabs/UI/Entity/HealthBar");
            // Created only on the first call; later calls find it by the clone name Unity gives an
            // instantiated prefab.
            GameObject barObject = (GameObject)UnityEngine.Object.Instantiate(prefab);
            Vector3 pos = transform.position;
            // Placed half a unit toward negative z from the entity.
            pos.z -= 0.5f;
            barObject.transform.position = pos;
            barObject.transform.parent = transform;
            bar = barObject.transform;
            // Copies the entity's renderer state so a hidden entity doesn't show its bar.
            barObject.GetComponent<Renderer>().enabled = this.GetComponent<Renderer>().enabled;
        }

        int realPercentHealth = percentHealth;
        SimpleSprite sprite = bar.GetComponent<SimpleSprite>();
        
        // The ones on the halves shouldn't be displayed, but logically should be there.
        if (realPercentHealth >= 100)
        {
            sprite.SetAtlasTile(k_healthBarAtlasCoords[0]);
        }
        else if (realPercentHealth <= 0)
        {
            sprite.SetAtlasTile(k_healthBarAtlasCoords[9]);
        }
        else
        {
            // Maps 1..99 percent onto tiles 8..1. Example: 14% gives (13 / 12.5) = 1, so tile 7,
            // and 99% gives 7, so tile 1. Tile 0 is only full health and tile 9 only 0%, which
            // percentHealth reaches only at 0 health.
            sprite.SetAtlasTile(k_healthBarAtlasCoords[8 - ((int)(Mathf.Max(0,realPercentHealth - 1)/12.5f))]);
        }
    }
    
    // Write number of hp: "999 / 999 "
    public void WriteHealthTotal(TextArea textArea, bool extendedVersion = false, int previewHealthModifier = 0,
        int previewResistanceHealthModifier = 0, int previewVitalityModifier = 0)
    {
        bool hasPreview = false;
        if (previewHealthModifier != 0 || previewResistanceHealthModifier != 0 || previewVitalityModifier != 0)
            hasPreview = true;

        string health = this.health.ToString();
        string totalHealth = this.maximumHealth.ToString();

        // Set colors
        if (basePercentHealth >= k_healthCautionLevel)
            textArea.SetTextColor(TextArea.k_defaultTextColor);
        else if (basePercentHealth >= k_healthWarningLevel)
            textArea.SetTextColor(new Color32(255, 224, 0, 255));
        else
        {
            if (this.health != 0)
                textArea.SetTextColor(ColorUtility.AlternateColors(new Color32(224, 0, 0, 255), TextArea.k_defaultTextColor, 0.25f));
            else
                textArea.SetTextColor(new Color32(224, 0, 0, 255));
        }

        textArea.Write(health.PadLeft(3));
        textArea.SetTextColor(TextArea.k_defaultTextColor);
        textArea.Write(" / ");

        // Set color for HP maximum section
        if (m_maximumHealthModifier == 0)
            textArea.SetTextColor(TextArea.k_defaultTextColor);
        else if (m_maximumHealthModifier < 0)
        {
            // A lost maximum is red at 0, flashes below 40% of base and is yellow otherwise; a
            // bonus is cyan.
            if (maximumHealth <= 0)
                textArea.SetTextColor(new Color32(255, 0, 0, 255));
            else if (percentMaximumHealth < k_healthDemonPreservationLevel)
                textArea.SetTextColor(ColorUtility.AlternateColors(new Color32(224, 0, 0, 255), TextArea.k_defaultTextColor, 0.25f));
            else
                textArea.SetTextColor(new Color32(255, 224, 0, 255));
        }
        else if (m_maximumHealthModifier > 0)
            textArea.SetTextColor(new Color32(64, 255, 255, 255));

        if (m_maximumHealthModifier == 0 && previewHealthModifier == 0 && previewResistanceHealthModifier == 0 && previewVitalityModifier == 0)
        {
            // Print Maximum Health number
            textArea.Write(totalHealth.PadLeft(3) + ' ');
        }
        else
        {
            if (extendedVersion)
            {
                if (m_maximumHealthModifier != 0)
                {
                    textArea.Write(totalHealth.PadLeft(3));
                    textArea.SetTextColor(TextArea.k_defaultTextColor);
                    // The extended form shows the base maximum in parentheses and, with a preview,
                    // the previewed base, green if higher and red if lower.
                    if (!hasPreview)
                       textArea.Write(" (" + m_maximumHealth + ") ");
                    else
                    {
                        textArea.Write(" (" + m_maximumHealth + ") ");
                        textArea.SetTextColor(TextArea.k_highlightTextColor);
                        textArea.Write("-> ");

                        int hpPreview = CalculateMaximumHealth(previewHealthModifier, previewResistanceHealthModifier,
                            previewVitalityModifier);
                        
                        if (hpPreview <= -1)
                            hpPreview = 1;

                        if (hpPreview + m_maximumHealthModifier > maximumHealth)
                            textArea.SetTextColor(new Color32(0, 255, 0, 255));
                        else if (hpPreview + m_maximumHealthModifier < maximumHealth)
                        {
                            textArea.SetTextColor(new Color32(255, 0, 0, 255));
                        }

                        textArea.Write("(" + hpPreview + ")");
                    }
                }
                else if(hasPreview)
                {
                    textArea.Write(totalHealth.PadLeft(3) + ' ');
                    textArea.SetTextColor(TextArea.k_highlightTextColor);
                    textArea.Write("-> ");

                    int hpPreview = CalculateMaximumHealth(previewHealthModifier, previewResistanceHealthModifier,
                        previewVitalityModifier);
                    
                    if (hpPreview <= -1)
                        hpPreview = 1;

                    if (hpPreview > maximumHealth)
                        textArea.SetTextColor(new Color32(0, 255, 0, 255));
                    else if (hpPreview < maximumHealth)
                        textArea.SetTextColor(new Color32(255, 0, 0, 255));

                    textArea.Write(CalculateMaximumHealth(previewHealthModifier, previewResistanceHealthModifier,
                        previewVitalityModifier).ToString());
                }
            }
            else
            {
                textArea.Write(totalHealth.PadLeft(3) + ' ');
            }
        }
    }

    public void SetMaximumHealthToZero()
    {
        // No DeathResult is announced here, unlike AdjustMaximumHealthModifier.
        m_maximumHealthModifier = baseMaximumHealth * -1;
        health = 0;
    }

    public void SetMaximumHealthToOne()
    {
        // The modifier goes first so maximumHealth is already 1 when health is set and not clamped
        // lower.
        m_maximumHealthModifier = baseMaximumHealth * -1 + 1;
        health = 1;
    }
}
