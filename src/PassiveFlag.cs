/// <summary>
/// Passive ability flags with no explicit values, so each member is numbered from 0 in declaration
/// order: BlockSlash is 0, BlockImpact is 1, and GreatHealer is the last. Inserting, removing or
/// reordering a member shifts the number of every member after it, which changes the meaning of any
/// value stored or compared as an integer. The first six names echo ResistanceType's first six, but
/// the numbers differ: BlockSlash is 0 while ResistanceType.Slash is 1. Unlike MessageColor and
/// ResistanceType, there is no trailing Count member for sizing arrays.
/// </summary>
public enum PassiveFlag
{
	BlockSlash, BlockImpact, BlockPierce, BlockFire,
	BlockIce, BlockElectricity, Tireless, Swiftness, Infectious, Venomous,
	MobCover, LowProfile, BlockPhysical, BlockElemental, Crusader, Parry,
	Reserves, Diehard, FirstBlood, Vigorous, EvadeStep, LuckyDodge, Juggernaut,
	Aurastrike, Auraward, Gluttony, Charisma, Duality, Nightbringer, Bloodlust,
	Terrifying, Dominator, Accursed, Evasion, DeepChill, Headwind, Tormentor,
	BoltChain, Firestarter, GreekFire, Warmth, BloodRot, JudgeMien, Frostbite,
	HighVoltage, Dreamstalker, Desiccation, Innocence, ExorcistMien, Spellbinder,
	HeavyHanded, SharePain, DragonSoul, WitchMien, Bravado, Icebreaker,
	HandOfLight, HandOfNight, MindReader, Oppressor, Bloodthirst, BrainKnocker,
	Crippler, Malleable, Numbing, SilverHand, BlessWeaver, FleshRot, Galvanize,
	LifeGiver, StoneStance, Twilight, EmberHeart, FrozenHeart, StormHeart,
	Leadership, Rabblerouser, FrostArmor, Ritualist, Stormfront, Vengeful,
	ReaperMien, Mobility, Overpower, Thunderous, EternalGlory, Priesthood,
	DemonMien, Firewall, FullPower, IcyShield, MistShroud, Stormcaller,
	GlacialShell, VileAlchemy, FuriousRage, WinterLord, EverReady, FireLord,
	StormLord, Channeler, LastDefense, Afflicter, ReadyBlock, BrightBlood,
	LuckyStar, Blinding, Acidic, BlindingVapor, BurningVapor, ToxicVapor,
	ChokingVapor, DizzyingVapor, WitheringVapor, CorrosiveVapor, Hydrofluoric,
	Petrifying, Tangler, LungRot, IronHeart, IronForm, IronCore, IronMind,
	IronSpirit, IronWill, Wellspring, Confidence, Determination, Serenity,
	GreatHealer
}
