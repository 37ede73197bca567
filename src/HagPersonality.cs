/*
 * Stores the fixed lines of speech for one personality, keyed by DialogueType, and returns them by
 * type. CreateDerivedDialogueDictionary fills a static dictionary that every HagPersonality
 * instance shares, and it replaces whatever that field held before. GetDerivedDialogueString
 * builds the table on first use while the field is still null, then looks up the requested type.
 * Lines containing %n and %0 tokens are returned unchanged, so any substitution is done by whoever
 * receives the string. A type that has no entry yields an empty string rather than an exception.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Overrides both dialogue hooks of Personality so that lookups are answered from this class's own
/// static table. That table lives on the type rather than on each object, so every instance reads
/// the same lines.
/// </summary>
public class HagPersonality : Personality
{
    /// <summary>
    /// Builds no dialogue itself. The table is created by GetDerivedDialogueString the first time
    /// it finds the static field null, so constructing many instances costs nothing extra.
    /// </summary>
    public HagPersonality() : base() { }

    /// <summary>
    /// Create the dictionary of random dialogue you'll see in this personality.
    /// Can be overriden by subclasses of Personality
    /// </summary>
    public override void CreateDerivedDialogueDictionary()
    {
        // A fresh dictionary is assigned before any Add runs, so each call throws away the
        // previous table, and because the field is static the new table is the one every instance
        // reads. Dictionary.Add throws ArgumentException on a key that is already present, so each
        // DialogueType may appear only once below. If a second line were added under an existing
        // type, the build would stop partway and leave the field non-null but half filled, and the
        // null check in GetDerivedDialogueString would then never rebuild it.
        m_derivedDialogue = new Dictionary<DialogueType, string>();
        //The hag's random dialogue.

        m_derivedDialogue.Add(DialogueType.TalkIntro, "So, you wish the aid of %n? Hehehe... well, well, we'll see, we'll see...");
        // The Talk entries split failure and success into plain and EmptyDeck keys. This method
        // only stores them, and which key gets asked for is decided wherever the DialogueType is
        // chosen.
        m_derivedDialogue.Add(DialogueType.TalkWeaklingIntro, "Oh sweet child. You really think %n will help you? Hehehe...");
        m_derivedDialogue.Add(DialogueType.TalkFailure, "Such a bad child! But... BAD children TASTE so GOOD! HEHEHEHE!");
        m_derivedDialogue.Add(DialogueType.TalkFailureEmptyDeck, "We've been talking soooo long.... and I'm soooo hungry.... I'm sorry child, I think I simply MUST eat you! Hehehe!");
        m_derivedDialogue.Add(DialogueType.TalkSuccess, "Well... well! Alright, child. %n will help you, for awhile.... hehehe. Let your enemies tremble!");
        m_derivedDialogue.Add(DialogueType.TalkSuccessEmptyDeck, "What an interesting child! I suppose there's no harm in my helping you... for awhile at least. Hehehe!");

        // Each NameDemand key names one outcome of the name exchange, such as honest, rude, liar,
        // known, liked or hated. The lookup returns exactly the line for the key it is given, so
        // these strings carry no branching of their own. Adding a new outcome needs both a
        // DialogueType value and one Add here.
        m_derivedDialogue.Add(DialogueType.NameDemand, "So child, tell %n your name. Don't be shy now... hehehe!");
        m_derivedDialogue.Add(DialogueType.NameDemandBadAsRumorSaid, "You dare to try to fool me? I can SMELL bad children like you a mile away!");
        m_derivedDialogue.Add(DialogueType.NameDemandGoodToMeetYou, "Such a sweet name. Hehehe!");
        m_derivedDialogue.Add(DialogueType.NameDemandHatedLiar, "Oh you great fool... do you really think %n didn't recognize you? You'll pay for what you've done, yes, you'll PAY!");
        m_derivedDialogue.Add(DialogueType.NameDemandHonestAndKnown, "Ah! It seems I've heard of you! Well! It's good to meet you, hehehe...");
        m_derivedDialogue.Add(DialogueType.NameDemandHonestAndLiked, "Oh? So you're THAT one, eh? Others speak well of you... but %n makes up her own mind! Hehehe!");
        m_derivedDialogue.Add(DialogueType.NameDemandHonestButDisliked, "Hmmm... others seem to think ill of you, sweetling! Why would that be? Hehehe!");
        m_derivedDialogue.Add(DialogueType.NameDemandHonestButHated, "You dare to state your name, black with your crimes as it is? I shall enjoy eating you, you foolish, foolish child!");
        m_derivedDialogue.Add(DialogueType.NameDemandHonestButUncertain, "Ah! I've heard of you... bit of a troublemaker are we? Hehehe... just don't try your tricks with me, or I'll eat you up!");
        m_derivedDialogue.Add(DialogueType.NameDemandIWouldLieToo, "Hah... if I had a name as black as yours, I might lie about it too. Such a naughty child! Hehehe!");
        m_derivedDialogue.Add(DialogueType.NameDemandRefusingIsRude, "What? You refuse? Little brat... I don't take kindly to ill manners!");
        // The %n token is left in place here; GetDerivedDialogueString returns it verbatim, so any
        // replacement happens in the code that displays the line.
        m_derivedDialogue.Add(DialogueType.NameDemandRespectSecrecy, "Oh fine, keep your name secret if you like... %n sees your soul, and that's what is important! Hehehe...");
        m_derivedDialogue.Add(DialogueType.NameDemandRudeAndDisliked, "Oh come off it! Do you really think %n did not know you? Only testing your manners, I was, and it seems you've none at'll!");
        m_derivedDialogue.Add(DialogueType.NameDemandRudeAndHated, "No use child, no use! Hehehe! I knew you when I saw you! All I have for you is a spot in my oven and then my stomach! Hehehe!");
        m_derivedDialogue.Add(DialogueType.NameDemandRudeAndKnown, "It's poor manners to refuse to give your name... and useless with %n, who sees and knows all, including you! Hehehe!");
        m_derivedDialogue.Add(DialogueType.NameDemandUnimpressed, "What? Oh. Never heard of you, but that's alright, that's alright... hehehe...");
        m_derivedDialogue.Add(DialogueType.NameDemandWhyHideFromMe, "Now now, no need for modesty. You've a good name, child, you should be proud of it!");
        m_derivedDialogue.Add(DialogueType.NameDemandWhyWouldYouLie, "Oh child, why lie to %n? You are known in this place, and well regarded! You've naught to fear from me... hehehe...");
        m_derivedDialogue.Add(DialogueType.NameDemandYouAreFamous, "Well! It isn't often I meet someone as well known as I am. This should be an interesting little chat... hehehe...");

        // In ItemDemand and ItemDemandRare, %0 is a slot for a value supplied elsewhere, and the
        // token survives the lookup untouched. If those two keys were missing, the lookup would
        // hand back an empty string instead of a request.
        m_derivedDialogue.Add(DialogueType.ItemDemand, "Now then... may I have a %0?");
        m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaim, "Hehe... didn't come well prepared, did we child? But that's alright...");
        m_derivedDialogue.Add(DialogueType.ItemDemandBelievesZeroClaimRare, "Quite alright dearie. Even I sometimes have trouble finding those... hehehe...");
        // ItemDemandFakeOut has exactly the same text as the HealStone and BloodPrice FakeOut
        // entries further down. They are separate keys, so editing one line leaves the others as
        // they are.
        m_derivedDialogue.Add(DialogueType.ItemDemandFakeOut, "You're a bold child, to try to jest with %n! Bold, and foolish!");
        m_derivedDialogue.Add(DialogueType.ItemDemandRare, "My aid comes not cheap... offer me a %0!");
        m_derivedDialogue.Add(DialogueType.ItemDemandRareRefusal, "Well, I'll just have to ask for something else then, hehehe...");
        m_derivedDialogue.Add(DialogueType.ItemDemandRefusal, "Tsk tsk... it doesn't do to be stingy, child. But stingy children do make fine eating, oh yes... hehehe...");
        m_derivedDialogue.Add(DialogueType.ItemDemandThanks, "%n thanks you.");
        m_derivedDialogue.Add(DialogueType.ItemDemandThinksYouLied, "Hmph. Somehow, I don't quite believe you child... but surely you'd not lie to %n?");
        m_derivedDialogue.Add(DialogueType.ItemDemandWowThanks, "Not bad, not bad... hehehe...");

        // The HealthDemand keys cover the request, its flavour-based outcomes, the heal stone
        // branches and the sick-excuse branches. None of these strings has a %0 slot, and only the
        // FakeOut line has %n.
        m_derivedDialogue.Add(DialogueType.HealthDemand, "I'm old dearie... and you're so young... may I have a bit of your life? Hehehe...");
        m_derivedDialogue.Add(DialogueType.HealthDemandAcceptSickExcuse, "Not feeling well? Alright, alright, perhaps I can do without then... such a kind old woman I am! Hehehe...");
        m_derivedDialogue.Add(DialogueType.HealthDemandBadFlavor, "Hmph... such weak flavor. Perhaps your flesh and blood taste better? Hehehe...");
        m_derivedDialogue.Add(DialogueType.HealthDemandBigFatHealStoneLie, "A heal stone? But you said you had none! Who do you think you're fooling with?! I'LL TEAR YOU APART!");
        m_derivedDialogue.Add(DialogueType.HealthDemandContamFlavor, "Oooh... I don't feel so well... why didn't you tell me you were sick? Such a bad child!");
        m_derivedDialogue.Add(DialogueType.HealthDemandGoodFlavor, "Ahhh... you've been a busy, active child. Such a flavor your life has! Hehehe... you have my thanks.");
        m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneAccepted, "Oh alright, I suppose I can accept a stone if you're the squemish sort... hehehe...");
        m_derivedDialogue.Add(DialogueType.HealthDemandHealStoneFakeOut, "You're a bold child, to try to jest with %n! Bold, and foolish!");
        m_derivedDialogue.Add(DialogueType.HealthDemandIgnoreSick, "What? Sick? Oh you children are always sick. Your life will still taste fine to me! Hehehe...");
        m_derivedDialogue.Add(DialogueType.HealthDemandNoHealStone, "Nay child, nay. I've no use for a stone, it's your life I want! Just a nibble! Hehehe...");
        m_derivedDialogue.Add(DialogueType.HealthDemandNormalFlavor, "There, that wasn't so bad, was it? Thank you... hehehe...");
        m_derivedDialogue.Add(DialogueType.HealthDemandRefusal, "You'd see an old woman starve? Perhaps I should take it all, then?");
        m_derivedDialogue.Add(DialogueType.HealthDemandThanksForSickExcuse, "Sick? Well, perhaps I had better not then...");
        m_derivedDialogue.Add(DialogueType.HealthDemandTooMuchWhining, "Oh be silent already! No one likes whiny children, least of all me!");
        m_derivedDialogue.Add(DialogueType.HealthDemandToTheLimit, "Well... not much of you left now, is there? Hehehe...");
        m_derivedDialogue.Add(DialogueType.HealthDemandWhinyRefusal, "If you never intended to agree, you should have been bold enough to say so! Such an irritating child...");

        // DeathDemand has exactly three keys here, one each for the request, acceptance and
        // refusal. Any other DeathDemand variant the enum may define is absent, so a lookup for it
        // returns an empty string.
        m_derivedDialogue.Add(DialogueType.DeathDemand, "I'm quite hungry, child. Could I eat one of your friends?");
        m_derivedDialogue.Add(DialogueType.DeathDemandAccepted, "That's a good child, after all, you can always make more, right? Hehehe!");
        m_derivedDialogue.Add(DialogueType.DeathDemandRefusal, "No? Well, I could always eat YOU instead!");

        // MaximumHealthDemand keys are all plain text with no tokens, so whatever the caller
        // substitutes has no effect on them.
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemand, "I'm getting on in the years... surely you could spare some of your youthful vigor, yes? Hehehe...");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoSacrifice, "No, no dearie. I want YOUR vigor. I can get demon vigor anytime! Hehehe...");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandNoAllies, "Hmm? But sweetie, you don't have any friends... hehehe...");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandSacrificeAccepted, "I suppose that one will do instead... my thanks, child.");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandToTheLimit, "My thanks, child... but I must say, you're looking positively delicious now... hehehe!");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandGranted, "My thanks, child...");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandStalling, "Stalling for time? Who do you think is coming to save you? Hehehe!");
        m_derivedDialogue.Add(DialogueType.MaximumHealthDemandRefusal, "No? Well, I could always eat your flesh and blood instead!");

        // The DeleteAbilityDemand request lines use %0 for the item under discussion. The numbered
        // Agree and Refuse keys are distinct enum values, so choosing between them is done by
        // picking the type. Agree3 is added before Agree1, and that order has no effect because
        // lookups go by key and not by position.
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemand, "You've learned %0 have you? Well, it's not for you! Be a good child and get rid of it.");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeeded, "Now now, listen to your elders. You don't need %0, so get rid of it.");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRuthless, "%0? Oh you bad, bad child... what are you doing with a thing like that?");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandNeededRuthless, "Didn't you hear me? I said %0 makes you a BAD child. You don't want to be bad do you? Hehehe...");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree3, "It's a rare child who listens to their elders... and a rare child who meets me and isn't my dinner! Hehe...");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree2, "That's a good child, hehehe...");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAgree1, "You should not have learned it in the first place... but it's gone now, and that's that.");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptFirstNeed, "It IS a bit of a rough world, isn't it dearie? Well, alright, alright, you can keep it...");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandAcceptSecondNeed, "Hmph. If you want it that bad, I suppose I can relent, this time...");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhiner, "Children always think they know better... and they're always wrong!");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRejectWhinerRuthless, "Such a naughty child, and whiny to boot! But at least you SMELL tasty... hehehe...");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse1, "Eh, I suppose it isn't really important, given where we are...");
        // This is the only DeleteAbilityDemand refusal line that contains %n. The others have no
        // tokens, so substitution leaves them as written.
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse2, "Hmph. You should listen when %n speaks, child...");
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse3, "There's little hope for bad children who won't listen to their elders...");
        // This line repeats the Refuse3 text and extends it. The two are separate entries, so
        // changing one does not update the other.
        m_derivedDialogue.Add(DialogueType.DeleteAbilityDemandRefuse4, "There's little hope for bad children who won't listen to their elders... little hope of aught but the oven!");

        // DeleteDemonDemand lines use %0 for the thing to be removed, and the lines at 104 and 105
        // use it more than once. In 104 both occurrences stand for the same value, so all of them
        // need replacing for the sentence to read correctly.
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemand, "That bad smell... is that %0? Ugh, child... be rid of that thing already...");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeeded, "You need THAT? Child, how can you stand the odor? Hurry up and get rid of %0!");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRuthless, "Hmph... is that %0 I smell among your numbers? I HATE %0! Be rid of them!");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandNeededRuthless, "Clinging to %0 is only going to make me hate you too. Now, be rid of them child, before I eat you!");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAgree, "Ah, much better. Now I can smell your tasty scent quite clearly! Hehehe...");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandBetrayal, "There there, that's a good child. Wasn't so hard was it? Hehehe...");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptFirstNeed, "Hmph. I suppose a child in this place must do anything to survive... very well then.");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandAcceptSecondNeed, "Pah! Whining gives me such a headache! Keep them if you must then!");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhiner, "Pah! Such a whiny little brat! Children can be so tedious...");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRejectWhinerRuthless, "ENOUGH! Honestly, children have no manners these days...");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse1, "A bold one, to refuse me! Take care you do not stray from boldness to foolishness... hehehe...");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse2, "No? How long do you expect to live if you refuse me what I ask?");
        m_derivedDialogue.Add(DialogueType.DeleteDemonDemandRefuse3, "Hmph. Bad company makes for bad children, it seems.");

        // The CopyAbilityDemand request puts %0 in the request and %n in the plain refusal. The
        // Deal keys are only the accept and reject responses, with no tokens.
        m_derivedDialogue.Add(DialogueType.CopyAbilityDemand, "So... one of you knows %0! Even I've never seen that trick before... and I want it!");
        m_derivedDialogue.Add(DialogueType.CopyAbilityDemandAgree, "Hehehe... who says you can't teach an old witch new tricks?");
        m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuse, "Perhaps you're wise to keep an edge on %n... hehehe...");
        m_derivedDialogue.Add(DialogueType.CopyAbilityDemandRefuseAngry, "Hmph. Do you think such a thing will save you from me?");
        m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealAccept, "I see, I see... very well! Let's be off then dearie, I can't wait to try it out! Hehehe!");
        m_derivedDialogue.Add(DialogueType.CopyAbilityDemandDealReject, "What? Sweet child, it isn't THAT valuable. You ask too much for too little!");

        // In the DamageApologyDemand entries, the three outcome pairs (HealStone, Apology and
        // Blame) and the two Threaten results are each a separate key. The ThreatenSuccess text
        // here is identical to DeathApologyDemandThreatenSuccess below, but they are stored
        // independently.
        m_derivedDialogue.Add(DialogueType.DamageApologyDemand, "You dared strike %n, and I do not forgive this easily!");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandPainRelief, "Well, I suppose that'll do...");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneAccepted, "Hmph. A heal stone? Oh very well...");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandHealStoneFakeOut, "You're a bold child, to try to jest with %n! Bold, and foolish!");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyAccepted, "Oh it's alright, dearie. You were just scared is all, hehehe...");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandApologyRejected, "An apology? Hmph. What do I care for an apology, silly child?");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameAccepted, "... I guess even I can't expect children not to fight back when I'm trying to eat them. Hehehe!");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandBlameRejected, "The heat of battle? More like your fear! Understandable perhaps, but still ill-mannered!");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenSuccess, "You... you dare threaten ME child? Hmph... well, at least our little chat won't likely be boring!");
        m_derivedDialogue.Add(DialogueType.DamageApologyDemandThreatenFailure, "How dare you threaten ME, %n?! Into the oven with you then!");

        // DeathApologyDemand adds HarshlyRejected variants alongside the ordinary Rejected ones,
        // one for Apology and one for Blame. These are extra keys, not replacements, so both the
        // mild and the harsh line of each pair exist side by side.
        m_derivedDialogue.Add(DialogueType.DeathApologyDemand, "You made quite a mess of my friends, child... what do you have to say for yourself?");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceAccepted, "Hmph. So, you know the old forms. Perhaps there's hope for you yet...");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandBloodPriceFakeOut, "You're a bold child, to try to jest with %n! Bold, and foolish!");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyAccepted, "I suppose it's alright... I can always put them back together again later. Hehehe...");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyRejected, "An apology? For this? Child, your words are not NEARLY as sweet as you think!");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandApologyHarshlyRejected, "You think words will make amends for this, you little brat? NO! Only your flesh will satisfy me!");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameAccepted, "Hmph... I suppose I can understand...");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameRejected, "It's a poor child who makes excuse for his misdeeds... own them, and take responsibility!");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandBlameHarshlyRejected, "The heat of battle? Why don't you try the heat of my oven then?");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenSuccess, "You... you dare threaten ME child? Hmph... well, at least our little chat won't likely be boring!");
        m_derivedDialogue.Add(DialogueType.DeathApologyDemandThreatenFailure, "How dare you threaten ME, %n?! I'll devour you whole!");

        // UnsummonDemand keys cover the request, whining and repetition, the ally excuses and the
        // refusals. Only AllyExcuseNoAllies carries a %n token.
        m_derivedDialogue.Add(DialogueType.UnsummonDemand, "You're an interesting child... but those others with you bore me. Be a good dearie and send them away for a bit.");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandComplained, "But I like my friends! I don't like yours! Enough whining child, now do as I ask!");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAgree, "That's better. Now I can smell you clearly, hehehe...");
        // This is a short line with no tokens, and ApproachDemandAgreeAmbush stores the same text
        // under its own key.
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAgreeAmbush, "Hehehe...");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandWhinyRepeat, "Dearie, if you don't listen to what I tell you, what's the point of us talking?");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseKilledThem, "Tis a poor joke child, to mock the dead. If you value life so little, you surely won't miss yours!");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseNoAllies, "What? Who are you talking about? It's just %n here!");
        // The same "smart child" text is stored here, under UnsummonDemandRefusalWantsAmbush, and
        // under both ApproachDemand ambush keys. Because each is its own entry, all four must be
        // changed to keep them matching.
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcusePlanningAmbush, "Well, well... a smart child. That's a rarity... hehehe...");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAccepted, "Hmm... I suppose that's only fair. Wouldn't want to be unfair would we? Hehehe...");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandAllyExcuseAngrilyRejected, "What's wrong, upset you didn't kill them too? Little brat, what do you think you're plotting?");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalWantsAmbush, "Well, well... a smart child. That's a rarity... hehehe...");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalAccepted, "No? Well, I suppose I can just ignore them if I must...");
        m_derivedDialogue.Add(DialogueType.UnsummonDemandRefusalRejected, "Hmph. I can't make out your smell with so many others about...");

        // The ApproachDemand request, its agree outcomes, the Group variants and the refusal
        // outcomes each have one entry. Only AgreeSuccess has a %n token.
        m_derivedDialogue.Add(DialogueType.ApproachDemand, "Mind coming closer dearie? I want to see you better...");
        m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeSuccess, "That's a good child, hehehe, %n won't hurt you...");
        m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeMeh, "Better, better... but you're not much to look at are you?");
        m_derivedDialogue.Add(DialogueType.ApproachDemandAgreeAmbush, "Hehehe...");
        m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAnger, "What'd you bring that lot for? Who wants them around? Are you that scared of me? Hehehe...");
        m_derivedDialogue.Add(DialogueType.ApproachDemandGroupFear, "Brought your friends too, hmm? Just what are you planning?");
        m_derivedDialogue.Add(DialogueType.ApproachDemandGroupAmbush, "Well, well... a smart child. That's a rarity... hehehe...");
        m_derivedDialogue.Add(DialogueType.ApproachDemandGroupOkay, "Oh, you brought them too? That's fine, that's fine...");
        m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalAccepted, "Scared are you? Hehehe... as you should be!");
        m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalRejected, "Hmph. Making an old woman strain her eyes... the nerve...");
        m_derivedDialogue.Add(DialogueType.ApproachDemandRefusalWantsAmbush, "Well, well... a smart child. That's a rarity... hehehe...");

        // In the MoneyDemand lines, %0 is the number of credits, and it is placed inside sentences
        // that read as a count. A caller supplying a value for %0 therefore controls how each of
        // these lines reads.
        m_derivedDialogue.Add(DialogueType.MoneyDemand, "Not that I have any use for it, but as a token of your good will, mayhap you could give me %0 credits?");
        m_derivedDialogue.Add(DialogueType.MoneyDemandWontHaggle, "Show me how you value %n. Give me %0 credits, and don't think to give me even one less!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandLess, "Not very free with money are we? I suppose that's wise... does %0 credits suit you, then?");
        m_derivedDialogue.Add(DialogueType.MoneyDemandMuchLess, "Hmph. Will you even give me %0 credits, you stingy child?");
        // %0 appears twice in this line, and both occurrences refer to the same amount.
        m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRejected, "Who do you think you're trying to haggle with here? I said %0, and %0 credits I shall have!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandGiveThanks, "Well thank you dearie! Hehehe...");
        m_derivedDialogue.Add(DialogueType.MoneyDemandGiveHaggledThanks, "Hmph. It's not all I asked for, but it'll do...");
        m_derivedDialogue.Add(DialogueType.MoneyDemandGiveNotEnough, "Daft child, you don't have enough! Don't waste my time!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandGiveOutrage, "All that haggling just to find out you're penniless?! ARGH! You little cur, I'll take it out of your hide then!");
        m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleMultiFail, "Hmph. It's clear you don't plan to give me so much as a penny. Such a stingy child...");
        m_derivedDialogue.Add(DialogueType.MoneyDemandHaggleRepeatFail, "Dearie, I already said I wasn't going to haggle. Honestly, what's the use of chatting if you won't listen?");
        m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAccept, "I suppose I shouldn't trouble you for something I don't need...");
        m_derivedDialogue.Add(DialogueType.MoneyDemandRejectAnger, "Hmph. Am I worth so little to you then, child? Be sure you are worth even less to me!");
        // This is the last entry added. After it the table holds one string for every DialogueType
        // listed above, and any other type remains absent.
        m_derivedDialogue.Add(DialogueType.MoneyDemandRejectPostHaggle, "We barter, and THEN you refuse? Where in the universe did you learn such terrible manners?");
    }

    /// <summary>
    /// Used to get one of the handful of lines of dialogue in this personality.
    /// Can be overriden by subclasses.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public override string GetDerivedDialogueString(DialogueType type)
    {
        // This is a lazy build: the table is first created here when nothing has filled it yet.
        // Once it exists, later calls skip the rebuild, so the cost is paid at most once unless
        // CreateDerivedDialogueDictionary is called again directly.
        if (m_derivedDialogue == null)
        {
            // This goes through the virtual method, so if a subclass of HagPersonality overrides
            // CreateDerivedDialogueDictionary, that override runs here and supplies the table
            // instead.
            CreateDerivedDialogueDictionary();
        }

        // The key is checked before indexing because the Dictionary indexer throws
        // KeyNotFoundException for a missing key. This guard turns that case into the empty-string
        // return below.
        if (m_derivedDialogue.ContainsKey(type))
        {
            // The string comes back exactly as stored, with tokens still in place. For example,
            // ItemDemandThanks returns "%n thanks you." with %n intact.
            return m_derivedDialogue[type];
        }
        // This is reached for any DialogueType that this class never adds, so a caller gets ""
        // rather than an exception. Callers that need to tell "no line" from a real line have to
        // test for an empty result.
        return string.Empty;
    }

    /// <summary>
    /// The dictionary of random derived dialogue.
    /// </summary>
    static protected Dictionary<DialogueType, string> m_derivedDialogue = null;
}
