/// <summary>
/// Holds whether something is known by name or on sight, plus a reputation level. The level reads
/// as Neutral until it is known on sight, and UpgradeKnowledge turns name knowledge into sight
/// knowledge.
/// </summary>
public class ReputationCheckResult {
	#region Properties
	public bool knowByName { get { return m_knowByName; } }
	public bool knowOnSight { get { return m_knowOnSight; } }
	public ReputationLevel reputationLevel { get { return ( knowOnSight ) ? m_reputationLevel : ReputationLevel.Neutral; } }
	#endregion
	
	#region Fields
	protected bool m_knowByName;
	protected bool m_knowOnSight;
	protected ReputationLevel m_reputationLevel;
	#endregion
	
	#region Constructors
	public ReputationCheckResult( bool initKnowByName, bool initKnowOnSight, ReputationLevel initReputationLevel ) {
		m_knowByName = initKnowByName;
		m_knowOnSight = initKnowOnSight;
		m_reputationLevel = initReputationLevel;
	}
	#endregion
	
	#region Methods
	public void UpgradeKnowledge() {
		if ( !knowByName ) {
			return;
		}
		m_knowOnSight = true;
	}
	#endregion
}
