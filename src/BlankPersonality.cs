/// <summary>
/// Supplies a personality whose derived dialogue lines are all empty strings.
/// CreateDerivedDialogueDictionary fills a static dictionary that maps each listed DialogueType to
/// string.Empty. GetDerivedDialogueString builds that dictionary on first use and then reads from
/// it. Because the dictionary is static, every instance of this class shares one table, so once any
/// instance has built it, later lookups skip the rebuild. A lookup for a type that was never added
/// also yields string.Empty, so callers get an empty string for any dialogue type.
/// </summary>
public class BlankPersonality : Personality
{
/// <summary>
/// Adds no setup of its own. Only the base Personality constructor runs, and the dialogue table is
/// left for the first lookup or an explicit build.
/// </summary>
public BlankPersonality() : base()
{
}
/// <summary>
/// Rebuilds the shared table from scratch each time it is called and discards whatever dictionary
/// the static field held before. Calling it from one instance therefore resets the table seen by
/// all instances.
/// </summary>
public override void CreateDerivedDialogueDictionary()
{
// The new dictionary is stored in the field before any entry is added. If an Add below threw, the
// field would stay non-null but partly filled, and the null check in GetDerivedDialogueString
// would not rebuild it.
m_derivedDialogue = new System.Collections.Generic.Dictionary<DialogueType, string>();
// Each of the 155 Add calls that follow uses Dictionary.Add, which throws ArgumentException on a
// key that is already present, so every DialogueType may appear only once in this list. The order
// of the calls has no effect on lookups.
m_derivedDialogue.Add(DialogueType.TalkIntro, string.Empty );
m_derivedDialogue.Add(DialogueType.TalkWeaklingIntro, string.Empty );
m_derivedDialogue.Add(DialogueType.TalkFailure, string.Empty );
m_derivedDialogue.Add(DialogueType.TalkFailureEmptyDeck, string.Empty );
m_derivedDialogue.Add(DialogueType.TalkSuccess, string.Empty );
m_derivedDialogue.Add(DialogueType.TalkSuccessEmptyDeck, string.Empty );
// From here the keys are grouped by kind of demand. Each group opens with its base demand key,
// followed by its outcome variants.
m_derivedDialogue.Add(DialogueType.NameDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandBadAsRumorSaid, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandGoodToMeetYou, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandHatedLiar, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandHonestAndKnown, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandHonestAndLiked, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandHonestButDisliked, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandHonestButHated, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandHonestButUncertain, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandIWouldLieToo, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandRefusingIsRude, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandRespectSecrecy, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandRudeAndDisliked, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandRudeAndHated, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandRudeAndKnown, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandUnimpressed, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandWhyHideFromMe, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandWhyWouldYouLie, string.Empty );
m_derivedDialogue.Add(DialogueType.NameDemandYouAreFamous, string.Empty );
m_derivedDialogue.Add(DialogueType.ItemDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaim, string.Empty );
m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaimRare, string.Empty );
m_derivedDialogue.Add(DialogueType.ItemDemandFakeOut, string.Empty );
m_derivedDialogue.Add(DialogueType.ItemDemandRare, string.Empty );
m_derivedDialogue.Add(DialogueType.ItemDemandRareRefusal, string.Empty );
m_derivedDialogue.Add(DialogueType.ItemDemandRefusal, string.Empty );
m_derivedDialogue.Add(DialogueType.ItemDemandThanks, string.Empty );
m_derivedDialogue.Add(DialogueType.ItemDemandThinksYouLied, string.Empty );
m_derivedDialogue.Add(DialogueType.ItemDemandWowThanks, string.Empty );
// Health-demand outcomes each get their own key, so a personality that wants distinct text per
// outcome needs one entry per variant rather than one for the whole group.
m_derivedDialogue.Add(DialogueType.HealthDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandAcceptSickExcuse, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandBadFlavor, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandBigFatHealStoneLie, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandContamFlavor, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandGoodFlavor, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneAccepted, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneFakeOut, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandIgnoreSick, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandNoHealStone, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandNormalFlavor, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandRefusal, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandThanksForSickExcuse, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandTooMuchWhining, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandToTheLimit, string.Empty );
m_derivedDialogue.Add(DialogueType.HealthDemandWhinyRefusal, string.Empty );
// Death-demand keys have a single base plus accepted and refused outcomes. Like every entry here,
// their value is string.Empty, so the result matches what an unlisted key would give.
m_derivedDialogue.Add(DialogueType.DeathDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathDemandAccepted, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathDemandRefusal, string.Empty );
m_derivedDialogue.Add(DialogueType.MaximumHealthDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoSacrifice, string.Empty );
m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoAllies, string.Empty );
m_derivedDialogue.Add(DialogueType.MaximumHealthDemandSacrificeAccepted, string.Empty );
m_derivedDialogue.Add(DialogueType.MaximumHealthDemandToTheLimit, string.Empty );
m_derivedDialogue.Add(DialogueType.MaximumHealthDemandGranted, string.Empty );
m_derivedDialogue.Add(DialogueType.MaximumHealthDemandStalling, string.Empty );
m_derivedDialogue.Add(DialogueType.MaximumHealthDemandRefusal, string.Empty );
// Numbered variants such as Agree1 to Agree3 and Refuse1 to Refuse4 are separate enum members, and
// each needs its own entry. A numbered variant left out of this list is not in the table and falls
// back to string.Empty on lookup.
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeeded, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRuthless, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeededRuthless, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree3, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree2, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree1, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptFirstNeed, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptSecondNeed, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhiner, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhinerRuthless, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse1, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse2, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse3, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse4, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeeded, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRuthless, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeededRuthless, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAgree, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemandBetrayal, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptFirstNeed, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptSecondNeed, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhiner, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhinerRuthless, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse1, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse2, string.Empty );
m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse3, string.Empty );
// The copy-ability keys are listed in full, down to the deal-accept and deal-reject outcomes, so a
// lookup for them finds an entry instead of taking the fallback path.
m_derivedDialogue.Add(DialogueType.CopyAbilityDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.CopyAbilityDemandAgree, string.Empty );
m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuse, string.Empty );
m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuseAngry, string.Empty );
m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealAccept, string.Empty );
m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealReject, string.Empty );
m_derivedDialogue.Add(DialogueType.DamageApologyDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.DamageApologyDemandPainRelief, string.Empty );
m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneAccepted, string.Empty );
m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneFakeOut, string.Empty );
m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyAccepted, string.Empty );
m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyRejected, string.Empty );
m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameAccepted, string.Empty );
m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameRejected, string.Empty );
m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenSuccess, string.Empty );
m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenFailure, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathApologyDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceAccepted, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceFakeOut, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyAccepted, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyRejected, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyHarshlyRejected, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameAccepted, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameRejected, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameHarshlyRejected, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenSuccess, string.Empty );
m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenFailure, string.Empty );
// Unsummon keys include the ally-excuse and refusal branches as distinct members, each registered
// separately.
m_derivedDialogue.Add(DialogueType.UnsummonDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.UnsummonDemandComplained, string.Empty );
m_derivedDialogue.Add(DialogueType.UnsummonDemandAgree, string.Empty );
m_derivedDialogue.Add(DialogueType.UnsummonDemandAgreeAmbush, string.Empty );
m_derivedDialogue.Add(DialogueType.UnsummonDemandWhinyRepeat, string.Empty );
m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseKilledThem, string.Empty );
m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseNoAllies, string.Empty );
m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcusePlanningAmbush, string.Empty );
m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAccepted, string.Empty );
m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAngrilyRejected, string.Empty );
m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalWantsAmbush, string.Empty );
m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalAccepted, string.Empty );
m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalRejected, string.Empty );
m_derivedDialogue.Add(DialogueType.ApproachDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeSuccess, string.Empty );
m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeMeh, string.Empty );
m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeAmbush, string.Empty );
m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAnger, string.Empty );
m_derivedDialogue.Add(DialogueType.ApproachDemandGroupFear, string.Empty );
m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAmbush, string.Empty );
m_derivedDialogue.Add(DialogueType.ApproachDemandGroupOkay, string.Empty );
m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalAccepted, string.Empty );
m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalRejected, string.Empty );
m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalWantsAmbush, string.Empty );
// Money-demand keys cover the haggling branches as separate members. None of them carries a number
// or amount here; each is stored with empty text.
m_derivedDialogue.Add(DialogueType.MoneyDemand, string.Empty );
m_derivedDialogue.Add(DialogueType.MoneyDemandWontHaggle, string.Empty );
m_derivedDialogue.Add(DialogueType.MoneyDemandLess, string.Empty );
m_derivedDialogue.Add(DialogueType.MoneyDemandMuchLess, string.Empty );
m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRejected, string.Empty );
m_derivedDialogue.Add(DialogueType.MoneyDemandGiveThanks, string.Empty );
m_derivedDialogue.Add(DialogueType.MoneyDemandGiveHaggledThanks, string.Empty );
m_derivedDialogue.Add(DialogueType.MoneyDemandGiveNotEnough, string.Empty );
m_derivedDialogue.Add(DialogueType.MoneyDemandGiveOutrage, string.Empty );
m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleMultiFail, string.Empty );
m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRepeatFail, string.Empty );
m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAccept, string.Empty );
m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAnger, string.Empty );
// Last entry. Any DialogueType member not listed above is absent from the table and is handled by
// the fallback return in GetDerivedDialogueString.
m_derivedDialogue.Add(DialogueType.MoneyDemandRejectPostHaggle, string.Empty );
}

/// <summary>
/// Returns the text for one dialogue type from the shared table. For example, on the first call
/// with DialogueType.MoneyDemandLess, the field is null, so the table is built with its 155
/// entries. The key is then found and its value string.Empty is returned. A later call with the
/// same key goes straight to the lookup.
/// </summary>
public override string GetDerivedDialogueString(DialogueType type)
{
// Lazy build: the table exists only after the first lookup or an explicit call to
// CreateDerivedDialogueDictionary. This check keeps the key test and indexer below from running on
// a null field.
if (m_derivedDialogue == null)
{
    // The call goes through the overridable method, so a subclass that overrides
    // CreateDerivedDialogueDictionary supplies the table built here.
    CreateDerivedDialogueDictionary();
}
    // Checking the key first avoids the KeyNotFoundException the indexer would throw for a type
    // that has no entry.
    if (m_derivedDialogue.ContainsKey(type))
{
    return m_derivedDialogue[type];
}
// Fallback for types missing from the table. It equals every stored value, so callers cannot tell
// a listed type from an unlisted one by the result.
return string.Empty;
}

/// <summary>
/// Static, so one dictionary is shared by every BlankPersonality instance for the life of the
/// program. It starts null and is filled by CreateDerivedDialogueDictionary, either directly or
/// through the first GetDerivedDialogueString call.
/// </summary>
protected static System.Collections.Generic.Dictionary<DialogueType, string> m_derivedDialogue = null;
}
