/*
 * Supplies a fixed table of dialogue lines for one personality, keyed by DialogueType, and hands
 * them out on request. GetDerivedDialogueString is the read path. On its first call it finds the
 * shared static dictionary null and has CreateDerivedDialogueDictionary fill it; from then on it
 * answers every call by lookup. The table is static, so all instances read one dictionary, which
 * is replaced only when CreateDerivedDialogueDictionary runs again. A type missing from the table
 * and a type mapped to an empty string both come back as string.Empty, and lines containing %0 are
 * returned with the marker untouched.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity attribute that lists the component in the editor's Add Component menu under this
/// slash-separated path; it changes nothing about how the class behaves at runtime.
/// </summary>
[AddComponentMenu("Entity/Components/Personality/Weird Personality")]
public class WeirdPersonality : Personality
{
    /// <summary>
    /// Static, so one dictionary serves every instance. Null means it has not been built yet, and
    /// GetDerivedDialogueString tests exactly that to decide whether to build it. Because the field
    /// is protected static, a subclass of this class would read and write this same dictionary
    /// rather than a copy of its own.
    /// </summary>
    protected static Dictionary<global::DialogueType, string> m_derivedDialogue = null;

    /// <summary>
    /// Takes no arguments and sets nothing. The dialogue table is not built here but lazily on the
    /// first lookup, so creating instances does not allocate the dictionary.
    /// </summary>
    public WeirdPersonality( )
    {
    }

    /// <summary>
    /// Builds the whole table in one pass. It always assigns a new dictionary before adding, so a
    /// second call discards the earlier table instead of failing on keys already present. Within
    /// one pass, though, Dictionary.Add throws ArgumentException if the same DialogueType is added
    /// twice, so each key may appear only once below. Values may repeat freely, and many lines are
    /// shared by several types.
    /// </summary>
    public override void CreateDerivedDialogueDictionary( ) {
        // Assigning first matters: every Add below writes through the static field, and
        // GetDerivedDialogueString relies on the field being non-null once this method returns.
        m_derivedDialogue = new Dictionary<global::DialogueType, string>( );
        // Intro and talk-outcome lines. Nothing in this class chooses between entries; which one
        // is shown depends solely on the DialogueType the caller passes in.
        m_derivedDialogue.Add( global::DialogueType.TalkIntro, "OOOOAAARFGHHHHHH. WHATYOOOOOUUUUUWANTTTTT?" );
        m_derivedDialogue.Add( global::DialogueType.TalkWeaklingIntro, "GOOOOOBLLAAHHH. WHATYOOOOOUUUUUWANTTTTTLIIITTTTLLLLEEEEEOOONNNEEEEE?" );
        m_derivedDialogue.Add( global::DialogueType.TalkFailure, "MEEATTTTTTTYOUUUUUUUU! MEEEEEEATTTTTTTTTYOUUUUU!" );
        m_derivedDialogue.Add( global::DialogueType.TalkFailureEmptyDeck, "TOOOOOOHUNGGGRRRYYYY....MUSTEATTTTTT..... MUSTTTTEAATTTTTYOUUUUUUU!" );
        m_derivedDialogue.Add( global::DialogueType.TalkSuccess, "OOOOARRFFGHHHH! GLAAAHHH! GOOOOODDDDTAAAAALKS!" );
        m_derivedDialogue.Add( global::DialogueType.TalkSuccessEmptyDeck, "TTAAAALKKKKBOORRINNNGGG... LEEEEETTTTUSSSSSGOOOOOOEAAAATTT!" );
        // The NameDemand group maps every variant to string.Empty. Listing them makes ContainsKey
        // true, but GetDerivedDialogueString then returns string.Empty exactly as it does for an
        // unlisted type, so a caller cannot tell the two cases apart from the result.
        m_derivedDialogue.Add( global::DialogueType.NameDemand, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandBadAsRumorSaid, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandGoodToMeetYou, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandHatedLiar, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandHonestAndKnown, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandHonestAndLiked, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandHonestButDisliked, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandHonestButHated, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandHonestButUncertain, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandIWouldLieToo, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandRefusingIsRude, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandRespectSecrecy, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandRudeAndDisliked, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandRudeAndHated, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandRudeAndKnown, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandUnimpressed, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandWhyHideFromMe, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandWhyWouldYouLie, string.Empty );
        m_derivedDialogue.Add( global::DialogueType.NameDemandYouAreFamous, string.Empty );
        // Entries containing %0 are stored and returned verbatim. This class performs no
        // substitution, so whatever replaces the marker has to act on the string after
        // GetDerivedDialogueString returns it.
        m_derivedDialogue.Add( global::DialogueType.ItemDemand, "GGGIIIVVVEEEEITTTTTTOOOOMEEEE! THE %0! GIVVEEEENOOOOOWW!" );
        // Item-demand outcome keys follow. Of these, only ItemDemandRare also uses %0; the rest
        // are plain text.
        m_derivedDialogue.Add( global::DialogueType.ItemDemandBelievesZeroClaim, "FINNNEEEEEEE..." );
        m_derivedDialogue.Add( global::DialogueType.ItemDemandBelievesZeroClaimRare, "MEEEEEENEVVVEEERRRRHADDDDDEITHERRRRR!" );
        m_derivedDialogue.Add( global::DialogueType.ItemDemandFakeOut, "OOOOOAARRGGHH?! WHHHHYYYYTRICCCCCKKKKMEEEEEEE! OOOOAARGHBBBBLLAAA!" );
        m_derivedDialogue.Add( global::DialogueType.ItemDemandRare, "YOOOUUUUHAVVVVEEEIT? YOUUUUUHAVEEEEE %0?! MAAAAAYBBBBBEEEE?!" );
        m_derivedDialogue.Add( global::DialogueType.ItemDemandRareRefusal, "ISSSSS ALLLRRIGHHHTTTTT..." );
        m_derivedDialogue.Add( global::DialogueType.ItemDemandRefusal, "OOOARRRGGHHH... BUTTTTMEEEEWAAANNNTTT!!!" );
        m_derivedDialogue.Add( global::DialogueType.ItemDemandThanks, "GULLLLLPPPPPPPPP!" );
        m_derivedDialogue.Add( global::DialogueType.ItemDemandThinksYouLied, "SMELLLLLLLIESSSSS!! SMELLLLLLIAAAARRR!" );
        m_derivedDialogue.Add( global::DialogueType.ItemDemandWowThanks, "GUULLLLLPPPPPP!! HAAAPPPPYYYYY! GOOOODDDGULLLLLPPPPTT!!" );
        // Health-demand responses. Several texts here are repeated as separate literals under
        // other keys, so editing one entry leaves the others with the old wording.
        m_derivedDialogue.Add( global::DialogueType.HealthDemand, "HUNGERRRRR....GIVVEEEEELIFFFFEEETTOOOOOMEEEE!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandAcceptSickExcuse, "FIIINNNNNEEEEE.... SICCCCCKKKKNOOOOOTASSSSTEEEEEGOOODDDD..." );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandBadFlavor, "GUULLPPPPBLEHHHHHHTHISSSSSTASSSTEEEEOFFFFWEAAAKKKNESSSS!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandBigFatHealStoneLie, "LIEEEEESSSSSSSLIIIIAAAARRRRRLIESSSSSSSLLLLIIIAAARRRR! DIEEEEEEEEEFORRRRRITTTTT!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandContamFlavor, "GULLLPPBBBBAAARRGGGHH?! TRRRRRICCCKK!! TRRRAAAPPP!! SSSSSIIIICCCK!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandGoodFlavor, "GUUULLLPPPP! TASSSSTEEEPOWWWWEEERRRR! ISSSSSGOOOODDD!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandHealStoneAccepted, "FINNNNEEE. GULLLLLP!!!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandHealStoneFakeOut, "FINNNEEE...ERRRAAGGHH?! WHHHYYYY? WHHHHYYYYOOOOUUUUUDOOOOOTHISSSSS?!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandIgnoreSick, "STTTTILLLLTASSSSTEEEEGOOODDDD! GIVVEEEEELIFFFFEEETTOOOOOMEEEENOOOWWWW!!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandNoHealStone, "NOOOOO!! LIFEEEEEE! NOWWWWWWWW!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandNormalFlavor, "GULLLLLPP!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandRefusal, "HUNGEEERRRRR.... GRRRROWWWSSSS..." );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandThanksForSickExcuse, "OOOOOGABLAH!! MEEEEENOOOOWAAANNNTTTSICCCCK!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandTooMuchWhining, "YOOOOUUUUNOOOTTTTGIVVVVEEEEELIFFFEEEE! STOPPPPPPWAAASSSTTEEETIMEEEEE!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandToTheLimit, "GULLLLLP! YOOOOOUUUUGOOOODDDTOOOOLASSSTTTDROPPPP!" );
        m_derivedDialogue.Add( global::DialogueType.HealthDemandWhinyRefusal, "WHYYYYYY!? WHYYYYMAAAAKEEEEMEEEEWAITTTTTOOOOSAAAYYYYNOOOOO!" );
        // Death and maximum-health demands. DeathDemandRefusal and MaximumHealthDemandRefusal both
        // reuse the hunger line already given to HealthDemandRefusal.
        m_derivedDialogue.Add( global::DialogueType.DeathDemand, "HUNGERRRRR....GIVVEEEEEDEEEEEMOOOONNNNTTOOOOOMEEEE!" );
        m_derivedDialogue.Add( global::DialogueType.DeathDemandAccepted, "GUUUULLLLLPPP!! IFEEEEELLLLALLLLMMOOOSSSTTTFULLLLL!!" );
        m_derivedDialogue.Add( global::DialogueType.DeathDemandRefusal, "HUNGEEERRRRR.... GRRRROWWWSSSS..." );
        m_derivedDialogue.Add( global::DialogueType.MaximumHealthDemand, "HUNGERRRR....GIVVVVEEVVVIIIIGGGGORRRRRRTOOOOOOMEEEEE!!" );
        m_derivedDialogue.Add( global::DialogueType.MaximumHealthDemandNoSacrifice, "NOOOO! ONLLLLYYYOOOOUUUUUU! ONNNNLLYYYYYYOOOOOOUUUU!!" );
        m_derivedDialogue.Add( global::DialogueType.MaximumHealthDemandNoAllies, "WHOOOOOOO? WHOOOOOOOOOO?! WHOOOOOOOOOO!??!" );
        m_derivedDialogue.Add( global::DialogueType.MaximumHealthDemandSacrificeAccepted, "GUUUUUULLLLLLPPP!!" );
        // MaximumHealthDemandToTheLimit and MaximumHealthDemandGranted carry the same texts as
        // HealthDemandToTheLimit and HealthDemandGoodFlavor.
        m_derivedDialogue.Add( global::DialogueType.MaximumHealthDemandToTheLimit, "GULLLLLP! YOOOOOUUUUGOOOODDDTOOOOLASSSTTTDROPPPP!" );
        m_derivedDialogue.Add( global::DialogueType.MaximumHealthDemandGranted, "GUUULLLPPPP! TASSSSTEEEPOWWWWEEERRRR! ISSSSSGOOOODDD!" );
        m_derivedDialogue.Add( global::DialogueType.MaximumHealthDemandStalling, "WHYYYYYY!? WHHHHYYYNOTTTTSAAAYYYNOOOOOANNNNDDDNOTTTTSAAYYYESSSS?!" );
        m_derivedDialogue.Add( global::DialogueType.MaximumHealthDemandRefusal, "HUNGEEERRRRR.... GRRRROWWWSSSS..." );
        // Ability-deletion lines. The numbered Agree1 to Agree3 and Refuse1 to Refuse4 are
        // separate keys; any ordering or choice between them is made by the caller, not here.
        // Refuse2 and Refuse3 carry identical text.
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemand, "%0 ISSSSSBADDDD! ISSSSSSBADDDD! ISSSSSSBADDDDD!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandNeeded, "NEEEEED? NOOOOO! %0 ISSSSSBADDDD! ISSSSSSBADDDD! ISSSSSSBADDDDD!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandRuthless, "HATTTEEESSSS %0! HATTEEEEEITTTT! LOOOSSSSEEEEEITTTTT!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandNeededRuthless, "LOOOOOSSSEEEEITTTT! LOOOOOOSSSEEE %0! LOOOOOSSSSEEEEEITTTTTTNNNOOOWWWWWW!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandAgree3, "YESSSSSSS! ITTTTTTGONNNNNEEEEEE!! YESSSSSSSS!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandAgree2, "ITTTGOONNNNEEEE?! GOOOOODDD!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandAgree1, "ITTTTGOONNNNNNNNEEEEEEE..." );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandAcceptFirstNeed, "FINNNEEEEE... KEEEEPPPPPPPPP." );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandAcceptSecondNeed, "QQQQUIEEETTTT! KEEEPPPITTTTBUTTTTTQUIEEETTTTTT!!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandRejectWhiner, "MAYYYYBEEEEEMAAAAKEEEYOUUUUUTAAAASTEEEGOOOOOOOOODDD?! RAARGGGH..." );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandRejectWhinerRuthless, "IFFFFYOOUUUKEEEEEPITTTTTMEEEEEEEATTTTIIITTTTTT! MEEEEEATTTTTIIITTTTTTTT!!!!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandRefuse1, "BLURRRRRPPP..." );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandRefuse2, "HUNGEEERRRRR.... GRRRROWWWSSSS..." );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandRefuse3, "HUNGEEERRRRR.... GRRRROWWWSSSS..." );
        m_derivedDialogue.Add( global::DialogueType.DeleteAbilityDemandRefuse4, "ARRGGGHHHHHHBARRRRGGGLEEEE!! DIEEEEEEEEE!!" );
        // The demon-deletion group follows the ability group's layout but defines a single Agree
        // plus Betrayal, and only Refuse1 to Refuse3. Asking for a variant not listed yields
        // string.Empty rather than an error.
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemand, "%0 ISSSSSBADDDD! ISSSSSSBADDDD!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemandNeeded, "FRRRIEEENDDD? NOOOOO! %0 ISSSSSBADDDD! ISSSSSSBADDDD!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemandRuthless, "HATTTEEESSSS %0! HATTEEEEEITTTT! FEEEDDDDDITTTTTTTOOOOOMEEEEE!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemandNeededRuthless, "FEEEEDDDDD %0 TTTTTTOOOOOMEEEEEENNNOWWWWWWWW!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemandAgree, "YESSSSSSTASSSSSTEEESSSSSGOOOOODDDDD!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemandBetrayal, "FEDDDDDDFRRRRIEEEENDDDDDTTTOOOOMMEEEE! TAAAASSSSTEEESSSGOOOODDD!" );
        // AcceptFirstNeed and AcceptSecondNeed reuse the exact texts of the ability group's
        // matching keys. RejectWhiner differs from its ability counterpart, while
        // RejectWhinerRuthless matches it again.
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemandAcceptFirstNeed, "FINNNEEEEE... KEEEEPPPPPPPPP." );
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemandAcceptSecondNeed, "QQQQUIEEETTTT! KEEEPPPITTTTBUTTTTTQUIEEETTTTTT!!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemandRejectWhiner, "QQQQUIEEETTTT, OOORRRRRRMEEEEEEAAAATTTTTALLLLL!!!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemandRejectWhinerRuthless, "IFFFFYOOUUUKEEEEEPITTTTTMEEEEEEEATTTTIIITTTTTT! MEEEEEATTTTTIIITTTTTTTT!!!!" );
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemandRefuse1, "BLURRRRRPPP..." );
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemandRefuse2, "HUNGEEERRRRR.... GRRRROWWWSSSS..." );
        m_derivedDialogue.Add( global::DialogueType.DeleteDemonDemandRefuse3, "HUNGEEERRRRR.... GRRRROWWWSSSS..." );
        // Copy-ability responses: six keys in all, with only the opening demand using %0.
        m_derivedDialogue.Add( global::DialogueType.CopyAbilityDemand, "%0? WAAAAANNNNNNNNTTT!" );
        m_derivedDialogue.Add( global::DialogueType.CopyAbilityDemandAgree, "YESSSSSSSSSSSSSSSSSS!" );
        m_derivedDialogue.Add( global::DialogueType.CopyAbilityDemandRefuse, "NOOOOOOO? NOOOOOOOOOO...." );
        m_derivedDialogue.Add( global::DialogueType.CopyAbilityDemandRefuseAngry, "NOOOOOOOO? NOOOOOOOOOO!?!?" );
        m_derivedDialogue.Add( global::DialogueType.CopyAbilityDemandDealAccept, "YESSSSSSSSS!!! TOOOOOOGEEETTHHHHHERRRRRASSSSSSONNNNNEEEE!!" );
        m_derivedDialogue.Add( global::DialogueType.CopyAbilityDemandDealReject, "UUNNNNFAAAAAIIRRR! NOOOOOOOOO!!!" );
        // The damage-apology and death-apology groups share several lines. The accepted and
        // rejected texts for apology and for blame are the same pair in both groups, and the
        // threaten success and failure lines are identical too.
        m_derivedDialogue.Add( global::DialogueType.DamageApologyDemand, "YOOOOOUUUUUHURRRRRRRRTTTTTTSSSSMEEEEE!! WHYYYYYYYYYYY!?! HELLLLLPP..." );
        m_derivedDialogue.Add( global::DialogueType.DamageApologyDemandPainRelief, "...BEEEEEEEETTTTTTTEEERRRRRRRRR..." );
        m_derivedDialogue.Add( global::DialogueType.DamageApologyDemandHealStoneAccepted, "FINNNNEEE. GULLLLLP!!!" );
        m_derivedDialogue.Add( global::DialogueType.DamageApologyDemandHealStoneFakeOut, "FINNNEEE...ERRRAAGGHH?! WHHHYYYY? WHHHHYYYYOOOOUUUUUDOOOOOTHISSSSS?!" );
        m_derivedDialogue.Add( global::DialogueType.DamageApologyDemandApologyAccepted, "...FIIIINNNEEEEEE..." );
        m_derivedDialogue.Add( global::DialogueType.DamageApologyDemandApologyRejected, "NOOOOOO!!! CAAAAANNNNTTTTEEEAAAATTTTWOOOOOORRRDS!" );
        m_derivedDialogue.Add( global::DialogueType.DamageApologyDemandBlameAccepted, "...FIIIINNNEEEEEE..." );
        m_derivedDialogue.Add( global::DialogueType.DamageApologyDemandBlameRejected, "NOOOOOO!!! CAAAAANNNNTTTTEEEAAAATTTTWOOOOOORRRDS!" );
        m_derivedDialogue.Add( global::DialogueType.DamageApologyDemandThreatenSuccess, "GULBLAHTTTTT!!!" );
        m_derivedDialogue.Add( global::DialogueType.DamageApologyDemandThreatenFailure, "NOOOOTTTTTAFFFRAAAAAIIIIDDD! YOOOOOUUUUUJUUUUUUSSSTTTTTNOOOOIIISSSSYYYYFOOOODDDDD!!!" );
        // The death-apology group adds ApologyHarshlyRejected and BlameHarshlyRejected, which have
        // no counterpart in the damage group; asking for those types under damage yields
        // string.Empty.
        m_derivedDialogue.Add( global::DialogueType.DeathApologyDemand, "HURRRRTTTTFRIEEEENDD!! KILLEEDDDDDFRIEEEENDDD!! WHHHYYYYYY?! HELLLPPPP..." );
        m_derivedDialogue.Add( global::DialogueType.DeathApologyDemandBloodPriceAccepted, "FINNNNEEE. GULLLLLP!!! BIIIIGGGGGHAAAAPPPPPYYY!" );
        m_derivedDialogue.Add( global::DialogueType.DeathApologyDemandBloodPriceFakeOut, "FINNNEEE...ERRRAAGGHH?! WHHHYYYY? WHHHHYYYYOOOOUUUUUDOOOOOTHISSSSS?!" );
        m_derivedDialogue.Add( global::DialogueType.DeathApologyDemandApologyAccepted, "...FIIIINNNEEEEEE..." );
        m_derivedDialogue.Add( global::DialogueType.DeathApologyDemandApologyRejected, "NOOOOOO!!! CAAAAANNNNTTTTEEEAAAATTTTWOOOOOORRRDS!" );
        m_derivedDialogue.Add( global::DialogueType.DeathApologyDemandApologyHarshlyRejected, "NOOOOOO!!! NOOOOTTTTTGOOOODDDDEEENNNNOOUUUGHH! NOOOTTTTTMAAAAKEEEEUUUPPPPPFFOOORRSOOOOMAAANNNY!" );
        m_derivedDialogue.Add( global::DialogueType.DeathApologyDemandBlameAccepted, "...FIIIINNNEEEEEE..." );
        m_derivedDialogue.Add( global::DialogueType.DeathApologyDemandBlameRejected, "NOOOOOO!!! CAAAAANNNNTTTTEEEAAAATTTTWOOOOOORRRDS!" );
        m_derivedDialogue.Add( global::DialogueType.DeathApologyDemandBlameHarshlyRejected, "NOOOOOO!!! TOOOOOOMAAAAANNNYYYYGOOONNNNEEEE!! YOOOOUUUUDDDDIDDDDONNNNPURRRPOOSSSE!" );
        m_derivedDialogue.Add( global::DialogueType.DeathApologyDemandThreatenSuccess, "GULBLAHTTTTT!!!" );
        m_derivedDialogue.Add( global::DialogueType.DeathApologyDemandThreatenFailure, "NOOOOTTTTTAFFFRAAAAAIIIIDDD! YOOOOOUUUUUJUUUUUUSSSTTTTTNOOOOIIISSSSYYYYFOOOODDDDD!!!" );
        // Unsummon group. AllyExcusePlanningAmbush and RefusalWantsAmbush share one text, as do
        // AllyExcuseAccepted and RefusalAccepted.
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemand, "TOOOOOOOMAAAANNNNNY! TOOOOOOOOOMAANNNNNNYYYYYYY!!!" );
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemandComplained, "MIIIINNEEEEEFINNEEEEEE! YOOOOOUURRRRSSSSSSTOOOOOOOMANNNNNNYYYY!" );
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemandAgree, "MMMOOORREEEERRROOOOOOOOOMMMMYYYYNNNOOOOOWWWWWW!" );
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemandAgreeAmbush, "MOOOORRRREEEETOOOOOOOOEEEEAAAAATTTTTHHEEEENNNN!!" );
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemandWhinyRepeat, "SSSSSTTTTOOOPPPPPPPPPPPPP." );
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemandAllyExcuseKilledThem, "FFFFRRRIEEEENNNDDSS?! YOOOOUUUUAAAATEEEEEETHEEEEEMMM!! MEEEEEEEAAATTTTTYOUUUUUU! MEEEEEEEAAATTTTTYOOOOOOUUUUUUU!" );
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemandAllyExcuseNoAllies, "LLLLOOOONNNEEEE..... DOOOOONNNNNTTTTTTTTTEEEAAASSSSSEEE..." );
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemandAllyExcusePlanningAmbush, "GULLLLLBBB....IIITTTTTNOOOOOTTTTTWOOORRRKKKK?" );
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemandAllyExcuseAccepted, "FFFFIIINNNEEEEEE... AAALLLLLLLAAAAAREEEEEEEOOOONNNEEEEE!" );
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemandAllyExcuseAngrilyRejected, "YOOOUUUUATTTTEEEEEETHEEEEEMMM!!! MEEEEEEEAAAAATTTTTTYYYOOOOUUUU!" );
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemandRefusalWantsAmbush, "GULLLLLBBB....IIITTTTTNOOOOOTTTTTWOOORRRKKKK?" );
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemandRefusalAccepted, "FFFFIIINNNEEEEEE... AAALLLLLLLAAAAAREEEEEEEOOOONNNEEEEE!" );
        m_derivedDialogue.Add( global::DialogueType.UnsummonDemandRefusalRejected, "MAAAYYYBEEEEMEEEEEEEEEAAAATTTTTTHHEEEEMMMMTHHHEEEEENNNNN?!" );
        // Approach group. GroupAmbush and RefusalWantsAmbush reuse the same line as the two
        // unsummon ambush entries above.
        m_derivedDialogue.Add( global::DialogueType.ApproachDemand, "HHEEEEREEEEEEPPPPLLLEEEEEEASSSSSSSE!" );
        m_derivedDialogue.Add( global::DialogueType.ApproachDemandAgreeSuccess, "GOOOOOOOODDDDD." );
        m_derivedDialogue.Add( global::DialogueType.ApproachDemandAgreeMeh, "BEEETTTTEEEEERRRRR." );
        m_derivedDialogue.Add( global::DialogueType.ApproachDemandAgreeAmbush, "...HHHUUNNNNGRRRRYYYY.." );
        m_derivedDialogue.Add( global::DialogueType.ApproachDemandGroupAnger, "TTOOOOOOMMAAANNNNNYYYY!! WWWWWWHHHHHYYYYY?!" );
        m_derivedDialogue.Add( global::DialogueType.ApproachDemandGroupFear, "TTTOOOOO..... TTTOOOOOOMAAAANNNNYY! GGGULBLAHTTTTTT!" );
        m_derivedDialogue.Add( global::DialogueType.ApproachDemandGroupAmbush, "GULLLLLBBB....IIITTTTTNOOOOOTTTTTWOOORRRKKKK?" );
        m_derivedDialogue.Add( global::DialogueType.ApproachDemandGroupOkay, "...FFFFRRRRRIEEEEENDDDDDSSSSTOOOOOOOO?" );
        m_derivedDialogue.Add( global::DialogueType.ApproachDemandRefusalAccepted, "...FIIIINNNNNNNNEEEE..." );
        m_derivedDialogue.Add( global::DialogueType.ApproachDemandRefusalRejected, "WWWWWHHHYYYYYYYNNNOOOOOTTTTT?!" );
        m_derivedDialogue.Add( global::DialogueType.ApproachDemandRefusalWantsAmbush, "GULLLLLBBB....IIITTTTTNOOOOOTTTTTWOOORRRKKKK?" );
        // Money-demand lines. The first five entries carry %0, and the remaining nine are plain
        // text.
        m_derivedDialogue.Add( global::DialogueType.MoneyDemand, "%0 CCCCRRREEEDDDIIITTTTSSSS.... WAAAAANNNTTT...." );
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandWontHaggle, "%0 CCCCRRREEEDDDIIITTTSSS! MMMMUUUUSSSTTTHHHHAAAAAVVEEEALLLLLLLL!" );
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandLess, "%0 CCCCRRRREEEEDDDDDIIITTTSSS?!" );
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandMuchLess, "AAAAATTTTTLLLLEEEEEEASSSSTTTT %0!?!?" );
        // MoneyDemandHaggleRejected holds %0 three times, so a substitution that replaced only the
        // first occurrence would leave two raw markers in the shown text.
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandHaggleRejected, "NNNNNNOOOOO! %0!! %0!! %0!! CCCREEEDDDIIITTSS!" );
        // Thanks for a plain payment and for a haggled payment are identical text, so the returned
        // string alone does not reveal which outcome occurred.
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandGiveThanks, "...GGOOOOOODDDDD..." );
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandGiveHaggledThanks, "...GGOOOOOODDDDD..." );
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandGiveNotEnough, "...NNNNOOOOOO! BBBBAAADDDTTTRRRIIIICKKK! NOOOOOOO!" );
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandGiveOutrage, "...NNNOOOOOO! BBEEEEETTTRRAAAAYYYYEEDDD! MMEEEEEEEAAAAAAATTTTTYYYOOOOUUUU!" );
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandHaggleMultiFail, "SSSSTTTTTOOOOPPP! TTTTTOOOOOMMMMMUUUUUCCCCCHHHHH...." );
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandHaggleRepeatFail, "...WWWWWHHHHYYYYYNNNNNOOOOOOLLLLLIIISSSSTTTTEEEEENNNNN...." );
        // MoneyDemandRejectAccept and MoneyDemandRejectAnger reuse the burp and hunger lines used
        // by the deletion groups' Refuse1 and Refuse2.
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandRejectAccept, "BLURRRRRPPP..." );
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandRejectAnger, "HUNGEEERRRRR.... GRRRROWWWSSSS..." );
        m_derivedDialogue.Add( global::DialogueType.MoneyDemandRejectPostHaggle, "UUUUUNNNNFFFAAAAAIIIIIRRRR! CCCCCHHEEEEEAAAAATTTTEEERRR!" );
    }

    /// <summary>
    /// Returns the stored line for type, building the shared table on first use. For example, a
    /// first call with ItemDemandThanks finds the field null, builds the table, finds the key and
    /// returns its text. A later call with NameDemand skips the build, finds the key and returns
    /// its empty value. A type never added also returns string.Empty. For the values added in this
    /// class, the result is never null.
    /// </summary>
    public override string GetDerivedDialogueString( DialogueType type )
    {
        // This null check is the only trigger for building the table on this path, so nothing is
        // allocated until the first request arrives.
        if ( m_derivedDialogue == null )
        {
            // The call dispatches virtually, so if a subclass overrode
            // CreateDerivedDialogueDictionary, its version would be the one that fills the shared
            // field.
            CreateDerivedDialogueDictionary( );
        }

        // The check keeps the indexer below from throwing KeyNotFoundException for a DialogueType
        // that has no entry.
        if ( m_derivedDialogue.ContainsKey( type ) )
        {
            // Returns the stored string reference as is; any %0 in it is still present.
            return m_derivedDialogue[type];
        }
        // Fallback for unlisted types. Callers receive the same empty string they get for the
        // listed NameDemand entries.
        return string.Empty;
    }
}
