/*
 * Player is the Summoner the user controls, and it adds a capture target, a coffin of removed
 * characters, a cycle counter, a score, a winner flag and relic and element names. SaveToXmlNode
 * and LoadFromXmlNode persist these, but loading keeps only entity uids, and Relink later turns
 * them into object references from a uid map. So LoadFromXmlNode must run before each Relink.
 * SendToCoffin and RetrieveFromCoffin move characters between the stable and the coffin, and the
 * coffin is trimmed to the stable size. GenerateGhostData builds a separate XML snapshot of the
 * player and up to a stable's worth of non-unique demons, and GetReputationFor rolls how another
 * entity perceives the player.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
[AddComponentMenu("Entity/Types/Player")]
public class Player : Summoner
    {
        /// <summary>
        /// Percentage taken off the XP that inactive characters get in DistributeXp; at 0 they
        /// receive the full amount.
        /// </summary>
        public const int k_inactiveExperiencePenalty = 0;
        public Player()
        {
        }

        public Captureable captureTarget
        {
            get { return m_captureTarget; }
            set { m_captureTarget = value; }
        }

        /// <summary>
        /// Null-safe shortcut to the entity behind the capture target; returns null when there is
        /// no target.
        /// </summary>
        public Entity captureTargetEntity
        {
            get
            {
                if (captureTarget == null)
                {
                    return null;
                }

                return captureTarget.entity;
            }
        }

        /// <summary>
        /// Returns a copy, so callers can iterate or reorder it without changing m_coffin. Index 0
        /// is the oldest entry, the one SendToCoffin discards first.
        /// </summary>
        public List<Character> coffin
        {
            get { return new List<Character>(m_coffin); }
        }

        public int cycle
        {
            get { return m_cycle; }
            set { m_cycle = value; }
        }

        public int score
        {
            get { return m_score; }
            set { m_score = value; }
        }

        public bool winner
        {
            get { return m_winner; }
            set { m_winner = value; }
        }

        public string relicName
        {
            get { return m_relicName; }
            set { m_relicName = value; }
        }

        public string primaryElementName
        {
            get { return m_primaryElementName; }
            set { m_primaryElementName = value; }
        }

        public string secondaryElementName
        {
            get { return m_secondaryElementName; }
            set { m_secondaryElementName = value; }
        }
        
        /// <summary>
        /// Rejects null characters, characters without a Captureable, the character that
        /// Demon.player is currently capturing, any Summoner, characters with the Distrust
        /// enchantment, and characters whose AI leader is a different Summoner. A leader that is
        /// this player, or a leader that is not a Summoner, does not block the add.
        /// </summary>
        public override bool CanAddToStable(Character character)
        {
            if (character == null || character.captureable == null || character.captureable == Demon.player.captureTarget || character is Summoner)
            {
                return false;
            }

            if (character.enchantable != null && character.enchantable.HasEnchantment(EnchantmentType.Distrust))
            {
                return false;
            }

            Entity leader = AiController.GetLeaderOf(character.aiController);
            if (leader != null && leader is Summoner && leader != this)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each award is queued through Demon.QueueResult, not applied here. Active characters get
        /// xpAmount, and inactive ones get it scaled by the penalty with integer truncation.
        /// Example: with a penalty of 25 and xpAmount 7, the percent is 0.75, scaled to 75, and 7 *
        /// 75 / 100 = 5.
        /// </summary>
        public void DistributeXp(int xpAmount)
        {
            foreach (Character character in actives)
            {
                Demon.QueueResult(new GainExperienceResult(this, character, xpAmount));
            }
			float inactiveXpPercent = (100.0f - k_inactiveExperiencePenalty) / 100.0f;
			int inactiveXpAmount = xpAmount * (int)(inactiveXpPercent * 100) / 100;
            foreach (Character character in inactives)
            {
				Demon.QueueResult(new GainExperienceResult(this, character, inactiveXpAmount));
            }
        }

        public void ElapseGameTick()
        {
        }

        /// <summary>
        /// Returns a detached ghostData element that is created in ghostDocument but not appended,
        /// so the caller must attach it. Its attributes are name, relicWraithType, floor and (when
        /// attributes exist) level. It always gets Stats, Abilities, Upgrades, Brand and Demons
        /// children, which stay empty when the matching component is missing.
        /// </summary>
        public XmlNode GenerateGhostData(XmlDocument ghostDocument, string floorName)
        {
            XmlNode ghostData = ghostDocument.CreateElement("ghostData");
            XmlUtility.AddAttribute(ghostData, "name", properName);
            string relicWraithType = string.Empty;
            // The first substring match in this fixed order wins: a relic name containing both
            // "Crown" and "Eye" gives "Crown Wraith". With no match, or an empty relic name, the
            // attribute is written as an empty string.
            if (m_relicName.Contains("Crown")) { relicWraithType = "Crown Wraith"; }
            else if (m_relicName.Contains("Eye")) { relicWraithType = "Eye Wraith"; }
            else if (m_relicName.Contains("Fist")) { relicWraithType = "Fist Wraith"; }
            else if (m_relicName.Contains("Hand")) { relicWraithType = "Hand Wraith"; }
            else if (m_relicName.Contains("Heart")) { relicWraithType = "Heart Wraith"; }
            else if (m_relicName.Contains("Horns")) { relicWraithType = "Horns Wraith"; }
            else if (m_relicName.Contains("Mask")) { relicWraithType = "Mask Wraith"; }
            else if (m_relicName.Contains("Orb")) { relicWraithType = "Orb Wraith"; }
            XmlUtility.AddAttribute(ghostData, "relicWraithType", relicWraithType);
            XmlUtility.AddAttribute(ghostData, "floor", floorName);
            
            // stats
            XmlNode statsNode = ghostDocument.CreateElement("Stats");
            // Stats records base primary stat values, and the level is written twice: once as a
            // ghostData attribute and once inside Stats.
            if (attributes != null)
            {
                XmlUtility.AddAttribute(ghostData, "level", attributes.currentLevel.ToString());
                XmlUtility.AddInnerTextNode(statsNode, "level", attributes.currentLevel.ToString());
                XmlUtility.AddInnerTextNode(statsNode, "strength", attributes.GetPrimaryStatBase(PrimaryStat.Strength).ToString());
                XmlUtility.AddInnerTextNode(statsNode, "magic", attributes.GetPrimaryStatBase(PrimaryStat.Magic).ToString());
                XmlUtility.AddInnerTextNode(statsNode, "vitality", attributes.GetPrimaryStatBase(PrimaryStat.Vitality).ToString());
                XmlUtility.AddInnerTextNode(statsNode, "agility", attributes.GetPrimaryStatBase(PrimaryStat.Agility).ToString());
                XmlUtility.AddInnerTextNode(statsNode, "cunning", attributes.GetPrimaryStatBase(PrimaryStat.Cunning).ToString());
            }
            ghostData.AppendChild(statsNode);
            
            // abilities
            XmlNode abilitiesNode = ghostDocument.CreateElement("Abilities");
            if (abilitySet != null)
            {
                List<Ability> playerAbilities = abilitySet.GetAllLearnedAbilities();
                foreach (Ability ability in playerAbilities)
                {
                    XmlUtility.AddInnerTextNode(abilitiesNode, "ability", ability.name);
                }
            }
            ghostData.AppendChild(abilitiesNode);

            // upgrades
            XmlNode upgradesNode = ghostDocument.CreateElement("Upgrades");
            // Upgrades are listed by name with no null check on m_upgrades itself.
            foreach (Upgrade upgrade in m_upgrades)
            {
                XmlUtility.AddInnerTextNode(upgradesNode, "upgrade", upgrade.name);
            }
            ghostData.AppendChild(upgradesNode);

            // brand
            XmlNode brandNode = ghostDocument.CreateElement("Brand");
            // Unity appends "(Clone)" to instantiated object names, and stripping it leaves the
            // plain asset name. Modifiers that are none of the four listed subclasses are skipped.
            if (brandable != null && brandable.brand != null)
            {
                XmlUtility.AddInnerTextNode(brandNode, "name", brandable.brand.name.Replace("(Clone)", string.Empty));
                XmlUtility.AddInnerTextNode(brandNode, "color", brandable.brand.alternateColor.ToString());
                XmlUtility.AddInnerTextNode(brandNode, "level", brandable.brand.level.ToString());
                foreach (BrandModifier modifier in brandable.brand.modifiers)
                {
                    if (modifier is BrandBoon)
                    {
                        XmlUtility.AddInnerTextNode(brandNode, "boon", modifier.name.Replace("(Clone)", string.Empty));
                    }
                    else if (modifier is BrandBane)
                    {
                        XmlUtility.AddInnerTextNode(brandNode, "bane", modifier.name.Replace("(Clone)", string.Empty));
                    }
                    else if (modifier is BrandCondition)
                    {
                        XmlUtility.AddInnerTextNode(brandNode, "condition", modifier.name.Replace("(Clone)", string.Empty));
                    }
                    else if (modifier is BrandRequirement)
                    {
                        XmlUtility.AddInnerTextNode(brandNode, "requirement", modifier.name.Replace("(Clone)", string.Empty));
                    }
                }
            }
            ghostData.AppendChild(brandNode);

            // demons
            List<Character> stableDemonsForGhostXML = new List<Character>();
            // Every non-unique stable character is included even if there are more than
            // m_stableSize of them; only the coffin fill below respects the limit.
            foreach (Character character in stable)
            {
                if (character.unique == false)
                {
                    stableDemonsForGhostXML.Add(character);
                }
            }
            // if we don't have enough non-unique demons in the stable, try to add some from the coffin
            if (stableDemonsForGhostXML.Count < m_stableSize)
            {
                // we'll only add up to that required number
                List<Character> shuffledCoffin = new List<Character>(coffin);
                // The copy is reversed, not randomized, so the most recently coffined characters
                // are taken first. Example: with m_stableSize 4, two non-unique stable demons and
                // a coffin [A, B, C] (oldest first), the reversed list C, B, A adds C and B and
                // then stops at 4.
                shuffledCoffin.Reverse();
                foreach (Character character in shuffledCoffin)
                {
                    if (character.unique == false)
                    {
                        stableDemonsForGhostXML.Add(character);
                        if (stableDemonsForGhostXML.Count >= m_stableSize)
                        {
                            break;
                        }
                    }
                }
            }

            // Each demon is flattened into one element: its brand data becomes brandName,
            // brandColor and brandLevel siblings, not a nested Brand element as for the player.
            XmlNode demonsNode = ghostDocument.CreateElement("Demons");
            foreach (Character summon in stableDemonsForGhostXML)
            {
                XmlNode summonNode = ghostDocument.CreateElement("demon");
                XmlUtility.AddInnerTextNode(summonNode, "name", summon.name.Replace("(Clone)", string.Empty));
                if (summon.attributes != null)
                {
                    XmlUtility.AddInnerTextNode(summonNode, "level", summon.attributes.currentLevel.ToString());
                }
                XmlUtility.AddInnerTextNode(summonNode, "modifier", summon.prefix);
                if (summon.abilitySet != null)
                {
                    List<Ability> playerSummonAbilities = summon.abilitySet.GetAllLearnedAbilities();
                    foreach (Ability ability in playerSummonAbilities)
                    {
                        XmlUtility.AddInnerTextNode(summonNode, "ability", ability.name);
                    }
                }
                // brand
                if (summon.brandable != null && summon.brandable.brand != null)
                {
                    XmlUtility.AddInnerTextNode(summonNode, "brandName", summon.brandable.brand.name.Replace("(Clone)", string.Empty));
                    XmlUtility.AddInnerTextNode(summonNode, "brandColor", summon.brandable.brand.alternateColor.ToString());
                    XmlUtility.AddInnerTextNode(summonNode, "brandLevel", summon.brandable.brand.level.ToString());
                    foreach (BrandModifier modifier in summon.brandable.brand.modifiers)
                    {
                        if (modifier is BrandBoon)
                        {
                            XmlUtility.AddInnerTextNode(summonNode, "boon", modifier.name.Replace("(Clone)", string.Empty));
                        }
                        else if (modifier is BrandBane)
                        {
                            XmlUtility.AddInnerTextNode(summonNode, "bane", modifier.name.Replace("(Clone)", string.Empty));
                        }
                        else if (modifier is BrandCondition)
                        {
                            XmlUtility.AddInnerTextNode(summonNode, "condition", modifier.name.Replace("(Clone)", string.Empty));
                        }
                        else if (modifier is BrandRequirement)
                        {
                            XmlUtility.AddInnerTextNode(summonNode, "requirement", modifier.name.Replace("(Clone)", string.Empty));
                        }
                    }
                }
                demonsNode.AppendChild(summonNode);
            }
            ghostData.AppendChild(demonsNode);

            return ghostData;
        }

        /// <summary>
        /// The viewer must be non-null. The chance starts at 25, moves 5 per level of difference
        /// between player and viewer, and is then capped at (displayLevel - 5) * 5. Example: player
        /// level 8 (display 8) against viewer level 4 gives 25 + 20 = 45, capped to 15. A display
        /// level of 5 or less gives a cap of 0 or below, so the player is never noticed. Without
        /// attributes on either side, the chance stays 25.
        /// </summary>
        public ReputationCheckResult GetReputationFor(Entity viewer)
        {
            bool isAware = false;
            bool rumorsKnown = false;
            ReputationLevel reputationLevel = ReputationLevel.Neutral;

            int chanceAware = 25;
            if (viewer.attributes != null && attributes != null)
            {
                chanceAware += 5 * (attributes.currentLevel - viewer.attributes.currentLevel);
                chanceAware = Mathf.Min((attributes.displayLevel - 5) * 5, chanceAware);
            }

            // The int overload of Random.Range excludes the maximum, so the roll is 1 to 100 and a
            // chance of N succeeds about N percent of the time.
            if (UnityEngine.Random.Range(1, 101) <= chanceAware)
            {
                isAware = true;
            }

            // Knowing rumors takes a second, independent roll against the same chance, so it can
            // only happen when the viewer is already aware.
            if (isAware && UnityEngine.Random.Range(1, 101) <= chanceAware)
            {
                rumorsKnown = true;
            }

            if (isAware)
            {
                // Rolls of 1-25 give Bad, 75-100 give Good, and 26-74 stay Neutral; an unaware
                // viewer always gets Neutral.
                int reputation = UnityEngine.Random.Range(1, 101);
                if (reputation <= 25)
                {
                    reputationLevel = ReputationLevel.Bad;
                }
                else if (reputation >= 75)
                {
                    reputationLevel = ReputationLevel.Good;
                }
            }

            return new ReputationCheckResult(isAware, rumorsKnown, reputationLevel);
        }

        public override void Initialize()
        {
            base.Initialize();
            // Registration follows base initialization so that the controller is in place when
            // input starts arriving.
            InputManager.RegisterInputReceiver(playerController);
        }

        /// <summary>
        /// Reads this class's elements first, then lets the base class read the same node; names
        /// not listed here are ignored. Coffin entries are stored as uids only, for Relink to
        /// resolve. Convert.ToInt32 throws on non-numeric text. Without a CaptureTarget element,
        /// m_captureTargetUid keeps its existing value (initially -1), which Relink treats as no
        /// target.
        /// </summary>
        public override void LoadFromXmlNode(XmlNode node)
        {
            m_coffinUids = new List<int>(12);
            foreach (XmlNode childNode in node.ChildNodes)
            {
                switch (childNode.Name)
                {
                    case "relic":
                        m_relicName = childNode.InnerText;
                        break;
                    case "primaryElement":
                        m_primaryElementName = childNode.InnerText;
                        break;
                    case "secondaryElement":
                        m_secondaryElementName = childNode.InnerText;
                        break;
                    case "CaptureTarget":
                        foreach (XmlNode captureTargetNodeChild in childNode.ChildNodes)
                        {
                            switch (captureTargetNodeChild.Name)
                            {
                                case "captureTargetUid":
                                    m_captureTargetUid = Convert.ToInt32(captureTargetNodeChild.InnerText);
                                    break;
                            }
                        }
                        break;
                    case "coffinUid":
                        m_coffinUids.Add(Convert.ToInt32(childNode.InnerText));
                        break;
                    case "cycle":
                        m_cycle = Convert.ToInt32(childNode.InnerText);
                        break;
                    case "score":
                        m_score = Convert.ToInt32(childNode.InnerText);
                        break;
                    case "winner":
                        string winText = childNode.InnerText;
                        // Only the exact lowercase text "true" counts, which matches what
                        // SaveToXmlNode writes; "True" or anything else loads as false.
                        if (winText == "true")
                        {
                            winner = true;
                        }
                        else
                        {
                            winner = false;
                        }
                        break;
                }
            }
            base.LoadFromXmlNode(node);
        }
        
        /// <summary>
        /// Every uid gathered by LoadFromXmlNode must be a key in linkData, because the indexer
        /// throws on a missing key. Entries that are not Characters are dropped, and so is a
        /// capture target without a Captureable. Coffin characters are appended in saved order,
        /// which keeps the oldest-first order.
        /// </summary>
        public override void Relink(Dictionary<int, Entity> linkData)
        {
            if (m_captureTargetUid != -1)
            {
                Character capturedCharacter = linkData[m_captureTargetUid] as Character;
                if (capturedCharacter != null && capturedCharacter.captureable != null)
                {
                    m_captureTarget = capturedCharacter.captureable;
                    // Refreshes the target's indicator now that the reference is restored.
                    m_captureTarget.UpdateIndicator();
                }
            }
            
            foreach (int coffinUid in m_coffinUids)
            {
                Character coffinCharacter = linkData[coffinUid] as Character;
                if (coffinCharacter != null)
                {
                    m_coffin.Add(coffinCharacter);
                }
            }

			// Loaded players register their controller here, in the same way Initialize does for a
			// new player.
			InputManager.RegisterInputReceiver(playerController);

			base.Relink(linkData);
            // m_coffinUids is cleared after use, so calling Relink again without a new
            // LoadFromXmlNode would fail on the null list.
            m_coffinUids = null;
        }

        /// <summary>
        /// Does nothing if the target is not in the coffin; otherwise it puts the target back in
        /// the stable and then removes it from the coffin.
        /// </summary>
        public void RetrieveFromCoffin(Character target)
        {
            if (m_coffin.Contains(target))
            {
                AddToStable(target);
                m_coffin.Remove(target);
            }
        }

        /// <summary>
        /// Base data is written first and this class's elements are appended to the same node, in
        /// the names LoadFromXmlNode reads.
        /// </summary>
        public override XmlNode SaveToXmlNode(XmlDocument document)
        {
            XmlNode node = base.SaveToXmlNode(document);

            XmlUtility.AddInnerTextNode(node, "relic", m_relicName);
            XmlUtility.AddInnerTextNode(node, "primaryElement", m_primaryElementName);
            XmlUtility.AddInnerTextNode(node, "secondaryElement", m_secondaryElementName);
            // make sure to leave -1 for null or bad entities.
            if (m_captureTarget != null && m_captureTarget.entity.uid != -1)
            {
                // Writing no element at all leaves m_captureTargetUid at -1 on reload, which
                // Relink reads as no capture target.
                XmlNode captureTargetNode = document.CreateElement("CaptureTarget");
                XmlUtility.AddInnerTextNode(captureTargetNode, "captureTargetUid", m_captureTarget.entity.uid.ToString());
                node.AppendChild(captureTargetNode);
            }
            // Null or unsaved (uid -1) coffin characters are skipped, so they are absent after a
            // reload.
            foreach (Character coffinCharacter in m_coffin)
            {
                if (coffinCharacter != null && coffinCharacter.uid != -1)
                {
                    XmlUtility.AddInnerTextNode(node, "coffinUid", coffinCharacter.uid.ToString());
                }          
            }
            XmlUtility.AddInnerTextNode(node, "cycle", m_cycle.ToString());
            XmlUtility.AddInnerTextNode(node, "score", m_score.ToString());
            if (winner == true)
            {
                XmlUtility.AddInnerTextNode(node, "winner", "true");
            }
            else
            {
                XmlUtility.AddInnerTextNode(node, "winner", "false");
            }

            return node;
        }

        /// <summary>
        /// Resets the character's ability cooldowns, strips its enchantments and calls
        /// SetMaximumHealthToZero before moving it from the stable to the coffin.
        /// </summary>
        public void SendToCoffin(Character character)
        {
            // Reset cool downs prior to sending to coffin
            if (character.abilitySet != null)
            {
                character.abilitySet.ZeroOutCooldowns();
            }

            // Remove enchantments before sending to coffin
            if (character.enchantable != null)
            {
                character.enchantable.RemoveAllEnchantments();
            }
            
            // Set health to zero, can only come out of the coffin completely healed.
            if (character.damageable != null)
            {
                character.damageable.SetMaximumHealthToZero();
            }

            m_coffin.Add(character);
            RemoveFromStable(character);

            // trim the coffin down to the stable size
            if (m_coffin.Count > m_stableSize)
            {
                // One discard per call is enough to hold the limit, because each call adds exactly
                // one entry. Example: with m_stableSize 3, sending D to [A, B, C] gives [A, B, C,
                // D], then A is destroyed, leaving [B, C, D]. The discarded GameObject is
                // destroyed immediately.
                Character discard = m_coffin[0];
                m_coffin.RemoveAt(0);
                MonoBehaviour.DestroyImmediate(discard.gameObject);
            }
        }
        
        public void UpdatePlayerPartySight()
        {
            // make sure that all the inital sight info for the player's minions is updated
            // as doing this during the init step will not have the sight controllers built for other demons
            // on the level yet
            foreach (Character demon in actives)
            {
                // Registration only queues each active demon; the actual sight work happens in the
                // single UpdateAllSight call at the end.
                SightTracker.RegisterForUpdate(demon);
            }

            // are we going to be able to capture AI?
            if (captureTargetEntity != null && GetReaction(captureTargetEntity) == Reaction.Friendly)
            {
                // The capture target is added only when this player reacts to it as Friendly. If
                // the entity is not a Character, the cast passes null.
                SightTracker.RegisterForUpdate(captureTargetEntity as Character);
            }

            // run the sight update
            SightTracker.UpdateAllSight();
        }

        /// <summary>
        /// Runtime reference, saved as a uid and restored by Relink.
        /// </summary>
        protected Captureable m_captureTarget;
        /// <summary>
        /// Ordered oldest first; 12 is only the starting capacity, while the real limit is
        /// m_stableSize, enforced in SendToCoffin.
        /// </summary>
        protected List<Character> m_coffin = new List<Character>(12);
        protected int m_cycle = 1;
        /// <summary>
        /// -1 means no capture target; set only by LoadFromXmlNode and read by Relink.
        /// </summary>
        protected int m_captureTargetUid = -1;
        protected int m_score = 0;
        protected bool m_winner = false;
        protected string m_relicName = string.Empty;
        protected string m_primaryElementName = string.Empty;
        protected string m_secondaryElementName = string.Empty;
        /// <summary>
        /// Holds coffin uids only between LoadFromXmlNode and Relink; null at all other times.
        /// </summary>
        protected List<int> m_coffinUids = null;
    }
