/*
 * Reports a target dodging a source's attack with a log line, floating dodge text at the target
 * and, unless suppressed, a SelfDodge reaction on the active level; it finishes in one Process
 * call and does nothing for a dead target.
 */
using UnityEngine;

///<summary>
/// Result that handles dodging an attack
///</summary>
public class DodgeResult : Result
{
	#region Members
	protected Entity m_source;
	protected Entity m_target;
	protected bool m_suppressReactions;
	#endregion

	public DodgeResult( Entity source, Entity target, bool suppressReactions )
	{
		m_source = source;
		m_target = target;
		m_suppressReactions = suppressReactions;
	}

	#region Result Implementation
	public override bool forceNextFrame { get { return false; } }
	public override bool heavy { get { return false; } }
	public override bool requiresPlayerInput { get { return false; } }

	public override bool Process()
	{
		if ( !m_target.IsAlive() )
			return true;

		MessageLog.AddMessage( GrammarUtility.CreateActionMessage( m_target, m_source, "dodge", "!", string.Empty, "attack" ), MessageColor.Miss, false );

		Vfx vfx = CommonVfxSet.Get( CommonVfxId.DodgeText );
		vfx.position = m_target.position;

		Demon.InterruptResult( new ActivateVfxResult( vfx ) );

		// Suppression skips only the level reaction; the message and effect still appear.
		if ( !m_suppressReactions )
			Demon.activeLevel.ReactTo( ReactionType.SelfDodge, m_source, m_target );

		return true;
	}
	#endregion
}
