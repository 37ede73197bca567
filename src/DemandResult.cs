/*
 * Outcomes of a demand; Incomplete is first and therefore the default value.
 */
using UnityEngine;

public enum DemandResult
{
	Incomplete,
	None,
	Success,
	CriticalSuccess,
	TotalSuccess,
	Failure,
	CriticalFailure,
	TotalFailure,
}
