/*
 * Supplies this personality's dialogue lines, keyed by DialogueType, as a Unity component. Every
 * instance shares one static dictionary. GetDerivedDialogueString fills it lazily by calling
 * CreateDerivedDialogueDictionary the first time it finds the field null. Lookups return the
 * stored text unchanged, including any %0 token, or string.Empty when a type has no entry. Calling
 * CreateDerivedDialogueDictionary again swaps in a fresh dictionary rather than adding to the old
 * one, so repeated calls never meet duplicate keys.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unity's AddComponentMenu attribute lists this component in the editor's Add Component menu under
/// the given slash-separated path. It changes only where the component appears there, not how it
/// behaves at runtime.
/// </summary>
[AddComponentMenu("Entity/Components/Personality/Buddy Personality")]
public class BuddyPersonality : Personality {

	/// <summary>
	/// Being static, this table belongs to the class rather than to any component, so it is built
	/// once and outlives individual instances. It starts null, and that null is what
	/// GetDerivedDialogueString tests to decide whether to build it first.
	/// </summary>
	protected static Dictionary<DialogueType, string> m_derivedDialogue = null;

	/// <summary>
	/// Builds all 155 entries in one pass. Being public, it can also be called directly to rebuild
	/// the table. Any caller still holding the previous dictionary keeps that old object, while the
	/// field points to the new one.
	/// </summary>
	public override void CreateDerivedDialogueDictionary () {
		// A new dictionary is assigned before any Add. Dictionary.Add throws ArgumentException on
		// a key already present, so reusing an old filled table here would make a second call fail
		// on its first entry.
		m_derivedDialogue = new Dictionary<DialogueType, string> ();
		// Every key added below must be a distinct DialogueType member. Adding one twice would
		// throw ArgumentException partway through, leaving the field holding a half-filled table
		// that later lookups would still use, because it is no longer null.
		m_derivedDialogue.Add (DialogueType.TalkIntro, "Oh, hey, how's it going?");
		// Intro and outcome lines for the basic talk exchange. Which variant is shown, such as the
		// weakling or empty-deck form, is decided by whoever calls GetDerivedDialogueString.
		// Nothing in this class picks among them.
		m_derivedDialogue.Add (DialogueType.TalkWeaklingIntro, "...wha? Oh, uh, hey. Look, I don't really do charity...keep that in mind, okay?");
		m_derivedDialogue.Add (DialogueType.TalkFailure, "You know, kinda done talking to you. Let's just fight already.");
		m_derivedDialogue.Add (DialogueType.TalkFailureEmptyDeck, "Eh, you're really boring, you know that? But killin' boring people... that ain't so boring!");
		m_derivedDialogue.Add (DialogueType.TalkSuccess, "Hey, relax, ya did good. Sure, I'll come with you.");
		m_derivedDialogue.Add (DialogueType.TalkSuccessEmptyDeck, "Huh. You're a tough one to figure out. But ah, what the hell, I ain't got nothin' better to do. Let's go!");
		// The NameDemand keys below cover the name question and its many replies. Each reply is
		// stored as a single fixed string, with no placeholder, so it reads the same for any
		// player.
		m_derivedDialogue.Add (DialogueType.NameDemand, "So, who are ya?");
		m_derivedDialogue.Add (DialogueType.NameDemandBadAsRumorSaid, "I was just testing you. You're that jerk everyone warned me about, and a liar too. You mortals have no class.");
		m_derivedDialogue.Add (DialogueType.NameDemandGoodToMeetYou, "Well hey, good to meet ya.");
		m_derivedDialogue.Add (DialogueType.NameDemandHatedLiar, "Aw come off of, everyone knows you... and everyone hates you, with good reason! Including me! Put 'em up!");
		m_derivedDialogue.Add (DialogueType.NameDemandHonestAndKnown, "Oh, hey, yeah, I've heard of you. Nice to meet ya.");
		m_derivedDialogue.Add (DialogueType.NameDemandHonestAndLiked, "Oh yeah? Never thought I'd meet a famous mortal. Well, hey, well done. It's not easy to impress us you know...");
		m_derivedDialogue.Add (DialogueType.NameDemandHonestButDisliked, "Oh... yeah, seems I've heard talk about you. Not much of it good. But I'll give ya a chance...");
		m_derivedDialogue.Add (DialogueType.NameDemandHonestButHated, "Oh, so YOU'RE the one everyone's saying is no good? Yeah, okay, we're done talking. Die!");
		m_derivedDialogue.Add (DialogueType.NameDemandHonestButUncertain, "Huh... I've heard some interesting things about you, you know. I wonder which ones're true.");
		m_derivedDialogue.Add (DialogueType.NameDemandIWouldLieToo, "Pffft. Come off it, everyone knows who YOU are, ya jerk. Not surprised you'd lie about it though.");
		m_derivedDialogue.Add (DialogueType.NameDemandRefusingIsRude, "What? Oh come on, you can't even tell me your name? Tch...");
		m_derivedDialogue.Add (DialogueType.NameDemandRespectSecrecy, "Oh, oh, I see. On the down low huh? Alright, alright, I can work with that.");
		m_derivedDialogue.Add (DialogueType.NameDemandRudeAndDisliked, "Please. You think I didn't already know you? Everybody knows you're bad news.");
		m_derivedDialogue.Add (DialogueType.NameDemandRudeAndHated, "Yeah, you're definitely who I thought you were: that scumbag the whole Tower's gunnin' for. Me included!");
		m_derivedDialogue.Add (DialogueType.NameDemandRudeAndKnown, "Aw, why are you holdin' out on me? I know you're that summoner everyone's been talkin' about lately.");
		m_derivedDialogue.Add (DialogueType.NameDemandUnimpressed, "Never heard of ya, but that's okay. You summoners are a dime a dozen in here.");
		m_derivedDialogue.Add (DialogueType.NameDemandWhyHideFromMe, "Buddy, you can't fool me. You're that summoner everyone's talking about. Why ya hidin' it though? We like ya!");
		m_derivedDialogue.Add (DialogueType.NameDemandWhyWouldYouLie, "You're not so good at this false identity bit. Why would you need one anyway, everyone likes you!");
		m_derivedDialogue.Add (DialogueType.NameDemandYouAreFamous, "Trying to keep a low profile to avoid your fans? I get ya, I get ya. My lips're sealed!");
		// The %0 in this text is stored literally, and GetDerivedDialogueString returns it as is.
		// Any replacement of the token with an item name has to happen after lookup, outside this
		// class.
		m_derivedDialogue.Add (DialogueType.ItemDemand, "So uh, can you spare a %0?");
		m_derivedDialogue.Add (DialogueType.ItemDemandBelievesZeroClaim, "None at all? Damn, well, it didn't hurt to ask.");
		m_derivedDialogue.Add (DialogueType.ItemDemandBelievesZeroClaimRare, "Yeah, that's fair. They're pretty hard to find after all!");
		m_derivedDialogue.Add (DialogueType.ItemDemandFakeOut, "Oh hey, than...hey, wait, where is the damn thing? This some kind of joke, 'cause if it is, it ain't funny!");
		// Like the plain ItemDemand prompt, this rare-item prompt holds a %0 token. The reply
		// lines that follow do not, so only these two ItemDemand texts need a value filled in.
		m_derivedDialogue.Add (DialogueType.ItemDemandRare, "Bit of a long shot here, but I don't suppose you've got a %0 you could give me?");
		m_derivedDialogue.Add (DialogueType.ItemDemandRareRefusal, "Yeah, yeah, I know, too much to ask. Don't worry about it.");
		m_derivedDialogue.Add (DialogueType.ItemDemandRefusal, "Aw, come on. You want me to fight and die with you, how can you say no to a little thing like this?");
		m_derivedDialogue.Add (DialogueType.ItemDemandThanks, "Hey, thanks!");
		m_derivedDialogue.Add (DialogueType.ItemDemandThinksYouLied, "They're practically spilling outta your pockets and you think I'm dumb enough to believe you're out of 'em? What a jerk!");
		m_derivedDialogue.Add (DialogueType.ItemDemandWowThanks, "Hey, wow! I didn't think you'd actually... well damn, thanks!");
		// The HealthDemand keys cover the request for the player's life and its outcomes, such as
		// different flavors, heal-stone substitutions and refusals. All of them are plain text
		// without a %0 token.
		m_derivedDialogue.Add (DialogueType.HealthDemand, "Okay, look, it's a bit gross, but... I'm kinda hungry. Can I have some of your life?");
		m_derivedDialogue.Add (DialogueType.HealthDemandAcceptSickExcuse, "Oh, not feelin' so good huh? No problem, we'll talk about something else then.");
		m_derivedDialogue.Add (DialogueType.HealthDemandBadFlavor, "Ehh... needs some pepper. You gotta get outside more!");
		m_derivedDialogue.Add (DialogueType.HealthDemandBigFatHealStoneLie, "What? A heal stone? But you said before you didn't... damn it, I really hate trying to deal with mortals, they're all liars!");
		m_derivedDialogue.Add (DialogueType.HealthDemandContamFlavor, "Ugh... I... I don't feel so good. Why didn't you tell me you were sick?!");
		m_derivedDialogue.Add (DialogueType.HealthDemandGoodFlavor, "Hey... heyyyyy! This ain't half bad. Thanks!");
		m_derivedDialogue.Add (DialogueType.HealthDemandHealStoneAccepted, "Yeah, yeah, okay, a heal stone's fine.");
		m_derivedDialogue.Add (DialogueType.HealthDemandHealStoneFakeOut, "Yeah, yeah, okay, a heal ston.... aw, what're pullin that crap for, you don't even have one!");
		m_derivedDialogue.Add (DialogueType.HealthDemandIgnoreSick, "Sick? What's that to me? I can handle it. Now can I have some of your life or not?");
		m_derivedDialogue.Add (DialogueType.HealthDemandNoHealStone, "Nah, don't want one of those. I need the real stuff!");
		m_derivedDialogue.Add (DialogueType.HealthDemandNormalFlavor, "Ah... that's better. Thanks! You're not bad for a mortal.");
		m_derivedDialogue.Add (DialogueType.HealthDemandRefusal, "Not going to do it the easy way huh? Your call...");
		m_derivedDialogue.Add (DialogueType.HealthDemandThanksForSickExcuse, "Oh, seriously? Thanks for lettin' me know, messes up the flavor.");
		m_derivedDialogue.Add (DialogueType.HealthDemandTooMuchWhining, "Aw quit whining already, sheesh. If you didn't want to, you shoulda just said so right away.");
		m_derivedDialogue.Add (DialogueType.HealthDemandToTheLimit, "Ah... that's better. Thanks! But... uh, hey... you don't look so good. Did I take too much?");
		// This entry stores string.Empty. That is the same value GetDerivedDialogueString returns
		// for a type with no entry, so a caller cannot tell from the result alone which of the two
		// cases it hit.
		m_derivedDialogue.Add (DialogueType.HealthDemandWhinyRefusal, string.Empty);
		// DeathDemand has just three keys: the prompt, acceptance and refusal. None carries a
		// placeholder.
		m_derivedDialogue.Add (DialogueType.DeathDemand, "So, uh, look... I'm pretty famished. Can I eat one of your demons?");
		m_derivedDialogue.Add (DialogueType.DeathDemandAccepted, "Pretty cold of ya! But, it works out for me! Thanks!");
		m_derivedDialogue.Add (DialogueType.DeathDemandRefusal, "Eh, I guess I can't blame ya too much... but I'm really hungry...");
		// The MaximumHealthDemand keys follow. None carries a placeholder, and they are looked up
		// by key like every other entry, so the order they are added in has no effect on the
		// result.
		m_derivedDialogue.Add (DialogueType.MaximumHealthDemand, "So.. uh... can I have some of your vigor? I won't take too much, promise!");
		m_derivedDialogue.Add (DialogueType.MaximumHealthDemandNoSacrifice, "Nah, I can get that any day. I want mortal vigor for once!");
		m_derivedDialogue.Add (DialogueType.MaximumHealthDemandNoAllies, "What? One of your friends? What friends? I can't eat a ghost!");
		m_derivedDialogue.Add (DialogueType.MaximumHealthDemandSacrificeAccepted, "Yeah, I guess that'll do. You're pretty cold though, just giving up a friend like that.");
		m_derivedDialogue.Add (DialogueType.MaximumHealthDemandToTheLimit, "Hey, thanks, I know ... hey, are you alright? Crap, did I overdo it?");
		m_derivedDialogue.Add (DialogueType.MaximumHealthDemandGranted, "Hey, thanks. I know what it cost ya to let me do that. I won't forget it.");
		m_derivedDialogue.Add (DialogueType.MaximumHealthDemandStalling, "Aw come on, you're just wastin' time. Just say no next time!");
		m_derivedDialogue.Add (DialogueType.MaximumHealthDemandRefusal, "Not gonna go for it? But think about what you're askin' of me!");
		// All four DeleteAbilityDemand prompts (plain, Needed, Ruthless and NeededRuthless) embed
		// %0 for the ability's name. The agree, accept, reject and refuse replies after them do
		// not.
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemand, "Oh come on, seriously? You use %0? For real?");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandNeeded, "Pfft, nobody needs %0, it's trash. Get rid of it already!");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandRuthless, "Hard to trust someone who'd use %0. You really oughta get rid of it.");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandNeededRuthless, "Look, maybe I stuttered, so I'll try again: %0 is bad news. Get. Rid. Of. It. Now!");
		// The numbered suffixes (Agree1 to Agree3, Refuse1 to Refuse4) are separate enum members
		// with separate texts. Any meaning in the numbers is given by the calling code, not by
		// this table.
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandAgree3, "Hey, that's good of ya. You're alright!");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandAgree2, "Yeah, there ya go. You'll see, things'll go better without it.");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandAgree1, "Shouldn't have learned it in the first place...");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandAcceptFirstNeed, "What? Seriously? Well, if you feel that strongly about it... okay, fine.");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandAcceptSecondNeed, "Fine, fine, sheesh, I get the point. Keep it, just quit going on and on about it!");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandRejectWhiner, "Now you're just talkin' in circles. Really startin' to get on my nerves here.");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandRejectWhinerRuthless, "Yeah, okay, I think it's becoming clear talkin' with you is a waste of time.");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandRefuse1, "Fine, okay, alright. I guess I shouldn't stick my nose in your business anyway.");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandRefuse2, "Aw fine, keep it if you really want, loser.");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandRefuse3, "Startin' to think you're not takin' me seriously here... that'd be a mistake. Your last one.");
		m_derivedDialogue.Add (DialogueType.DeleteAbilityDemandRefuse4, "Yeah, okay, we're done talking. If you aren't gonna listen, what's the point anyway?");
		// As with abilities, the four DeleteDemonDemand prompts each carry %0, standing for the
		// demon's name, while the replies that follow are fixed text.
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemand, "Hey now, wait... is that %0? You hang out with that? Really?");
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemandNeeded, "You NEED %0? That's weak, come on, you can do fine without them.");
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemandRuthless, "Nuh-uh, no way, I'm not going with anyone who pals around with %0!");
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemandNeededRuthless, "You heard what I said! I'm not going anywhere with %0! What's it gonna be?!");
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemandAgree, "Good, good, alright, that's better.");
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemandBetrayal, "See? That wasn't so hard was it. I think even you knew they weren't any good to you.");
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemandAcceptFirstNeed, "Eh, okay, okay. I guess I don't have to like all of your friends...");
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemandAcceptSecondNeed, "Hey, sheesh, enough already! If you're gonna keep them, just say so!");
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemandRejectWhiner, "Yeah, yeah, you said that already. What a waste of time.");
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemandRejectWhinerRuthless, "Why do you summoners never listen? Talkin' to you is a waste of time, I think...");
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemandRefuse1, "Eh, alright. I should mind my own business anyway maybe.");
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemandRefuse2, "Keep 'em then, but I'm startin' to have real second thoughts about this...");
		m_derivedDialogue.Add (DialogueType.DeleteDemonDemandRefuse3, "So that's how it is huh?");
		// Only this opening CopyAbilityDemand line contains %0. The agree, refuse and deal replies
		// after it are plain.
		m_derivedDialogue.Add (DialogueType.CopyAbilityDemand, "Hey uh... doesn't one of your friends know %0? Can I pick it up from them?");
		m_derivedDialogue.Add (DialogueType.CopyAbilityDemandAgree, "Oh, wow, that's great! Thanks! You're one of the good ones!");
		m_derivedDialogue.Add (DialogueType.CopyAbilityDemandRefuse, "Eh, alright. I guess if I want it that bad, I should just join up, huh?");
		m_derivedDialogue.Add (DialogueType.CopyAbilityDemandRefuseAngry, "Didn't anyone ever teach you to share? You mortals are so stingy.");
		m_derivedDialogue.Add (DialogueType.CopyAbilityDemandDealAccept, "Hmm... sure! Yeah, okay, that works! Let's go!");
		m_derivedDialogue.Add (DialogueType.CopyAbilityDemandDealReject, "Aw come on, it isn't worth THAT much and you know it!");
		// DamageApologyDemand and DeathApologyDemand keys follow. Their two ThreatenSuccess
		// entries hold identical text, but they are still separate keys and must both be added.
		m_derivedDialogue.Add (DialogueType.DamageApologyDemand, "What the hell? You smack me around and NOW you want to talk?!");
		m_derivedDialogue.Add (DialogueType.DamageApologyDemandPainRelief, "Well, alright. That DOES feel better actually...");
		m_derivedDialogue.Add (DialogueType.DamageApologyDemandHealStoneAccepted, "Oh, wow. Thanks! You're not bad!");
		m_derivedDialogue.Add (DialogueType.DamageApologyDemandHealStoneFakeOut, "Oh, wow. Than... hey, wait. You don't really have one! I repeat: What. The. Hell?!");
		m_derivedDialogue.Add (DialogueType.DamageApologyDemandApologyAccepted, "Yeah, sure, okay, I guess it isn't that big a deal, not like I'm dead or something.");
		m_derivedDialogue.Add (DialogueType.DamageApologyDemandApologyRejected, "Yeah, you're REAL broken up about it I bet. Sure you are.");
		m_derivedDialogue.Add (DialogueType.DamageApologyDemandBlameAccepted, "True, true, I suppose we both kinda messed up. Alright, I'll let it slide.");
		m_derivedDialogue.Add (DialogueType.DamageApologyDemandBlameRejected, "Heat of battle, huh? Are you even tryin' to be convincing here?");
		m_derivedDialogue.Add (DialogueType.DamageApologyDemandThreatenSuccess, "Whoa, whoa, okay, okay, Simmer down, we can talk, we can talk. Sheesh.");
		m_derivedDialogue.Add (DialogueType.DamageApologyDemandThreatenFailure, "Oh hell no, it's not gonna be like that! I'll show you a thing or two!");
		// The DeathApologyDemand replies include Harshly-rejected variants that the damage-apology
		// set lacks. Looking up DamageApologyDemandApologyHarshlyRejected, if such a member
		// exists, would fall through to string.Empty.
		m_derivedDialogue.Add (DialogueType.DeathApologyDemand, "I don't even know why I'm bothering talkin', after what you just did to my friends...");
		m_derivedDialogue.Add (DialogueType.DeathApologyDemandBloodPriceAccepted, "Well what do you know? I'm suddenly feelin' all sorts of forgiving. Thanks!");
		m_derivedDialogue.Add (DialogueType.DeathApologyDemandBloodPriceFakeOut, "Well what do... wait, you don't have that much? You picked a REAL bad time for a joke here.");
		m_derivedDialogue.Add (DialogueType.DeathApologyDemandApologyAccepted, "You're sorry? Well.. ah hell, who am I kiddin'? Happens all the time in here. Fine, let's drop it.");
		m_derivedDialogue.Add (DialogueType.DeathApologyDemandApologyRejected, "You kill my friends and that's all you've got? An apology? That's weak, real weak.");
		m_derivedDialogue.Add (DialogueType.DeathApologyDemandApologyHarshlyRejected, "An apology? Did you miss the part where they're DEAD?! What the hell is an apology gonna fix?! Just die already!");
		m_derivedDialogue.Add (DialogueType.DeathApologyDemandBlameAccepted, "Yeah, I guess that's fair. We all did our share of fightin'.");
		m_derivedDialogue.Add (DialogueType.DeathApologyDemandBlameRejected, "All you're saying is that you lost your cool. That's supposed to make it okay?");
		m_derivedDialogue.Add (DialogueType.DeathApologyDemandBlameHarshlyRejected, "That is about the lamest excuse I've ever heard. Screw talking, let's finish what you started!");
		// This text matches DamageApologyDemandThreatenSuccess word for word. Editing one does not
		// change the other, since each key holds its own string.
		m_derivedDialogue.Add (DialogueType.DeathApologyDemandThreatenSuccess, "Whoa, whoa, okay, okay, Simmer down, we can talk, we can talk. Sheesh.");
		m_derivedDialogue.Add (DialogueType.DeathApologyDemandThreatenFailure, "Oh hell no, it's not gonna be like that! I'll show you a thing or two, and avenge my friends!");
		// UnsummonDemand keys follow. Both the AllyExcusePlanningAmbush and RefusalWantsAmbush
		// entries store the same sentence under different keys.
		m_derivedDialogue.Add (DialogueType.UnsummonDemand, "Eh, what're your friends here for? I'm not impressed. Send 'em away.");
		m_derivedDialogue.Add (DialogueType.UnsummonDemandComplained, "Hey, YOU'RE the one who wanted to talk, so we do it may way. Send 'em away.");
		m_derivedDialogue.Add (DialogueType.UnsummonDemandAgree, "Good.");
		m_derivedDialogue.Add (DialogueType.UnsummonDemandAgreeAmbush, "Yeah, that's right...");
		m_derivedDialogue.Add (DialogueType.UnsummonDemandWhinyRepeat, "We're gonna be here all day if you don't listen when I talk to you...");
		// Entries here reply to different excuses about allies. The text alone does not choose
		// among them; the caller asks by key for the one that fits the situation.
		m_derivedDialogue.Add (DialogueType.UnsummonDemandAllyExcuseKilledThem, "What?! My friends? You KILLED my friends! Damn it, I knew this was a waste of time!");
		m_derivedDialogue.Add (DialogueType.UnsummonDemandAllyExcuseNoAllies, "What're you talking about? It's just me here!");
		m_derivedDialogue.Add (DialogueType.UnsummonDemandAllyExcusePlanningAmbush, "I guess you're smarter than you look, but then, you'd have to be to still be alive in this place, huh?");
		m_derivedDialogue.Add (DialogueType.UnsummonDemandAllyExcuseAccepted, "Yeah, okay, fair point.");
		m_derivedDialogue.Add (DialogueType.UnsummonDemandAllyExcuseAngrilyRejected, "Can you blame me after what you did to the others! I'm not that dumb!");
		// Same string as UnsummonDemandAllyExcusePlanningAmbush, stored again under its own key,
		// so both lookups return identical text.
		m_derivedDialogue.Add (DialogueType.UnsummonDemandRefusalWantsAmbush, "I guess you're smarter than you look, but then, you'd have to be to still be alive in this place, huh?");
		m_derivedDialogue.Add (DialogueType.UnsummonDemandRefusalAccepted, "Fine, whatever, I guess it isn't that big a deal.");
		m_derivedDialogue.Add (DialogueType.UnsummonDemandRefusalRejected, "I'm not scared of 'em you know, but keep 'em if you want 'em that bad.");
		// ApproachDemand keys follow. GroupAmbush and RefusalWantsAmbush again share one sentence
		// under two keys.
		m_derivedDialogue.Add (DialogueType.ApproachDemand, "Hey, come over here, hard to hear ya from that far off.");
		m_derivedDialogue.Add (DialogueType.ApproachDemandAgreeSuccess, "That's better, thanks.");
		m_derivedDialogue.Add (DialogueType.ApproachDemandAgreeMeh, "That'll do. Now, let's get down to business.");
		m_derivedDialogue.Add (DialogueType.ApproachDemandAgreeAmbush, "Good, good. That's perfect, actually.");
		m_derivedDialogue.Add (DialogueType.ApproachDemandGroupAnger, "This supposed to scare me or something? Or are you already scared?");
		m_derivedDialogue.Add (DialogueType.ApproachDemandGroupFear, "Huh? What'd you bring your friends for? You better not have any dumb ideas in that empty head of yours...");
		m_derivedDialogue.Add (DialogueType.ApproachDemandGroupAmbush, "Alright, alright, score one for the summoner. I guess you ain't that dumb.");
		m_derivedDialogue.Add (DialogueType.ApproachDemandGroupOkay, "Oh, you brought them too huh? I guess that's fine.");
		m_derivedDialogue.Add (DialogueType.ApproachDemandRefusalAccepted, "Playin' it safe? Fair enough.");
		m_derivedDialogue.Add (DialogueType.ApproachDemandRefusalRejected, "Aw come on, why not? Now I'm gonna have to strain my ears!");
		// Identical to ApproachDemandGroupAmbush, so a caller receiving this text cannot tell from
		// the string which of the two keys was requested.
		m_derivedDialogue.Add (DialogueType.ApproachDemandRefusalWantsAmbush, "Alright, alright, score one for the summoner. I guess you ain't that dumb.");
		// MoneyDemand prompts and haggle counter-offers embed %0 for a credit amount; this opening
		// line, WontHaggle, Less, MuchLess and HaggleRejected all do. The amount itself is never
		// stored here, so the same template serves any sum.
		m_derivedDialogue.Add (DialogueType.MoneyDemand, "I'm a little short this week, mind spotting me %0 credits?");
		// Worked example: if a caller looks up this key and then replaces %0 with 50, the line
		// reads "...you give me 50 credits, no more, no less." Without that replacement the player
		// would see the raw %0.
		m_derivedDialogue.Add (DialogueType.MoneyDemandWontHaggle, "I know what I'm worth. You want my help, you give me %0 credits, no more, no less.");
		m_derivedDialogue.Add (DialogueType.MoneyDemandLess, "Well, fine, I guess even %0 credits would help.");
		m_derivedDialogue.Add (DialogueType.MoneyDemandMuchLess, "Bad times all around, huh? Sure, okay, how about %0 credits then?");
		m_derivedDialogue.Add (DialogueType.MoneyDemandHaggleRejected, "Nah, I really gotta have %0 credits. Can't go lower.");
		// From here to the end, the MoneyDemand thanks, failure and rejection replies are fixed
		// text with no placeholder.
		m_derivedDialogue.Add (DialogueType.MoneyDemandGiveThanks, "Thanks.");
		m_derivedDialogue.Add (DialogueType.MoneyDemandGiveHaggledThanks, "Better than nothing, I guess. Thanks.");
		m_derivedDialogue.Add (DialogueType.MoneyDemandGiveNotEnough, "Tha... oh come on, you don't have it? Then why'd you offer it? You bad at countin' or something?");
		m_derivedDialogue.Add (DialogueType.MoneyDemandGiveOutrage, "Wait, wait, WAIT. All that talk and you don't even have the money? Hell with talkin' then, let's get back to killin'.");
		m_derivedDialogue.Add (DialogueType.MoneyDemandHaggleMultiFail, "You know, I think you're not planning on giving me anything at all. Stop wasting my time!");
		m_derivedDialogue.Add (DialogueType.MoneyDemandHaggleRepeatFail, "In one ear, out the other with you, isn't it? This is startin' to feel kinda pointless...");
		m_derivedDialogue.Add (DialogueType.MoneyDemandRejectAccept, "Yeah, yeah, sorry, shouldn't have asked.");
		m_derivedDialogue.Add (DialogueType.MoneyDemandRejectAnger, "If you're that broke, why should I join you? I can be broke just as easily on my own, you know?");
		// This is the last entry added. A DialogueType member with no line in this method gets
		// string.Empty from GetDerivedDialogueString rather than an exception.
		m_derivedDialogue.Add (DialogueType.MoneyDemandRejectPostHaggle, "Oh come on! I agreed to take less, just like you wanted! How can you say no after that?!");
	}

	/// <summary>
	/// Returns the line for one DialogueType from the shared table, building the table first if
	/// needed. Trace for a first call with ItemDemand: the field is null, so the table is built;
	/// the key is present, so "So uh, can you spare a %0?" comes back with the token untouched.
	/// </summary>
	public override string GetDerivedDialogueString (DialogueType type) {
		// Lazy build. Since the field is static, only the first call after startup, or after the
		// field is set back to null, pays the cost of adding all entries. Later calls, from any
		// instance, go straight to the lookup.
		if (m_derivedDialogue == null) {
			CreateDerivedDialogueDictionary ();
		}
		// Checking ContainsKey before indexing keeps a missing key from raising
		// KeyNotFoundException. The indexer is reached only when the key is known to be present.
		if (m_derivedDialogue.ContainsKey (type)) {
			return m_derivedDialogue [type];
		} else {
			// Missing keys yield string.Empty rather than null, so callers can use the result as a
			// string without a null check. They cannot, though, tell it apart from an entry whose
			// text is empty.
			return string.Empty;
		}
	}

}
