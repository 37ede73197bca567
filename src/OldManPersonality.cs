/*
 * Supplies the old man character's spoken lines by mapping each DialogueType to one fixed English
 * string held in a single static table. The table is filled by CreateDerivedDialogueDictionary,
 * and GetDerivedDialogueString builds it the first time it finds the field null, then answers
 * every later lookup from it. Because the field is static, every OldManPersonality component
 * shares the same table and so says exactly the same words. Lines that mention a variable item,
 * ability, demon or credit amount contain a literal %0 token, which is returned unchanged for the
 * caller to fill in. A type with no entry yields an empty string, not an exception.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The attribute only sets the path under which the component is listed in the Unity editor's Add
/// Component menu; it changes nothing about how the component behaves at runtime.
/// </summary>
[AddComponentMenu("Entity/Components/Personality/Old Man Personality")]
public class OldManPersonality : Personality {
	/// <summary>
	/// Adds nothing to the base constructor, and in particular does not build the dialogue table,
	/// so creating a component costs no string allocation until the first lookup.
	/// </summary>
	public OldManPersonality() : base() {}

	/// <summary>
	/// Stays null until the first lookup or an explicit call to CreateDerivedDialogueDictionary;
	/// GetDerivedDialogueString treats null as the sign that the table still has to be built, so
	/// the field must never be set to an empty dictionary as a placeholder.
	/// </summary>
	protected static Dictionary<DialogueType,string> m_derivedDialogue = null;

	/// <summary>
	/// Builds the whole table from scratch on every call, discarding any earlier one.
	/// Dictionary.Add throws ArgumentException when a key is already present, so each DialogueType
	/// may appear only once in this method; two Adds with the same type would stop the build at the
	/// second one.
	/// </summary>
	public override void CreateDerivedDialogueDictionary () {
		// The new dictionary is stored in the field before any entry is added, so if an Add throws
		// partway through, the field is left pointing at a partly filled table that is no longer
		// null, and GetDerivedDialogueString will not try to rebuild it.
		m_derivedDialogue = new Dictionary<DialogueType, string>();
		#region Persuasion

		// Opening, failure and success lines for the talk itself, each with a variant key: a
		// Weakling intro, and EmptyDeck versions of failure and success. This table only stores
		// the text, and which variant is requested is decided by whoever passes the DialogueType.
		m_derivedDialogue.Add( DialogueType.TalkIntro, "Ya wanna talk eh? Alright, I suppose I got time." );
		m_derivedDialogue.Add( DialogueType.TalkWeaklingIntro, "What? I'm not yer grandpa youngin'. If we're gonna talk, it better not be a waste of my time." );

		// The two failure lines announce a fight and the two success lines agree to help; none of
		// them takes a %0 value, so they are shown exactly as written.
		m_derivedDialogue.Add( DialogueType.TalkFailure, "Talkin is done I think. Time for killin'." );
		m_derivedDialogue.Add( DialogueType.TalkFailureEmptyDeck, "Enough of this yammering, I don't have nothin' else to say to you. Not with words anywho." );

		m_derivedDialogue.Add( DialogueType.TalkSuccess, "Well, have ta admit, I'm impressed with ya and that's no easy thing. Ya done good!" );
		m_derivedDialogue.Add( DialogueType.TalkSuccessEmptyDeck, "I must be goin' soft in my old age, but fine, alright, I'll help ya." );

		#endregion

		#region Name Demand

		// The plain NameDemand asks who the player is, and the other keys in this group are
		// replies that vary with whether the player answered honestly, lied or refused, and with
		// what the old man has heard of them: unknown, known, liked, disliked or hated. Several
		// replies, such as HatedLiar and HonestButHated, announce an attack, but only the text
		// lives here.
		m_derivedDialogue.Add( DialogueType.NameDemand, "Well, who are ya anyway?" );
		m_derivedDialogue.Add( DialogueType.NameDemandBadAsRumorSaid, "Heard bad things about you. Seems they was true too, if you'd try to lie about yer own name.");
		m_derivedDialogue.Add( DialogueType.NameDemandGoodToMeetYou, "Always good to meet a respectful youngin'.");
		m_derivedDialogue.Add( DialogueType.NameDemandHatedLiar, "Wait.. I know you. You're that disrespectful brat everyone's going on about! Forget talkin', yer due for a whoopin'!");
		m_derivedDialogue.Add( DialogueType.NameDemandHonestAndKnown, "Seems I've heard of a kid like you. Good ta meet ya.");
		m_derivedDialogue.Add( DialogueType.NameDemandHonestAndLiked, "Huh, so you're that respectful fellow my friends talk about. Nice ta see the talk's true.");
		m_derivedDialogue.Add( DialogueType.NameDemandHonestButDisliked, "Folks say you aren't a straight-shooter... I gotta feelin' this is gonna end in blood. Yours, that is.");
		m_derivedDialogue.Add( DialogueType.NameDemandHonestButHated, "Bold ya are, tellin' me straight out you're that no good idjit everyone's got reason ta want dead. Everyone includin' me!");
		m_derivedDialogue.Add( DialogueType.NameDemandHonestButUncertain, "Haven't heard much good of you... but we can talk.");
		// IWouldLieToo, RespectSecrecy and WhyHideFromMe are the forgiving replies to a hidden or
		// false name, while RefusingIsRude, RudeAndDisliked and RudeAndHated are the hostile ones;
		// each is a separate key even where the wording overlaps.
		m_derivedDialogue.Add( DialogueType.NameDemandIWouldLieToo, "Hah, like I didn't know who you were already! But I'd keep it low too, if I had a name like yours.");
		m_derivedDialogue.Add( DialogueType.NameDemandRefusingIsRude, "What's that? You talk to me, but won't even give yer name? Didn't yer mother teach you manners?.");
		m_derivedDialogue.Add( DialogueType.NameDemandRespectSecrecy, "Hah. Clever for your age, keeping things close to the vest. I can respect that.");
		m_derivedDialogue.Add( DialogueType.NameDemandRudeAndDisliked, "I already knew who ya were. Was just testin' ya.. and yep, you're as rotten as they say.");
		m_derivedDialogue.Add( DialogueType.NameDemandRudeAndHated, "Nice try ya little rat, but I knew ya soon as I saw you. You're that mean cuss causin' trouble all over. You've earned a whoopin', and I aim to see ya get it!");
		m_derivedDialogue.Add( DialogueType.NameDemandRudeAndKnown, "Not gonna tell me? I already knew, was just testin' ya. Seems I'm dealin' with a stuck up brat today...");
		m_derivedDialogue.Add( DialogueType.NameDemandUnimpressed, "That so? Never heard of ya.");
		m_derivedDialogue.Add( DialogueType.NameDemandWhyHideFromMe, "Eh? Why are ya lying about a thing like that? Folks say yer alright, that's nothin' to be ashamed of.");
		m_derivedDialogue.Add( DialogueType.NameDemandWhyWouldYouLie, "Hmph. I already knew ya kid, was just testin' ya. Why would ya lie about yer own name? You done somethin' bad?");
		m_derivedDialogue.Add( DialogueType.NameDemandYouAreFamous, "So YOU'RE that one are ya? Everyone's talkin about you... and most of it good talk too, for a wonder.");


		#endregion

		#region Item Demand
		m_derivedDialogue.Add( DialogueType.ItemDemand, "I want one %0.");
		m_derivedDialogue.Add( DialogueType.ItemDemandBelievesZeroClaim, "Fresh out? Well, that's okay.");
		m_derivedDialogue.Add( DialogueType.ItemDemandBelievesZeroClaimRare, "Well, I can't say I'm surprised. They're rare ya know.");
		// FakeOut and ThinksYouLied refer to what the player did or claimed earlier in the
		// exchange; the table keeps no such state, so that history must be tracked by the code
		// that picks the key.
		m_derivedDialogue.Add( DialogueType.ItemDemandFakeOut, "Well thank y... wait, yer hand's empty. Bah, what's the point of tricking me like that?");
		m_derivedDialogue.Add( DialogueType.ItemDemandRare, "I know it's askin' quite a bit of ya, but I really want one %0.");
		m_derivedDialogue.Add( DialogueType.ItemDemandRareRefusal, "Well, eheheh, I probably wouldn't give me one either.");
		m_derivedDialogue.Add( DialogueType.ItemDemandRefusal, "No? Worth more to you than I am is it? I see how it is.");
		m_derivedDialogue.Add( DialogueType.ItemDemandThanks, "Well thank ya kindly, I appreciate it.");
		m_derivedDialogue.Add( DialogueType.ItemDemandThinksYouLied, "Yer no good at lying, I know you have one! Who wouldn't?");
		m_derivedDialogue.Add( DialogueType.ItemDemandWowThanks, "Welladay! Never thought I'd get somethin' like that from you!");
		#endregion

		#region Health Demand
		// Replies to a demand for the player's health, split by outcome: a taste reaction after
		// giving (Good, Normal, Bad or Contam flavor), a heal stone offered instead (Accepted,
		// FakeOut, or NoHealStone when refused), a sickness excuse (accepted, thanked or ignored),
		// and refusals, including ones after stalling.
		m_derivedDialogue.Add( DialogueType.HealthDemand, "Give me some of yer life youngin', I ain't got much left myself...");
		m_derivedDialogue.Add( DialogueType.HealthDemandAcceptSickExcuse, "Shame ta be sick when you're young, but it happens I guess.");
		m_derivedDialogue.Add( DialogueType.HealthDemandBadFlavor, "Feh. Weak tea, that's what this is, weak tea.");
		// BigFatHealStoneLie quotes an earlier claim that the player had no heal stone; as with
		// the other history-dependent lines, the table only holds the words and has no record of
		// that claim.
		m_derivedDialogue.Add( DialogueType.HealthDemandBigFatHealStoneLie, "Do ya think I'm daft?! You just said you didn't have a heal stone! That whopper's gonna cost ya yer life youngin'!");
		m_derivedDialogue.Add( DialogueType.HealthDemandContamFlavor, "Wha...what's wrong with me? What's wrong with YOU? Why didn't ya tell me ya wer sick!");
		m_derivedDialogue.Add( DialogueType.HealthDemandGoodFlavor, "Mmm.. not half bad youngin', your life's got a good strong taste to it!");
		m_derivedDialogue.Add( DialogueType.HealthDemandHealStoneAccepted, "Eh, okay. I suppose a heal stone will do instead.");
		m_derivedDialogue.Add( DialogueType.HealthDemandHealStoneFakeOut, "Eh, okay. I suppose a heal... wait, yer out of them? Why did ya waste my time then?");
		m_derivedDialogue.Add( DialogueType.HealthDemandIgnoreSick, "Yeah and yer gonna feel worse after. What's it to me? Now quit yer whining and pay up.");
		m_derivedDialogue.Add( DialogueType.HealthDemandNoHealStone, "Nope, nope. I want the bonafide stuff, not that new-fangled heal stone nonsense.");
		m_derivedDialogue.Add( DialogueType.HealthDemandNormalFlavor, "Thank ya, that was mighty kind of ya.");
		m_derivedDialogue.Add( DialogueType.HealthDemandRefusal, "Not kind to deny your elders...mayhap you need to learn some respect.");
		m_derivedDialogue.Add( DialogueType.HealthDemandThanksForSickExcuse, "Ya DO look a bit under the weather... maybe better I not drain ya, I might catch somethin.");
		m_derivedDialogue.Add( DialogueType.HealthDemandTooMuchWhining, "Kids today... all this carryin on about a simple request! Forget I asked and shut yer yapper already!");
		m_derivedDialogue.Add( DialogueType.HealthDemandToTheLimit, "Huh. Ya gave me all ya had ta spare. Don't see that kinda respect oft enough.");
		m_derivedDialogue.Add( DialogueType.HealthDemandWhinyRefusal, "Bah, if you didn't wanna do it, you should have just told me straight away! I don't have time to waste like this!");

		#endregion

		#region Death Demand
		// The smallest group: one request for the life of one of the player's allies, one reply
		// for agreeing and one for refusing, none with a %0 value.
		m_derivedDialogue.Add( DialogueType.DeathDemand, "If mah help means so much, prove it! Give me the life of one of yer pals!");
		m_derivedDialogue.Add( DialogueType.DeathDemandAccepted, "Well now, been a good while since I got a proper sacrifice. Thank ya." );
		m_derivedDialogue.Add( DialogueType.DeathDemandRefusal, "Hmph, don't think an old man like me is worth it? I see how ya think of me.");
		#endregion

		#region Maximum Health Demand
		// Requests for maximum health. NoSacrifice, NoAllies and Stalling answer offers or excuses
		// the player gives, Granted and SacrificeAccepted are the grateful outcomes, ToTheLimit
		// reacts to the player giving up a lot, and Refusal closes the exchange.
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemand, "I'm feeling a mite peeked. Think ya could give me some of yer vigor?");
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandNoSacrifice, "Nah, I can eat other demons any time. I want human vigor!");
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandNoAllies, "Ya losin' it or something? Ya haven't got anyone with ya!");
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandSacrificeAccepted, "Hah! A human made a sacrifice, to me! I've still got it!");
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandToTheLimit, "Thanks, but, I gotta say, you look worse than I feel kid. Maybe you should take it easy fer a bit...");
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandGranted, "Thanks! I feel younger already!");
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandStalling, "Do I look like I have time to listen to all this whining? Just say no next time and we'll move on!");
		m_derivedDialogue.Add( DialogueType.MaximumHealthDemandRefusal, "Bah, I've only got a few centuries left at this rate...");
		#endregion

		#region Delete Ability Demand
		// The four request keys (plain, Needed, Ruthless, NeededRuthless) all carry %0 for the
		// ability's name, so whoever shows them must substitute it. The numbered Agree1 to Agree3
		// and Refuse1 to Refuse4 keys are independent entries with no %0; which number is shown is
		// decided by the caller, not by this table.
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemand, "Ya really use something like %0? It's no good, get rid of it!");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandNeeded, "Bah, you'd be fine without %0. Get rid of it I say!");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRuthless, "Kids shouldn't use something like %0. It's not meant for ya, get rid of it!");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandNeededRuthless, "Don't give me lip over it. Mind your elders and get rid of %0!");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAgree3, "Huh. Didn't expect that. Maybe kids today aren't completely hopeless...");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAgree2, "That's a good youngin'. You'll be better off, you'll see.");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAgree1, "Shouldn't have been using something like that anyway. Kids have no sense at all.");
		// AcceptFirstNeed and AcceptSecondNeed let the player keep the ability after one or two
		// pleas, while RejectWhiner and RejectWhinerRuthless refuse further pleading, the ruthless
		// one announcing a fight.
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAcceptFirstNeed, "Oh alright, fine, keep it. I must be goin' soft or somethin.");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandAcceptSecondNeed, "Geez! You're giving me a headache! Are all young people today so whiny? Just keep it then!");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRejectWhiner, "Yer just gonna keep it no matter what, aren't ya? Don't care what some old fella says? Mayhap you need ta learn some respect.");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRejectWhinerRuthless, "If ya won't listen, then it's time to put ya down! Get ready youngin'!");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRefuse1, "Ha. I made some mistakes when I was young. I suppose I have ta let you have one too.");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRefuse2, "Gonna keep it against my advice, huh? If ya don't listen to me, then why are we talkin?");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRefuse3, "Won't get rid of it, huh? Maybe I should get rid of ya instead?");
		m_derivedDialogue.Add( DialogueType.DeleteAbilityDemandRefuse4, "There's easy ways and hard ways ta do things. Ya just picked the hard way!");
		#endregion

		#region Delete Demon Demand
		// The four request keys and RejectWhiner and RejectWhinerRuthless carry %0 for the demon's
		// name. Agree, Betrayal, the two Accept...Need keys and the numbered refusals do not, so
		// they read correctly even if no name is available.
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemand, "Wait a sec... is that that no good %0? Ya oughta kill 'em while ya got the chance!");
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandNeeded, "%0's yer friend? Ya keep some bad company. No time like the present to fix that.");
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRuthless, "What? That's that punk %0! I want their life! Now youngin'!");
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandNeededRuthless, "Tough, %0 is on my bad side. Give 'em over, now!");
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandAgree, "That's a good youngin'. Yer be better off without 'em, and so will the rest of the world!");
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandBetrayal, "So that's friendship to kids nowadays? Well, ya did what I asked, I guess that's something...");
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandAcceptFirstNeed, "Hmph. I suppose everyone has some bad friends when they're young...");
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandAcceptSecondNeed, "Oh quit your blubbering already. If they mean so much to you, keep 'em, but you'll regret it, mark me on that!");
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRejectWhiner, "Hmph. %0 must be a real good friend of yours... mayhap I got the wrong idea about them...");
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRejectWhinerRuthless, "That's enough of yer lip. If ya want to stay with %0 so bad, stay with 'em in hell!");
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRefuse1, "Guess you're gonna have ta learn the hard way about what happens when ya run with a bad crowd...");
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRefuse2, "Kids never mind their elders...");
		m_derivedDialogue.Add( DialogueType.DeleteDemonDemandRefuse3, "Welp, this is why I rarely bother talking to mortals, ya never listen anyhow and it just gets me angry.");
		#endregion

		#region Copy Ability Demand
		// Asking to learn an ability: only the opening request uses %0. Agree and the two refusals
		// answer a yes or no, and DealAccept and DealReject answer the player's counter-offer.
		m_derivedDialogue.Add( DialogueType.CopyAbilityDemand, "%0, huh? That's a new one on me. Mind showing me how it goes?");
		m_derivedDialogue.Add( DialogueType.CopyAbilityDemandAgree, "Not as good as my old powers, but I like it just fine. Thank ya.");
		m_derivedDialogue.Add( DialogueType.CopyAbilityDemandRefuse, "Probably not worth the bother anyway...");
		m_derivedDialogue.Add( DialogueType.CopyAbilityDemandRefuseAngry, "Hmph. Ya think I'm too old to learn a new trick? Maybe I'll teach you some respect instead!");
		m_derivedDialogue.Add( DialogueType.CopyAbilityDemandDealAccept, "That's a fair deal. Let's shake on it.");
		m_derivedDialogue.Add( DialogueType.CopyAbilityDemandDealReject, "That right there ya young whelp, that's what we call overplaying yer hand.");
		#endregion

		#region Damage Apology Demand
		// Replies after the player has hurt the old man. The player may make amends with pain
		// relief or a heal stone (with a FakeOut if none is given), apologise, blame the fight, or
		// threaten, and each choice has an accepted and a rejected line.
		m_derivedDialogue.Add( DialogueType.DamageApologyDemand, "Ya were kinda hard on me there at first... got anything ta say for yerself?" );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandPainRelief, "Ahh... that feels better already. I guess we can talk if ya still want." );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandHealStoneAccepted, "Making amends the old-fasioned way huh? Can't say I have a problem with that." );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandHealStoneFakeOut, "First ya hit me, then ya trick me? Yer really askin' fer it, punk!" );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandApologyAccepted, "Well, alright. Not like I haven't made a few mistakes in my life." );
		// The rejected apology here has the same words as DeathApologyDemandApologyRejected, but
		// the two are separate keys, so editing one leaves the other unchanged.
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandApologyRejected, "Actions speak louder than words, kiddo. Ya might think on that before you waste yer breath on another worthless apology." );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandBlameAccepted , "Had yer dander up did ya? Well, I guess I can understand that.");
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandBlameRejected , "Fine, it was an accident. But what good does your babblin' do fer my injury? Nothin', that's what. Nothin'.");
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandThreatenSuccess, "Hey now, hold on! No call fer that, let's talk this out like reasonable sorts!" );
		m_derivedDialogue.Add( DialogueType.DamageApologyDemandThreatenFailure, "Picking on an old fella like me? Sounds like you need a good whoopin'!" );
		#endregion

		#region Death Apology Demand
		// The death counterpart of the damage group, asked after the player killed one of the old
		// man's allies. It adds HarshlyRejected keys for both the apology and the blame reply, and
		// uses a blood price in place of a heal stone.
		m_derivedDialogue.Add( DialogueType.DeathApologyDemand, "Ya killed my friend ya know... got anything ta say for yerself?" );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandBloodPriceAccepted, "Huh. A youngin' takin proper responsibility. Will wonders ever cease?" );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandBloodPriceFakeOut, "If you think this is a time for pranks, maybe I'll pull one after I put one of your friends in the ground?" );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandApologyAccepted, "Yer words aren't much... but, more than I expected, I gotta admit." );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandApologyRejected, "Actions speak louder than words, kiddo. Ya might think on that before you waste yer breath on another worthless apology." );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandApologyHarshlyRejected, "What's that? You can't just apologize after killing so many of a fella's ol' buddies! I'm of a mind to whoop ya, but good!" );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandBlameAccepted, "Aye, I suppose we both were a bit rowdy. Alright, alright. I guess I can get over it." );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandBlameRejected, "Fine, it was an accident. But what good does your babblin' do fer my friend? Nothin', that's what. Nothin'." );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandBlameHarshlyRejected, "Hmph. You punks always go too far, then whine you get called on it! I don't even know why I'm botherin' talking to ya at all!" );
		// The words match DamageApologyDemandThreatenSuccess; each group keeps its own copy, so
		// both must be edited if the same change is wanted in both.
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandThreatenSuccess, "Hey now, hold on! No call fer that, let's talk this out like reasonable sorts!" );
		m_derivedDialogue.Add( DialogueType.DeathApologyDemandThreatenFailure, "So I'm next, is that it? We'll see about that! We'll see about that right now!" );
		#endregion

		#region Unsummon Demand
		// Requests to send the player's allies away. The AllyExcuse keys answer reasons the player
		// gives for keeping them, and the Ambush keys (AgreeAmbush, PlanningAmbush,
		// RefusalWantsAmbush) are lines hinting at a trap; the words suggest it but do not set one
		// up.
		m_derivedDialogue.Add( DialogueType.UnsummonDemand, "My words are fer you, not all of them others. Send those others off for a bit." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandComplained, "I like having my friends around. I don't like having yours around. Now send 'em packin' already." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAgree, "There now, see? Much more quiet this way. Don't have ta strain so much to hear ya." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAgreeAmbush, "Heheh... good, good..." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandWhinyRepeat, "Oh shut it already about my friends. If they scare you so much, this is no place for ya anyhow!" );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcuseKilledThem, "Oh that tears it. You aren't going to kill my friends and joke about it and just get away it, no sir. Put 'em up, ya little punk." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcuseNoAllies, "Ya daft or something? It's just me here..." );
		// Same text as UnsummonDemandRefusalWantsAmbush below; they are distinct keys, so both
		// exist in the table and Dictionary.Add does not treat them as a duplicate.
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcusePlanningAmbush, "Hmph. Saw through ma plan already? Figures I'd get one of the smart kids..." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcuseAccepted, "Well I suppose that's fair, I do still have my friends around, I shouldn't insist ya send yours off." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandAllyExcuseAngrilyRejected, "Annoying little whelp. The whole reason I want your friends gone is because ya killed so many of mine to begin with!" );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandRefusalWantsAmbush, "Hmph. Saw through ma plan already? Figures I'd get one of the smart kids..." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandRefusalAccepted, "Can't bear ta part with 'em huh? I understand, good friends're hard ta find." );
		m_derivedDialogue.Add( DialogueType.UnsummonDemandRefusalRejected, "Hmph. Trying to put a scare in me by keeping 'em around? I don't scare easy, punk." );
		#endregion

		#region Approach Demand
		// Requests for the player to come closer. The three Agree keys differ in tone, including
		// one that reveals an ambush; the Group keys react to the player arriving with allies; and
		// the three Refusal keys answer a refusal to approach.
		m_derivedDialogue.Add( DialogueType.ApproachDemand, "Hey, c'mere already. I'm tired of shoutin' at ya.");
		m_derivedDialogue.Add( DialogueType.ApproachDemandAgreeSuccess, "That's a good youngin'. Maybe kids aren't all bad.");
		m_derivedDialogue.Add( DialogueType.ApproachDemandAgreeMeh, "Hmph. What were ya so far off for anyway?");
		m_derivedDialogue.Add( DialogueType.ApproachDemandAgreeAmbush, "Heheh. Every old trick's new when dealing with a youngin'.");
		m_derivedDialogue.Add( DialogueType.ApproachDemandGroupAnger, "What's this now? Why'd you bring them? Tryin' to put a scare in me? I'll whoop all of ya if play things like that!");
		m_derivedDialogue.Add( DialogueType.ApproachDemandGroupFear, "Hey now, hold on. What's with them coming too? ...gah, you kids're always threatening folk ta get yer way.");
		m_derivedDialogue.Add( DialogueType.ApproachDemandGroupAmbush, "Well, I guess ya weren't born yesterday after all... but ya still might die today.");
		m_derivedDialogue.Add( DialogueType.ApproachDemandGroupOkay, "Oh, ya brought yer friends too?");
		m_derivedDialogue.Add( DialogueType.ApproachDemandRefusalAccepted, "Ah, don't wanna get close huh? Fear's a sort of respect too, I guess.");
		m_derivedDialogue.Add( DialogueType.ApproachDemandRefusalRejected, "Hmph. Kids these days. Not a jot of manners to be found in any of 'em.");
		m_derivedDialogue.Add( DialogueType.ApproachDemandRefusalWantsAmbush, "Now look, if and when I decide talkin' isn't workin', ya really think a little space between us will save yer hide?");
		#endregion

		#region Money Demand
		// The opening demand, MoneyDemandWontHaggle, Less, MuchLess and HaggleRejected all contain
		// %0 for a credit amount, which the caller must supply, so the lowered figure for Less or
		// MuchLess is computed elsewhere. The thanks, shortfall, repeated-haggle and rejection
		// lines have no %0.
		m_derivedDialogue.Add( DialogueType.MoneyDemand, "Gimme %0 credits." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandWontHaggle, "Gimme %0 credits. Call it a show of respect for yer elders.");
		m_derivedDialogue.Add( DialogueType.MoneyDemandLess, "Heh, alright, sure, you know how to dicker. Fine, how about %0 then?" );
		m_derivedDialogue.Add( DialogueType.MoneyDemandMuchLess, "Yer tryin' my patience now, youngin'. %0 then. But no less.");
		m_derivedDialogue.Add( DialogueType.MoneyDemandHaggleRejected, "Nope. I want %0 credits.");
		m_derivedDialogue.Add( DialogueType.MoneyDemandGiveThanks, "Heh, thank ya." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandGiveHaggledThanks, "Glad we could work it out, youngin'." );
		// GiveNotEnough and GiveOutrage cover a player who agreed to pay but cannot; the second is
		// the post-haggling version, and which one applies is worked out outside this table.
		m_derivedDialogue.Add( DialogueType.MoneyDemandGiveNotEnough, "Than... what?! Ya don't have it? Then why did ya say ya did? Kids these days, I tell ya!");
		m_derivedDialogue.Add( DialogueType.MoneyDemandGiveOutrage, "Glad we cou... what?! All that dickering and now you can't pay? You sure earned this whoppin', punk!");
		m_derivedDialogue.Add( DialogueType.MoneyDemandHaggleMultiFail, "Ya know, I'm mighty tired of your lip. Keep yer rotten money then, at least until I decide to just take it from ya.");
		m_derivedDialogue.Add( DialogueType.MoneyDemandHaggleRepeatFail, "You punks today don't respect nothin or no one... but there's power in age. You'll learn, soon enough." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandRejectAccept, "I suppose times are a little tough... keep it then, but don't waste it on foolish things." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandRejectAnger, "Looks like someone needs to teach ya the rules of this game..." );
		m_derivedDialogue.Add( DialogueType.MoneyDemandRejectPostHaggle, "That's not how dealin' works, youngin'! If you dicker, ya can't just turn around and say no after!" );
		#endregion

	}

	public override string GetDerivedDialogueString ( DialogueType type ) {
		// Lazy construction: once a build has run, the field is never null again, so later calls
		// skip straight to the lookup and the table is built only once unless
		// CreateDerivedDialogueDictionary is called directly.
		if( m_derivedDialogue == null ) {
			CreateDerivedDialogueDictionary();
		}
		// Checking first avoids the KeyNotFoundException that the dictionary indexer throws for a
		// missing key, so a type this personality does not voice is not an error here.
		if(m_derivedDialogue.ContainsKey(type)){
			return m_derivedDialogue[type];
		}
		// Reached for any DialogueType not added above; for example, a type that has no Add call
		// in this class returns "" rather than text. Callers therefore have to treat an empty
		// result as "this personality has no line for that type".
		return string.Empty;
	}
}
