/*
 * Builds the line an entity speaks in conversation for a given DialogueType. A derived personality
 * may supply its own template; when it returns string.Empty, the shared default table is used
 * instead. "%n" is then replaced with the entity's resolved source name, and "%0", "%1", … with
 * the caller's parameters, which can optionally be upper-cased. The finished text is capitalized.
 * XML save writes only an empty "Personality" element and load reads nothing, so
 * m_parameterToUpper never goes through the XML path.
 */
using System;
using System.Xml;
using UnityEngine;

[Serializable]
public abstract class Personality : EntityComponent
{
	/// <summary>
	/// Default templates are indexed by (int)DialogueType, so their order must match the enum
	/// declaration order exactly; inserting or removing an entry shifts every later type to the
	/// wrong text. A type whose integer value is past the end of this array makes the lookup throw
	/// IndexOutOfRangeException.
	/// </summary>
	protected static readonly string[] k_defaultDialogue=new string[]{
		"%n seems willing to talk.",
		"%n seems to think you're barely worth its time...",
		"%n suddenly decides to help you.",
		"%n is completely satisifed!",
		"%n loses patience with you and attacks!",
		"%n is enraged!",
		"%n asks you to identify yourself.",
		"%n seems pleased to meet you.",
		"%n hasn't heard of you...",
		"%n has heard of you, and considers you an enemy!",
		"%n has heard of you, and seems distrustful...",
		"%n has heard of you, and seems uneasy...",
		"%n has heard of you.",
		"%n has heard of you, and is happy to have met you.",
		"%n knows who you really are: an enemy!",
		"%n knows who you really are, and is unimpressed by your lie.",
		"%n knows who you really are, and understands why you'd lie about it.",
		"%n can't understand why you tried to lie to it...",
		"%n seems to know who you are, but respects your desire for secrecy.",
		"%n is angered by your refusal!",
		"%n already knew who you were: an enemy!",
		"%n already knew you for a bad guy, and your rudeness has made it worse.",
		"%n already knew you, and is unimpressed by your rude refusal.",
		"%n already knew you, and can't understand why you were rude to it.",
		"%n already knew you, and is happy to meet you in person.",
		"%n wants you to give it one %0.",
		"%n thanks you happily.",
		"%n complains about your stinginess.",
		"%n believes you and does not hold it against you.",
		"%n angrily accuses you of lying!",
		"%n thanks you excitedly for the valuable gift.",
		"%n admits asking for the %0 was a long shot anyway.",
		"%n is disapointed, but understands why you refused.",
		"%n hesitantly asks you to give it one %0.",
		"%n glares at you for pretending to give it the item.",
		"%n asks you to grant it some of your health.",
		"%n rejects the heal stone offer and insists on being granted health.",
		"%n does not care you feel sick and still wants some of your health.",
		"%n seems impressed you would push yourself so far on its behalf.",
		"%n seems especially pleased with the flavor of your life force.",
		"%n makes disparaging remarks about the flavor of your life force.",
		"%n is grateful for the health you granted it.",
		"%n is furious at having picked up your bad status from you!",
		"%n is infuriated by your multiple attempts at dodging the request.",
		"%n happily accepts the heal stone.",
		"%n is irritated you offered it a heal stone you don't have.",
		"%n thanks you for warning it you were sick.",
		"%n seems to accept your excuse and no longer wants your health.",
		"%n is very annoyed you wasted so much time before ultimately refusing.",
		"%n is upset you did not grant it any health.",
		"%n is absolutely livid because you previously said you didn't have any heal stones!",
		"%n demands you sacrifice an ally of your choice.",
		"%n is annoyed you won't sacrifice an ally.",
		"%n is pleased with your sacrifical offering.",
		"%n asks you to grant it some of your maximum health.",
		"%n is not willing to accept a sacrifice instead.",
		"%n notes that you do not have allies to sacrifice to it.",
		"%n is pleased with your sacrifical offering.",
		"%n seems impressed you would push yourself so far on its behalf.",
		"%n is grateful for the maximum health you granted it.",
		"%n is annoyed at you for wasting its time.",
		"%n is upset you did not grant it any maximum health.",
		"%n demands you delete your knowledge of %0.",
		"%n does not care that you need %0 and still wants you to delete it.",
		"%n angrily demands you rid yourself of your knowledge of %0.",
		"%n does not care that you need %0 and demands you delete it at once!",
		"%n is very pleased with your choice to delete %0.",
		"%n is plased with your choice to delete %0.",
		"%n acknowledges your agreement to delete %0.",
		"%n reluctantly agrees you can keep %0...",
		"%n very reluctantly agrees you can keep %0...",
		"%n very angrily rejects your repeated pleas of needing %0.",
		"%n flips out over your whining about needing %0.",
		"%n forgives your refusal to delete %0.",
		"%n is angry you refused to delete %0...",
		"%n is very angry you refused to delete %0...",
		"%n flips out over your refusal to delete %0!",
		"%n demands you sacrifice %0.",
		"%n demands you sacrifice %0, even if they are a trusted ally.",
		"%n angrily demands you sacrifice %0.",
		"%n angrily demands you sacrifice %0, even if they are a trusted ally.",
		"%n is very pleased you agreed to sacrifice %0.",
		"%n is pleased you agreed to sacrifice %0, even though they were a trusted ally.",
		"%n reluctantly agrees you can keep %0...",
		"%n very reluctantly agrees you can keep %0...",
		"%n very angrily rejects your pleas to keep %0!",
		"%n flips out over your pleading for the life of %0!",
		"%n forgives your refusal to sacrifice %0...",
		"%n is angry you refused to sacrifice %0.",
		"%n is very angry you refused to sacrifice %0.",
		"%n wants to learn %0.",
		"%n is happy you had copied %0 to it.",
		"%n accepts your refusal to copy %0 to it.",
		"%n is angry you would not copy %0 to it.",
		"%n happily agrees to join you in exchange for you copying %0 to it.",
		"%n angrily rejects your offer to copy %0 to it if it joins you.",
		"%n is angry you hurt it before talking to it...",
		"%n is mollified by the help you provided.",
		"%n is grateful for the heal stone you offered.",
		"%n is very angry you offered a heal stone you didn't have.",
		"%n is mollified by your apology...",
		"%n angrily rejects your apology...",
		"%n is mollified by your excuse...",
		"%n angrily rejects your excuse...",
		"%n is a little frightened of you...",
		"%n flips out over your hamhanded threat!",
		"%n is angry you killed its allies...",
		"%n is grateful you gave it a spirit chime.",
		"%n is very angry you offered a spirit chime you didn't have.",
		"%n is mollified by your apology.",
		"%n angrily rejects your apology...",
		"%n very angrily rejects your apology because you killed so many of its allies.",
		"%n is mollified by your excuse...",
		"%n angrily rejects your excuse...",
		"%n very angrily rejects your excuse because you killed so many of its allies.",
		"%n is a little frightened of you...",
		"%n flips out over your hamhanded threat!",
		"%n demands you unsummon your allies and speak to it alone.",
		"%n still demands you unsummon your allies, in spite of having some of its own.",
		"%n is pleased you agreed to unsummon your allies.",
		"%n seems to think it has the upper hand now...",
		"%n is very angry you kept talking about its allies.",
		"%n flips out over you joking about killing its friends...",
		"%n very angrily thinks you're making fun of it for having no friends...",
		"%n angrily admits it was trying to ambush you.",
		"%n accepts your reasoning about keeping your allies since it has some too.",
		"%n very angrily complains about you killing its allies.",
		"%n angrily admits it was trying to ambush you.",
		"%n overlooks your refusal to unsummon your allies.",
		"%n angrily acknowledges your refusal to unsummon your allies.",
		"%n wants you to move closer.",
		"%n is happy you agreed to move closer.",
		"%n acknowledges that you moved closer.",
		"%n seems to think it has the upper hand now...",
		"%n is angry you brought your allies with you...",
		"%n is intimidated by your group approach...",
		"%n is angry you foiled its ambush attempt...",
		"%n accepts that you brought your allies with you.",
		"%n accepts your refusal to approach.",
		"%n is angry you would not approach.",
		"%n is angry you did not walk into its ambush...",
		"%n wants %0 C.",
		"%n demands %0 C, and is not willing to haggle.",
		"%n wants at least %0 C.",
		"%n wants %0 C, and seems weary of haggling...",
		"%n is rejects your haggling: it wants %0 C.",
		"%n thanks you for the credits.",
		"%n is glad you were able to come to an agreement with it.",
		"%n is angry you offered credits you didn't have.",
		"%n is absolutely furious you wasted time haggling when you were broke.",
		"%n is angered by your multiple attempts to haggle.",
		"%n is angered you tried haggling again.",
		"%n accepts your refusal to give it credits.",
		"%n is angry you refused to give it credits.",
		"%n is outraged you refused to give it credits after haggling.",
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty
	};

	/// <summary>
	/// When true, the entity name and every parameter are upper-cased before they are inserted,
	/// while the rest of the template keeps its own casing.
	/// </summary>
	[SerializeField] protected bool m_parameterToUpper;

	/// <summary>
	/// Parameters are optional; passing null skips numbered placeholders, so any "%0" in the
	/// template is left in the output as literal text.
	/// </summary>
	public string GetDialogueString( DialogueType type, string[] parameters = null )
	{
		// The derived lookup is checked first, and only an exact string.Empty result counts as "no
		// override" and falls back to the default table.
		string s=GetDerivedDialogueString( type );

		if ( s == string.Empty )
		{
			s=k_defaultDialogue[(int)type];
		}

		// The name is substituted before the parameters, so a parameter whose text contains "%n"
		// reaches the output unchanged rather than being replaced with the name.
		if ( !m_parameterToUpper )
			s=s.Replace( "%n", GrammarUtility.ResolveSourceName( entity ) );
		else
			s=s.Replace( "%n", GrammarUtility.ResolveSourceName( entity ).ToUpper() );
		// The early return still capitalizes, so both paths finish the same way.
		if ( parameters == null )
			return GrammarUtility.Capitalize( s );

		// The index i tracks the position in the array, so the first parameter fills "%0", the
		// second "%1", and so on.
		int i=0;

		foreach ( string param in parameters )
		{
			// Each Replace call swaps every occurrence of the placeholder at once. Because the
			// placeholders are processed in ascending order, "%1" is replaced before "%10": with
			// eleven parameters, "%10" would become the second parameter followed by "0". Extra
			// parameters that the template never mentions are simply ignored.
			string find="%"+i.ToString();
			// For example, "%n wants you to give it one %0." with parameters {"potion"} ends with
			// "one potion." in the normal case and "one POTION." when upper-casing is on.
			if ( !m_parameterToUpper )
				s=s.Replace( find,param );
			else
				s=s.Replace( find,param.ToUpper() );
			++i;
		}

		// Capitalize runs last so that it acts on the fully substituted text, including a name or
		// parameter that appears at the very start of the template.
		return GrammarUtility.Capitalize( s );
	}

		/// <summary>
		/// Derived personalities must implement this; nothing in this class calls it, so when it
		/// runs is up to code outside this class.
		/// </summary>
		public abstract void CreateDerivedDialogueDictionary();
	/// <summary>
	/// Implementations must return string.Empty for any type without a custom line, so that
	/// GetDialogueString falls back to k_defaultDialogue.
	/// </summary>
	public abstract string GetDerivedDialogueString( DialogueType type );

	/// <summary>
	/// Intentionally reads nothing; the whole personality state, including m_parameterToUpper, is
	/// ignored on XML load.
	/// </summary>
	public override void LoadFromXmlNode( XmlNode node )
	{
	}

	public override XmlNode SaveToXmlNode( XmlDocument document )
	{
		// The element is created by the given document but not appended anywhere; the caller has
		// to insert the returned node into the tree itself. It carries no attributes or children.
		XmlNode node=document.CreateElement( "Personality" );
		return node;
	}
}
