/*
 * Effects a brand can grant: stat and SP adjustments, speed, HP regeneration and per-element
 * resistances. None is the default.
 */
using UnityEngine;

public enum BrandEffect
{
	None,
	StrengthAdjust,
	MagicAdjust,
	VitalityAdjust,
	AgilityAdjust,
	CunningAdjust,
	SPRegen,
	MaxSPAdjust,
	FlatSPCostAdjust,
	PercentSPCostAdjust,
	Speed,
	HPRegen,
	SlashResist,
	ImpactResist,
	PierceResist,
	FireResist,
	IceResist,
	ElectricityResist,
	BodyResist,
	MindResist,
	MatterResist,
	LightResist,
	DarkResist,
}
