/*
 * The two kinds of brand request, Select and Refine; Select is the default.
 */
using UnityEngine;

public enum BrandSelectRequestType
{
	Select,
	Refine,
}
