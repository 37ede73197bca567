/*
 * Supplies the fixed lines spoken by a dragon personality, keyed by DialogueType, by overriding
 * the Personality lookup methods. CreateDerivedDialogueDictionary fills a class-wide static
 * dictionary with one string per key. GetDerivedDialogueString builds that dictionary on its first
 * call if it is still null, then returns the string for the requested key, or an empty string when
 * the key has no entry. Because the table is static, all instances of this component share one
 * dictionary, and rebuilding it from any instance replaces it for all of them. Some strings hold a
 * %0 token, which the lookup returns untouched.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Dragons are arrogant and imperious, but also quick to mercy and ready to appreciate
/// the unique and meaningful.
/// </summary>
[UnityEngine.AddComponentMenu("Entity/Components/Personality/Dragon Personality")]
public class DragonPersonality : Personality
{
	#region Static variables
	/// <summary>
	/// Static, so one table serves every DragonPersonality instance. It stays null until
	/// CreateDerivedDialogueDictionary runs, and GetDerivedDialogueString triggers that on demand.
	/// Keys are DialogueType values and values are finished display lines.
	/// </summary>
	protected static Dictionary<DialogueType, string> m_derivedDialogue = null;
	#endregion

	#region Methods
	/// <summary>
	/// Initialize our dialogue dictionary.
	/// </summary>
	public override void CreateDerivedDialogueDictionary()
	{
		// A new dictionary is assigned before any Add, so a second call discards the old table
		// instead of failing on keys already present. Within one pass, Dictionary.Add throws
		// ArgumentException if a DialogueType is listed twice, so each key below must appear only
		// once. If that throw happens, the field is left holding a partly filled, non-null table,
		// and GetDerivedDialogueString will not rebuild it.
		m_derivedDialogue = new Dictionary<DialogueType, string>();
		// Talk entries hold the opening line and the success and failure outcomes. Each outcome
		// has a separate empty-deck variant, so the deck case needs its own key rather than a
		// changed string.
		m_derivedDialogue.Add(DialogueType.TalkIntro, "YOU WISH SOMETHING OF ME, MORTAL? I WILL LISTEN...");
		// The weakling intro is a separate key from TalkIntro. The choice between the two happens
		// in the caller, not in this table.
		m_derivedDialogue.Add(DialogueType.TalkWeaklingIntro, "MY MEAL WISHES TO SPEAK WITH ME? HOW NOVEL.");
		m_derivedDialogue.Add(DialogueType.TalkFailure, "ENOUGH OF THESE GAMES! BECOMING MY NEXT MEAL IS ALL THAT IS LEFT FOR YOU!");
		m_derivedDialogue.Add(DialogueType.TalkFailureEmptyDeck, "YOU BORE ME AS A CONVERSATION COMPANION. PERHAPS YOU WILL SERVE BETTER AS A MEAL!");
		m_derivedDialogue.Add(DialogueType.TalkSuccess, "HAHAHA! YOU ARE NOT LIKE MOST MORTALS! VERY WELL THEN!");
		m_derivedDialogue.Add(DialogueType.TalkSuccessEmptyDeck, "I AM FEELING GENEROUS IT SEEMS. I WILL HELP YOU.");

		// The name-demand group starts with the question itself. It is followed by replies whose
		// keys pair the player's answer (honest, lying or refusing) with reputation (known, liked,
		// disliked, hated or uncertain).
		m_derivedDialogue.Add(DialogueType.NameDemand, "WHAT IS YOUR NAME?");
		m_derivedDialogue.Add(DialogueType.NameDemandBadAsRumorSaid, "A POOR PERSON, RUMOR SAYS. A POOR LIAR, MY EYES AND NOSE SAY.");
		m_derivedDialogue.Add(DialogueType.NameDemandGoodToMeetYou, "HAAAA... IT IS GOOD TO MEET YOU.");
		// The hated-liar reply and the honest-but-hated reply both end in a death threat. Any
		// resulting behaviour lives outside this table, since only text is stored here.
		m_derivedDialogue.Add(DialogueType.NameDemandHatedLiar, "YOU! YOUR MISDEEDS MOUNT TO THE HEAVENS! DID YOU THINK YOU COULD FOOL ME? DEATH IS BETTER THAN YOU DESERVE!");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestAndKnown, "HAAAA... I HAVE HEARD YOUR NAME, MORTAL. IT IS GOOD TO MEET YOU.");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestAndLiked, "HAAAA... A NOTABLE MORTAL, ACCORDING TO TALK. WE SHALL SEE IF TALK IS ALSO TRUTH.");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestButDisliked, "MMMM... I HAVE HEARD YOUR NAME, MORTAL... OFT ASSOCIATED WITH PETTY VILLANY! IF YOU WOULD LIVE, THINK NOT TO TRY YOUR LUCK WITH ME!");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestButHated, "I HAVE YOUR NAME, AND OF YOUR MANY CRIMES. I AM EAGER TO BE THE ENDING OF YOUR DAYS! DIE!");
		m_derivedDialogue.Add(DialogueType.NameDemandHonestButUncertain, "MMMM... I HAVE HEARD YOUR NAME, USUALLY FLANKED BY CURSES. DO NOT THINK ME SO WEAK AS THOSE YOU HAVE WRONGED!");
		// Adding a new reaction requires both a new DialogueType member and an entry in this
		// method. Without the entry, the lookup for that member returns an empty string.
		m_derivedDialogue.Add(DialogueType.NameDemandIWouldLieToo, "HA! A POOR LIE! BUT IF I HAD A NAME AS BLACK AS YOURS, I MIGHT TRY A RUSE TOO.... THOUGH NOT SO POORLY DONE AS THIS.");
		m_derivedDialogue.Add(DialogueType.NameDemandRefusingIsRude, "RRRR... YOU SPEAK TO ME, BUT WILL NOT TELL ME WHO YOU ARE? EVEN FOR A MORTAL, YOU ARE RUDE.");
		m_derivedDialogue.Add(DialogueType.NameDemandRespectSecrecy, "RRRR... THERE IS POWER IN NAMES. I CAN RESPECT YOUR WISH TO LEAVE YOURS UNSPOKEN.");
		m_derivedDialogue.Add(DialogueType.NameDemandRudeAndDisliked, "RRRR... YOU DO NOT FOOL ME! I KNOW YOU, AND I KNOW OF YOUR CRIMES!");
		m_derivedDialogue.Add(DialogueType.NameDemandRudeAndHated, "HAH! DID YOU DREAM I DID NOT RECOGNIZE SO BLACK A VILLAIN AS YOU HAVE MADE OF YOURSELF? DEATH IS ALL THAT REMAINS FOR YOU!");
		m_derivedDialogue.Add(DialogueType.NameDemandRudeAndKnown, "RRRR... I KNEW YOU ON SIGHT. MY QUESTION WAS BUT A COURTESY, ONE YOU SAW FIT TO NOT RETURN. TRY MY PATIENCE NO FURTHER.");
		m_derivedDialogue.Add(DialogueType.NameDemandUnimpressed, "I HAVE NEVER HEARD OF YOU. MORTALS COME AND GO SO QUICKLY... ONE HAS TROUBLE KEEPING TRACK.");
		m_derivedDialogue.Add(DialogueType.NameDemandWhyHideFromMe, "HMPH. I KNEW YOU FROM THE FIRST, AND AS A MORTAL OF SOME STANDING. WHY SEEK TO HIDE YOUR NAME FROM ME?");
		m_derivedDialogue.Add(DialogueType.NameDemandWhyWouldYouLie, "MORTALS WHO THINK THEMSELVES CLEVER SOMETIMES LIE ABOUT THEIR NAMES BEFORE COMMITTING MISDEEDS. A PETTY STRATGEM OF A PETTY BREED.");
		m_derivedDialogue.Add(DialogueType.NameDemandYouAreFamous, "HAAA! NO! I KNOW YOU! YOU ARE THE MORTAL ALL SPEAK SO HIGHLY OF. WHY HIDE THY FAME, WHEN IT WAS SO HARD WON?");

		// The %0 token is stored literally, and GetDerivedDialogueString returns it unchanged, so
		// whatever displays the line must substitute the item name. Example: replacing %0 with a
		// name X gives I DEMAND ONE X.
		m_derivedDialogue.Add(DialogueType.ItemDemand, "I DEMAND ONE %0.");
		// The two BelievesZeroClaim lines accept a claim of owning none, while
		// ItemDemandThinksYouLied below rejects the same claim. The text alone does not choose
		// between them.
		m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaim, "YOU HAVE IT NOT? SO BE IT.");
		m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaimRare, "EVEN AMONG MY KIND, SUCH A TREASURE IS RARE. I SHOULD HAVE KNOWN A MORTAL WOULD NOT HAVE IT.");
		// The fake-out line opens with a cut-off word before turning angry. This matches the other
		// FakeOut entries, which react to an offer that was promised in words but not delivered.
		m_derivedDialogue.Add(DialogueType.ItemDemandFakeOut, "A WISE... WHAT?! YOU DECEIVE ME FOR NO GAIN? WHY WOULD YOU ROUSE MY ANGER SO PROFITLESSLY?!");
		// The rare variant of the item demand also carries %0, so it needs the same substitution
		// as ItemDemand.
		m_derivedDialogue.Add(DialogueType.ItemDemandRare, "BESTOW UPON ME ONE %0, AND EARN MY GOOD REGARD.");
		m_derivedDialogue.Add(DialogueType.ItemDemandRareRefusal, "HUURRRR... BE THANKFUL I DO NOT TAKE SUCH A VALUABLE FROM YOU, FOR IT IS SURELY WASTED UPON A MORTAL.");
		m_derivedDialogue.Add(DialogueType.ItemDemandRefusal, "TAKE CARE HOW YOU TEST MY RESTRAINT, MORTAL, OR I WILL TAKE IT FROM THY CORPSE.");
		m_derivedDialogue.Add(DialogueType.ItemDemandThanks, "THANK YOU.");
		m_derivedDialogue.Add(DialogueType.ItemDemandThinksYouLied, "YOU HAVE NONE? REALLY? DO I LOOK LIKE A WHELP TO YOU, TO BELIEVE SUCH A STORY?");
		m_derivedDialogue.Add(DialogueType.ItemDemandWowThanks, "HAAAA... THANK YOU. PERHAPS THERE IS A USE FOR MORTALS AFTER ALL...");

		// The health-demand group covers the demand, flavour reactions after payment, heal-stone
		// offers and fake-outs, sick excuses, refusals and stalling.
		m_derivedDialogue.Add(DialogueType.HealthDemand, "I DEMAND A SAMPLE OF YOUR LIFE'S BLOOD!");
		m_derivedDialogue.Add(DialogueType.HealthDemandAcceptSickExcuse, "VERY WELL. IF YOU ARE SICK, IT WOULD TASTE FOUL IN ANY CASE.");
		m_derivedDialogue.Add(DialogueType.HealthDemandBadFlavor, "BAH! THIS FLAVOR IS WEAK, EVEN FOR A MORTAL!");
		// This line reacts to an offer that contradicts an earlier claim of having none. Tracking
		// that earlier claim is not done here.
		m_derivedDialogue.Add(DialogueType.HealthDemandBigFatHealStoneLie, "OUTRAGEOUS! YOU DARE TO OFFER ME THAT WHICH YOU EARLIER CLAIMED YOU HAD NOT?! THIS INSULT CAN ONLY BE REPAID WITH YOUR LIFE!");
		m_derivedDialogue.Add(DialogueType.HealthDemandContamFlavor, "GA...GAA... I FEEL... ILL. WHAT TREACHERY IS THIS? WHY DID YOU NOT WARN ME OF YOUR MALADY?!");
		m_derivedDialogue.Add(DialogueType.HealthDemandGoodFlavor, "AHHH... EXQUISITE. RARE TO TASTE SUCH POWER IN A MORTAL. I AM PLEASED.");
		m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneAccepted, "VERY WELL...");
		// The heal-stone fake-out breaks off mid-word like the other FakeOut lines, so it reads as
		// an interruption of the accepted reply on the line above.
		m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneFakeOut, "VERY... WHAT?! YOU OFFER ME TREASURE WITH YOUR WORDS, BUT OFFER NOTHING WITH YOUR HANDS? DO YOU VALUE YOUR WELFARE SO LITTLE? BE ASSURED, I VALUE IT LESS!");
		m_derivedDialogue.Add(DialogueType.HealthDemandIgnoreSick, "MORTALS ARE ALWAYS SICK. IT IS THE VERY MEANING OF THE WORD. NOW, GIVE OF ME YOUR LIFE!");
		m_derivedDialogue.Add(DialogueType.HealthDemandNoHealStone, "FOLLY. THOSE LITTLE STONES ARE NO SUBSTITUTE FOR WHAT I CRAVE!");
		m_derivedDialogue.Add(DialogueType.HealthDemandNormalFlavor, "AAAA... THANK YOU.");
		m_derivedDialogue.Add(DialogueType.HealthDemandRefusal, "I MAY YET TAKE ALL OF IT IF YOU PERSIST IN REFUSING ME!");
		m_derivedDialogue.Add(DialogueType.HealthDemandThanksForSickExcuse, "I THOUGHT YOU SMELLED WORSE THAN MOST, BUT IT WAS DIFFICULT TO BE SURE. THANK YOU FOR YOUR WARNING.");
		m_derivedDialogue.Add(DialogueType.HealthDemandTooMuchWhining, "MUST MORTALS ALWAYS CARRY ON WHEN FACED WITH A LITTLE PAIN? YOU ANGER ME WITH THIS ENDLESS STALLING!");
		// The to-the-limit line frames a near-total payment as being noted in the player's favour.
		// The table only stores this text.
		m_derivedDialogue.Add(DialogueType.HealthDemandToTheLimit, "AAAA... THAT WAS ALMOST ALL YOU HAD LEFT. A MEANINGFUL SACRIFICE! IT HAS BEEN NOTED IN YOUR FAVOR.");
		m_derivedDialogue.Add(DialogueType.HealthDemandWhinyRefusal, "I MAY LIVE EONS, BUT I DO NOT APPRECIATE MY TIME BEING WASTED WITH PROLONGED REFUSALS!");

		// The death-demand group has three lines: demand, acceptance and refusal.
		m_derivedDialogue.Add(DialogueType.DeathDemand, "MY FAVOR COMES NOT CHEAP. OFFER UP TO ME ONE OF YOUR ALLIES!");
		m_derivedDialogue.Add(DialogueType.DeathDemandAccepted, "HAAAA! MY THANKS, MORTAL. EASY MEALS ARE EVER A BLESSING.");
		m_derivedDialogue.Add(DialogueType.DeathDemandRefusal, "I SUPPOSE I CAN ALWAYS KILL ALL OF THEM WHEN YOU FINISH ANNOYING ME...");

		// The maximum-health group includes replies for offering an ally instead (NoSacrifice,
		// SacrificeAccepted) and for having no allies to offer.
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemand, "YOUR VERY LIFE FORCE! SURRENDER IT TO ME! IT IS THE VERY LEAST YOU CAN DO!");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoSacrifice, "THEY ARE NOT THE ONES WHO DARE ASK MY AID. NO, THIS PRICE MORTAL, YOU MUST PAY!");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoAllies, "I HAVE LITTLE INTEREST IN SILLY GAMES, MORTAL. YOU CLEARLY HAVE NO ALLIES TO OFFER IN YOUR STEAD.");
		// SacrificeAccepted is the reply used when an ally stands in for the player, as opposed to
		// MaximumHealthDemandGranted, which praises the player's own tribute.
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandSacrificeAccepted, "A MEAL IS A MEAL I SUPPOSE...");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandToTheLimit, "I FORGET HOW EASILY MORTALS EXPIRE... DID YOU REALIZE YOU WERE OFFERING YOUR LAST STRENGTH?");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandGranted, "AHHHHH. A PROPER TRIBUTE TO MY POWER. YOU STAND IN MY GOOD GRACES.");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandStalling, "BAH. YOU DO NOT INTEND TO GIVE IT TO ME DO YOU? THEN STOP WASTING MY TIME!");
		m_derivedDialogue.Add(DialogueType.MaximumHealthDemandRefusal, "IT IS ALMOST AMUSING THAT YOU MISTOOK MY DEMAND FOR A REQUEST... ALMOST.");

		// Delete-ability lines use %0 for the ability's name. The Needed and Ruthless variants
		// keep the same placeholder, so all four demand forms need identical substitution.
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemand, "I DO NOT APPROVE OF %0. IF YOU SEEK MY FAVOR, CAST IT ASIDE.");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeeded, "DO YOU NEED %0 MORE THAN YOU NEED MY POWER? CHOOSE WISELY, MORTAL.");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRuthless, "YOUR USE OF %0 OFFENDS ME. RID YOURSELF OF IT AT ONCE!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeededRuthless, "DID YOU NOT HEAR ME? YOUR USE OF %0 OFFENDS ME. RID YOURSELF OF IT AT ONCE!");
		// The Agree tiers are numbered 3, 2, 1, and their text grows warmer as the number rises.
		// The Refuse tiers 1 to 4 grow harsher as the number rises. A caller picking a tier by
		// count therefore gets escalation.
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree3, "HAAAA! YOU SHOW RARE WISDOM, FOR A MORTAL. YOU INTEREST ME!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree2, "YOUR AGREEMENT SHOWS THE PROPER RESPECT FOR ME. I AM PLEASED.");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree1, "HMPH. PERHAPS YOU KNOW YOUR PLACE AFTER ALL...");
		// The first-need and second-need lines give way, while the two RejectWhiner lines end the
		// exchange. The ruthless variant ends it with a threat to the player's life.
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptFirstNeed, "HMPH. I SUPPOSE THE WEAK MUST TAKE ADVANTAGE WHERE THEY FIND IT. KEEP IT THEN.");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptSecondNeed, "GAHHH... SUCH A BUZZ IN MY EARS, YOUR PLEAS. KEEP IT THEN, JUST STOP WHINING ABOUT IT!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhiner, "ENOUGH! KEEP IT THEN, JUST BE QUIET ABOUT IT!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhinerRuthless, "YOU SEEM TO NEED IT MORE THAN YOU NEED YOUR LIFE! WELL THEN, I THINK I SHALL SIMPLY TAKE BOTH FROM YOU!");
		// The Refuse1 to Refuse4 lines are separate keys, so a fifth tier would need a new
		// DialogueType member as well as an entry here.
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse1, "DEFIANCE IN THE FACE OF MY STRENGTH? ARE YOU BRAVE, OR SIMPLY A FOOL?");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse2, "RRRR... IGNORE MY WISHES AT THY PERIL, MORTAL!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse3, "RRRR! PERHAPS I SHOULD EAT YOU AND RID YOU OF IT THAT WAY!");
		m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse4, "IF YOU WILL NOT HEED ME, THEN YOU ARE OF NO USE TO ME... EXCEPT OF COURSE, AS AN EASY MEAL!");

		// Delete-demon lines use %0 for the target's name, including the Needed and Ruthless
		// variants.
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemand, "I DO NOT LIKE %0. SLAY THEM AT ONCE.");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeeded, "I DO NOT CARE. I DO NOT LIKE %0. SLAY THEM AT ONCE.");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRuthless, "RRR... THAT IS %0, MY HATED FOE! THEIR LIFE MUST BE MINE!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeededRuthless, "THIS IS NOT A REQUEST, FOOL! OFFER %0 TO ME IMMEDIATELY!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAgree, "AHHH... THE ESSENCE OF AN ENEMY DESTROYED... FEW THINGS TASTE FINER!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandBetrayal, "HAH. NEVER ONE TO LET A LITLE FRIENDSHIP STAND IN THE WAY, MORTAL? IT IS WELL.");
		// The two accept-need lines grant mercy, while RejectWhiner and its ruthless form refuse
		// further pleas.
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptFirstNeed, "SUCH FOOLISH COURAGE FOR THEIR SAKE? HOW AMUSING... VERY WELL, I GRANT THEM MERCY.");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptSecondNeed, "OFT HAVE I HEARD MORTALS BEG, BUT NOT ON A DEMON'S BEHALF. HOW INTERESTING... I WILL PERMIT YOU TO KEEP THEIR LIFE.");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhiner, "ENOUGH! SILENCE YOUR CRIES! KEEP THEM THEN, IF THEY MEAN SO MUCH TO YOU!");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhinerRuthless, "YOU DARE FILL MY EARS WITH SUCH NONSENSE?! THEN YOU AND ALL YOUR ILL CHOSEN FRIENDS CAN DIE!");
		// This group has three refusal tiers, one fewer than the ability group. A lookup for a
		// fourth demon refusal key returns an empty string unless an entry is added.
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse1, "YOU REFUSE? BEWARE: MY PATIENCE HAS LIMITS MORTAL...");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse2, "RRRR... PERHAPS I SHOULD EAT YOU ALL, THEN?");
		m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse3, "RRRR! DEFIANCE MAKES ME HUNGRY, MORTAL... VERY, VERY HUNGRY....");

		// The copy-ability demand uses %0 for the ability's name. Its replies cover agreement,
		// plain and angry refusal, and a deal that is accepted or rejected.
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemand, "HMMM? THAT ONE... IT KNOWS %0? SHARE THIS SECRET WITH ME.");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandAgree, "AHHH... MY POWER GROWS, AND WITH IT MY GRATITUDE.");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuse, "YOU WOULD DARE WITHHOLD WHAT I WISH FROM ME? BRAVE... AND FOOLISH.");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuseAngry, "RRR... THINK YOU TO HOLD AN ADVANTAGE OVER ME THUS?");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealAccept, "HAH! A BOLD OFFER! I ACCEPT! LET US DESTROY THY FOES TOGETHER!");
		m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealReject, "RRRR! HOW INSULTING! I AM NOT SO EASILY BOUGHT!");

		// The damage-apology group reacts to injury done to the dragon. Its replies cover relief,
		// heal-stone offers, apology, blame and threats.
		m_derivedDialogue.Add(DialogueType.DamageApologyDemand, "YOU HAVE DARED COMMIT INJURY TO MY FLESH. HOW DO YOU PLAN TO MAKE AMENDS?");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandPainRelief, "AHHH... THIS WILL DO.");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneAccepted, "AHH! YOU KNOW THE PROPER FORMS OF SPEAKING, IT WOULD SEEM. IMPRESSIVE.");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneFakeOut, "AAH! YO... WAIT, I DO NOT SEE A HEAL STONE. WHAT TRICKERY IS THIS?!");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyAccepted, "...I AM FEELING GENEROUS TODAY, I WILL ACCEPT YOUR APOLOGY.");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyRejected, "WHAT?! YOU THINK TO AMEND THIS OUTRAGE WITH YOUR BABBLING? RIDICULOUS!");
		// This text is identical to DeathApologyDemandBlameAccepted, and the same holds for
		// BlameRejected, ApologyRejected and ThreatenFailure. The identical values sit under
		// distinct keys, so editing one leaves the other unchanged.
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameAccepted, "HAAA.... I MYSELF AM SOMETIMES OVERCOME WITH BLOODLUST DURING BATTLE. I CAN UNDERSTAND THIS.");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameRejected, "YOUR LACK OF SELF CONTROL IS NO EXCUSE FOR THIS!");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenSuccess, "HAAA... PERHAPS YOU DO HAVE THE ADVANTAGE AT THAT... IMPRESSIVE, BUT DO NOT OVERPLAY THY HAND, MORTAL...");
		m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenFailure, "RRRR! I WILL BOW MY HEAD... BUT ONLY WHEN IT IS TO CHEW UPON THY FLESH AND BONES!");

		// The death-apology group adds harsh rejection variants for apology and blame that the
		// damage group lacks. It also has a blood-price answer with its own fake-out.
		m_derivedDialogue.Add(DialogueType.DeathApologyDemand, "YOU HAVE SLAIN OTHERS, OTHERS I HAD NEED OF. WHAT RECOMPENSE DO YOU OFFER?");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceAccepted, "HAAAA... THE PERFECT ANSWER. YOU SHOW PROMISE!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceFakeOut, "FOOL. WHAT DID YOU HOPE TO ACCOMPLISH WITH SUCH A LIE?");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyAccepted, "EHH.. THEY WERE BEGINNING TO BORE ME AT ANY RATE. FINE, LET US MOVE ON FROM THIS MATTER.");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyRejected, "WHAT?! YOU THINK TO AMEND THIS OUTRAGE WITH YOUR BABBLING? RIDICULOUS!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyHarshlyRejected, "AN APOLOGY? YOU SLAY SO MANY, AND THIS, THIS... MEALYMOUTH APOLOGY!...IS YOUR PEACE OFFERING?! THIS IS AN OUTRAGE!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameAccepted, "HAAA.... I MYSELF AM SOMETIMES OVERCOME WITH BLOODLUST DURING BATTLE. I CAN UNDERSTAND THIS.");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameRejected, "YOUR LACK OF SELF CONTROL IS NO EXCUSE FOR THIS!");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameHarshlyRejected, "PATHETIC. IF YOU ARE SO RULED BY FEAR AS TO COMMIT SUCH SLAUGHTER IN ITS NAME, WHAT USE ARE YOU TO ANYONE?");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenSuccess, "HAAA... BOLD, ARE YOU? I SUPPOSE YOU WOULD HAVE TO BE, TO DARE TREAD THESE GROUNDS...");
		m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenFailure, "RRRR! I WILL BOW MY HEAD... BUT ONLY WHEN IT IS TO CHEW UPON THY FLESH AND BONES!");

		// The unsummon group asks the player to dismiss companions. It includes excuse replies for
		// having killed the dragon's minions, for the dragon having none, and for a suspected
		// ambush.
		m_derivedDialogue.Add(DialogueType.UnsummonDemand, "THOSE OTHERS WITH YOU... I AM NOT INTERESTED IN THEM. GET THEM OUT OF MY SIGHT.");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandComplained, "NO. MY ALLIES WILL REMAIN. YOURS WILL NOT. DISMISS THEM AT ONCE!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAgree, "HAAA... NOW THERE ARE FEWER DISTRACTIONS.");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAgreeAmbush, "WELL, THAT WAS EASIER THAN I THOUGHT IT WOULD BE...");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandWhinyRepeat, "SILENCE! I TIRE OF YOUR PRATTLE. KEEP YOUR MINIONS THEN MORTAL, IF I AND MINE INTIMIDATE YOU SO!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseKilledThem, "RRRRR! YOU KILL MY MINIONS, THEN DARE TO MAKE LIGHT OF IT?! I WILL CHEW UPON THY LIVER, ARROGANT FOOL!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseNoAllies, "ARE YOU WEAK OF SIGHT, MORTAL, OR SIMPLY FOOLISH? YOU CAN SEE THAT I WALK ALONE!");
		// This text is identical to UnsummonDemandRefusalWantsAmbush, but it is reached through a
		// different key.
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcusePlanningAmbush, "HMPH. I SUPPOSE IT WAS A BIT OBVIOUS OF ME... BUT YOUR ALLIES WILL NOT SAVE YOU IN ANY CASE, SHOULD I CHOOSE TO STRIKE!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAccepted, "HMPH... I SUPPOSE IT IS ONLY FAIR TO LET YOU KEEP THY MINIONS AT HAND WHILE I DO LIKEWISE.");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAngrilyRejected, "AND WHAT IS YOUR COMPLAINT, THAT YOU DID NOT FINISH KILLING THEM EARLIER PERHAPS? EVEN FOR A MORTAL YOU ARE IRRITATING.");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalWantsAmbush, "HMPH. I SUPPOSE IT WAS A BIT OBVIOUS OF ME... BUT YOUR ALLIES WILL NOT SAVE YOU IN ANY CASE, SHOULD I CHOOSE TO STRIKE!");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalAccepted, "HAAA. NOT THE SORT TO BOW EASILY TO DEMANDS? A BOLD ONE YOU ARE.");
		m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalRejected, "RRRR... DEALING WITH ONE FOOL WOULD BE BAD ENOUGH.");

		// The approach group separates single and group approaches, and splits each into success,
		// fear, anger or ambush reactions.
		m_derivedDialogue.Add(DialogueType.ApproachDemand, "APPROACH. I TIRE QUICKLY OF SHOUTING.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeSuccess, "EXCELLENT. THIS IS MUCH BETTER.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeMeh, "BETTER, BUT NEXT TIME, DO NOT MAKE ME ASK FOR SUCH AN OBVIOUS COURTESY.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeAmbush, "HAAA... THIS WILL SAVE ME THE TROUBLE OF HUNTING YOU DOWN IF YOU DISPLEASE ME.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAnger, "RRRR.. DO YOU THINK TO INTIMIDATE ME WITH SUCH A RABBLE?! SUCH HEAVYHANDED TACTICS ARE ILL SUITED TO A WEAKLING MORTAL!");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupFear, "HAAA... A BOLD BUNCH ARE YOU? PERHAPS YOU MEAN TO SLAY ME...? HMM...");
		// The group-ambush line welcomes a larger party, while ApproachDemandGroupAnger treats the
		// same crowd as intimidation. Selection belongs to the caller.
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAmbush, "I WOULD HAVE BEEN HAPPY WITH ONE FOOL TO DINE UPON, BUT I WILL NOT TURN AWAY MORE!");
		m_derivedDialogue.Add(DialogueType.ApproachDemandGroupOkay, "...HOW EASILY YOU MORTALS SCARE IN MY PRESENCE.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalAccepted, "...I SUPPOSE YOU CANNOT HELP BEING AFRAID OF SUCH AS I. VERY WELL, REMAIN WHERE YOU ARE THEN.");
		m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalRejected, "HMPH. YOU DENY ME EVEN A BASIC SHOW OF RESPECT? WHAT USE IS TALKING TO YOU AT ALL, THEN?");
		m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalWantsAmbush, "FOOL. A FEW PACES DISTANCE IS NO PROTECTION FROM ME!");

		// The money lines carry %0 for an amount of credits. The table holds no numbers, so the
		// demanded, reduced and much-reduced amounts are all supplied by whatever fills %0.
		m_derivedDialogue.Add(DialogueType.MoneyDemand, "I DEMAND %0 CREDITS.");
		m_derivedDialogue.Add(DialogueType.MoneyDemandWontHaggle, "I DEMAND %0 CREDITS. I WILL ACCEPT NO LESS!");
		// MoneyDemandLess and MoneyDemandMuchLess are the haggling steps. Example: if a caller
		// fills %0 with 50 here, the line reads THEN, WILL YOU GIVE 50?
		m_derivedDialogue.Add(DialogueType.MoneyDemandLess, "RRR... THEN, WILL YOU GIVE %0?");
		m_derivedDialogue.Add(DialogueType.MoneyDemandMuchLess, "RRR! %0 THEN! BUT NOT A SINGLE CREDIT LESS!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRejected, "NO. ONLY %0 WILL PLEASE ME. I WILL ACCEPT NO LESS!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveThanks, "THANK YOU.");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveHaggledThanks, "HAAA...");
		// This reply breaks off mid-thanks when the payment cannot be made, matching the fake-out
		// pattern used in the other groups.
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveNotEnough, "THANK Y... WHAT?! YOU DO NOT HAVE THE TREASURE TO GIVE? FOOL!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandGiveOutrage, "WHAT?! YOU ASK TO GIVE LESS WHEN YOU HAD NOTHING TO GIVE ANYWAY? RRRRR! MY TIME IS NOT TO BE WASTED SO!");
		// The multi-fail and repeat-fail lines end haggling in two different ways: one gives up on
		// the money, the other repeats the refusal to accept less.
		m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleMultiFail, "RRRR... I TIRE OF YOUR CRIES! KEEP YOUR FILTHY TREASURE THEN!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRepeatFail, "RRRR! I SAID I WOULD ACCEPT NO LESS! WHAT USE IS TALKING IF YOU DO NOT LISTEN?!");
		m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAccept, "...VERY WELL.");
		m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAnger, "RRR...");
		// This is the last entry in the table. Any DialogueType not added by this point has no
		// dragon line, and the lookup returns an empty string for it.
		m_derivedDialogue.Add(DialogueType.MoneyDemandRejectPostHaggle, "RRR! I THOUGHT WE HAD A DEAL!");
	}

	/// <summary>
	/// Returns a dragon-specific dialogue string.
	/// </summary>
	/// <param name="type">The type of dialogue requested.</param>
	/// <returns>Returns a dragon-specific dialogue string.</returns>
	public override string GetDerivedDialogueString(DialogueType type)
	{
		// Builds the table lazily: the first lookup on any instance fills the shared dictionary,
		// and later lookups skip the build. The check is only for null, not for whether an earlier
		// build completed.
		if(m_derivedDialogue == null)
		{
			CreateDerivedDialogueDictionary();
		}
		// This check guards the indexer, which throws KeyNotFoundException for a DialogueType that
		// has no entry.
		if(m_derivedDialogue.ContainsKey(type) == true)
		{
			return m_derivedDialogue[type];
		}
		// Missing keys yield String.Empty rather than null or an exception, so a caller can test
		// for an empty result to detect that this personality has no line for the type.
		return String.Empty;
	}
	#endregion
}
