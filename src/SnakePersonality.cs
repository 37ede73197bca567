/*
 * Supplies a snake-voiced line of dialogue text for each DialogueType key, through overrides of
 * two Personality methods. All lines live in one static dictionary shared by every instance.
 * CreateDerivedDialogueDictionary fills that dictionary, and GetDerivedDialogueString reads it,
 * building it first if nothing has built it yet. A type with no entry yields an empty string
 * instead of an exception. Placeholder tokens such as %0 are returned untouched, so whatever
 * displays the text has to replace them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The attribute only sets where this component is listed under the Unity editor's Add Component
/// menu; it has no effect on behaviour at run time.
/// </summary>
[AddComponentMenu("Entity/Components/Personality/Snake Personality")]
public class SnakePersonality : Personality {
	/// <summary>
	/// Static, so one table serves every SnakePersonality instance rather than each object holding
	/// its own copy. It stays null until the first build and then persists while the class stays
	/// loaded. Being protected, it is also visible to subclasses.
	/// </summary>
	protected static Dictionary<DialogueType, string> m_derivedDialogue = null;
	
	/// <summary>
	/// The constructor does no work and does not build the table, so creating an instance is cheap.
	/// The dialogue strings are only created when a lookup first needs them.
	/// </summary>
	public SnakePersonality() {
		
	}
	
	/// <summary>
	/// Each call assigns a brand-new dictionary, so calling it again discards the previous table
	/// and rebuilds it rather than adding to it; that is why repeat calls never collide on keys.
	/// Within one call, though, Dictionary.Add throws ArgumentException if the same DialogueType is
	/// added twice, so a new line must use a key not already listed below. Values may repeat:
	/// several keys share identical text.
	/// </summary>
	public override void CreateDerivedDialogueDictionary() {
		// The field is set before any Add runs, so it is non-null from here on. If this method
		// stopped partway through, a later lookup would see a non-null table and skip the build.
		m_derivedDialogue = new Dictionary<DialogueType, string>();
		// Talk entries cover intro, weakling intro, failure and success. Failure and success each
		// also have an EmptyDeck counterpart. None of these strings contains a placeholder, so
		// each is returned as a complete sentence.
		m_derivedDialogue.Add(DialogueType.TalkIntro, "Yesss.... we may speak. If you are interesting, perhapssss... I won't eat you!");
		m_derivedDialogue.Add(DialogueType.TalkWeaklingIntro, "Ssssss! Ssssuch a weakling, even for a mortal! But, mannerssss should be rewarded... we may sssspeak.");
		m_derivedDialogue.Add(DialogueType.TalkFailure, "Sssilence! I have heard enough! Ssstay ssstill now while I devour you!");
		m_derivedDialogue.Add(DialogueType.TalkFailureEmptyDeck, "Sss... you bore me, but it is my fault for talking to my food instead of eating it. Thisss... error will soon be corrected!");
		m_derivedDialogue.Add(DialogueType.TalkSuccess, "You are interesting, for a mortal. Very well! Yesss... I will join you!");
		m_derivedDialogue.Add(DialogueType.TalkSuccessEmptyDeck, "Sss... I sssuppose I will help you... I doubt you would make much of a meal anyway.");
		// The NameDemand group is the opening prompt plus one response per outcome key, eighteen
		// keys in all. No string in this group carries %0, so none needs substitution after
		// lookup.
		m_derivedDialogue.Add(DialogueType.NameDemand, "Sss... who are you?");
		m_derivedDialogue.Add(DialogueType.NameDemandBadAsRumorSaid, "Liessss! I knew you from the... ssstart, wretch!");
		m_derivedDialogue.Add(DialogueType.NameDemandGoodToMeetYou, "Sss... you have an interesting sssmell... it is good....");
		m_derivedDialogue.Add(DialogueType.NameDemandHatedLiar, "Enemy of all, did you think I did not recognize you? Sssss! Death is too good for you, but I will grant you it regardlessss!");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestAndKnown, "Sssseems I've heard of you before. Interesting...");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestAndLiked, "Othersss... ssspeak well of you! Perhaps you will impresss... me as well!");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestButDisliked, "Sss... I've heard of you. Nothing flattering... do not think to tread upon me!");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestButHated, "Sss... YOU! There is nothing to discussss with YOU! DIE!");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestButUncertain, "Ssss... an arrogant one, you are, or ssso they say. Take more care in your dealingssss... with me.");
		m_derivedDialogue.Add(DialogueType.NameDemandIWouldLieToo, "You think to deceiveee ... a deceiver? No wonder mortalsss do not live long!");
		m_derivedDialogue.Add(DialogueType.NameDemandRefusingIsRude, "I doubt I'd have heard of you anyway... no one remembers sssuch as you.");
		m_derivedDialogue.Add(DialogueType.NameDemandRespectSecrecy, "As you wishhh...");
		m_derivedDialogue.Add(DialogueType.NameDemandRudeAndDisliked, "Refusssal is pointlessss! Your reputation, ill as it isss... precedesss you!");
		m_derivedDialogue.Add(DialogueType.NameDemandRudeAndHated, "You cannot hide yourssself from me! My fangsss... bring your death!");
		m_derivedDialogue.Add(DialogueType.NameDemandRudeAndKnown, "Ssss...I knew you already, of course. This deception... is disssssapointing.");
		m_derivedDialogue.Add(DialogueType.NameDemandUnimpressed, "Sss... you are not known to me, but then, few ssshare my hobby of talking to their mealsss!");
		m_derivedDialogue.Add(DialogueType.NameDemandWhyHideFromMe, "Sss! You are well known, and well liked! You ssshould... take pride in this.");
		m_derivedDialogue.Add(DialogueType.NameDemandWhyWouldYouLie, "Sss! I do not understand! Why did you try to fool me?");
		m_derivedDialogue.Add(DialogueType.NameDemandYouAreFamous, "Sssshaa! Tired of all the attention are we? Being sssspecial hassss... a price!");
		m_derivedDialogue.Add(DialogueType.ItemDemand, "Sss...gift me one %0.");
		m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaim, "Ssss... I sssuppose... that can't be helped.");
		m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaimRare, "Ssss... I'll never find one...");
		m_derivedDialogue.Add(DialogueType.ItemDemandFakeOut, "Sssss! You offer, but you do not have one to give?! Why deceive me in such a manner? ");
		m_derivedDialogue.Add(DialogueType.ItemDemandRare, "Sss... I desire one %0.");
		m_derivedDialogue.Add(DialogueType.ItemDemandRareRefusal, "Sss... such a treasure isss.... rare. I cannot fault you for keeping it clossse.");
		m_derivedDialogue.Add(DialogueType.ItemDemandRefusal, "Ssss! You dare refussse? Do not try my patience!");
		m_derivedDialogue.Add(DialogueType.ItemDemandThanks, "Thanksss...");
		m_derivedDialogue.Add(DialogueType.ItemDemandThinksYouLied, "Ssss... you are just keeping it for yoursssself!");
		m_derivedDialogue.Add(DialogueType.ItemDemandWowThanks, "Ssss! How sssurprising that a human had such a thing! Thankssss!");
		m_derivedDialogue.Add(DialogueType.HealthDemand, "I can sssmell your blood... I would tassste it as well.");
		m_derivedDialogue.Add(DialogueType.HealthDemandAcceptSickExcuse, "Ssss. Very well, I have no wish to ingessst... filth.");
		m_derivedDialogue.Add(DialogueType.HealthDemandBadFlavor, "Ssss... ssso weak a flavor... you may not even be worth eating!");
		m_derivedDialogue.Add(DialogueType.HealthDemandBigFatHealStoneLie, "Sssss! You sssaid... you had no heal stonesss! What treachery! You will die for thisss, mortal!");
		m_derivedDialogue.Add(DialogueType.HealthDemandContamFlavor, "sss... I feel... sss...what isss... wrong with me?! What wasss... wrong with you?!");
		m_derivedDialogue.Add(DialogueType.HealthDemandGoodFlavor, "Ssss... a bold taste! You mussst be ssstrong!");
		m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneAccepted, "Sss... I sssuppose.");
		m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneFakeOut, "Sss... I ssuppose I might... if you actually had one. Why wassste my time in thisss... manner?");
		m_derivedDialogue.Add(DialogueType.HealthDemandIgnoreSick, "Ssss... the weak make easssier prey...");
		m_derivedDialogue.Add(DialogueType.HealthDemandNoHealStone, "Ssss! What use have I for ssstoness?! I demand blood!");
		m_derivedDialogue.Add(DialogueType.HealthDemandNormalFlavor, "Ssss... thanksss...");
		m_derivedDialogue.Add(DialogueType.HealthDemandRefusal, "Ssss... you refussee to give part of what I may yet take all of? You risssk... my anger!");
		m_derivedDialogue.Add(DialogueType.HealthDemandThanksForSickExcuse, "Ssss. Very well, I have no wish to ingessst... filth.");
		m_derivedDialogue.Add(DialogueType.HealthDemandTooMuchWhining, "Ssss... give me your blood or don't, but decccide! I tire of thisss bartering!");
		m_derivedDialogue.Add(DialogueType.HealthDemandToTheLimit, "Ssss... I sssmelll death drawing near you... you have given me much indeed!");
		m_derivedDialogue.Add(DialogueType.HealthDemandWhinyRefusal, "Ssss! Infuriating! To wassstee so much time only to refussse!");
		// The DeathDemand group has three keys: the demand itself, its acceptance and its refusal.
		m_derivedDialogue.Add(DialogueType.DeathDemand, "Ssss! I hunger. Feed me! One of your companions will do!");
		m_derivedDialogue.Add(DialogueType.DeathDemandAccepted, "Ssss... a fine meal... my thanksss is yoursss.");
		m_derivedDialogue.Add(DialogueType.DeathDemandRefusal, "Ssssssss...");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemand, "Sssuch vigor you have... ssshare it with me!");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoSacrifice, "Ssss... no. No! I want your vigor, not some corpssse!");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoAllies, "Ssss! You have no alliesss.... none that I can sssee! Quit wasssting time!");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandSacrificeAccepted, "Sss... very well...");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandToTheLimit, "Ssshould I just take the ressst of you too...? No, no.... I mussst be polite....");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandGranted, "Sssssss! The vigor of humansss...! It hasss sssuch flavor!!");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandStalling, "Ssss! You are wasssting my time? Do you think me a hatchling... to treat me sssso?!");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandRefusal, "Sssssss!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemand, "Ssss... %0 isss not for you. Let it go from your mind...");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeeded, "Ssss! I ssssaid %0 issss not for you! What are you waiting for? Let it go!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRuthless, "Ssss... %0 isss forbidden for your kind. Releasssse it from your mind, or I will eat you!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeededRuthless, "Ssss! I will not asssk again! Releasssse your knowledge of %0 at once!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree3, "Ssss... thisss is good....");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree2, "Ssss... good...");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree1, "Ssss...");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptFirstNeed, "Ssss... I sssuppose it does not matter. You are unlikely to live long anyway... ");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptSecondNeed, "Ssss! Sssuch noise you make in my earsss! ");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhiner, "Ssss! Cling to it, if you musssst! Just be ssssilent about it!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhinerRuthless, "Ssss! Your conduct is mossst annoying! If you will not sssurrender it, then let it die with you! ");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse1, "Ssss...");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse2, "Ssss!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse3, "Ssss! Know that it will not save you if you continue to anger me!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse4, "Ssss! No! That knowledge cannot be held by ssssuch as you! DIE!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemand, "Ssss... is that %0 I ssssmell? Did you bring them to feed to me?");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeeded, "I care not! I want the blood of %0!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRuthless, "Ssss! I ssssmell it! %0! Foul! SSssslay them, now!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeededRuthless, "You wisssh to anger me?! %0 is my enemy! Sssslay them or faceee my anger!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAgree, "Ssss... you have chosssen well...");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandBetrayal, "Ssss... how easssily you betray your friendsss... I will have to keep my eye on you!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptFirstNeed, "Ssssss... it was but a jessst.... ");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptSecondNeed, "Ssss! Would %0 beg so for your life? I wonder... but very well, I relent!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhiner, "Ssss! Enough! You choose both friendssss and wordsss poorly, mortal!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhinerRuthless, "Sssilence! If you like %0 ssso much, keep each other company in my sssstomach!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse1, "Ssss... sssoooo be it....");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse2, "Ssss! Your kind are alwayssss foolish!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse3, "Ssss! You dare to defy me for the sssake of that wretch?!");
		// Only CopyAbilityDemand in this group contains %0. The other five copy-ability keys are
		// returned as plain text.
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemand, "Ssss.... ssshow me the secret of %0!");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandAgree, "Ssss... it will be ussseful to me. Thankssss...");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuse, "Ssss... ");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuseAngry, "Ssss! Do you think it will ssssave you if I decide to eat you?");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealAccept, "Ssss... accepted. Let ussss go forth...");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealReject, "Ssss! Fool! My favor issss not sssso cheap!");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemand, "Ssss... you dared to injure me! What plan do you have to addressss thisss?!");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandPainRelief, "Sssss.... very well....");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneAccepted, "Ssss... this will do nicely. You sssshow rare grace in thissss matter, mortal...");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneFakeOut, "Ssss! You sssspeak of a heal stone... but you have none?! Why wassste my patience on sssuch folly?");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyAccepted, "Ssss... I sssuppossse I can overlook thisss...");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyRejected, "Ssss! Wordsss cannot pay for blood, fool!");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameAccepted, "Ssss... I undersssstand. When the hunt has begun, there is room for little elssssee...");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameRejected, "Ssss! Your excusessss do nothing to mollify me, mortal!");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenSuccess, "Sssss! You would dare...?! S..s... perhapsss I should take you more ssseriously...");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenFailure, "Sssss! I ssseee talking is pointlesssss! I will avenge myssself ...assss isss my right!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemand, "Sss....you sssslewww a friend of mine jussst then. How do you proposssseee to ressssolve thissss?");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceAccepted, "Ssss! Thisss... thisss is more than I expected. I cannot find fault in thisss...");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceFakeOut, "Sssss! Thisss issss an... outrage!! How dare you feign such a gift to me, at this of all times?!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyAccepted, "Ssss... death comes to all ssssooner or later... even I mussst bow to thissss fact...");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyRejected, "Ssss! Wordsss cannot pay for blood, fool!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyHarshlyRejected, "Sssss! You gorge yoursssself, then whisssper of remorssse?! How infuriating!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameAccepted, "Ssss... I undersssstand. When the hunt has begun, there is room for little elssssee...");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameRejected, "Ssss! Your excusessss do nothing to mollify me, mortal!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameHarshlyRejected, "Ssss! The heat of battle indeed! Ssssuch carnage you mortals caussse when fear is upon you!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenSuccess, "Sssss! You would dare...?! S..s... perhapsss I should take you more ssseriously...");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenFailure, "Sssss! I ssseee talking is pointlesssss! I will avenge the fallen ... ssss isss my right!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemand, "Ssss..... sssoooo many of you.... too many! Ssssend the otherssss... away!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandComplained, "We're not sssspeaking of my alliesss... we're sssspeaking of yoursss! Sssssend them away!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAgree, "Sssss... you sssshow courage, mortal...");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAgreeAmbush, "Sssss... no fear at all? Jusssst like a hatchling, you are... ");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandWhinyRepeat, "Ssss! I sssseee thissss is pointlessssss! Keep the foolssss around you, then! But I will not forget thissss defiance!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseKilledThem, "Ssss! My friendssss? You sssslewww my friends and dare to fling it in my face?! Impudent fool! I will tassste your blood!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseNoAllies, "Ssss... are you deluded? I am alone! Ssss.. I fear I am sssspeaking to a fool, even by the sssstandards of mortals...");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcusePlanningAmbush, "Sss.. not ssssoo eassssily fooled, are you? Alasssss...");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAccepted, "Ssss... I ssssuppose you have a point...");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAngrilyRejected, "Ssss! You sssslay my friends, then complain that ssssome yet live? What do you hope to gain with ssssuch wordssss?!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalWantsAmbush, "Sss.. not ssssoo eassssily fooled, are you? Alasssss...");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalAccepted, "Ssss... as you will, then.");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalRejected, "Ssss! To have to ssspeak in ssssuch vulgar company....");
		m_derivedDialogue.Add(DialogueType.ApproachDemand, "Ssss... I can barely ssssmell you from ssssoooo far... come closssser...");
		m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeSuccess, "Yessssss.... good...");
		m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeMeh, "Better...");
		m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeAmbush, "Ssss... assss I thought... you ssssmell of eggssssshellssss!");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAnger, "Sss! What issss thissss?! Sssuch a vulgar ssswarm you have ssset before me!");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupFear, "Sssss! You... you will not ssssee me roll over to sssucccch.... trickssss!");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAmbush, "Ssssss... not sssoo foolissssh assss I hoped...");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupOkay, "Sssss...");
		m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalAccepted, "Sss... your fear issss quite underssssstandable... it cannot be helped.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalRejected, "Ssss! Do you .... not even know the sssimplesssst mannerssss?!");
		m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalWantsAmbush, "Sss... your caution is wissse... but pointlessss, sssshould I be roussssed to anger!");
		m_derivedDialogue.Add(DialogueType.MoneyDemand, "Sss... gift me %0 creditsss.");
		m_derivedDialogue.Add(DialogueType.MoneyDemandWontHaggle, "Sss... I want %0 creditsss. Be grateful I do not demand more...");
		m_derivedDialogue.Add(DialogueType.MoneyDemandLess, "Sssss... then, perhapsss %0?");
		m_derivedDialogue.Add(DialogueType.MoneyDemandMuchLess, "Ssss! %0 then, but no lessss!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRejected, "Ssss! What I asssk for isss what I want! %0 creditssss! I will accept... no lesssss!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveThanks, "Thankssss...");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveHaggledThanks, "Sss... thankssss...");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveNotEnough, "Thanksss... what?! You do not have the money? Fool!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveOutrage, "Ssss! You promissssed... what you do not have?! I will have your life then!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleMultiFail, "Ssss! Enough! Thissss is pointlesssss! Keep your coin then... but you will find no favor with me!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRepeatFail, "Ssss... mortalsss sssspeak much... but lisssten little. Tediousss...");
		m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAccept, "Sss...");
		m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAnger, "Sssss!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandRejectPostHaggle, "Sssss! You offer to bargain... then turn away?! Have you no... sssshame?!");
	} // CreateDerivedDialogueDictionary
	
	/// <summary>
	/// Returns the text for one type, building the shared table first if the field is still null,
	/// so callers never have to call CreateDerivedDialogueDictionary themselves. The build goes
	/// through the virtual method, so a further override would run instead of this class's version.
	/// For example, a first request for TalkIntro builds the table, finds the key and returns the
	/// intro line. A type with no entry returns string.Empty.
	/// </summary>
	public override string GetDerivedDialogueString(DialogueType type) {
		// The build runs only while the field is null, and later lookups reuse the same table. A
		// direct call to CreateDerivedDialogueDictionary still replaces the table whenever it
		// happens.
		if ( m_derivedDialogue == null ) {
			CreateDerivedDialogueDictionary();
		}
		
		// Checking ContainsKey first keeps the indexer from throwing KeyNotFoundException for a
		// DialogueType that has no entry above.
		if ( m_derivedDialogue.ContainsKey(type) ) {
			return m_derivedDialogue[type];
		} else {
			// Every stored string is non-empty, so an empty result always means the type has no
			// entry in this table. Callers can test for empty to detect a missing line without
			// risking a null.
			return string.Empty;
		}
	} // GetDerivedDialogueString()
} // SnakePersonality
