/*
 * Supplies the fixed English lines that an ancient, god-like speaker uses for each dialogue
 * situation it handles, keyed by DialogueType. All instances of the component share one static
 * dictionary. CreateDerivedDialogueDictionary fills it, and GetDerivedDialogueString reads from
 * it, building it on first use if nothing has done so yet. A lookup for a type with no entry
 * returns an empty string instead of throwing, so callers need not check for the key. The strings
 * still hold their %n and %0 tokens, which this class leaves untouched.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the component in the Unity Add Component menu under this path, so it can be attached to an
/// entity object in the editor.
/// </summary>
[AddComponentMenu("Entity/Components/Personality/Ancient Personality")]
public class AncientPersonality : Personality
{
	/// <summary>
	/// Does nothing. The dialogue table is not built here but on the first GetDerivedDialogueString
	/// call, or whenever CreateDerivedDialogueDictionary is called directly.
	/// </summary>
	public AncientPersonality()
	{
	}
	
	/// <summary>
	/// Builds a fresh table and stores it in the shared static field, discarding any earlier one,
	/// so calling it again resets the text for every instance at once. Dictionary.Add throws
	/// ArgumentException when a key is already present, so each DialogueType may appear only once
	/// here. Repeating a key, even with different text, stops the build partway and leaves the
	/// field holding a partly filled table.
	/// </summary>
	public override void CreateDerivedDialogueDictionary()
	{
		// This is assigned before any Add, so the new, empty dictionary is already visible through
		// the field while the entries below are being added.
		m_derivedDialogue = new Dictionary<DialogueType, string>();	
		// Talk entries. The two intro lines and TalkSuccess carry the %n token. It is stored
		// literally, and nothing in this class replaces it, so whatever shows these strings has to
		// fill it in.
		m_derivedDialogue.Add(DialogueType.TalkIntro, "THOU STAND BEFORE I, %n!");
		m_derivedDialogue.Add(DialogueType.TalkWeaklingIntro, "TREMBLE BEFORE I, %n!");
		// TalkFailure and TalkFailureEmptyDeck are separate keys, as are the two success keys
		// below. A lookup for one never falls back to the other; each needs its own Add.
		m_derivedDialogue.Add(DialogueType.TalkFailure, "HUMAN INADEQUACY IS AS ETERNAL AS THE DARKNESS BETWEEN THE STARS. I SHOULD HAVE EXPECTED NO BETTER.");
		m_derivedDialogue.Add(DialogueType.TalkFailureEmptyDeck, "I HAVE WORLDS TO CREATE AND DESTROY, I WILL GIVE NO FURTHER EAR TO THINE PRATTLE!");
		m_derivedDialogue.Add(DialogueType.TalkSuccess, "I HAVE DECIDED. I WILL AID THEE. I AM EAGER TO SEE WHAT USE THOU HAVE FOR THE POWER OF %n!");
		m_derivedDialogue.Add(DialogueType.TalkSuccessEmptyDeck, "ENOUGH! THY PLEA IS SUFFICIENT! LET THY ENEMIES TREMBLE, FOR MY POWER IS THINE!");
		// NameDemand keys each get their own sentence. NameDemandIWouldLieToo is the only entry in
		// this group that carries a token (%n); the rest are plain text.
		m_derivedDialogue.Add(DialogueType.NameDemand, "STATE THY NAME.");
		m_derivedDialogue.Add(DialogueType.NameDemandBadAsRumorSaid, "THOU ART A LIAR WITHOUT A SCRAP OF MERIT...EXACTLY AS I THOUGHT!");
		m_derivedDialogue.Add(DialogueType.NameDemandGoodToMeetYou, "WELL MET.");
		m_derivedDialogue.Add(DialogueType.NameDemandHatedLiar, "DID THOU TRULY THINK I DID NOT KNOW YOU? A PLACE IN MY DARKEST HELL AWAITS THEE, MORTAL! LET ME SEND THEE ON THY WAY!");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestAndKnown, "THY NAME HAS BEEN REACHED MY EARS BEFORE THIS. IT IS GOOD TO SEE THEE FOR MYSELF.");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestAndLiked, "THY DEEDS ARE NOT UNKNOWN TO ME, I KNOW THEE AS A HUMAN OF MERIT.");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestButDisliked, "I HAVE HEARD MUCH OF THEE, MOST OF IT ILL. CHOOSE THY WORDS CAREFULLY WITH ME, I HAVE LITTLE PATIENCE FOR FOOLS.");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestButHated, "HMMM! MANY HAVE PRAYED TO ME FOR YOUR DEATH... A REQUEST I THINK I SHALL GRANT!");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestButUncertain, "THY NAME IS NOTHING TO BE PROUD OF, FOR YOU HAVE SULLIED IT WITH ILL CHOSEN ACTIONS.");
		m_derivedDialogue.Add(DialogueType.NameDemandIWouldLieToo, "DID THEE THINK TO FOOL I, %n? SUCH FOLLY! THE REEK OF THY SOUL IS IMPOSSIBLE TO MISTAKE!");
		m_derivedDialogue.Add(DialogueType.NameDemandRefusingIsRude, "I HAD FORGOTTEN HOW TEDIOUS MORTALS CAN BE. WHY WOULD THEE REFUSE TO STATE YOUR NAME?");
		m_derivedDialogue.Add(DialogueType.NameDemandRespectSecrecy, "THOU DOES NOT WISH TO GIVE THINE TRUE NAME? VERY WELL. I AM SURE THEE THINKS IT IS FOR A GOOD REASON.");
		m_derivedDialogue.Add(DialogueType.NameDemandRudeAndDisliked, "ART THOU TRYING TO HIDE THINE NAME FROM ME? BUT YOU CANNOT HIDE YOUR SINS SO EASILY...");
		m_derivedDialogue.Add(DialogueType.NameDemandRudeAndHated, "I DO NOT NEED THY NAME TO RECOGNIZE ONE WHOSE CRIMES HAVE EARNED THEM AN ETERNITY IN MY DEEPEST HELL! PREPARE YOURSELF!");
		m_derivedDialogue.Add(DialogueType.NameDemandRudeAndKnown, "WHY THIS CRUDENESS? THOU CANNOT HIDE YOURSELF FROM SUCH AS I.");
		m_derivedDialogue.Add(DialogueType.NameDemandUnimpressed, "JUST ANOTHER MORTAL...");
		m_derivedDialogue.Add(DialogueType.NameDemandWhyHideFromMe, "WORRY NOT, I KNOW THEE. IF THOU WISH THY NAME TO BE SECRET, EVEN FROM THE WIND, WE NEED NOT SPEAK IT.");
		m_derivedDialogue.Add(DialogueType.NameDemandWhyWouldYouLie, "WHAT GAME IS THIS? THOU ART WELL KNOWN TO ME, AND A CREDIT TO MORTALS! WHY PRETEND TO BE ANOTHER?");
		m_derivedDialogue.Add(DialogueType.NameDemandYouAreFamous, "HAH! I NEED NOT A NAME TO RECOGNIZE A FAMED AND WORTHY MORTAL SUCH AS THEE! WELL MET!");
		// ItemDemand and ItemDemandRare use %0, a separate token from %n. The follow-up replies
		// have no %0, but ItemDemandFakeOut uses %n.
		m_derivedDialogue.Add(DialogueType.ItemDemand, "OFFER UP TO ME A %0!");
		m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaim, "THEN, WE WILL SPEAK OF SOMETHING ELSE.");
		m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaimRare, "IN TIME AGON, HEROES JOURNEYED FAR TO FIND THAT WHICH I SOUGHT! BUT, THOU HAVE A GEAS ALREADY...");
		m_derivedDialogue.Add(DialogueType.ItemDemandFakeOut, "YOU DARE INSULT %n WITH SUCH A TRICK! SUCH DISRESPECT CAN ONLY BE ANSWERED FOR WITH THINE LIFE!");
		m_derivedDialogue.Add(DialogueType.ItemDemandRare, "SACRIFICE TO ME A %0!");
		m_derivedDialogue.Add(DialogueType.ItemDemandRareRefusal, "THOU WILL NOT SACRIFICE TO ME? DOES THEE NOT WISH MY FAVOR?");
		m_derivedDialogue.Add(DialogueType.ItemDemandRefusal, "THOU WILL NOT MAKE AN OFFERING? THY PIETY IS LACKING, IT SEEMS.");
		m_derivedDialogue.Add(DialogueType.ItemDemandThanks, "I ACCEPT THY OFFERING.");
		m_derivedDialogue.Add(DialogueType.ItemDemandThinksYouLied, "I DO NOT BELIEVE THEE! TEST NOT MY PATIENCE WITH LIES!");
		m_derivedDialogue.Add(DialogueType.ItemDemandWowThanks, "I ACCEPT THY PIOUS SACRIFICE, AND WILL SHOW THEE FAVOR IN TURN.");
		// HealthDemand entries. The demand line, HealStoneLie and NoHealStone carry %n; the other
		// replies in this group have no token.
		m_derivedDialogue.Add(DialogueType.HealthDemand, "OFFER UP THY BLOOD TO %n!");
		m_derivedDialogue.Add(DialogueType.HealthDemandAcceptSickExcuse, "AH. SICKNESS AND INFIRMITY. ONE FORGETS MORTALS SUFFER THESE LITTLE HEXES. VERY WELL THEN.");
		m_derivedDialogue.Add(DialogueType.HealthDemandBadFlavor, "HMMM... NO FLAVOR TO IT AT ALL. BUT, THOU ART MORTAL, I SUPPOSE IT SHOULD NOT SURPRISE ME.");
		m_derivedDialogue.Add(DialogueType.HealthDemandBigFatHealStoneLie, "DOES THEE TAKE I, %n, FOR A FOOL?! THOU SAID BEFORE YOU DID NOT HAVE SUCH! I WILL SLAY THEE FOR THIS OUTRAGE!");
		m_derivedDialogue.Add(DialogueType.HealthDemandContamFlavor, "AUGH! WHAT IS THIS? THOU HAVE TRICKED ME! THINE BLOOD HAS CORRUPTED ME!");
		m_derivedDialogue.Add(DialogueType.HealthDemandGoodFlavor, "HMMM... A BOLD FLAVOR! SURPRISING! ART THOU PERHAPS OF DIVINE BIRTH TOO? HAH! I JEST!");
		m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneAccepted, "AN OFFERING INSTEAD? VERY WELL.");
		m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneFakeOut, "THOU HAVE NO SUCH OFFERING TO MAKE. WHY WASTE MY TIME WITH SUCH A RUSE?");
		m_derivedDialogue.Add(DialogueType.HealthDemandIgnoreSick, "SICK? DYING? YES, OF COURSE YOU ARE, AREN'T ALL OF THY KIND? NOW, OFFER UP THY BLOOD!");
		m_derivedDialogue.Add(DialogueType.HealthDemandNoHealStone, "%n DEMANDS BLOOD FOOL, NOT BAUBLES!");
		m_derivedDialogue.Add(DialogueType.HealthDemandNormalFlavor, "HMMM... IT IS SUFFICIENT.");
		m_derivedDialogue.Add(DialogueType.HealthDemandRefusal, "... MORTALS SEEM TO HAVE FORGOTTEN HOW TO WORSHIP ME PROPERLY...");
		m_derivedDialogue.Add(DialogueType.HealthDemandThanksForSickExcuse, "");
		m_derivedDialogue.Add(DialogueType.HealthDemandTooMuchWhining, "ENOUGH OF THIS PLEAING AND CARRYING ON! KEEP THY WRETCHED BLOOD THEN... FOR A MOMENT MORE, AT LEAST!");
		m_derivedDialogue.Add(DialogueType.HealthDemandToTheLimit, "HAH. THOU KNOW WELL THE VIRTUE OF SACRIFICE. I WILL NOT FORGET THY DEED.");
		m_derivedDialogue.Add(DialogueType.HealthDemandWhinyRefusal, "FIRST THOU BARGAIN WITH ME, AS IF I WERE A MERCHANT, AND NOW THEE REFUSES? DOES THEE HAVE NO FEAR OF ME AT ALL?");
		// DeathDemand has three entries: the demand with %n, plus plain accepted and refusal
		// replies.
		m_derivedDialogue.Add(DialogueType.DeathDemand, "OFFER UP A SACRIFICE TO %n!");
		m_derivedDialogue.Add(DialogueType.DeathDemandAccepted, "A WORTHY AND PIOUS SACRIFICE, MORTAL. I WILL GRANT THEE FAVOR IN KIND.");
		m_derivedDialogue.Add(DialogueType.DeathDemandRefusal, "THAT WHICH THEE REFUSES TO OFFER PROPERLY MAY YET BE TAKEN!");
		// MaximumHealthDemand entries. Only the demand line and ToTheLimit carry %n.
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemand, "OFFER UP THY LIFE'S ESSSENCE TO %n!");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoSacrifice, "THIS SACRIFICE MUST BE OF THINE OWN ESSENCE MORTAL, NOT THY SERVANTS'!");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoAllies, "WHATEVER GHOSTS YOU IMAGINE FOLLOW THEE, I WANT NOT THEIR ESSENCE, BUT THINE!");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandSacrificeAccepted, "THY PIETY IN THIS MATTER IS WORTHY OF PRAISE, HUMAN.");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandToTheLimit, "THY SOUL SHINES BRIGHT, MORTAL, TO GIVE SO MUCH OF THINESELF TO %n.");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandGranted, "THY OFFERING IS WORTHY, HUMAN.");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandStalling, "CURSE THEE FOR WASTING MY TIME WITH SUCH BARGAININGS AND PLEAS!");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandRefusal, "FOOLISH MORTAL, DID THEE NOT CONSIDER I CAN TAKE IT AT MY LEISURE ONCE THEE CROSSES INTO DEATH?");
		// The four DeleteAbilityDemand opening variants all name the ability through %0. The
		// numbered Agree and Refuse keys are distinct enum members, each needing its own Add. Any
		// numbered member without an Add here reads back as an empty string from
		// GetDerivedDialogueString.
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemand, "I ABHOR %0. CAST IT FROM THY MIND.");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeeded, "DO NOT CLING TO THINE FAULTS! CAST %0 AWAY!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRuthless, "%0 IS AN OFFENSE TO ME! BE RID OF IT AT ONCE, MORTAL!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeededRuthless, "DID THOU NOT HEAR ME?! %0 IS ANATHEMA! BE RID OF IT, NOW!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree3, "A MORTAL WHO HEEDS THE GODS IS RARE LIKE UNTO DIAMONDS, AND OF SIMILAR WORTH. I AM PLEASED.");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree2, "IT IS WELL. IN COMPLIANCE THOU SHALL FIND FORGIVENESS.");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree1, "THOU SHOULD NOT HAVE KNOWN IT IN THE FIRST PLACE.");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptFirstNeed, "FOOLISH MORTAL, IF THOU CAST IT ASIDE, I COULD GRANT YOU FAR GREATER POWER! BUT, THE CHOICE IS YOURS.");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptSecondNeed, "ENOUGH! KEEP THY MILLSTONE THEN, IF THEE VALUES IT SO!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhiner, "THOU SPEAK OF NEED, BUT WHAT OF THY NEED FOR MY FAVOR? CLUTCHING COPPER, THEE CASTS ASIDE GOLD! SUCH FOLLY.");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhinerRuthless, "I WILL HEAR NO MORE OF THIS! I WILL RENDER THY FLESH TO DUST TO PURGE IT FROM THEE, SINCE IT SEEMS I MUST!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse1, "THOU REFUSE? DEFIANCE IS EVER A MORTAL TRAIT... I SUPPOSE I MUST OVERLOOK IT IF I PLAN TO LET ANY OF THY KIND LIVE AT ALL.");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse2, "THOU HAS DEEPLY DISAPOINTED ME, MORTAL.");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse3, "IT WILL BE TOO LATE TO REGRET YOUR DEFIANCE WHEN THOU ART A WAILING GHOST IN MY DEEPEST HELL!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse4, "OF WHAT USE IS A MORTAL WHO DEFIES THE GODS? I WILL PUT AN END TO THEE!");
		// DeleteDemonDemand openings and the two AcceptNeed replies use %0, while Refuse1 and
		// Refuse3 use %n. DeleteDemonDemandRuthless contains %0 twice, so a caller filling in the
		// argument must replace every occurrence, not just the first.
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemand, "%0 IS UNWORTHY. SLAY IT.");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeeded, "WHAT NEED COULD THEE HAVE OF SUCH A WRETCH? SLAY %0 AT ONCE!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRuthless, "%0! THOU DARE BRING %0 BEFORE ME STILL ALIVE?! SLAY IT, IMMEDIATELY!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeededRuthless, "I HAVE ORDERED THEE TO SLAY %0! THY ONLY NEED IS TO COMPLY AT ONCE!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAgree, "THOU HATH CHOSEN WELL, MORTAL.");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandBetrayal, "THOU DID AS I ASKED... BUT OUT OF FEAR, NOT PIETY. REMEMBER, THY HEART AND INTENT ARE AS IMPORTANT AS THY OFFERING.");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptFirstNeed, "THOU THINK TO REDEEM %0? WELL... I SHALL ALLOW THEE THE ATTEMPT.");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptSecondNeed, "ENOUGH, ENOUGH! THY LOYALTY HAS PURCHASED LIFE FOR %0, BUT I WILL NOT ALWAYS BE SO MERCIFUL!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhiner, "ENOUGH OF THIS! KEEP THEM THEN, BUT MY MERCY GROWS SHORT!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhinerRuthless, "FOOL! MY COMMANDS ARE NOT DISCUSSIONS, THEY ARE EDICTS! THY DEFIANCE HAS BOUGHT THINE DEATH!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse1, "FOR THEM THEE WOULD DEFY %n? INTERESTING... PERHAPS THOU ART NOT LIKE OTHER MORTALS.");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse2, "THOU HATH DEEPLY DISAPOINTED ME, MORTAL.");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse3, "THOU DARE DEFY %n?! MORTAL ARROGANCE IS TRULY WITHOUT BOUNDS!");
		// CopyAbilityDemand names the ability with %0 and CopyAbilityDemandAgree uses %n. The four
		// replies that follow are plain text.
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemand, "THY FOLLOWERS KNOW THE SECRET OF %0? TEACH IT TO ME, FOR I HAVE FORGOTTEN THE WAY OF IT.");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandAgree, "I AM PLEASED. THOU HATH THE GRATITUDE OF %n.");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuse, "NO? BUT, THINK OF WHAT SECRETS I COULD TEACH THEE IN TURN!");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuseAngry, "KNOW THAT REGRET FOLLOWS DEFIANCE AS SURELY AS THE MOON FOLLOWS THE SUN.");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealAccept, "HOW BOLD! VERY WELL! I ACCEPT THY OFFER!");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealReject, "THOU WOULDEST ENSLAVE ME FOR SUCH A TRIFLE? HOW RIDICULOUS!");
		// DamageApologyDemand uses %n, as does ThreatenSuccess. PainRelief and ApologyAccepted
		// share the same text, and both Threaten entries repeat word for word under DeathApology
		// below. Values may repeat freely; only keys must be unique.
		m_derivedDialogue.Add(DialogueType.DamageApologyDemand, "THOU HAVE INJURED THE FLESH OF %n! HOW WILL THEE ATONE?");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandPainRelief, "IT IS WELL.");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneAccepted, "A FAIR PENANCE, WHICH I GRATEFULLY ACCEPT.");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneFakeOut, "THOU COMPOUND THINE OFFENSE WITH PETTY MOCKERY? THOU ART A FOOL EVEN BY MORTAL STANDARDS!");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyAccepted, "IT IS WELL.");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyRejected, "HOW TYPICAL OF A MORTAL, TO THINK WORDS CAN PUT MISDEEDS ARIGHT.");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameAccepted, "AN ACCIDENT?! TO ERR IS HUMAN... WELL... I SUPPOSE I WILL OVERLOOK IT, THEN.");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameRejected, "FOOL! THY CARELESSNESS IS NO MITIGATION FOR THIS OUTRAGE!");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenSuccess, "A BOLD ONE, TO THREATEN %n! HA... I THINK I LIKE THEE AFTER ALL!");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenFailure, "THOU DARE TO THREATEN A GOD?! ALLOW ME TO SHOW THEE WHAT REWARD SUCH OFFENSIVE ARROGANCE BRINGS!");
		// DeathApologyDemandBlameRejected and BlameHarshlyRejected are distinct keys mapped to
		// identical text, so choosing between them gives the same line either way.
		m_derivedDialogue.Add(DialogueType.DeathApologyDemand, "THOU HAS SLAIN MY FOLLOWERS. WHAT PENANCE DOES THEE OFFER %n?");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceAccepted, "AAAAAHHH. THOU SHOW RARE UNDERSTANDING. VERY WELL, I ACCEPT THY PENNACE!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceFakeOut, "THOU TRICK ME AFTER SUCH AN OFFENSE? DO YOU THINK I WILL NOT SLAY THEE?");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyAccepted, "AH, WELL. THERE ARE ALWAYS MORE FOLLOWERS. IT IS OF LITTLE CONCERN.");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyRejected, "MERE WORDS DO NOT BRING BACK MY FOLLOWERS! WHAT FOLLY!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyHarshlyRejected, "PRATTLING WRETCH! MY FOLLOWERS LIVES DESERVED MORE THAN THY EMPTY WORDS!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameAccepted, "DEATH IS NO STRANGER TO THIS PLACE. I SUPPOSE THE BLAME FOR THIS IS NOT ENTIRELY UPON THEE.");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameRejected, "PRATTLING WRETCH! MY FOLLOWERS LIVES DESERVED MORE THAN THY MEAGER EXCUSES!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameHarshlyRejected, "PRATTLING WRETCH! MY FOLLOWERS LIVES DESERVED MORE THAN THY MEAGER EXCUSES!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenSuccess, "A BOLD ONE, TO THREATEN %n! HA... I THINK I LIKE THEE AFTER ALL!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenFailure, "THOU DARE TO THREATEN A GOD?! ALLOW ME TO SHOW THEE WHAT REWARD SUCH OFFENSIVE ARROGANCE BRINGS!");
		// UnsummonDemand group. The demand, AllyExcuseKilledThem and RefusalAccepted carry %n.
		// AllyExcusePlanningAmbush and RefusalWantsAmbush share one sentence.
		m_derivedDialogue.Add(DialogueType.UnsummonDemand, "WHO ART THESE OTHERS WITH THEE? %n ONLY WISHES TO SPEAK WITH THEE. SEND THY RABBLE AWAY.");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandComplained, "MY FOLLOWERS HAVE NAUGHT TO DO WITH IT. IT IS YOURS WHO MUST LEAVE.");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAgree, "IT IS WELL.");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAgreeAmbush, "YES, GOOD... THOU SHALT HAVE ALL THAT YOU HAVE EARNED, SOON.");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandWhinyRepeat, "BE SILENT! I TIRE OF YOUR COMPLAINTS! KEEP THE WRETCHES THEN, IF YOU CANNOT STAND TO BE PARTED FROM THEM!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseKilledThem, "WHAT? MY FOLLOWERS? YOU MEAN THE ONES YOU SLEW? YOU DARE TO MOCK %n IN THIS WAY?! DIE!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseNoAllies, "MY FOLLOWERS? WHO DOES THEE MEAN? NONE OF MY FOLLOWERS ARE HERE!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcusePlanningAmbush, "I SUPPOSE EVEN A MORTAL MAY HAVE MOMENTS OF CLARITY...");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAccepted, "I SUPPOSE THAT IS ONLY FAIR. VERY WELL THEN! ALL MAY REMAIN!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAngrilyRejected, "MY FOLLOWERS? FAR FROM SENDING THEM AWAY, I SHOULD HAVE THEM SLAY THEE TO AVENGE THE REST!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalWantsAmbush, "I SUPPOSE EVEN A MORTAL MAY HAVE MOMENTS OF CLARITY...");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalAccepted, "VERY WELL. I AM FEELING GENEROUS, THEY MAY REMAIN IN THE PRESENCE OF %n.");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalRejected, "THY DISOBEDIENCE SITS ILL WITH ME, MORTAL. TREAD WITH MORE CARE, IF YOU WOULD NOT THIS DAY DIE!");
		// ApproachDemand group. GroupAnger, GroupFear and RefusalAccepted carry %n; the rest are
		// plain text.
		m_derivedDialogue.Add(DialogueType.ApproachDemand, "APPROACH.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeSuccess, "WELL ENOUGH TO BEGIN.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeMeh, "IT IS WELL.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeAmbush, "THINE COURAGE IS REMARKABLE... AND FOOLHARDY.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAnger, "WHAT? HOW DARE THEE APPROACH THE GREAT %n WITH THIS RABBLE IN TOW?");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupFear, "DOES THOU THINK TO THREATEN %n?! HOW AMUSING! I CANNOT DECIDE IF I SHOULD BE IMPRESSED OR OUTRAGED!");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAmbush, "HAH! THOU IMAGINE THESE WRETCHES CAN SAVE THEE FROM MY WRATH, SHOULD THEE INCUR IT? HOW LITTLE THEE KNOWS!");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupOkay, "AH, THOU BROUGHT THINE FOLLOWRS AS WELL? AS THEE WISHES, THEN.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalAccepted, "THOU FEAR TO APPROACH %n? I SUPPOSE IT IS ONLY NATURAL.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalRejected, "IN EVEN THIS SIMPLE REQUEST THEE REFUSES ME? I BEGIN TO FEAR I WASTE MY TIME SPEAKING TO THEE...");
		m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalWantsAmbush, "HOW FOOLISH. MERE DISTANCE WILL NOT SAVE THOU FROM MY WRATH, SHOULD THEE EARN IT!");
		// MoneyDemand entries carry the amount through %0 in the demand, WontHaggle, Less,
		// MuchLess and HaggleRejected lines. WontHaggle, Less, MuchLess, HaggleRepeatFail and
		// RejectAccept also carry %n. The give and reject replies carry no amount.
		m_derivedDialogue.Add(DialogueType.MoneyDemand, "OFFER UP TO ME %0 OF THAT WHICH THEE KNOW AS CREDITS...");
		m_derivedDialogue.Add(DialogueType.MoneyDemandWontHaggle, "I, %n, DEMAND %0 OF THY SO-CALLED CREDITS! DO NOT THINK TO CHEAT ME OF MY DUE!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandLess, "THOU ART BOLD, THINKING TO BARGAIN WITH %n! VERY WELL. I WILL GRACIOUSLY ACCEPT A MERE %0.");
		m_derivedDialogue.Add(DialogueType.MoneyDemandMuchLess, "THEE TRIES THE PATIENCE OF %n... WILL THEE OFFER AT LEAST %0 THEN?");
		m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRejected, "FOOL! I WILL HAVE %0, AND I WILL HAVE IT NOW!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveThanks, "I ACCEPT THY OFFERING.");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveHaggledThanks, "TIS WELL ENOUGH, FOR A START.");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveNotEnough, "I ACCEPT TH... WHAT?! THOU DOES NOT HAVE IT? WHAT A FOOLISH JEST!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveOutrage, "TIS WELL ENO...WHAT?! ALL THY PLEADING, AND THEE HAD NOTHING TO GIVE?! ONLY THY LIFE CAN REPAY THIS OFFENSE!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleMultiFail, "LEAVE OFF WITH THINE PETTY BARGAINING! I AM NO MONEYCHANGER, TO BE PLEADED WITH THUS!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRepeatFail, "SUCH INSOLENCE! YOU VALUE SUCH A THING OVER THE FAVOR OF %n?");
		m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAccept, "WHAT? YOU REFUSE TO SACRIFICE TO %n? HAVE MORTALS FORGOTTEN MY NAME?");
		m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAnger, "THINE PIETY IS SORELY LACKING, TO VALUE SUCH NONSENSE OVER MY FAVOR!");
		// This is the last Add; when the method returns, the field holds every entry listed above.
		m_derivedDialogue.Add(DialogueType.MoneyDemandRejectPostHaggle, "WHAT?! REFUSING, AFTER SUCH PLEADING AND WHINING?! WHO DOES THOU THINK I AM, FOOL?!");
	}

	/// <summary>
	/// Returns the text for one DialogueType from the shared table. A null field triggers a full
	/// build first, so the first caller pays the cost and later calls only do the lookup. A type
	/// with no entry yields string.Empty instead of throwing.
	/// </summary>
	public override string GetDerivedDialogueString(DialogueType type)
	{
		// Only null is checked. A table that exists but lacks keys, such as one left partial by a
		// failed build, is not rebuilt. Example: the first call with TalkIntro sees null, builds
		// the table, finds the key and returns its text; a second call skips straight to the
		// lookup.
		if(m_derivedDialogue == null)
		{
			CreateDerivedDialogueDictionary();
		}
		
		// Checking first keeps the indexer from throwing KeyNotFoundException for a type this
		// personality has no line for.
		if(m_derivedDialogue.ContainsKey(type))
		{
			return m_derivedDialogue[type];
		}
		
		return string.Empty;
	}
	/// <summary>
	/// Static, so every AncientPersonality instance reads and writes the same table. It starts as
	/// null so the first lookup builds it. Because it is protected, subclasses see this same table
	/// and can replace it.
	/// </summary>
	protected static Dictionary<DialogueType, string> m_derivedDialogue = null;
}
