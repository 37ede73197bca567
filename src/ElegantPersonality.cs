/*
 * Supplies the fixed lines of speech for one personality, keyed by DialogueType.
 * CreateDerivedDialogueDictionary fills a single static dictionary that maps each type to its
 * text, and GetDerivedDialogueString reads from it, building it first if it is still null, so
 * callers need no set-up call. The table is static, so every instance of this class shares one
 * copy, and a second call to the builder replaces that copy with a fresh one. Types with no entry
 * come back as an empty string, and any %0 marker in a line is returned exactly as stored.
 */
using UnityEngine;
using System.Collections.Generic;  //Dictionary<>

/// <summary>
/// Unity's AddComponentMenu attribute lists this component in the editor's Add Component menu under
/// the given path; it has no effect on how dialogue is stored or looked up.
/// </summary>
[AddComponentMenu("Entity/Components/Personality/Elegant Personality")]
public class ElegantPersonality : Personality {
	/// <summary>
	/// Does no work, and in particular does not build the table, so the field stays null until the
	/// builder or the first lookup runs.
	/// </summary>
	public ElegantPersonality() {}
	/// <summary>
	/// Builds the whole table in one pass, one Add per DialogueType. Dictionary.Add throws
	/// ArgumentException on a key already present, so each type may be listed only once; if that
	/// happened part way, the static field would keep the partly filled dictionary, and the null
	/// check in GetDerivedDialogueString would then not rebuild it.
	/// </summary>
	public override void CreateDerivedDialogueDictionary()
	{
		// The new dictionary is assigned before any Add runs, so calling this again discards the
		// old table for every instance at once and refills it from the lines below.
		m_derivedDialogue = new Dictionary<DialogueType, string>();
		// Entries are grouped by the prefix of their key, starting with the Talk keys; the order
		// of the Add calls has no effect on lookups, since the dictionary is reached by key, not
		// by position.
		m_derivedDialogue.Add( DialogueType.TalkIntro,                 "Ah! You wish to converse? With me? How interesting!" );
		m_derivedDialogue.Add( DialogueType.TalkWeaklingIntro,         "Ah... you wish to speak with me? I fear it will be a waste of my time, but I will consent, no doubt foolishly." );
		m_derivedDialogue.Add( DialogueType.TalkFailure,               "It seems we cannot come to an agreement. Violence it is then!" );
		// The EmptyDeck keys are distinct from their plain counterparts, so TalkFailure and
		// TalkFailureEmptyDeck each need their own entry and text.
		m_derivedDialogue.Add( DialogueType.TalkFailureEmptyDeck,      "I think you are wasting my time, human. I call an end to this parlay, and a resumption of our battle!" );
		m_derivedDialogue.Add( DialogueType.TalkSuccess,               "Well! I must say, I AM impressed. As you wish, I shall join you! We will go far together, you and I!" );
		m_derivedDialogue.Add( DialogueType.TalkSuccessEmptyDeck,      "You are a most perplexing human! I wish to know more of you. To this end, I will accompany you, as you have requested."  );
		
		// NameDemand group, the largest block of related keys here; every suffix is a separate
		// key, so a new NameDemand type gets a line only if one is added here, and otherwise a
		// lookup for it returns an empty string.
		m_derivedDialogue.Add( DialogueType.NameDemand,                "To whom do I have the honor of speaking?" );
		m_derivedDialogue.Add( DialogueType.NameDemandBadAsRumorSaid,  "*sigh* Lying about your own name? You're as bad as I'd heard, and that's bad indeed." );
		m_derivedDialogue.Add( DialogueType.NameDemandGoodToMeetYou,   "It is a pleasure." );
		m_derivedDialogue.Add( DialogueType.NameDemandHatedLiar,       "Fool! Did you think I did not recognize a villain such as you? Die then, with your clumsy lie on your lips!" );
		m_derivedDialogue.Add( DialogueType.NameDemandHonestAndKnown,  "Ah! So that's who you are! I have heard of you; it is good to meet you for myself!" );
		m_derivedDialogue.Add( DialogueType.NameDemandHonestAndLiked,  "Well, well! So we meet at last! My friends have spoken well of you!" );
		m_derivedDialogue.Add( DialogueType.NameDemandHonestButDisliked,"I've heard of you, and little of it good. I hope you do not mean to try your past sorts of knavery with me!" );
		m_derivedDialogue.Add( DialogueType.NameDemandHonestButHated,  "You... you are the one they speak of, the one causing so much trouble lately. It shall be my pleasure to slay you!" );
		m_derivedDialogue.Add( DialogueType.NameDemandHonestButUncertain,"Tut tut tut. You're quite the troublesome one, they say. But then, who in this place would bear a clean slate?" );
		m_derivedDialogue.Add( DialogueType.NameDemandIWouldLieToo,    "Tsk. A poor lie. I already knew who you were, of course. I don't blame you for lying, with a reputation like yours." );
		m_derivedDialogue.Add( DialogueType.NameDemandRefusingIsRude,  "What? You won't even give me the common courtesy of your name? How rude!" );
		m_derivedDialogue.Add( DialogueType.NameDemandRespectSecrecy,  "Ah! A mystery is it? How interesting!" );
		m_derivedDialogue.Add( DialogueType.NameDemandRudeAndDisliked, "Oh come now. Did you really think someone with your spotty reputation would not be known on sight?" );
		m_derivedDialogue.Add( DialogueType.NameDemandRudeAndHated,    "Ha! You have no need to answer anyway. A villain like you anyone would know on sight! I'm afraid we're done talking." );
		m_derivedDialogue.Add( DialogueType.NameDemandRudeAndKnown,    "How disapointing. I knew you on sight, of course, I asked only to be polite. A pity politeness is far from your own thoughts." );
		m_derivedDialogue.Add( DialogueType.NameDemandUnimpressed,     "I've never heard of you. But that is no surprise. There are more of you humans every hour it seems." );
		m_derivedDialogue.Add( DialogueType.NameDemandWhyHideFromMe,   "You wish to keep your identity secret? But why! You are well known for your noble bearing!" );
		m_derivedDialogue.Add( DialogueType.NameDemandWhyWouldYouLie,  "You wound me! Why would a noble such as yourself try to fool me, as if I would not know you on sight?" );
		m_derivedDialogue.Add( DialogueType.NameDemandYouAreFamous,    "Ah! Traveling in secret? I suppose it must get tiresome otherwise, with your reputation everyone probably wants to talk to you!" );

		// The %0 marker is kept in the stored text; nothing in this class fills it in, so
		// GetDerivedDialogueString hands the line back with the marker still present.
		m_derivedDialogue.Add( DialogueType.ItemDemand,                "I would like a %0, if you please." );
		// ItemDemand keys come in plain and Rare forms, for example ItemDemandBelievesZeroClaim
		// and ItemDemandBelievesZeroClaimRare; each form is its own key and needs its own entry.
		m_derivedDialogue.Add( DialogueType.ItemDemandBelievesZeroClaim, "Fresh out are we? Well, it can't be helped." );
		m_derivedDialogue.Add( DialogueType.ItemDemandBelievesZeroClaimRare, "They are rather hard to find, aren't they? Ah, well, it was worth asking." );
		m_derivedDialogue.Add( DialogueType.ItemDemandFakeOut,         "Ah, tha... wait a moment. Your hand is empty! What petty foolishness is this?" );
		// Carries %0 like ItemDemand above; the two request lines differ in wording, not in the
		// marker.
		m_derivedDialogue.Add( DialogueType.ItemDemandRare,            "If it is not too much to ask... I would like a %0." );
		m_derivedDialogue.Add( DialogueType.ItemDemandRareRefusal,     "I quite understand. They're very rare, after all!" );
		m_derivedDialogue.Add( DialogueType.ItemDemandRefusal,         "Hmph. You think me unworthy of it?" );
		// Holds the same text as MoneyDemandGiveThanks further down; the two keys store separate
		// strings, so editing one leaves the other unchanged.
		m_derivedDialogue.Add( DialogueType.ItemDemandThanks,          "You have my gratitude." );
		m_derivedDialogue.Add( DialogueType.ItemDemandThinksYouLied,   "Hmph. Everyone has one of those! Refuse if you must, but do not insult me with lies!" );
		m_derivedDialogue.Add( DialogueType.ItemDemandWowThanks,       "Ah! Thank you! You have my deepest gratitude for your generousity!" );

		// HealthDemand group, sixteen keys in all, none of which carries a %0 marker.
		m_derivedDialogue.Add( DialogueType.HealthDemand,              "I know it's a bit crass of me, but... could I take a taste of your life energies?" );
		m_derivedDialogue.Add( DialogueType.HealthDemandAcceptSickExcuse, "A bit under the weather? Well then, I will graciously do without." );
		m_derivedDialogue.Add( DialogueType.HealthDemandBadFlavor,     "Ah... well... this is...  *sigh* .... weak, really. I expected better flavor from you." );
		// HeadStone-related keys in this group (BigFatHealStoneLie, HealStoneAccepted,
		// HealStoneFakeOut, NoHealStone) are four separate entries with no link between them in
		// this table.
		m_derivedDialogue.Add( DialogueType.HealthDemandBigFatHealStoneLie, "What? A heal stone? You said before that you had none! Do you take me for a fool?! Die!" );
		m_derivedDialogue.Add( DialogueType.HealthDemandContamFlavor,  "You have my tha... pah! Your life energy, it is corrupted! Fool! You should have warned me!" );
		m_derivedDialogue.Add( DialogueType.HealthDemandGoodFlavor,    "Ah! An exquisite flavor! You are quite strong, for a mortal! Most impressive!" );
		m_derivedDialogue.Add( DialogueType.HealthDemandHealStoneAccepted, "Very well, I suppose that is acceptable." );
		m_derivedDialogue.Add( DialogueType.HealthDemandHealStoneFakeOut, "Very well, I... eh? Well where is it? Oh... one of those foolish human jokes, was it? How entirely unamusing." );
		m_derivedDialogue.Add( DialogueType.HealthDemandIgnoreSick,    "Sick? When are your kind ever NOT sick? My request is unchanged." );
		m_derivedDialogue.Add( DialogueType.HealthDemandNoHealStone,   "No. I want your life energy, not a cold stone." );
		m_derivedDialogue.Add( DialogueType.HealthDemandNormalFlavor,  "Ah... you have my thanks." );
		m_derivedDialogue.Add( DialogueType.HealthDemandRefusal,       "I begin to worry talking is not going to get us far, if you refuse to politely give what I could easily wrest by force." );
		m_derivedDialogue.Add( DialogueType.HealthDemandThanksForSickExcuse, "Oh, I see. Yes, yes, you do look a bit off! I appreciate your candor, we will speak of something else." );
		m_derivedDialogue.Add( DialogueType.HealthDemandTooMuchWhining, "Oh enough already! If you did not want to accept my request, you should have just said so to begin with!" );
		// HealthDemandToTheLimit and MaximumHealthDemandToTheLimit below share a suffix but are
		// different keys with different text.
		m_derivedDialogue.Add( DialogueType.HealthDemandToTheLimit,    "Oh, my word. I seem to have taken almost too much! But, I appreciate you not stopping me. Rare courtesy, from your kind!" );
		m_derivedDialogue.Add( DialogueType.HealthDemandWhinyRefusal,  "What? All that and now you just refuse? How rude, to raise my hopes and dash them so!" );

		// DeathDemand has only three keys here: the request and two replies.
		m_derivedDialogue.Add( DialogueType.DeathDemand,               "My hunger is great. I must have the life of one of your demons." );
		m_derivedDialogue.Add( DialogueType.DeathDemandAccepted,       "Ah! A mortal of generous spirit! Impressive! You have my gratitude!" );
		m_derivedDialogue.Add( DialogueType.DeathDemandRefusal,        "I see. How disapointing." );

		// MaximumHealthDemand group; the uneven spacing before the text literals is layout only
		// and does not change the stored strings.
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemand,        "Your vigor... may I have some of it?" );
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandNoSacrifice, "No. I want the vigor of a human!" );
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandNoAllies, "Hmm? Of whom do you speak? I see no one but you. Now, about my request..." );
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandSacrificeAccepted,        "As you wish." );
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandToTheLimit, "Oh my! I almost took it all! What was I thinking? A thousand pardons!" );
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandGranted, "How gracious of you. You have my gratitude." );
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandStalling,         "*sigh* You have made your feelings quite clear, you do not intend to give me what I asked. Let us just move on." );
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandRefusal, "No? It will be difficult to consider your wishes if you do not consider mine, you know." );

		// The DeleteAbilityDemand request lines carry %0, while the reply lines after them are
		// plain text.
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemand,       "%0... No, that just won't do. Get rid of it, please." );
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandNeeded, "Nonsense. Now, quit being foolish and get rid of %0." );
		// Holds %0 twice in one text, so any replacement of the marker has to cover both
		// occurrences for the line to read fully.
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRuthless, "%0? You know %0? This is outrageous, you should not use such a power! Release it at once!" );
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandNeededRuthless, "I'm sure you think you do need %0, but it is not meant for you. Release it, now!" );
		// The numbers in Agree3, Agree2 and Agree1 belong to the key names only; the table stores
		// them as unrelated entries and keeps no order or ranking between them.
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAgree3,    "Good! Very good indeed! You show great promise." );
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAgree2,    "There you are. You're much better off without it, I assure you." );
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAgree1,   "Well, since you have rid yourself of it, I will kindly forgive your having learned it in the first place." );
		// AcceptFirstNeed and AcceptSecondNeed are likewise two independent keys, each looked up
		// on its own.
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAcceptFirstNeed, "Hmph. I suppose if I were a weak, frail little mortal, I'd use anything I could grasp too. Fine, you may keep it." );
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAcceptSecondNeed, "Oh enough already! The topic, and you, are both beginning to bore me. Let us move on." );
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRejectWhiner, "What? Are you still arguing this same point? Oh stars, how can I converse with a lout such as this?" );
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRejectWhinerRuthless, "Your refusal to listen to reason speaks quite ill of you! Quite ill indeed! I fear my time is being wasted." );
		// Refuse1 through Refuse4 are four separate keys; nothing in this class chooses among them
		// or moves from one to the next.
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRefuse1,   "Oh very well, keep it if you must." );
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRefuse2,   "Knowing my feelings on the matter, you cling to it still? How insulting!" );
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRefuse3,   "I made my feelings plain, and yet you refuse me? Talking to you seems to be a waste of time." );
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRefuse4,   "*sigh* It is as I feared. Humans do not take words seriously. Very well, I will SHOW you how I feel about the matter!" );

		// DeleteDemonDemand group follows the DeleteAbilityDemand layout but has one Agree key
		// plus a Betrayal key, and three Refuse keys instead of four.
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemand,          "What... is.. is that %0? You are friends with THAT? How disapointing... send it away at once!" );
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandNeeded,    "Hmph. A noble being should not NEED anyone else! Dismiss %0 immediately!" );
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRuthless, "Wait.. is that %0 I sense with you? Gah! Be rid of that lout at once!" );
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandNeededRuthless, "What words! You claim to NEED such an uncultured thing as %0? Ridiculous! Send it away, now!" );
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandAgree,    "That is better." );
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandBetrayal, "There, you see? You didn't need that creature at all!" );
		// Stores the same text as DeleteDemonDemandRefuse1 below; they are distinct keys with
		// copied strings.
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandAcceptFirstNeed, "Won't give them up? Well, I suppose I would not cast away my friends on another's whim either. My apologies." );
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandAcceptSecondNeed, "I've heard enough. It's clear you won't do as I asked, so let us move on." );
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRejectWhiner, "Such company reflects poorly on you, as do your repeated pleas. But, I tire of this, let us change the topic." );
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRejectWhinerRuthless, "How stubborn you are! It is like talking to a stone, and no more enjoyable." );
		// A copy of the DeleteDemonDemandAcceptFirstNeed text, so an edit to one has to be
		// repeated by hand in the other to keep them alike.
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRefuse1,   "Won't give them up? Well, I suppose I would not cast away my friends on another's whim either. My apologies." );
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRefuse2,   "Not going to do it, are you? I suppose it is to be expected, mortals so rarely possess good judgment in any matter." );
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRefuse3,   "I possess broad tolerance, but it is NOT without limit! Beware of trying my patience further!" );


		// CopyAbilityDemand group, six keys; only the request line carries %0.
		m_derivedDialogue.Add( DialogueType.CopyAbilityDemand,         "I have heard one of your companions knows the secret of %0. If this is true, might I learn it from them?" );
		m_derivedDialogue.Add( DialogueType.CopyAbilityDemandAgree,    "Ah! Simply marvelous! You and yours have my gratitude!" );
		m_derivedDialogue.Add( DialogueType.CopyAbilityDemandRefuse,   "No? Well, that is your right I suppose." );
		m_derivedDialogue.Add( DialogueType.CopyAbilityDemandRefuseAngry, "No? You think to hold it over me, do you? *sigh* Like talking to an ogre, this is. " );
		// The Deal pair, DealAccept and DealReject, are separate keys from the plain Agree and
		// Refuse replies above.
		m_derivedDialogue.Add( DialogueType.CopyAbilityDemandDealAccept, "Ah! A clever bargain! Very well, I accept! Teach me this secret, and my service is yours!" );
		m_derivedDialogue.Add( DialogueType.CopyAbilityDemandDealReject, "It is not so great a thing that I should enslave myself over it. You have overplayed your hand!" );

		// DamageApologyDemand group; its ThreatenSuccess and ThreatenFailure texts are repeated
		// word for word in the DeathApologyDemand pair below.
		m_derivedDialogue.Add( DialogueType.DamageApologyDemand,       "You have injured me! This must be set to rights! What do you offer?" );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandPainRelief, "Very well. I accept." );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandHealStoneAccepted, "Ah, you know the old forms I see. Excellent! I accept your gracious offer!" );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandHealStoneFakeOut, "Ah, you know the.. wait, there's nothing there. *sigh* I had always heard humans had tedious taste in humor..." );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandApologyAccepted, "A heartfelt sentiment. Very well, you have my forgiveness." );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandApologyRejected, "This injury, this insult, this affront, answered with mere words?! What were you thinking?" );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandBlameAccepted, "Ah yes, well, I suppose we WERE fighting at the time... *chuckle* Fair enough." );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandBlameRejected, "That does not change the facts of the matter! But, I can see I am wasting my time, expecting courtesy from you." );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandThreatenSuccess, "You... you dare threaten me? I... I am not without recourse, foolish mortal!" );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandThreatenFailure, "You dare threaten me? Who do you think you are? Fine then. It seems violence is all you understand!" );

		// DeathApologyDemand group, eleven keys, including HarshlyRejected variants that sit
		// beside the plain Rejected ones as keys of their own.
		m_derivedDialogue.Add( DialogueType.DeathApologyDemand,        "You have slain my friends, my companions. I grieve for them. What answer do you make for this?" );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandBloodPriceAccepted, "Ah! The old way, I see! Most impressive! I had not expected such graciousness from a human!" );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandBloodPriceFakeOut, "Ah! The old way, I.... oh, I see. You don't actually have it. You jest with me, over a matter such as this? Barbaric lout." );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandApologyAccepted, "*sigh* A heartfelt apology. It... it is not much, but I suppose I must accept what is offered gracefully." );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandApologyRejected, "A mere apology? That is it? What an insult, to think to buy forgiveness for these deaths so cheaply!" );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandApologyHarshlyRejected, "Unacceptable! Entirely unacceptable! If you think words weigh the same as lives, you do not deserve your own life! Die!" );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandBlameAccepted, "Ah, yes. War is ever a harsh mistress. I cannot deny we were in the grip of combat most lethal. Very well, I accept your logic." );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandBlameRejected, "Ridiculous! We speak now, why could we not have spoken sooner, before your pointless rampage? This excuse of yours is quite shabby!" );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandBlameHarshlyRejected, "Unacceptable! Entirely unacceptable! If you think excuses weigh the same as lives, you do not deserve your own life! Die!" );
		// Copies of the DamageApologyDemandThreatenSuccess and ThreatenFailure texts, stored again
		// under the DeathApologyDemand keys.
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandThreatenSuccess, "You... you dare threaten me? I... I am not without recourse, foolish mortal!" );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandThreatenFailure, "You dare threaten me? Who do you think you are? Fine then. It seems violence is all you understand!" );

		// UnsummonDemand group, thirteen keys, none with a %0 marker.
		m_derivedDialogue.Add( DialogueType.UnsummonDemand,            "We may talk of course. But, send those others away, if you please." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandComplained,  "I like their company. I do not like yours. Now, no more prattle, send them off for a bit." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAgree,       "Ah, very good. Much more quiet now." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAgreeAmbush, "Ah... very good... now we're getting somewhere." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandWhinyRepeat, "You must be hard of hearing. This is going to be a tedious conversation, isn't it?" );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcuseKilledThem, "What? My friends? You mean the ones you slew? This jest is an outrage, and you shall pay with your life!" );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcuseNoAllies, "What are you going on about, I have no allies here! Now, send your rabble away and let us move on!" );
		// The same text is stored under UnsummonDemandRefusalWantsAmbush and
		// ApproachDemandRefusalWantsAmbush as well: three keys, three separate copies.
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcusePlanningAmbush, "Hah... you are more astute than I thought." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcuseAccepted, "Ah, I see, you enjoy their company as I do that of my friends? Very well then, they may remain." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcuseAngrilyRejected, "You slew some of my friends, and now complain about the ones who yet live? Just what are you plotting?!" );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandRefusalWantsAmbush, "Hah... you are more astute than I thought." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandRefusalAccepted, "Very well. They may remain, if it is a matter of import to you." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandRefusalRejected, "*sigh* And how are we supposed to talk with such a rabble present? Mortals are so tedious sometimes." );

		// ApproachDemand group, eleven keys; the Group variants and the Agree variants are all
		// independent entries.
		m_derivedDialogue.Add( DialogueType.ApproachDemand,            "Come closer, I would see you plainly while we speak." );
		m_derivedDialogue.Add( DialogueType.ApproachDemandAgreeSuccess,  "Ah, much better, thank you." );
		m_derivedDialogue.Add( DialogueType.ApproachDemandAgreeMeh,    "There, that's close enough." );
		m_derivedDialogue.Add( DialogueType.ApproachDemandAgreeAmbush, "Ah, yes... this will do quite nicely, quite nicely indeed..." );
		m_derivedDialogue.Add( DialogueType.ApproachDemandGroupAnger,  "*sigh* I only asked for you, not that lot. Was this supposed to frighten me? How pathetic." );
		m_derivedDialogue.Add( DialogueType.ApproachDemandGroupFear,   "What? Why did you bring them? Do you have designs upon my life, perhaps?" );
		m_derivedDialogue.Add( DialogueType.ApproachDemandGroupAmbush, "Not such a fool as to come alone, I see. Well... this will be interesting, interesting indeed!" );
		m_derivedDialogue.Add( DialogueType.ApproachDemandGroupOkay,   "Ah, you brought your companions too? Very well, I quite understand the necessity." );
		m_derivedDialogue.Add( DialogueType.ApproachDemandRefusalAccepted, "I suppose I should accept your fear as a token of respect. Very well, remain where you are then." );
		m_derivedDialogue.Add( DialogueType.ApproachDemandRefusalRejected, "So simple a matter, and you refuse to comply? What hope is there of our agreement on larger issues, then?" );
		m_derivedDialogue.Add( DialogueType.ApproachDemandRefusalWantsAmbush, "Hah... you are more astute than I thought." );

		// MoneyDemand group, fourteen keys; the first five carry %0 and the rest are plain text.
		m_derivedDialogue.Add( DialogueType.MoneyDemand,              "I would like %0 credits, as a show of good will." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandWontHaggle,    "If you would have my services, I will require exactly %0 credits." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandLess,          "Very well. I will graciously accept %0." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandMuchLess,      "*sigh* ...if it all you can spare, I suppose even %0 will do." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandHaggleRejected, "I am afraid I must firmly insist: I require %0 credits." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandGiveThanks,    "You have my gratitude." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandGiveHaggledThanks, "I am glad we could come to an agreement on this matter." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandGiveNotEnough, "You have m... what? You don't have the money? Is this... a joke? Mortal humor is so very tedious..." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandGiveOutrage,   "I am glad we... what? We come to an agreement, but you don't have the money? I'm afraid you leave me no choice, then..." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandHaggleMultiFail, "Really! All this carrying on over a small request? It is too much to bear." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandHaggleRepeatFail,"*sigh* One wonders what the point of speaking to someone who doesn't listen is." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandRejectAccept,  "Very well. Perhaps it was rude of me to ask." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandRejectAnger,   "You wish me to serve you, but cannot bestow even this? You seem ignorant of how these arrangements work..." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandRejectPostHaggle, "*sigh* Why bargain just to refuse? Mortals are never of one mind about anything, it seems." );
	}
	/// <summary>
	/// Builds the table on demand, then looks the type up. On the first call the field is null, so
	/// the builder runs; a lookup of DialogueType.TalkIntro then returns its line, and later calls
	/// go straight to the lookup.
	/// </summary>
	public override string GetDerivedDialogueString( DialogueType type )
	{
		// The field is assigned only by its initializer and by the builder, so once built it is
		// never set back to null here, and later calls skip this branch.
		if ( m_derivedDialogue == null )
		{
			CreateDerivedDialogueDictionary();
		}
		// Checking for the key first keeps the indexer from throwing KeyNotFoundException for a
		// type that has no entry.
		if ( m_derivedDialogue.ContainsKey( type ) )
		{
			return m_derivedDialogue[type];
		}
		// Any DialogueType without an entry yields string.Empty, not null and not an exception.
		return string.Empty;
	}
	/// <summary>
	/// Static and protected: one table for this class and any subclass, shared by all instances and
	/// null until it is first built.
	/// </summary>
	protected static Dictionary<DialogueType, string> m_derivedDialogue = null;
}
