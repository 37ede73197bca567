/*
 * Deletes the character in one of a summoner's stable slots through a state machine advanced by
 * repeated Process calls. The first call reads the slot and either deletes at once or opens a Y/N
 * prompt whose callback deletes or cancels. A deletion message follows on a later call. Entering
 * Complete sends a player's deleted character to the coffin and pays out recycling. Process
 * returns true only on a call that finds or leaves the state at Complete.
 */
using UnityEngine;

///<summary>
/// Result that handles deletion of a summoned character
///</summary>
public class DeleteDemonResult : Result
{
	/// <summary>
	/// States run None, then DeleteDemonConfirmation only when a prompt is needed, then
	/// DeleteDemonMessageDisplay only after a deletion, then Complete.
	/// </summary>
	protected enum DeleteDemonResultState
	{
		None,
		DeleteDemonConfirmation,
		DeleteDemonMessageDisplay,
		Complete
	}

	#region Members
	/// <summary>
	/// Set only by DeleteCharacter; gates the coffin and recycle steps when Complete is entered, so
	/// a declined prompt triggers neither.
	/// </summary>
	protected bool m_deleted;

	// Summoner
	protected Summoner m_source;
	protected int m_slotNumber = -1;
	protected bool m_preConfirmed;
	protected bool m_isSacrifice;
	protected bool m_useUpgrades;
	protected bool m_promptForCopy;

	protected ConfirmationRequest m_confirmationRequest;

	protected Character m_deletedCharacter;

	protected DeleteDemonResultState m_deleteDemonResultState;
	#endregion

	public DeleteDemonResult ( Summoner source, int slotNumber, bool preConfirmed, 
		bool isSacrifice, bool useUpgrades, bool promptForCopy )
	{
		m_source = source;
		m_slotNumber = slotNumber;

		// Any source that is not a Player is forced to pre-confirmed, so only players are ever
		// prompted.
		if ( m_source is Player == false )
			m_preConfirmed = true;
		else
			m_preConfirmed = preConfirmed;
		
		m_isSacrifice = isSacrifice;
		m_useUpgrades = useUpgrades;
		m_promptForCopy = promptForCopy;
	}

	#region Result Implementation
	public override bool forceNextFrame { get { return false; } }
	public override bool heavy { get { return false; } }
	public override bool requiresPlayerInput { get { return true; } }

	/// <summary>
	/// Shared by the pre-confirmed path in Process_None and an accepted prompt; the ability copy
	/// runs through ImmediateResult only for a Player source with a stableCount above 1 and
	/// promptForCopy set.
	/// </summary>
	protected void DeleteCharacter()
	{
		if ( m_deletedCharacter.damageable != null )
			m_deletedCharacter.damageable.health = 0;

		Demon.AddToGraveyard( m_deletedCharacter );

		// Offer to copy an ability if we are a player
		if ( m_source is Player && m_source.stableCount > 1 && m_promptForCopy )
			Demon.ImmediateResult( new CopyAbilityResult( m_source, m_slotNumber, true ) );

		m_deleted = true;

		SetDeleteDemonResultState( DeleteDemonResultState.DeleteDemonMessageDisplay );
	}
		
	/// <summary>
	/// Confirmed delete traced: the first call runs None and returns false with the prompt open;
	/// calls while waiting return false; after Y the next call shows the message, sets Complete and
	/// returns true.
	/// </summary>
	public override bool Process()
	{
		switch ( m_deleteDemonResultState )
		{
			case DeleteDemonResultState.None:
				Process_None();
				return false;
			case DeleteDemonResultState.DeleteDemonConfirmation:
				Process_DeleteDemonConfirmation();
				if ( m_deleteDemonResultState == DeleteDemonResultState.Complete )
					return true;
				return false;
			case DeleteDemonResultState.DeleteDemonMessageDisplay:
				Process_DeleteDemonMessageDisplay();
				if ( m_deleteDemonResultState == DeleteDemonResultState.Complete )
					return true;
				return false;
			case DeleteDemonResultState.Complete:
				Process_Complete();
				return true;
			default:
				break;
		}

		return false;
	}

	public void ProcessConfirmationResult( bool confirmed )
	{
		// Answers arriving outside the prompt state are ignored, so a repeated answer cannot
		// delete twice.
		if ( m_deleteDemonResultState != DeleteDemonResultState.DeleteDemonConfirmation )
			return;

		if ( confirmed )
		{
			DeleteCharacter();
		}
		else
		{
			MessageLog.AddMessageAndAcknowledge( "Nevermind then.", MessageColor.Normal, false );
			SetDeleteDemonResultState( DeleteDemonResultState.Complete );
		}
	}

	protected void Process_None()
	{
		// The slot is read on the first Process call, not in the constructor.
		m_deletedCharacter = m_source.stable[m_slotNumber];

		if ( m_preConfirmed )
			DeleteCharacter();
		else
			SetDeleteDemonResultState( DeleteDemonResultState.DeleteDemonConfirmation );
	}

	/// <summary>
	/// Does nothing; the state leaves only through ProcessConfirmationResult, passed to the prompt
	/// as its callback.
	/// </summary>
	protected void Process_DeleteDemonConfirmation()
	{

	}

	protected void Process_DeleteDemonMessageDisplay()
	{
		if ( !m_isSacrifice )
		{
			MessageLog.AddMessageAndAcknowledge( GrammarUtility.CreateActionMessage( m_source, m_deletedCharacter, "delete", "!", string.Empty, string.Empty ), MessageColor.Highlight, false );
		}
		else
		{
			MessageLog.AddMessageAndAcknowledge( GrammarUtility.CreateActionMessage( m_source, m_deletedCharacter, "sacrifice", "!", string.Empty, string.Empty ), MessageColor.Warning, false );
		}

		SetDeleteDemonResultState( DeleteDemonResultState.Complete );
	}

	protected void Process_Complete()
	{
	}

	protected void SetDeleteDemonResultState( DeleteDemonResultState newState )
	{
		m_deleteDemonResultState = newState;

		switch ( newState )
		{
			case DeleteDemonResultState.DeleteDemonConfirmation:
				// The prompt prefab is loaded and instantiated each time this state is entered.
				m_confirmationRequest = ( (GameObject)GameObject.Instantiate( Resources.Load( "Prefabs/UI/Components/ConfirmationRequest" ) ) ).GetComponent<ConfirmationRequest>();

				if ( !m_isSacrifice )
					m_confirmationRequest.Initialize( "Really delete " + m_deletedCharacter.fullName + "? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult );
				else
					m_confirmationRequest.Initialize( "Really sacrifice " + m_deletedCharacter.fullName + "? (Y or N)", MessageColor.Caution, true, ProcessConfirmationResult );

				break;
			case DeleteDemonResultState.Complete:
				// Send to the coffin if we are a player
				if ( m_source is Player && m_deleted )
					Demon.player.SendToCoffin( m_deletedCharacter );

				// Recycling needs an actual deletion, useUpgrades, attributes and the Recycle
				// flag; credits go only to a Player source, while the message is queued for any
				// source, Good for the player faction, otherwise Caution.
				if ( m_deleted && m_useUpgrades && m_deletedCharacter.attributes != null && m_source.HasUpgradeFlag( UpgradeFlag.Recycle ) )
				{
					if ( m_source is Player )
						Demon.InterruptResult( new AddCurrencyResult( m_source, m_deletedCharacter.attributes.recycleCreditsGained ) );

					MessageColor messageColor = MessageColor.Caution;
					if ( m_source.faction == Faction.Player )
						messageColor = MessageColor.Good;

					Demon.InterruptResult( new MessageResult( GrammarUtility.CreateActionMessage( m_source, m_deletedCharacter, "recycle", "!", string.Empty, string.Empty ), messageColor, false ) );
				}

				break;
			default:
				break;
		}
	}
	#endregion
}
