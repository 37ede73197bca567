/*
 * Supplies the fixed line of speech that a bratty demon personality uses for each kind of dialogue
 * event, from talk openers through name, item, health, death, ability, demon, apology, unsummon,
 * approach and money demands. Every BrattyPersonality shares one static dictionary that maps a
 * DialogueType to its text. GetDerivedDialogueString builds the dictionary on its first request
 * and then answers lookups from it. CreateDerivedDialogueDictionary can also be called directly.
 * Each call throws away the old table and fills a new one. A type with no entry gives back an
 * empty string rather than an error.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes the component appear in the Unity editor's Add Component menu under the
/// Entity/Components/Personality path, so it can be attached to a GameObject like any other
/// behaviour.
/// </summary>
[AddComponentMenu("Entity/Components/Personality/Bratty Personality")]
public class BrattyPersonality : Personality
{
	/// <summary>
	/// The table is static, so it is shared by every BrattyPersonality in the scene and is built
	/// once, not once per object. It starts as null, and GetDerivedDialogueString checks for null
	/// to decide when to build it. Because it is protected, a subclass can read or replace it.
	/// </summary>
	protected static System.Collections.Generic.Dictionary<DialogueType, string> m_derivedDialogue = null;

	/// <summary>
	/// Overrides the base hook that fills this personality's table. It writes the texts in one
	/// pass, and each entry is a fixed string keyed by a DialogueType value. Nothing is read from
	/// outside, so calling it twice gives the same contents.
	/// </summary>
	public override void CreateDerivedDialogueDictionary ()
	{
		// The new dictionary is assigned to the static field before any Add runs. Dictionary.Add
		// throws ArgumentException if a key is already present, so each DialogueType may appear
		// only once below. If an Add did throw, the field would keep a partly filled, non-null
		// table, and the lazy check in GetDerivedDialogueString would not rebuild it.
		m_derivedDialogue = new System.Collections.Generic.Dictionary<DialogueType, string> ();
		// The six Talk entries cover how a conversation opens and how it ends. They include
		// separate intro lines for an ordinary opponent and for one treated as a weakling. The
		// success and failure endings each have a variant for when the deck has run out.
		m_derivedDialogue.Add (DialogueType.TalkIntro, "What? You wanna talk to me? I guess that's okay...");
		m_derivedDialogue.Add (DialogueType.TalkWeaklingIntro, "Wimp! Of course YOU would rather talk than fight! This better be good!");
		m_derivedDialogue.Add (DialogueType.TalkFailure, "Who do you think you are, treating me like this? Die!");
		m_derivedDialogue.Add (DialogueType.TalkFailureEmptyDeck, "Ugh, you know, this is kinda boring. I think killing you would be more fun!");
		m_derivedDialogue.Add (DialogueType.TalkSuccess, "I guess I got enough stuff out of you that we can be friends now.");
		m_derivedDialogue.Add(DialogueType.TalkSuccessEmptyDeck, "Alright, alright, I'll help you, sheesh! Can we just go already?");
        // The NameDemand family holds the question itself and then one reply for each outcome of
        // answering it. The outcomes combine honesty, refusal or lying with how well the speaker
        // is known, liked or hated. The table stores one fixed line per outcome and does not
        // choose among them.
        m_derivedDialogue.Add(DialogueType.NameDemand, "What's your name?");
        m_derivedDialogue.Add(DialogueType.NameDemandBadAsRumorSaid, "You can't fool me! I know you're that summoner who thinks he can just walk all over everyone! And a big liar too!");
        m_derivedDialogue.Add(DialogueType.NameDemandGoodToMeetYou, "Nice to meet ya!");
        m_derivedDialogue.Add(DialogueType.NameDemandHatedLiar, "No... that's a lie. You're that bad guy everyone's talking about! When I kill you, I'll be famous!");
        m_derivedDialogue.Add(DialogueType.NameDemandHonestAndKnown, "Huh, I've heard of you. Nice to meet you I guess.");
        m_derivedDialogue.Add(DialogueType.NameDemandHonestAndLiked, "Oh, so you're... huh. Good to meet you!");
        m_derivedDialogue.Add(DialogueType.NameDemandHonestButDisliked, "... my friends have warned me about you. Don't think you'll be taking advantage of me!");
        m_derivedDialogue.Add(DialogueType.NameDemandHonestButHated, "So it IS you! I'm going to kill you, and get revenge for my friends!");
        m_derivedDialogue.Add(DialogueType.NameDemandHonestButUncertain, "I've heard of you... not much of it good. But who hasn't gotten in trouble a few times?");
        m_derivedDialogue.Add(DialogueType.NameDemandIWouldLieToo, "Ha! Forget the lie, I know who you really are! I'd lie too, if I were you, lots of us are out for your blood!");
        m_derivedDialogue.Add(DialogueType.NameDemandRefusingIsRude, "Whaaaat? You won't tell me? Why not?!");
        m_derivedDialogue.Add(DialogueType.NameDemandRespectSecrecy, "Finnnnee. I didn't really wanna know anyway!");
        m_derivedDialogue.Add(DialogueType.NameDemandRudeAndDisliked, "Psh. Like I didn't know you who were already! I was just trying to make conversation. You're mean, just like everyone says.");
        m_derivedDialogue.Add(DialogueType.NameDemandRudeAndHated, "It's too late to try and hide who you are! EVERYONE knows who you are, and EVERYONE wants you to DIE!");
        m_derivedDialogue.Add(DialogueType.NameDemandRudeAndKnown, "Psh, I already knew who you were. Was just trying to be... what's that word? Polite. Yeah, polite. Why'd you have to be rude?");
        m_derivedDialogue.Add(DialogueType.NameDemandUnimpressed, "Never heard of you. Surrrrrprise.");
        m_derivedDialogue.Add(DialogueType.NameDemandWhyHideFromMe, "Huh? Why are you trying to lie? People like you! They won't if they find out you're a liar though...");
        m_derivedDialogue.Add(DialogueType.NameDemandWhyWouldYouLie, "What kinda guy tries to lie about their name? Were you planning to be mean to me?");
        m_derivedDialogue.Add(DialogueType.NameDemandYouAreFamous, "Oh, hey! I know you! You're that summoner everyone's talking about! I guess I don't blame you for trying to keep it down low, must be hard getting so much attention.");
        // Texts with %0 hold a token that is returned exactly as written. GetDerivedDialogueString
        // does no substitution, so whoever uses the string must replace %0, here with an item
        // name.
        m_derivedDialogue.Add(DialogueType.ItemDemand, "Gimme one %0.");
        m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaim, "Awww. Fine.");
        m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaimRare, "Meh, I guess that figures.");
        m_derivedDialogue.Add(DialogueType.ItemDemandFakeOut, "Than... hey, wait a minute, your hand's empty! That wasn't very nice... you shouldn't trick me like that!");
        m_derivedDialogue.Add(DialogueType.ItemDemandRare, "Could I have one %0? I really want one %0. Can I please have one %0?");
        m_derivedDialogue.Add(DialogueType.ItemDemandRareRefusal, "Finnneee.");
        m_derivedDialogue.Add(DialogueType.ItemDemandRefusal, "What? Why not?!");
        m_derivedDialogue.Add(DialogueType.ItemDemandThanks, "Thanks!");
        m_derivedDialogue.Add(DialogueType.ItemDemandThinksYouLied, "Liar, liar, set your pants on fire! Everyone has those!");
        m_derivedDialogue.Add(DialogueType.ItemDemandWowThanks, "Really? Thank you thank you thank you!");
        // The HealthDemand entries are the request for some of the player's life and its replies.
        // The three Flavor keys react to what the given life tasted like: Bad, Normal, Good and
        // Contam. Other keys answer a sick excuse, a heal stone offered instead, a fake-out about
        // the heal stone, or drawn-out whining.
        m_derivedDialogue.Add(DialogueType.HealthDemand, "Can I have some of your life?");
        m_derivedDialogue.Add(DialogueType.HealthDemandAcceptSickExcuse, "I was sick last week! I don't wanna get sick again... keep a little back, alright?");
        m_derivedDialogue.Add(DialogueType.HealthDemandBadFlavor, "Bleh! This tastes awful! You're pretty weak!");
        m_derivedDialogue.Add(DialogueType.HealthDemandBigFatHealStoneLie, "Did you think you could fool me? You just said you didn't have any heal stones! I'll teach you not play your stupid games with me!");
        m_derivedDialogue.Add(DialogueType.HealthDemandContamFlavor, "Ugh... I don't feel so good... why didn't you tell me you were sick?");
        m_derivedDialogue.Add(DialogueType.HealthDemandGoodFlavor, "Mmmmm! Pretty tasty! Thanks!");
        m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneAccepted, "Eh, sure, a heal stone's fine. Thanks!");
        m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneFakeOut, "Eh, sure... wait, what? You were just joking? Not very funny...");
        m_derivedDialogue.Add(DialogueType.HealthDemandIgnoreSick, "Sick, shmick, give me some life already!");
        m_derivedDialogue.Add(DialogueType.HealthDemandNoHealStone, "Nope! I want life! NOW!");
        m_derivedDialogue.Add(DialogueType.HealthDemandNormalFlavor, "Mmm... not bad. Thanks!");
        m_derivedDialogue.Add(DialogueType.HealthDemandRefusal, "Keep this up and I'm gonna hurt you!");
        m_derivedDialogue.Add(DialogueType.HealthDemandThanksForSickExcuse, "That's too bad. But thanks for tellin' me, I hate gettin' sick.");
        m_derivedDialogue.Add(DialogueType.HealthDemandTooMuchWhining, "Ugh. Will you SHUT UP about it already? I don't even want it anymore!");
        m_derivedDialogue.Add(DialogueType.HealthDemandToTheLimit, "Mmmmm! Hey... you don't look so good. You should be more careful!");
        m_derivedDialogue.Add(DialogueType.HealthDemandWhinyRefusal, "You wasted all that time just to turn around and say no? That's not fair!");
        // The DeathDemand group has three entries: the demand that the player kill one of their
        // own demons, and a reply for acceptance and one for refusal.
        m_derivedDialogue.Add(DialogueType.DeathDemand, "You want my help? Prove it! Kill one of your demons for me!");
        m_derivedDialogue.Add(DialogueType.DeathDemandAccepted, "Wow... I didn't think you'd really... wow...");
        m_derivedDialogue.Add(DialogueType.DeathDemandRefusal, "Nobody ever takes me seriously... until it's too late.");
        // The MaximumHealthDemand entries cover asking for life force itself. The NoSacrifice,
        // NoAllies and SacrificeAccepted lines answer an offer to give up an ally instead.
        // Stalling and Refusal are the lines for turning the demand down.
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemand, "I want the real stuff! Your life force! Gimme!");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoSacrifice, "NO! I wanna taste the human kind! Give it to me now!");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoAllies, "I don't see anyone else, quit wasting time!");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandSacrificeAccepted, "You're sure? Wow... okay!");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandToTheLimit, "Mmmmmmm! Good to the last drop!");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandGranted, "Mmmmm! Wow! What a kick! Thanks!");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandStalling, "AAARGHHH! Okay, okay, I get it, you don't want to! Why didn't you just say so?!");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandRefusal, "Not going to? I COULD just take it all you know!");
        // The DeleteAbilityDemand openers put the ability's name in %0. The Ruthless variants are
        // harsher versions of the same request. The Needed variants answer a claim that the
        // ability is necessary.
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemand, "Whaaa? You know %0? That's lame! Get rid of it!");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeeded, "No you don't! %0 is terrible! Get rid of it, now!");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRuthless, "Wait...you know %0?! I hate that power!");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeededRuthless, "NO! I hate %0! Get rid of it, now!");
        // The numbered Agree entries are distinct keys whose order is listed here as 3, 2, 1. This
        // class only stores the text. Which number is asked for is decided by the code that calls
        // GetDerivedDialogueString.
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree3, "That's better. You didn't need it anyway, you're great without it!");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree2, "Hey, that's good! You'll be better off, you'll see!");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree1, "Good! You shouldn't have had it in the first place!");
        // The AcceptFirstNeed and AcceptSecondNeed lines give in after one or two claims that the
        // ability is needed. The RejectWhiner lines end the demand when the player keeps pleading.
        // The Ruthless version reuses %0 and ends in a threat.
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptFirstNeed, "If it's all you've got going for you, I guess you can use it...");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptSecondNeed, "Okay, okay! Sheesh! Just stop whining about it!");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhiner, "Geez, fine, fine. Keep it if it's that big a deal, then!");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhinerRuthless, "I hate %0! If you need it that bad, then I hate you too! DIE!");
        // Refuse1 through Refuse4 are four separate refusal replies that grow harsher. Refuse4
        // threatens death, and only Refuse4 does so.
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse1, "Hmph, fine. Keep it then, see if I care!");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse2, "If you use bad things, you're bad too!");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse3, "Grr.. you're not taking me seriously, huh? You think you can just get away with ignoring me?");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse4, "You like it that much? Let's see how you like it when you're dead!");
        // The DeleteDemonDemand entries mirror the ability group, but %0 holds a demon's name
        // instead of an ability's. There is a Betrayal key with no ability counterpart. There are
        // only three Refuse keys, against four for abilities.
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemand, "Hey... that's %0. Lame! Get rid of that loser!");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeeded, "Well, you need better friends, like me! But first, you gotta kill %0!");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRuthless, "What? Is that %0? No! I won't go with them! Kill them! Now!");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeededRuthless, "NO! I don't care! Kill %0 now, or maybe I'll do it for you!");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAgree, "You're better off without that loser, trust me!");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandBetrayal, "Hah! Your friendship doesn't go very far! But, you did the right thing.");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptFirstNeed, "What? You're friends with THAT? Well... fine. I have some sketchy friends of my own...");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptSecondNeed, "Oh fine, whatever. I guess everyone has to have one of THOSE friends...");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhiner, "Geez, would ya shut up about your stupid 'friendship' already? Forget I asked, just be quiet about it, you're making me sick!");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhinerRuthless, "FINE! If you two are such close buddies, maybe you'll enjoy dying together!");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse1, "No? Well, fine, I guess...");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse2, "Whaaaat? You're gonna keep that loser around?!");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse3, "Grrr... if you hang around with losers like that, you must be a loser too!");
        // The CopyAbilityDemand group asks to learn an ability, named in %0, from one of the
        // player's allies. The DealAccept and DealReject replies answer an offer made in return.
        m_derivedDialogue.Add(DialogueType.CopyAbilityDemand, "Hey! Your friend knows %0?! Teach it to me!");
        m_derivedDialogue.Add(DialogueType.CopyAbilityDemandAgree, "Yay! Thanks!");
        m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuse, "What? Awwwww...");
        m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuseAngry, "Hmph! I don't need it anyway, jerk!");
        m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealAccept, "Sure, yeah, that sounds great! Let's go!");
        m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealReject, "What? No, I'm not gonna be your friend just for THAT! Sheesh!");
        // The DamageApologyDemand group reacts after the player has hurt the speaker. Each form of
        // amends has a success and a failure line: pain relief, a heal stone, an apology, blaming
        // circumstances, or threatening.
        m_derivedDialogue.Add(DialogueType.DamageApologyDemand, "Hey, what gives? You hurt me!");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandPainRelief, "That does feel better, I guess. I haven't forgiven you yet though!");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneAccepted, "Thanks! We're square now!");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneFakeOut, "Tha...wha? You don't actually have one? You big liar!");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyAccepted, "Well.. okay, fine... I guess I accept your apology.");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyRejected, "What? That's it? Just an apology? What a jerk!");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameAccepted, "Yeah, okay, I guess I understand that...");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameRejected, "Well watch what you're doing next time! Sheesh.");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenSuccess, "Er... hey, no, it's okay, we can talk it out!");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenFailure, "What?! You think you can push me around?! I'll show you, I'll show you real good!");
        // The DeathApologyDemand group is for after the player has killed the speaker's friend. On
        // top of the damage set, it adds a blood price offer with its fake-out. It also adds
        // HarshlyRejected variants of the apology and blame replies.
        m_derivedDialogue.Add(DialogueType.DeathApologyDemand, "Hey, that was my friend you killed! What the hell?!");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceAccepted, "Wh...wha? Really? You'll... wow! Thanks!");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceFakeOut, "You'd really... hey, wait, you don't even that much?! What the heck? Killing my friends and now lame jokes?!");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyAccepted, "Pfft... an apology? That's it? Well... it might be enough, if you'll be my friend now instead...");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyRejected, "What? That's it? Just an apology? What a jerk!");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyHarshlyRejected, "Just an apology? Really? Do you think friends don't mean anything to us demons?! What a jerk!");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameAccepted, "Just how it goes sometimes huh? Yeah, I get it, I can be mature about it.");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameRejected, "Well watch what you're doing next time! Sheesh.");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameHarshlyRejected, "What?! You can't kill so many and just say something lame like that!");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenSuccess, "Er... hey, no, it's okay, we can talk it out!");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenFailure, "What?! You think I'm scared?! I'm... I'm not scared of you! I'll make you pay for what you've done!");
        // The UnsummonDemand entries ask the player to send away their summoned allies. The
        // AllyExcuse keys answer the player pointing out the speaker's own friends. The Ambush
        // keys are the lines used when the speaker was planning an ambush.
        m_derivedDialogue.Add(DialogueType.UnsummonDemand, "Why did you bring your friends to talk to me? Are you trying to scare me?! Send 'em away!");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandComplained, "So what if I have MY friends with me? You're the one who wanted to talk!");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAgree, "That's better!");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAgreeAmbush, "Hehe...");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandWhinyRepeat, "Gah! Shut up about my friends already! We were talking about those losers with YOU! Ugh!");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseKilledThem, "What? My friends? You mean the ONES YOU KILLED?! YOU JERK! Forget talking, you're dead!");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseNoAllies, "Are you trying to say I don't have any friends?! I do too, they're just... they're just busy right now!");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcusePlanningAmbush, "Didn't fall for it eh? I guess even a human isn't that dumb...");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAccepted, "Eh, I guess you've got a point. It's good to have friends, isn't it?");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAngrilyRejected, "No! You already killed some of them! Leave the rest alone!");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalWantsAmbush, "Didn't fall for it, eh? I guess even a human isn't that dumb...");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalAccepted, "Tch...");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalRejected, "Grr.. I don't scare that easy, jerk!");
        // The ApproachDemand group asks the player to come closer. The four Group keys react to
        // the player arriving with companions: anger, fear, a spoiled ambush, or acceptance. The
        // Refusal keys react to the player staying back.
        m_derivedDialogue.Add(DialogueType.ApproachDemand, "Hey, what're you so far off for anyway? C'mere!");
        m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeSuccess, "That's better!");
        m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeMeh, "Good, now it'll be easier to talk.");
        m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeAmbush, "Hehe...");
        m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAnger, "Hey, what's the big idea? I wanted to talk to you! JUST YOU!");
        m_derivedDialogue.Add(DialogueType.ApproachDemandGroupFear, "Er... hey... wait, why'd you bring them? Are...are you planning something?!");
        m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAmbush, "Grrr... you were supposed to come alone! Now... grrr...");
        m_derivedDialogue.Add(DialogueType.ApproachDemandGroupOkay, "Oh, hey, you brought your friends too...");
        m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalAccepted, "Oh, alright, fine, stay over there then.");
        m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalRejected, "Aw, what's the matter? You scared of me or something?");
        m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalWantsAmbush, "Heh... you're right to take me seriously. You better be nice to me while you still can!");
        m_derivedDialogue.Add(DialogueType.MoneyDemand, "So, uh... can I have %0 credits?");
        m_derivedDialogue.Add(DialogueType.MoneyDemandWontHaggle, "I want %0 credits! I'm worth every one of them too!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandLess, "Fffiiinnneeee, I guess %0 will do...");
        m_derivedDialogue.Add(DialogueType.MoneyDemandMuchLess, "What?! Geez, what a cheapskate! Can I at least have %0, or is that too much too?!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRejected, "What're you trying to say?! You don't think I'm worth %0?!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandGiveThanks, "Hey, thanks!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandGiveHaggledThanks, "Yay, I got some credits!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandGiveNotEnough, "Hey, th... wait, what? You don't have that much?! Where'd you learn to count anyway?! Stupid human.");
        m_derivedDialogue.Add(DialogueType.MoneyDemandGiveOutrage, "Pleasure doi... wait, what? You don't even have it, after all that talking? Then DIE, you stupid jerk!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleMultiFail, "Enough already, sheesh! Are all humans this cheap?!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRepeatFail, "What?! You don't think I'm worth that much? You're REALLY making me mad! Forget it then!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAccept, "Eh, fine. Never hurts to ask...");
        m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAnger, "Oh come on, you summoners always have a ton! Why can't I have some?!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandRejectPostHaggle, "What?! You jerk! We talk it over and then you still refuse?! I thought we had a deal!");
	}
	/// <summary>
	/// Returns the text for one dialogue type. It builds the shared table first if no one has built
	/// it yet. Unknown types give an empty string, and the caller must treat that as having no line
	/// for this personality.
	/// </summary>
	public override string GetDerivedDialogueString (DialogueType type)
	{
		// This lazy build means callers need not call CreateDerivedDialogueDictionary first. The
		// first lookup by any instance fills the static table, and every later lookup by any
		// instance reuses it.
		if (m_derivedDialogue == null) {
			CreateDerivedDialogueDictionary ();
		}
		// Checking ContainsKey before using the indexer avoids the KeyNotFoundException that the
		// Dictionary indexer throws for a key that is not present.
		if (m_derivedDialogue.ContainsKey (type)) {
			return m_derivedDialogue[type];
		}
		// A type with no entry in the table falls through to here. The result is string.Empty, not
		// null, so callers can use it as a string directly but should check whether it is empty.
		return string.Empty;
	}
}
