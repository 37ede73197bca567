/*
 * Supplies the spoken lines for one personality type: a table that maps each DialogueType to a
 * fixed string, built on demand and then looked up by type. GetDerivedDialogueString is the entry
 * point. On its first call it finds the shared table null and calls
 * CreateDerivedDialogueDictionary to fill it. It then returns the string for the requested type,
 * or an empty string when that type has no entry. The table lives in a static field, so it is
 * shared by every instance of this class rather than held per object. Strings containing %0 come
 * back with the placeholder intact, because nothing here substitutes values into them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unity attribute that lists this component in the editor's Add Component menu under the given
/// nested path; it plays no part in the dialogue lookup at runtime.
/// </summary>
[AddComponentMenu("Entity/Components/Personality/Angelic Personality")]
//====================================================================================//
// AngelicPersonality
//------------------------------------------------------------------------------------//
// The AngelicPersonality class defines the character/personal traits of a character.
// It is a derived class of Personality, and fills the templates/slots of proactive
// and reactive dialog behavior up properly for the simulator to speak properly.
//------------------------------------------------------------------------------------//
public class AngelicPersonality : Personality
{
  #region Constructor and Initializer Methods
  //----------------------------------------------------------------------------------//
  // Function "AngelicPersonality()":
  // Constructor for the AngelicPersonality class.
  //----------------------------------------------------------------------------------//
  public AngelicPersonality() { }
  #endregion



  #region Dialog Methods
  //----------------------------------------------------------------------------------//
  // Function "CreateDerivedDialogueDictionary()":
  // Fills up a dictionary with the different possible dialogue lines that this
  // personality might use. The dictionary takes "states" that could possibly be
  // triggered in character dialogue and what the character would say based on
  // that case.
  //----------------------------------------------------------------------------------//
  public override void CreateDerivedDialogueDictionary ()
	{
    // Assigning a fresh dictionary discards whatever table the static field held before, so
    // calling this method again rebuilds every line for all instances at once. Each Add below
    // throws ArgumentException if its key is already present. Starting from an empty dictionary is
    // what lets this method run more than once without failing. It also means each DialogueType
    // may appear in only one Add line of this method.
    m_derivedDialogue = new System.Collections.Generic.Dictionary <DialogueType, string>();

    // Types without DemandType enums.
    m_derivedDialogue.Add( DialogueType.TalkIntro                    , "We may talk, if that is thy wish." );
    // Entries are only ever read back by key, so the order of the Add calls and the blank-line
    // grouping have no effect on lookups; they only keep related DialogueType values together for
    // editing. This greeting has its own key beside TalkIntro, and which of the two is spoken
    // depends on the DialogueType passed to GetDerivedDialogueString.
    m_derivedDialogue.Add( DialogueType.TalkWeaklingIntro            , "It is my nature to show mercy to the meek and helpless. I will hear thy words." );
    
    // Closing outcomes of a conversation. Each outcome has a plain key and an EmptyDeck key, and
    // both are stored as separate entries. Requesting an EmptyDeck type that had no Add line would
    // return an empty string, not fall back to the plain line.
    m_derivedDialogue.Add( DialogueType.TalkFailure                  , "Enough! I will no longer overlook your sins! Prepare thyself for judgment!" );
    m_derivedDialogue.Add( DialogueType.TalkFailureEmptyDeck         , "Thou art talk in circles! Further words with thee are meaningless." );
    m_derivedDialogue.Add( DialogueType.TalkSuccess                  , "Hmmm... it is well! I will join thee, and we will serve together as one." );
    m_derivedDialogue.Add( DialogueType.TalkSuccessEmptyDeck         , "I see no reason I cannot assist thee. Let us strive together in glory." );

    // Name-demand block: the opening question plus one reply per named reaction. None of these
    // strings contains %0, so the returned text needs no substitution. The key alone carries the
    // difference between, for example, an honest but hated answer and a refusal.
    m_derivedDialogue.Add( DialogueType.NameDemand                   , "Who art thou?" );
    m_derivedDialogue.Add( DialogueType.NameDemandBadAsRumorSaid     , "A stained soul made blacker by a fruitless deception. How foolish thou art!" );
    m_derivedDialogue.Add( DialogueType.NameDemandGoodToMeetYou      , "Well met." );
    m_derivedDialogue.Add( DialogueType.NameDemandHatedLiar          , "Facing judgment, you attempt such deception? Die then, with that final lie upon thy lips!" );
    m_derivedDialogue.Add( DialogueType.NameDemandHonestAndKnown     , "I have heard of thee." );
    m_derivedDialogue.Add( DialogueType.NameDemandHonestAndLiked     , "Thy name is spoken with some praise. It is good to meet thee." );
    m_derivedDialogue.Add( DialogueType.NameDemandHonestButDisliked  , "Thou name roguery is not unknown to me, knave." );
    m_derivedDialogue.Add( DialogueType.NameDemandHonestButHated     , "Thou would proudly own thy sins without hesitation? Thou shalt own my wrath as well!" );
    m_derivedDialogue.Add( DialogueType.NameDemandHonestButUncertain , "Thy sins are many, but salvation is yet possible. Strive." );
    m_derivedDialogue.Add( DialogueType.NameDemandIWouldLieToo       , "Thee can disown thy name, but not thy soul. This deception is wasted on one such as I." );
    m_derivedDialogue.Add( DialogueType.NameDemandRefusingIsRude     , "Thou thinks to hide something from me? How typical of your kind." );
    m_derivedDialogue.Add( DialogueType.NameDemandRespectSecrecy     , "As thou wish. To one who can see the very soul, a name is hardly important." );
    m_derivedDialogue.Add( DialogueType.NameDemandRudeAndDisliked    , "Hide thy name if you wish, it does not hide the stain upon your heart."  );
    m_derivedDialogue.Add( DialogueType.NameDemandRudeAndHated       , "Then thou shall die in obscurity, for thy sins oblige me to send thee to hell!" );
    m_derivedDialogue.Add( DialogueType.NameDemandRudeAndKnown       , "Did thou truly think I did not know thy name? Courtesy and nothing more compelled my query." );
    m_derivedDialogue.Add( DialogueType.NameDemandUnimpressed        , "Hmmm. Another human struggling in sin..." );
    m_derivedDialogue.Add( DialogueType.NameDemandWhyHideFromMe      , "Humility of this sort is unnecessary. Thy works speak well of thee." );
    m_derivedDialogue.Add( DialogueType.NameDemandWhyWouldYouLie     , "Thy sins weigh no greater than most of thy kind, what think thou need to hide?" );
    m_derivedDialogue.Add( DialogueType.NameDemandYouAreFamous       , "A brilliant soul should not cloak itself in alias. It is unbecoming." );

    // ItemDemand and ItemDemandRare map to identical text with a %0 slot. A lookup of ItemDemand
    // returns "Bequeath unto me a single %0." exactly, placeholder included, so any item name has
    // to be put in after this lookup.
    m_derivedDialogue.Add( DialogueType.ItemDemand                   , "Bequeath unto me a single %0." );
    m_derivedDialogue.Add( DialogueType.ItemDemandBelievesZeroClaim  , "Then be more frugal in the future." );
    m_derivedDialogue.Add( DialogueType.ItemDemandBelievesZeroClaimRare, "So even humans do not have them..." );
    m_derivedDialogue.Add( DialogueType.ItemDemandFakeOut            , "Thou deceives as thou breathes, it seems. Even when it no profit may come, thou must lie?" );
    m_derivedDialogue.Add( DialogueType.ItemDemandRare               , "Bequeath unto me a single %0." );
    // Refusal and rare refusal share identical wording, as do ItemDemandThanks and
    // ItemDemandWowThanks below. Duplicate values are allowed in a Dictionary; only a duplicate
    // key would make Add throw. Because the keys are separate, giving one variant its own wording
    // later means editing just one line.
    m_derivedDialogue.Add( DialogueType.ItemDemandRareRefusal        , "Thou art refuse? But from where does thou think such blessings came?" );
    m_derivedDialogue.Add( DialogueType.ItemDemandRefusal            , "Thou art refuse? But from where does thou think such blessings came?" );
    m_derivedDialogue.Add( DialogueType.ItemDemandThanks             , "My thanks for thy offering." );
    m_derivedDialogue.Add( DialogueType.ItemDemandThinksYouLied      , "Thou displays greed and deception both. Material wealth is ever thy kind's undoing." );
    m_derivedDialogue.Add( DialogueType.ItemDemandWowThanks          , "My thanks for thy offering." );
    
    // Health-demand block. None of these strings carries %0, so each is returned ready to display.
    // The heal-stone entries (accepted, fake-out, lie, none) and the flavour entries are all
    // separate keys, and any key left out would come back as an empty string.
    m_derivedDialogue.Add( DialogueType.HealthDemand                 , "Bestow upon me a portion of thy strength." );
    m_derivedDialogue.Add( DialogueType.HealthDemandAcceptSickExcuse , "Very well." );
    m_derivedDialogue.Add( DialogueType.HealthDemandBadFlavor        , "Thy light wavers and flickers, thy spirit lacks nourishment!" );
    m_derivedDialogue.Add( DialogueType.HealthDemandBigFatHealStoneLie, "A heal stone? But thou claimed earlier to have naught of those! Wretch, you shall face my unquenchable wrath!" );
    m_derivedDialogue.Add( DialogueType.HealthDemandContamFlavor     , "Thy corrupted flesh hath injured me!" );
    m_derivedDialogue.Add( DialogueType.HealthDemandGoodFlavor       , "Thy light is strong, and I grow strong in the taking. My gratitude is thine." );
    m_derivedDialogue.Add( DialogueType.HealthDemandHealStoneAccepted, "As thou wish." );
    // Same wording as DamageApologyDemandHealStoneFakeOut further down. They are different keys,
    // so rewording one leaves the other unchanged.
    m_derivedDialogue.Add( DialogueType.HealthDemandHealStoneFakeOut , "Thou does not have one. Why waste my time with this lie?" );
    m_derivedDialogue.Add( DialogueType.HealthDemandIgnoreSick       , "Thou wert sick and dying from the moment thy mayfly existence began. What of it?" );
    m_derivedDialogue.Add( DialogueType.HealthDemandNoHealStone      , "I have no interest in thy wealth, only thy strength."  );
    m_derivedDialogue.Add( DialogueType.HealthDemandNormalFlavor     , "Thou have my thanks."  );
    m_derivedDialogue.Add( DialogueType.HealthDemandRefusal          , "All thy life is a gift. How can thou refuse to gift it in turn?" );
    m_derivedDialogue.Add( DialogueType.HealthDemandThanksForSickExcuse, "Thy flesh would indeed corrupt thy offering. Very well, we will discuss other matters." );
    m_derivedDialogue.Add( DialogueType.HealthDemandTooMuchWhining   , "Thy bargaining, as if we discussed a material transaction, drives me to anger. Make thy choice and have done!" );
    m_derivedDialogue.Add( DialogueType.HealthDemandToTheLimit       , "Thou hath sacrified much. It has been noted." );
    m_derivedDialogue.Add( DialogueType.HealthDemandWhinyRefusal     , "Thy prevarication wasted my time, and thy ultimate refusal wastes my patience, mortal." );

    // Death-demand block with three keys: the demand itself, its acceptance and its refusal.
    m_derivedDialogue.Add( DialogueType.DeathDemand                  , "Thy cohorts' sins are many. One must die, that I might spare the rest!" );
    m_derivedDialogue.Add( DialogueType.DeathDemandAccepted          , "Such sacrifice may yet cleanse thee and thy compatriots." );
    m_derivedDialogue.Add( DialogueType.DeathDemandRefusal           , "If one will not stand for all, all may be burned away by wrath!" );

    // Maximum-health block. Like the death demand, it speaks of the listener's companions. It has
    // separate keys for having no allies, for refusing to let a companion pay, and for a
    // companion's sacrifice being accepted.
    m_derivedDialogue.Add( DialogueType.MaximumHealthDemand          , "Thy sins run deep, and must be cleansed with thy's life blood. Offer up to me thy vigor itself!" );
    m_derivedDialogue.Add( DialogueType.MaximumHealthDemandNoSacrifice, "Thy sins can be paid for by thine own blood and no other!" );
    m_derivedDialogue.Add( DialogueType.MaximumHealthDemandNoAllies  , "You stand alone beofre judgment, sinner! What cohort you had hath abandoned thee!" );
    m_derivedDialogue.Add( DialogueType.MaximumHealthDemandSacrificeAccepted, "Thou art blessed to have had such a true companion." );
    m_derivedDialogue.Add( DialogueType.MaximumHealthDemandToTheLimit, "You have given all you had? Your sacrifice is not lost upon me..." );
    m_derivedDialogue.Add( DialogueType.MaximumHealthDemandGranted   , "A step upon the road to redemption. There is hope for thee even yet." );
    m_derivedDialogue.Add( DialogueType.MaximumHealthDemandStalling  , "Another mortal who thinks to plead and bargain their way out of judgment. Such folly." );
    m_derivedDialogue.Add( DialogueType.MaximumHealthDemandRefusal   , "This refusal shall weigh heavy against thee on the scales..." );

    // Ability-removal block. The demand, needed, ruthless and needed-ruthless lines contain %0 as
    // the ability slot. The agree, accept, reject and refuse lines contain no %0, so a value
    // supplied for %0 when speaking them would have nothing to replace.
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemand          , "%0 is an unclean thing. Wouldst thou not be lighter of heart if thee were rid of it?" );
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandNeeded    , "That is the speech of thy sin, mortal. Be rid of %0, and know freedom from its vice!" );
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRuthless  , "The use of %0 is an abomination! Be rid of it at once, foolish mortal!" );
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandNeededRuthless, "SILENCE! You dare to speak such blasphemy to my face?! Your last chance, human: Cast %0 aside!" );
    // Agree3, Agree2 and Agree1 are distinct keys whose text runs from warm favour down to
    // grudging hope. The trailing number is part of the enum name, not an index into anything. A
    // numbered DialogueType without an Add line here would return an empty string.
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAgree3    , "Thou hath shown wisdom and courage in turning your back upon thy sins. In turn shall I show thee favor." );
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAgree2    , "Thou hath made the hard, right choice. Know that grace is the reward of all those who seek it with a true heart." );
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAgree1    , "Ahhh. Perhaps redemption is not impossible for thee... but the road is yet long." );
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAcceptFirstNeed, "Thou art an imperfect child of an imperfect race... I suppose I could expect no better of thee." );
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAcceptSecondNeed, "Enough, enough. Stifle thy racket, a sacrifice from thy unwilling heart would be without meaning in any event." );
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRejectWhiner  , "Enough of this! Keep thy sin close to you, if that is thy wish! But will it aid thee in the end?" );
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRejectWhinerRuthless  , "Wretched sinner! I have heard enough and more of thy excuses! Prepare for thy judgment!" );
    // Refuse1 through Refuse4 escalate from regret to open wrath. Each is looked up by its own
    // key; nothing in this class counts refusals or steps from one to the next.
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRefuse1   , "Alas, while thou clings to thy sins, redemption will ever flee from thee." );
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRefuse2   , "Thou should not ignore my admonishments so lightly, human..." );
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRefuse3   , "Thou dare ignore my directive? Think thee I possess infinite patience?" );
    m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRefuse4   , "I knew from the start you would refuse, but even such as thee deserved the single chance promised to all. Having spurned it, face wrath in its place!" );

    // Demon-removal block. It has the same shape as the ability block above, but uses Agree and
    // Betrayal instead of numbered agreements and has three refusal steps. Here %0 names the
    // companion in the demand, ruthless, needed-ruthless, both accept lines, the ruthless reject
    // line and Refuse3; the rest are plain text.
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemand            , "While thou walks with %0, thou walks with darkness. Cast aside this sinner, and seek redemption!" );
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemandNeeded      , "Who thou counts as friends speaks ill of thee. Will thou really cling to such a sinner?" );
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRuthless    , "%0 is a darkness upon the land! How can thou walk with such and hope to serve in glory? I demand their death!" );
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemandNeededRuthless, "What is this blasphemy? Thou trust a demon such as %0? I say it for the last time: slay them at once!" );
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemandAgree       , "It is well, mortal. Thy sacrifice brings salvation closer to thee." );
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemandBetrayal    , "Thy lack of care in choosing allies has forced you to make a difficult choice, but I applaud thy wisdom... belated as it is.");
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemandAcceptFirstNeed  , "Perhaps thy trust will lead %0 to the correct path. We shall see."  );
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemandAcceptSecondNeed , "%0 must mean much to thee indeed, for thou to plea for it so. But beware, lest you follow it into damnation..." );
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRejectWhiner     , "Enough of this! It is clear thou intend to cling to thy poorly chosen ally, even in the face of my wrath!" );
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRejectWhinerRuthless, "SILENCE! If thou wish to cling so to %0, then share in its sentence of death!" );
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRefuse1          , "Loyalty is admirable, but thou should choose better recipents for it..." );
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRefuse2          , "How foolish. Thou will never find thy path in such company." );
    m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRefuse3          , "Arrogant mortal, thou disregard my council? %0 will yet lead thee to hell... and sooner than thee may imagine!" );

    // Copy-ability block. %0 appears only in the demand itself; the agree, refuse, angry refuse
    // and deal replies are plain text.
    m_derivedDialogue.Add( DialogueType.CopyAbilityDemand               , "Thine allies know %0? May I learn it that I might serve more adequately??" );
    m_derivedDialogue.Add( DialogueType.CopyAbilityDemandAgree          , "Thou art have my gratitude." );
    m_derivedDialogue.Add( DialogueType.CopyAbilityDemandRefuse         , "No? Well, it was but a thought." );
    m_derivedDialogue.Add( DialogueType.CopyAbilityDemandRefuseAngry    , "Thou presumes to judge ME unworthy? Such arrogance!" );
    m_derivedDialogue.Add( DialogueType.CopyAbilityDemandDealAccept     , "Then, with this power shall I serve thee." );
    m_derivedDialogue.Add( DialogueType.CopyAbilityDemandDealReject     , "Thou presumes too much, mortal!" );

    // Damage-apology block, keyed by how amends are offered (heal stone, words, blame, threat) and
    // whether they are accepted. DamageApologyDemandThreatenSuccess shares its text with
    // DeathApologyDemandThreatenSuccess below.
    m_derivedDialogue.Add( DialogueType.DamageApologyDemand             , "Thou dare to speak to me after causing me this injury?" );
    m_derivedDialogue.Add( DialogueType.DamageApologyDemandPainRelief   , "I hope thou art not expecting thanks for correcting thine own error." );
    m_derivedDialogue.Add( DialogueType.DamageApologyDemandHealStoneAccepted , "A noble treaty gift, mortal. I accept." );
    m_derivedDialogue.Add( DialogueType.DamageApologyDemandHealStoneFakeOut  , "Thou does not have one. Why waste my time with this lie?" );
    m_derivedDialogue.Add( DialogueType.DamageApologyDemandApologyAccepted     , "...very well, I accept thy apology." );
    m_derivedDialogue.Add( DialogueType.DamageApologyDemandApologyRejected     , "Thou offers mere words to account for this injury? How like a mortal, to be so adverse to meaningful sacrifice in the face of fault!" );
    m_derivedDialogue.Add( DialogueType.DamageApologyDemandBlameAccepted       , "I suppose that is understandable..." );
    m_derivedDialogue.Add( DialogueType.DamageApologyDemandBlameRejected       , "Thy lack of self control is no excuse for this!" );
    m_derivedDialogue.Add( DialogueType.DamageApologyDemandThreatenSuccess     , "Haaa... thou would threaten even me? ..." );
    m_derivedDialogue.Add( DialogueType.DamageApologyDemandThreatenFailure     , "Arrogant mortal! I will not abide this insulting conduct! Prepare for judgment!" );

    // Death-apology block. Besides accepted and rejected replies, the apology and blame approaches
    // each have a HarshlyRejected key, giving three possible answers for each of those two
    // approaches.
    m_derivedDialogue.Add( DialogueType.DeathApologyDemand              , "Thou hath dared to judge others and take their life in my presence. Why should I heed thee?" );
    m_derivedDialogue.Add( DialogueType.DeathApologyDemandBloodPriceAccepted, "This is most unexpected. Perhaps I have been hasty in judging you." );
    m_derivedDialogue.Add( DialogueType.DeathApologyDemandBloodPriceFakeOut , "Thou hath not such riches to offer! Think thee this is a matter for levity, fool?!" );
    m_derivedDialogue.Add( DialogueType.DeathApologyDemandApologyAccepted     , "Death is found easily in these halls... if thee regrets thy acts, under the circumstances, I shall show mercy." );
    m_derivedDialogue.Add( DialogueType.DeathApologyDemandApologyRejected     , "How very mortal of you, to see to wash blood away with empty mouthings!" );
    m_derivedDialogue.Add( DialogueType.DeathApologyDemandApologyHarshlyRejected, "What? Thou art sorry?! Thou sundered countless souls without mercy! Such empty words!" );
    m_derivedDialogue.Add( DialogueType.DeathApologyDemandBlameAccepted          , "...I suppose it cannot be helped. This place is fraught with peril." );
    m_derivedDialogue.Add( DialogueType.DeathApologyDemandBlameRejected          , "Thy lack of self control is no excuse of thy sins!" );
    m_derivedDialogue.Add( DialogueType.DeathApologyDemandBlameHarshlyRejected   , "The heat of battle? That does not excuse this senseless slaughter!" );
    m_derivedDialogue.Add( DialogueType.DeathApologyDemandThreatenSuccess        , "Haaa... thou would threaten even me? ..." );
    m_derivedDialogue.Add( DialogueType.DeathApologyDemandThreatenFailure        , "Fool! Thy thought is that a few paltry victories mean I should fear thee? Such vile arrogance! Death shall be thy reward!" );

    // Unsummon block: replies around a demand to dismiss a summoned host. Several AllyExcuse keys
    // cover the different counter-claims that can be answered.
    m_derivedDialogue.Add( DialogueType.UnsummonDemand                  , "Thy host hath no place in our discussions. Dismiss them." );
    m_derivedDialogue.Add( DialogueType.UnsummonDemandComplained        , "My host is not thy concern: this is our realm! Thou and thy host are the intruders here! Dismiss them at once!" );
    m_derivedDialogue.Add( DialogueType.UnsummonDemandAgree             , "It is good." );
    m_derivedDialogue.Add( DialogueType.UnsummonDemandAgreeAmbush       , "Good... thou shalt not need them when facing thy ultimate judgment..." );
    m_derivedDialogue.Add( DialogueType.UnsummonDemandWhinyRepeat       , "Enough! Thou hath dared to reveal thy disrespect! Another sin heaped upon thy many!" );
    m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcuseKilledThem, "Thou hath slain my host, and dare to jest of it? If thou treat life so casually, it is time to end thy own!" );
    m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcuseNoAllies , "Thou can well see I am alone. Why does thou speak nonsense?" );
    m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcusePlanningAmbush, "Alas, you are too suspicious..." );
    m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcuseAccepted       , "Ah, then your allies are like my own host? Very well, they may remain." );
    m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcuseAngrilyRejected, "O villain, to slay my friends so casually, then complain that some yet survived! " );
    m_derivedDialogue.Add( DialogueType.UnsummonDemandRefusalWantsAmbush       , "Keep them then. They will not save thee from thy sins' reward." );
    m_derivedDialogue.Add( DialogueType.UnsummonDemandRefusalAccepted          , "...very well. Thou may keep thy rabble at hand, if it is thy wish." );
    m_derivedDialogue.Add( DialogueType.UnsummonDemandRefusalRejected          , "Disobedience shalt not serve thee well with me, mortal..." );

    // Approach block. Separate keys cover agreeing to come closer, arriving with a group (anger,
    // fear, ambush, okay) and refusing.
    m_derivedDialogue.Add( DialogueType.ApproachDemand                  , "Thou art rather distant from me. Approach." );
    m_derivedDialogue.Add( DialogueType.ApproachDemandAgreeSuccess             , "Good. Thy obedience in small matters bodes well for thy future." );
    m_derivedDialogue.Add( DialogueType.ApproachDemandAgreeMeh                 , "It is well." );
    m_derivedDialogue.Add( DialogueType.ApproachDemandAgreeAmbush              , "Hmph... as I thought... I see sin writ large upon thy countenance." );
    m_derivedDialogue.Add( DialogueType.ApproachDemandGroupAnger               , "What?! Why has thou brought this noisy rabble with thee? What does thou think to do here?" );
    m_derivedDialogue.Add( DialogueType.ApproachDemandGroupFear                , "To be put at such disadvantage, by a mortal? My compassion may yet be my downfall..." );
    m_derivedDialogue.Add( DialogueType.ApproachDemandGroupAmbush              , "Hmph. Thou think they can save thee from my wrath? " );
    m_derivedDialogue.Add( DialogueType.ApproachDemandGroupOkay                , "Ah... thou hath brought thine companions as well?" );
    m_derivedDialogue.Add( DialogueType.ApproachDemandRefusalAccepted          , "A cautious one? A rarity, among your kind." );
    m_derivedDialogue.Add( DialogueType.ApproachDemandRefusalRejected          , "Even in a trifle such as this thou refuse me? What can I possibly expect from thee in any other matter then?" );
    m_derivedDialogue.Add( DialogueType.ApproachDemandRefusalWantsAmbush       , "I see thou knows the reward thy sins merit... but your fear will not save thee from that reward." );


    m_derivedDialogue.Add( DialogueType.MoneyDemand                     , "I call upon thee to tithe %0 credits." );
    m_derivedDialogue.Add( DialogueType.MoneyDemandWontHaggle           , "Thy piety is being tested! Offer %0 credits as a tithe, without fail!" );
    m_derivedDialogue.Add( DialogueType.MoneyDemandLess                 , "...I suppose %0 may be sufficient..." );
    m_derivedDialogue.Add( DialogueType.MoneyDemandMuchLess             , "My forebearance has limits, mortal. %0 then, but do not attempt to bargain further!" );
    m_derivedDialogue.Add( DialogueType.MoneyDemandHaggleRejected       , "Nay, mortal. Thy tithe must be %0 credits!" );
    // GiveThanks and GiveHaggledThanks return the same text but stay distinct keys, so either can
    // be reworded on its own.
    m_derivedDialogue.Add( DialogueType.MoneyDemandGiveThanks           , "It is well." );
    m_derivedDialogue.Add( DialogueType.MoneyDemandGiveHaggledThanks    , "It is well." );
    // GiveNotEnough and GiveOutrage open with the same broken-off phrase and differ only in the
    // accusation that follows.
    m_derivedDialogue.Add( DialogueType.MoneyDemandGiveNotEnough        , "It is... what?! Thou has it not?! Then why did thee deceive me?" );
    m_derivedDialogue.Add( DialogueType.MoneyDemandGiveOutrage          , "It is... what?! To plead so when thou had naught to give at all? Such insolence only earns wrath, fool!" );
    m_derivedDialogue.Add( DialogueType.MoneyDemandHaggleMultiFail      , "Enough! It is clear thine piety lacks! Let us speak of it no more!" );
    m_derivedDialogue.Add( DialogueType.MoneyDemandHaggleRepeatFail     , "Thou think me a merchant, selling bread? Nay, I offer thee salvation! How dare thee barter with me so!" );
    m_derivedDialogue.Add( DialogueType.MoneyDemandRejectAccept         , "...I will forgive thine lapse, this time." );
    m_derivedDialogue.Add( DialogueType.MoneyDemandRejectAnger          , "Tis ill to withhold that which was provided to thee by our grace, mortal..."  );
    m_derivedDialogue.Add( DialogueType.MoneyDemandRejectPostHaggle     , "What?! Thou art pleads and pules for mercy and then still refuses to tithe? Outrageous!" );
  } // End of CreateDerivedDialogueDictionary

  //----------------------------------------------------------------------------------//
  // Function "GetDerivedDialogueString()":
  // Checks to see if the dialogue dictionary has been populated, and populates it
  // if it isn't. Then gets the given line of dialogue using the specified dialogue
  // type.
  //----------------------------------------------------------------------------------//
  public override string GetDerivedDialogueString(DialogueType type) 
  {
    // Check to see if the dialogue pool has been populated. If not, then
    // populate it.
    if( m_derivedDialogue == null )
    {
      // Lazy fill: the static field stays null until the first lookup from any instance, and this
      // call assigns it, so later calls from any instance go straight to the lookup. The method is
      // virtual, so if a subclass overrides CreateDerivedDialogueDictionary, that override is what
      // runs here.
      this.CreateDerivedDialogueDictionary();
    }

    // Check if the state returns something.
    if( m_derivedDialogue.ContainsKey( type ) )
    {
      // Reached only after ContainsKey has succeeded, so the indexer cannot throw
      // KeyNotFoundException here. Example: a first call with DialogueType.TalkIntro finds the
      // field null, builds the table, finds the key and returns "We may talk, if that is thy
      // wish.". A DialogueType that has no Add line skips this return.
      return m_derivedDialogue[ type ];
    }

    // Otherwise, return an empty string. (So we can debug instead of crash if
    // we fail gracefully out.)
    return string.Empty;
  } // End of GetDerivedDialogueString()
  #endregion


  #region "Private" Member Variables
  /// <summary>
  /// Static, so one table serves every AngelicPersonality instance. It is built on the first lookup
  /// and then reused, unless CreateDerivedDialogueDictionary is called again, which replaces it.
  /// Protected access lets derived classes read or reassign the same shared table. The initial null
  /// is the signal GetDerivedDialogueString checks to decide whether to build the table.
  /// </summary>
  protected static System.Collections.Generic.Dictionary <DialogueType, string> m_derivedDialogue = null;
  #endregion

} // End of Class AngelicPersonality
