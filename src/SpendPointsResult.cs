/*
 * Lets the player spend bonus points through a level-up character sheet, holding the result open
 * until the sheet is gone. Process runs a small state machine that opens the sheet once and then
 * polls it each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpendPointsResult : Result
{
	protected Character m_source;
	protected Character m_target;
	protected int m_points;

	protected LevelUpCharacterSheet m_characterSheet;

    /// <summary>
    /// Starts at None, the enum default, because the constructor does not set it.
    /// </summary>
    protected SpendPointsResultState m_spendPointsResultState;
    protected enum SpendPointsResultState
    {
        None,
        SpendingPoints,
        Complete
    }

    public SpendPointsResult(Character target)
	{
		m_target = target;
	}

	public override bool forceNextFrame
	{
		get { return false; }
	}

	public override bool heavy
	{
		get { return false; }
	}

	public override bool requiresPlayerInput
	{
		get { return true; }
	}

	public override bool Process()
	{
        switch (m_spendPointsResultState)
        {
            // None announces the point total, opens the sheet and returns false so the result
            // stays active.
            case SpendPointsResultState.None: Process_None(); return false;
            // The result finishes on the same call in which the sheet is found gone.
            case SpendPointsResultState.SpendingPoints: Process_SpendingPoints(); return (m_spendPointsResultState == SpendPointsResultState.Complete);
            case SpendPointsResultState.Complete: Process_Complete(); return true;
        }
		return false;
	}

	protected void Process_None()
    {
        MessageLog.AddMessage("You have " + m_target.attributes.bonusPoints + " bonus points to spend.", MessageColor.VeryGood);

        GameObject levelUpCharacterSheetPrefab = GameObject.Instantiate((GameObject)Resources.Load("Prefabs/UI/Components/LevelUpCharacterSheet"));
        m_characterSheet = levelUpCharacterSheetPrefab.GetComponent<LevelUpCharacterSheet>();
        m_characterSheet.Initialize(m_target, null);

        SetSpendPointsResultState(SpendPointsResultState.SpendingPoints);
    }

    protected void Process_SpendingPoints()
    {
        // Unity's overloaded == reports a destroyed component as null, so this turns true once the
        // sheet's object has been destroyed.
        if (m_characterSheet == null)
        {
            SetSpendPointsResultState(SpendPointsResultState.Complete);
        }
    }

    protected void Process_Complete()
    {
    }

    protected void SetSpendPointsResultState(SpendPointsResultState newState)
    {
        m_spendPointsResultState = newState;
    }
}
