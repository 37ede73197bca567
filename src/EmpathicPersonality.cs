/*
 * Supplies personality-specific text for dialogue events through a fixed lookup from each
 * DialogueType to a bracketed description of felt emotions, rather than spoken words. The table is
 * a static dictionary shared by every instance. CreateDerivedDialogueDictionary fills it, and
 * GetDerivedDialogueString reads from it. A lookup builds the table on first use, so callers need
 * no setup order. A type with no entry yields an empty string, and entries containing a %0 marker
 * are returned with the marker still in place.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the component in the Unity editor's Add Component menu under this path, so it can be
/// attached to a GameObject from the inspector like any other component.
/// </summary>
[AddComponentMenu("Entity/Components/Personality/Empathic Personality")]
public class EmpathicPersonality : Personality
{

	/// <summary>
	/// Does no work of its own, because the dialogue table is static and built lazily on the first
	/// lookup rather than once per instance.
	/// </summary>
	public EmpathicPersonality() {}

	/// <summary>
	/// Creates a fresh dictionary and assigns it to the shared static field, then fills it. Calling
	/// this again discards the previous table and rebuilds the same contents instead of adding to
	/// it. Dictionary.Add throws ArgumentException on a repeated key, so each DialogueType may
	/// appear at most once in this list. A second line for an existing type makes the build throw
	/// at that line, and the entries after it are never added.
	/// </summary>
	override public void CreateDerivedDialogueDictionary()
	{
		// The field is assigned before any entry is added. If an Add throws partway through, the
		// static field is left holding a partial table that is not null, so
		// GetDerivedDialogueString will not try to rebuild it and every later lookup sees only the
		// entries added before the failure.
		m_derivedDialogue = new Dictionary<DialogueType, string>();

		// Outcomes of the general talk exchange, with separate keys for failure and success when
		// the deck is empty.
		m_derivedDialogue.Add(DialogueType.TalkIntro,"::feeling of welcome, laced with curiousity::");
		m_derivedDialogue.Add(DialogueType.TalkWeaklingIntro,"::feelings of uncertainty, and slightly, contempt::");
		m_derivedDialogue.Add(DialogueType.TalkFailure,"::intense feelings of disappointment and anger::");
		m_derivedDialogue.Add(DialogueType.TalkFailureEmptyDeck,"::feeling of impatience::");
		m_derivedDialogue.Add(DialogueType.TalkSuccess,"::strong feelings of acceptance and agreement::");
		m_derivedDialogue.Add(DialogueType.TalkSuccessEmptyDeck,"::feelings of having made a difficult decision, happiness::");

		// Replies to a name demand. The lookup key alone selects the reply, so whoever passes the
		// DialogueType decides between the honest, rude, liked, hated and famous cases; this table
		// only maps each case to its text.
		m_derivedDialogue.Add(DialogueType.NameDemand,"::feeling of confronting the unknown::");
		m_derivedDialogue.Add(DialogueType.NameDemandBadAsRumorSaid,"::feeling of finding betrayal where it was expected::");
		m_derivedDialogue.Add(DialogueType.NameDemandGoodToMeetYou,"::feeling of interest::");
		m_derivedDialogue.Add(DialogueType.NameDemandHatedLiar,"::intense feeling of great, justified anger::");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestAndKnown,"::feeling of recognition::");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestAndLiked,"::feelings of recognition and pleasure::");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestButDisliked,"::feelings of suspicion and hesitation::");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestButHated,"::intense feeling of righteous anger::");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestButUncertain,"::vague feeling of hesitation::");
		m_derivedDialogue.Add(DialogueType.NameDemandIWouldLieToo,"::feelings of recognition, and disappointment::");
		m_derivedDialogue.Add(DialogueType.NameDemandRefusingIsRude,"::feeling of annoyance::");
		m_derivedDialogue.Add(DialogueType.NameDemandRespectSecrecy,"::feeling of understanding::");
		m_derivedDialogue.Add(DialogueType.NameDemandRudeAndDisliked,"::feelings of recognition and dislike::");
		m_derivedDialogue.Add(DialogueType.NameDemandRudeAndHated,"::feelings of recongition, and more intensely, of hatred::");
		m_derivedDialogue.Add(DialogueType.NameDemandRudeAndKnown,"::feelings of recognition and disappointment::");
		m_derivedDialogue.Add(DialogueType.NameDemandUnimpressed,"::vague feeling of... you aren't quite sure...::");
		m_derivedDialogue.Add(DialogueType.NameDemandWhyHideFromMe,"::feelings of recognition and surprise::");
		m_derivedDialogue.Add(DialogueType.NameDemandWhyWouldYouLie,"::feelings of recognition and incomprehension::");
		m_derivedDialogue.Add(DialogueType.NameDemandYouAreFamous,"::feelings of recognition, and more intensely, of affection::");

		// Entries containing %0 are stored with the marker unfilled and returned as written. For
		// example, ItemDemand yields "::feelings of desire for a %0::", so any substitution of the
		// item name has to happen after the lookup.
		m_derivedDialogue.Add(DialogueType.ItemDemand,"::feelings of desire for a %0::");
		m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaim,"::feelings of belief and disappointment::");
		m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaimRare,"::feelings of belief and expected disappointment::");
		m_derivedDialogue.Add(DialogueType.ItemDemandFakeOut,"::feelings of surprise, disappointment, and annoyance::");
		m_derivedDialogue.Add(DialogueType.ItemDemandRare,"::feelings of a hopeful, unrealistic, but earnest desire for a %0::");
		m_derivedDialogue.Add(DialogueType.ItemDemandRareRefusal,"::feelings of disappointment and understanding::");
		m_derivedDialogue.Add(DialogueType.ItemDemandRefusal,"::feelings of disappointment, and slightly, anger::");
		m_derivedDialogue.Add(DialogueType.ItemDemandThanks,"::feeling of gratitude::");
		m_derivedDialogue.Add(DialogueType.ItemDemandThinksYouLied,"::feelings of betrayal, disappointment, and anger::");
		m_derivedDialogue.Add(DialogueType.ItemDemandWowThanks,"::deep feeling of gratitude and joy::");

		// Health demand outcomes. There are separate keys for the flavor of what was given (bad,
		// contaminated, good or normal) and for accepted, fake, missing or exaggerated heal stone
		// offers.
		m_derivedDialogue.Add(DialogueType.HealthDemand,"::feeling of hunger::");
		m_derivedDialogue.Add(DialogueType.HealthDemandAcceptSickExcuse,"::feeling of understanding::");
		m_derivedDialogue.Add(DialogueType.HealthDemandBadFlavor,"::feelings of disappointment and disgust::");
		m_derivedDialogue.Add(DialogueType.HealthDemandBigFatHealStoneLie,"::intense feelings of betrayal and anger::");
		m_derivedDialogue.Add(DialogueType.HealthDemandContamFlavor,"::feelings of betrayal, pain, and anger::");
		m_derivedDialogue.Add(DialogueType.HealthDemandGoodFlavor,"::feelings of pleasure and satisfaction::");
		m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneAccepted,"::feeling of agreeable acceptance::");
		m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneFakeOut,"::feelings of betrayal and annoyance::");
		m_derivedDialogue.Add(DialogueType.HealthDemandIgnoreSick,"::feeling of apathy::");
		m_derivedDialogue.Add(DialogueType.HealthDemandNoHealStone,"::feeling of rejection::");
		m_derivedDialogue.Add(DialogueType.HealthDemandNormalFlavor,"::feeling of gratitude::");
		m_derivedDialogue.Add(DialogueType.HealthDemandRefusal,"::feelings of disappointment and anger::");
		m_derivedDialogue.Add(DialogueType.HealthDemandThanksForSickExcuse,"::feelings of gratitude and danger averted::");
		m_derivedDialogue.Add(DialogueType.HealthDemandTooMuchWhining,"::feelings of impatience and annoyance::");
		m_derivedDialogue.Add(DialogueType.HealthDemandToTheLimit,"::feelings of pleasant surprise and gratitude::");
		m_derivedDialogue.Add(DialogueType.HealthDemandWhinyRefusal,"::feelings of annoyance and anger::");

		// Death and maximum-health demands use identical opening text but are separate keys, so
		// editing one leaves the other unchanged.
		m_derivedDialogue.Add(DialogueType.DeathDemand,"::feeling of great hunger::");
		m_derivedDialogue.Add(DialogueType.DeathDemandAccepted,"::strong feelings of satisfaction and gratitude::");
		m_derivedDialogue.Add(DialogueType.DeathDemandRefusal,"::feelings of growing hunger and impatience::");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemand,"::feeling of great hunger::");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoSacrifice,"::feelings of rejection and negation::");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoAllies,"::feelings of annoyance and impatience::");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandSacrificeAccepted,"::feelings of acceptance, satisfaction, and gratitude::");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandToTheLimit,"::feelings of surprise and gratitude::");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandGranted,"::feelings of satisfaction and gratitude::");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandStalling,"::feelings of impatience and annoyance::");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandRefusal,"::feelings of annoyance and anger::");

		// Ability deletion keys come in numbered steps, Agree1 to Agree3 and Refuse1 to Refuse4,
		// whose texts grow in intensity. The number is part of the key, so each step a caller can
		// request needs its own entry here, or it reads back as an empty string.
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemand,"::feeling of loathing focused on %0::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeeded,"::continued and stronger feeling of loathing focused on %0::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRuthless,"::feeling of hatred focused on %0::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeededRuthless,"::rapidly growing feelings of hatred and rage, focused on %0::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree3,"::feelings of acceptance and even, a little, respect::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree2,"::feeling of acceptance::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree1,"::feeling of begrudging acceptance::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptFirstNeed,"::feeling of begrudging agreement::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptSecondNeed,"::feelings of annoyed agreement, impatience::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhiner,"::feelings of annoyance, impatience, and slightly, anger::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhinerRuthless,"::sudden feelings of great anger and impatience::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse1,"::vague feeling of disappointment::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse2,"::feeling of disappointment::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse3,"::feelings of disappointment and anger::");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse4,"::intense feelings of disappointment and rage::");
		// Demon deletion mirrors the ability set, with %0 as the target, but has only three
		// refusal steps and an extra Betrayal outcome.
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemand,"::feeling of loathing focused on %0::");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeeded,"::continued and stronger feelings of loathing focused on %0::");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRuthless,"::feeling of hatred focused on %0::");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeededRuthless,"::rapidly growing feelings of hatred and rage, focused on %0::");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAgree,"::feeling of acceptance::");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandBetrayal,"::feelings of begrudging acceptance, and also, faintly, disappointment::");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptFirstNeed,"::feelings of acceptance, and even slightly, respect::");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptSecondNeed,"::feelings of acceptance, annoyance, and impatience::");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhiner,"::feelings of anger and impatience::");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhinerRuthless,"::intense feelings of rage and anger::");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse1,"::feelings of disappointment, and perhaps, maybe, a little respect::");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse2,"::feeling of disappointment::");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse3,"::intense feelings of disappointment and anger::");

		// Copy-ability requests. Only the opening line carries a %0 marker; the agreement, refusal
		// and deal outcomes are fixed text.
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemand,"::feeling of desire for %0::");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandAgree,"::feelings of happiness and gratitude::");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuse,"::feeling of disappointment::");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuseAngry,"::feelings of anger and disappointment::");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealAccept,"::strong feelings of happiness, acceptance, and gratitude::");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealReject,"::strong feelings of rejection and anger::");

		// Damage apology outcomes. The heal stone, apology, blame and threat branches each have a
		// success form and a failure or fake-out form.
		m_derivedDialogue.Add(DialogueType.DamageApologyDemand,"::feelings of pain and anger::");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandPainRelief,"::feelings of begrudging gratitude and forgiveness::");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneAccepted,"::feelings of gratitude and forgiveness::");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneFakeOut,"::feelings of betrayal and annoyance::");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyAccepted,"::feeling of forgiveness::");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyRejected,"::feelings of anger and rejection::");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameAccepted,"::feelings of comprehension and understanding::");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameRejected,"::feelings of anger and rejection::");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenSuccess,"::feeling of fear::");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenFailure,"::intense feeling of righteous anger::");

		// Death apology outcomes. On top of the damage apology branches, these add harshly
		// rejected variants for apology and blame and use a blood price in place of the heal
		// stone.
		m_derivedDialogue.Add(DialogueType.DeathApologyDemand,"::strong feelings of loss and anger::");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceAccepted,"::strong feelings of surprise and gratitude::");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceFakeOut,"::strong feelings of betrayal and loathing::");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyAccepted,"::feeling of forgiveness::");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyRejected,"::feelings of anger and rejection::");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyHarshlyRejected,"::intense, growing feeling of incredulous rage::");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameAccepted,"::feelings of understanding and forgiveness::");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameRejected,"::feelings of anger and rejection::");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameHarshlyRejected,"::intense feelings of incredulity, anger and rejection::");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenSuccess,"::feeling of fear::");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenFailure,"::intense feelings of rage and anger::");

		// Unsummon demand replies, with separate keys for each excuse about allies, for repeated
		// whining and for refusals where an ambush is wanted.
		m_derivedDialogue.Add(DialogueType.UnsummonDemand,"::feelings of hesitancy and uncertainty::");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandComplained,"::feeling of annoyance and rejection::");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAgree,"::feeling of acceptance::");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAgreeAmbush,"::feelings of success and anticipation::");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandWhinyRepeat,"::feelings of annoyance and anger::");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseKilledThem,"::intense feelings of incredulous rage::");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseNoAllies,"::feelings of disappointment, misunderstanding and annoyance::");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcusePlanningAmbush,"::feeling of disappointment, tinged with frustration::");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAccepted,"::feeling of acceptance::");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAngrilyRejected,"::feelings of angry rejection, and beneath, pain and loss::");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalWantsAmbush,"::feeling of disappointment, tinged with frustration::");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalAccepted,"::feeling of reluctant acceptance::");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalRejected,"::feelings of annoyance and anger::");

		// Approach demand outcomes. The group reactions are split by anger, fear, ambush and
		// acceptance, and the three refusal outcomes each describe a growing feeling.
		m_derivedDialogue.Add(DialogueType.ApproachDemand,"::faint feelings you cannot quite make out::");
		m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeSuccess,"::feeling of approval and gratitude::");
		m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeMeh,"::feeling of acceptance::");
		m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeAmbush,"::feelings of success and anticipation::");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAnger,"::strong feelings of shock, betrayal, and anger::");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupFear,"::feelings of shock, betrayal, and fear::");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAmbush,"::feeling of disappointment, tinged with frustration::");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupOkay,"::feelings of surprise and acceptance::");
		m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalAccepted,"::growing feeling of acceptance::");
		m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalRejected,"::growing feelings of annoyance and impatience::");
		m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalWantsAmbush,"::growing feeling of annoyance, tinged with frustration::");

		// Money demands carry %0 for the credit amount in the opening line and the haggling lines.
		// The thanks, outrage and rejection lines have no marker, so they need no substitution.
		m_derivedDialogue.Add(DialogueType.MoneyDemand,"::feelings of desire for %0 credits::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandWontHaggle,"::feelings of strong desire for %0 credits::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandLess,"::feelings of acceptance, desire for %0 credits::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandMuchLess,"::feelings of annoyance, desire for %0 credits::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRejected,"::feelings of annoyance, desire for %0 credits::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveThanks,"::feeling of gratitude::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveHaggledThanks,"::feeling of gratitude::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveNotEnough,"::feeling of gratitude, but rapidly replaced with surprise and anger::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveOutrage,"::feeling of gratitude, but rapidly replaced with surprise and rage::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleMultiFail,"::feelings of frustration and impatience::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRepeatFail,"::feelings of frustration and anger::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAccept,"::feeling of dissapointment::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAnger,"::feeling of anger::");
		m_derivedDialogue.Add(DialogueType.MoneyDemandRejectPostHaggle,"::strong feelings of betrayal and anger::");
	}

	/// <summary>
	/// Returns the text for one DialogueType, building the shared table first if it does not exist
	/// yet. A type with no entry gives string.Empty instead of an exception, so callers can test
	/// for an empty result to detect missing text.
	/// </summary>
	override public string GetDerivedDialogueString(DialogueType type)
	{
		// Lazy build: the first lookup from any instance fills the static table, and every later
		// lookup from every instance reuses it without rebuilding.
		if(m_derivedDialogue == null)
			CreateDerivedDialogueDictionary();
		// ContainsKey guards the indexer, which throws KeyNotFoundException for a missing key. For
		// example, a DialogueType value that has no Add line above reads back here as an empty
		// string rather than throwing.
		if(m_derivedDialogue.ContainsKey(type))
			return m_derivedDialogue[type];
		else
			return string.Empty;
	}


	/// <summary>
	/// Static, so one table is shared by all instances of this class and of any class derived from
	/// it. A null value means the table has not been built yet, and GetDerivedDialogueString tests
	/// for exactly that before building it.
	/// </summary>
	protected static Dictionary<DialogueType, string> m_derivedDialogue = null;
}
