/*
 * Runs the whole game as one singleton MonoBehaviour whose state machine advances once per frame
 * from Update. Awake stores the instance that every static member reaches through m_instance.
 * Other code queues Result objects into m_results, and Update_ProcessingResults drains them front
 * first. Effects in m_vfx can hold the state machine until they finish or are skipped. Play moves
 * from the title through save-slot selection, then character creation or loading, then a loop of
 * WaitForNextActor, PlayerAction or AiAction, and ProcessingResults; defeat or victory leads
 * through score sending, party review, score and rank display to GameOver. SetDemonState runs exit
 * work for the old state before entry work for the new one, so every state change must go through
 * it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The root "brain" of the game, contains many general variables/codex and implements the Singleton pattern.
/// </summary>
[AddComponentMenu("Demon/Demon")]
public class Demon : MonoBehaviour, IClickReceiver
{
	#region Strings and Version Numbers make the world go 'round...

	public const string k_versionString = "3/2/2020";
	public const string k_extraTitleText = "";

	public const string k_scoreVersionString = "3/1/2020";
	public const string k_ghostVersionString = "3/1/2020";

	#endregion
	#region Enums

	/// <summary>
	/// States where Update's loop stops after its first pass each frame. Every other state keeps
	/// the loop running, so several AI turns and their results can resolve within a single frame
	/// until one of these states is reached or a case returns.
	/// </summary>
	protected static readonly List<DemonState> k_playerInputStates = new List<DemonState>( new DemonState[] {DemonState.PlayerAction, DemonState.PreGameOver, DemonState.DisplayFinalParty, DemonState.DisplayCoffins, DemonState.DisplayScore, DemonState.SendScore, DemonState.LookUpNewRank, DemonState.DisplayHighScores} );

	/// <summary>
	/// Declaration order matters: UpdateScreenGlow treats every state from SendScore onward as
	/// end-of-game by comparing with &gt;=, so new states must be placed on the correct side of
	/// SendScore.
	/// </summary>
	protected enum DemonState
	{
		None,
		Initialize,
		Title,
		SaveSlotSelect,
		CharacterCreation,
		StartGame,
		WaitingForLevel,
		ProcessingResults,
		WaitForNextActor,
		PlayerAction,
		AiAction,
		SendScore,
		PreGameOver,
		DisplayFinalParty,
		DisplayCoffins,
		DisplayScore,
		LookUpNewRank,
		DisplayHighScores,
		GameOver
	}

	protected enum GameOverType
	{
		Defeat,
		Victory
	}

	#endregion
	#region Fields

	/// <summary>
	/// Static, so it outlives a single game. Update_GameOver resets it to Defeat; save-slot
	/// selection and DisplayScore read it to decide whether to dump the character codex.
	/// </summary>
	protected static GameOverType m_gameOverType = GameOverType.Defeat;
	/// <summary>
	/// Set by Update when a click aimed at this component arrives while skip-on-input is enabled.
	/// It is cleared on leaving PlayerAction and when a result waiting for input reaches the front
	/// of the queue.
	/// </summary>
	protected static bool m_impatientClickReceived = false;
	protected static Demon m_instance = null;
	/// <summary>
	/// Set together with m_startingScore by IsValidSavedGame when the saved game was won, passed to
	/// CharacterCreation.Start, and reset to 1 and 0 when CharacterCreation is left.
	/// </summary>
	protected static int m_nextCycle = 1;
	protected static int m_startingScore = 0;
	/// <summary>
	/// Filled by SwitchToLevel so that DeleteCurrentGameData spares the travelling party and its
	/// items. Cleared again when WaitingForLevel is left, once they are on the new level.
	/// </summary>
	protected static LinkedList<Character> m_playerPartyArk = null;
	protected static LinkedList<Item> m_playerPartyItemsArk = null;
	/// <summary>
	/// Raised on leaving PlayerAction and consumed by the next Update_WaitForNextActor, so an
	/// autosave is considered at most once per player action.
	/// </summary>
	protected static bool m_saveOnNextResultsEmpty = false;

	protected Entity m_activeEntity;
	protected Level m_activeLevel;
	protected GameObject m_camera;
	protected CaptureStatusViewer m_captureStatusViewer;
	protected CharacterSelectRequest m_characterSelectRequest;
	protected ConfirmationRequest m_confirmationRequest;
	protected CurrencyDisplay m_currencyDisplay;
	protected DemonState m_demonState;
	protected StaticHotkeyBar m_generalHotkeyBar;
	/// <summary>
	/// Entities that expired while results were processing. They stay on the level until
	/// ProcessingResults is left, and the list is flushed there.
	/// </summary>
	protected LinkedList<Entity> m_graveyard = new LinkedList<Entity>();
	protected HighScoreSelectRequest m_highScoreSelectRequest;
	protected LegoRendererGrid m_legoRendererGrid;
	protected LevelDisplay m_levelDisplay;
	protected MiniMapDisplay m_miniMapDisplay;
	protected NetworkRequestDisplay m_networkRequestDisplay;
	/// <summary>
	/// Rank of the score just submitted; -1 means none is known.
	/// </summary>
	protected int m_newScoreRank = -1;
	/// <summary>
	/// Processed from the front. ImmediateResult puts a result first, InterruptResult puts it
	/// second, and QueueResult appends it or places it before the earliest heavy result.
	/// </summary>
	protected LinkedList<Result> m_results = new LinkedList<Result>();
	protected SaveGameSelectRequest m_saveGameSelectRequest;
	protected Player m_player;
	protected AbilitySetHotkeyBar m_playerHotkeyBar;
	protected PartyDisplay m_playerPartyDisplay;
	/// <summary>
	/// 0 means no portal, so AddPlayerToActiveLevel places the player at random. A positive value
	/// selects the portal with that id.
	/// </summary>
	protected int m_destinationPortalId;
	protected ResolutionManager m_resolutionManager;
	protected ScoreDisplay m_scoreDisplay;
	protected ScreenGlow m_screenGlow;
	/// <summary>
	/// Characters found in danger on the player's previous turn. A danger message is logged only
	/// when someone not in this list appears.
	/// </summary>
	protected List<Entity> m_threatenedCharacters = new List<Entity>(5);
	protected LinkedList<Vfx> m_vfx = new LinkedList<Vfx>();

	#endregion
	#region Properties

	/// <summary>
	/// Every static accessor dereferences m_instance, so they can only be used after Awake has run.
	/// </summary>
	public static Entity activeEntity
	{
		get { return m_instance.m_activeEntity; }
	}

	public static Level activeLevel
	{
		get { return m_instance.m_activeLevel; }
		protected set { m_instance.m_activeLevel = value; }
	}

	public static int destinationPortalId
	{
		get { return m_instance.m_destinationPortalId; }
		protected set { m_instance.m_destinationPortalId = value; }
	}

	public static CaptureStatusViewer captureStatusViewer
	{
		get { return m_instance.m_captureStatusViewer; }
	}

	public static AbilitySetHotkeyBar playerHotkeyBar
	{
		get { return m_instance.m_playerHotkeyBar; }
	}

	public static LegoRendererGrid legoRendererGrid
	{
		get { return m_instance.m_legoRendererGrid; }
	}

	public static MiniMapDisplay miniMapDisplay
	{
		get { return m_instance.m_miniMapDisplay; }
	}

	public static Player player
	{
		get
		{
			// Looked up in the scene on first use and cached. AddPlayerToActiveLevel refreshes the
			// cache on each level entry.
			if(m_instance.m_player == null)
			{
				m_instance.m_player = FindObjectOfType(typeof(Player)) as Player;
			}
			return m_instance.m_player;
		}
		protected set
		{
			m_instance.m_player = value;
		}
	}

	public static int resultCount
	{
		get { return m_instance.m_results.Count; }
	}

	#endregion
	#region Basic Methods

	/// <summary>
	/// Adds the <paramref name="entity"/> to the graveyard, so it won't be removed from the level right away and can be dealt with in a clean and organized manner.
	/// </summary>
	/// <param name="entity">The expired entity.</param>
	public static void AddToGraveyard(Entity entity)
	{
		m_instance.m_graveyard.AddLast(entity);
	}

	/// <summary>
	/// Adds a visual effect object to be processed and rendered.
	/// </summary>
	/// <param name="newVfx">The new vfx.</param>
	/// <returns><c>true</c>, if the vfx was not skipped, <c>false</c> otherwise.</returns>
	public static bool AddVfx(Vfx newVfx)
	{
		// A skipped effect is destroyed at once and false is returned, so callers such as the
		// graveyard flush must not Show it.
		if(OptionManager.skipVfx.alwaysSkip || (OptionManager.skipVfx.skipOnInput && InputManager.IsKeyboardEventWaiting()))
		{
			DestroyImmediate(newVfx.gameObject);
			return false;
		}
		// Effects at positions the player cannot see are also discarded, so nothing plays
		// off-screen.
		if(!player.sightTracker.CanSee(newVfx.position))
		{
			DestroyImmediate(newVfx.gameObject);
			return false;
		}
		m_instance.m_vfx.AddLast(newVfx);
		return true;
	}

	public void ConsiderAutoSaving()
	{
		// No save is made while an action repeats or a key is waiting, to keep rapid input
		// responsive.
		if(player.playerController.repeating || InputManager.IsKeyboardEventWaiting())
		{
			return;
		}
		// A plain move, pass or half pass saves only when the party is in combat, in critical
		// danger, or has a capture target. Any other ability always saves. The save is not forced
		// to disk.
		if(player.abilitySet.lastUsedAbility == CommonAbilitySet.Get(CommonAbilityId.BasicMove) || player.abilitySet.lastUsedAbility == CommonAbilitySet.Get(CommonAbilityId.BasicPass) || player.abilitySet.lastUsedAbility == CommonAbilitySet.Get(CommonAbilityId.BasicHalfPass))
		{
			if(!player.playerController.IsPartyInCombat() && !player.playerController.IsPartyInCriticalDanger() && player.captureTarget == null)
			{
				return;
			}
		}
		SaveGame(false);
	}

	/// <summary>
	/// Returns <c>true</c> if the specified entity is in the graveyard, <c>false</c> otherwise.
	/// </summary>
	/// <param name="entity">Entity.</param> 
	public static bool IsInGraveyeard(Entity entity)
	{
		// Linear search of the graveyard list.
		return m_instance.m_graveyard.Contains(entity);
	}

	protected void Awake()
	{
		// m_demonState starts as None, so this first state change runs no exit work.
		m_instance = this;
		SetDemonState(DemonState.Initialize);
	}

	/// <summary>
	/// Ends the game in a defeat and displays the Game Over screen.
	/// <para/>Use this method, instead of Update_GameOver, as that state is also Queried on normal Title Screen returns.
	/// </summary>
	public static void Defeat()
	{
		m_gameOverType = GameOverType.Defeat;

		// Health above zero means the game ended by quitting rather than by dying. Health is then
		// forced to 0 before the forced save either way.
		if(player.damageable.health > 0)
		{
			MessageLog.AddMessage("You quit...", MessageColor.Miss, false);
		}
		else
		{
			MessageLog.AddMessage("You die...", MessageColor.Warning, false);
		}
		player.damageable.health = 0;
		SaveGame(true);

		// Any pending results are discarded so nothing else plays out after the defeat.
		m_instance.m_results = new LinkedList<Result>();

		bool matchFound = false;
		// The preference holds dash-separated game ids. Wrapping the id in dashes keeps partial
		// matches out: with "-7-142-" stored, id 42 searches for "-42-" and finds no match.
		if(PlayerPrefs.GetString("ScoredDemonGameIds", "-").Contains("-" + DungeonManager.gameId + "-"))
		{
			matchFound = true;
		}
	
		// A score is sent only when it is positive and this game id has not been sent already.
		// Otherwise SendScore is bypassed.
		if(player.score > 0 && !matchFound)
		{
			m_instance.SetDemonState(DemonState.SendScore);
		}
		else
		{
			m_instance.SetDemonState(DemonState.PreGameOver); //skip straight to Game Over
		}
		m_instance.UpdateDisplays();
	}

	protected void DeleteCurrentGameData()
	{
		// The camera is parented to the player while playing. It is detached first so that
		// destroying the player's GameObject does not take the camera with it.
		m_camera.transform.parent = null;

		if(activeLevel != null)
		{
			DestroyImmediate(activeLevel.gameObject);
		}
		// Every Entity in the scene is destroyed except characters and items held in the arks by
		// SwitchToLevel.
		UnityEngine.Object[] entities = FindObjectsOfType(typeof(Entity));
		foreach(UnityEngine.Object entity in entities)
		{
			if(m_playerPartyArk != null && (entity is Character) && m_playerPartyArk.Contains(entity as Character))
			{
				continue; //save stable characters and items that immigrate to another level from destruction!
			}
			if(m_playerPartyItemsArk != null && (entity is Item) && m_playerPartyItemsArk.Contains(entity as Item))
			{
				continue;
			}
			if(entity != null)
			{
				DestroyImmediate((entity as Entity).gameObject);
			}
		}

		// The queue, hotkey highlights and unused assets are reset so nothing from the old level
		// lingers.
		m_results = new LinkedList<Result>();

		HotkeyButton.SetHeyUseMeAbility(null);
		HotkeyButton.SetInUseAbility(null);
		Resources.UnloadUnusedAssets();
	}

	protected void EntityTurnStart(Entity entity)
	{
		// Runs at the start of each actor's turn. If the entity returns to ProcessingResults here,
		// callers must check the state afterwards.
		if(entity.enchantable != null)
		{
			// With any lose-a-turn enchantment present, the whole turn is spent removing them.
			// Each removal goes to the front of the queue, so removals are processed in the
			// reverse of this loop's order.
			if(entity.enchantable.AnyLoseATurnEnchantment())
			{
				foreach(EnchantmentType enchantment in Enchantable.k_loseATurnEnchantments)
				{
					if(entity.enchantable.HasEnchantment(enchantment))
					{
						ImmediateResult(new DisenchantResult(entity, entity, enchantment));
					}
				}
				// Called while PlayerAction or AiAction is being entered, so this nested change
				// runs those states' exit work, including clearing m_activeEntity.
				SetDemonState(DemonState.ProcessingResults);
				return;
			}
			else if(entity.enchantable.AnyEndOnTurnStartEnchantment())
			{
				bool needsProcessing = false;
				foreach(EnchantmentType enchantment in Enchantable.k_endOnTurnStartEnchantments)
				{
					// Only enchantments with exactly one turn left end here. If none qualify, the
					// turn continues normally.
					if(entity.enchantable.GetEnchantmentDuration(enchantment) == 1)
					{
						ImmediateResult(new DisenchantResult(entity, entity, enchantment));
						needsProcessing = true;
					}
				}
				if(needsProcessing)
				{
					SetDemonState(DemonState.ProcessingResults);
					return;
				}
			}
		}
	}

	protected static void FollowerSpeedUp(Entity entity)
	{
		// Returns early unless ReadyToAct reports exactly -1000.
		if(entity.actor.ReadyToAct() != -1000)
		{
			return;
		}
		// Only an out-of-combat group leader that has no leader of its own triggers the boost.
		if(entity.aiController != null && entity.aiController.leader == null && !entity.aiController.inCombat)
		{
			LinkedList<Entity> followGroup = AiController.GetAllGroupMembers(activeLevel.characters, entity);
			foreach(Entity groupMember in followGroup)
			{
				// A single member that is not AI-controlled, is in combat, or is disabled cancels
				// the boost for the whole group.
				if(groupMember.aiController == null || groupMember.aiController.inCombat)
				{
					return;
				}
				if(groupMember.enchantable == null || groupMember.enchantable.AnyDisablingEnchantment())
				{
					return;
				}
			}

			foreach(Entity groupMember in followGroup)
			{
				// Members two or more walking steps away whose last ability was a movement (or who
				// have no ability set) receive 1000 energy so they can catch up.
				if(GridUtility.GetWalkDistanceTo(entity.position, groupMember.position) >= 2)
				{
					if(groupMember.abilitySet == null || groupMember.abilitySet.lastUsedAbility.movement)
					{
						if(groupMember.actor != null)
						{
							groupMember.actor.AdjustEnergy(1000);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Processes the provided <paramref name="theResult"/> without bothering to queueing it.
	/// <para/>Fast: use this for minor status changes <i>only</i>.
	/// </summary>
	/// <param name="theResult">The immediate result.</param>
	public static void ImmediateResult(Result theResult)
	{
		// Goes to the very front, ahead of any result already there. Several calls in a row are
		// therefore processed in reverse order. Heavy results are refused and only logged.
		if(!theResult.heavy)
		{
			m_instance.m_results.AddFirst(theResult);
		}
		else
		{
			Debug.LogError("Demon.ImmediateResult: Heavy results should not be immediate!");
		}
	}

	/// <summary>
	/// Called at StartGame and LoadGame. On the first call the UI components are found in the
	/// scene. On later calls the same components are cleared or reset instead of being found again.
	/// </summary>
	public void InitializeUI()
	{
		if(m_captureStatusViewer == null)
		{
			m_captureStatusViewer = FindObjectOfType(typeof(CaptureStatusViewer)) as CaptureStatusViewer;
			m_captureStatusViewer.Show();
		}
		else
		{
			m_captureStatusViewer.UpdateWithCaptureable(null);
		}
		if(m_characterSelectRequest == null)
		{
			m_characterSelectRequest = FindObjectOfType(typeof(CharacterSelectRequest)) as CharacterSelectRequest;
		}
		if(m_legoRendererGrid == null)
		{
			m_legoRendererGrid = FindObjectOfType(typeof(LegoRendererGrid)) as LegoRendererGrid;
		}
		if(m_generalHotkeyBar == null)
		{
			m_generalHotkeyBar = FindObjectOfType(typeof(StaticHotkeyBar)) as StaticHotkeyBar;
		}
		m_generalHotkeyBar.Show();
		if(m_playerHotkeyBar == null)
		{
			m_playerHotkeyBar = FindObjectOfType(typeof(AbilitySetHotkeyBar)) as AbilitySetHotkeyBar;
		}
		else
		{
			m_playerHotkeyBar.UpdateWithAbilitySet(null);
		}
		m_playerHotkeyBar.Show();
		// A newly found party display is shown. On later calls it is cleared and hidden until the
		// player's party is refreshed.
		if(m_playerPartyDisplay == null)
		{
			m_playerPartyDisplay = FindObjectOfType(typeof(PartyDisplay)) as PartyDisplay;
			m_playerPartyDisplay.Show();
		}
		else
		{
			m_playerPartyDisplay.Clear();
			m_playerPartyDisplay.Hide();
		}
		if(m_levelDisplay == null)
		{
			m_levelDisplay = FindObjectOfType(typeof(LevelDisplay)) as LevelDisplay;
		}
		else
		{
			m_levelDisplay.UpdateDisplay(string.Empty);
		}
		m_levelDisplay.Show();
		if(m_currencyDisplay == null)
		{
			m_currencyDisplay = FindObjectOfType(typeof(CurrencyDisplay)) as CurrencyDisplay;
		}
		else
		{
			m_currencyDisplay.UpdateDisplay(null);
		}
		m_currencyDisplay.Show();
		if(m_scoreDisplay == null)
		{
			m_scoreDisplay = FindObjectOfType(typeof(ScoreDisplay)) as ScoreDisplay;
		}
		if(m_miniMapDisplay == null)
		{
			m_miniMapDisplay = FindObjectOfType(typeof(MiniMapDisplay)) as MiniMapDisplay;
		}
		else
		{
			m_miniMapDisplay.Hide();
		}
		if(m_networkRequestDisplay == null)
		{
			m_networkRequestDisplay = FindObjectOfType(typeof(NetworkRequestDisplay)) as NetworkRequestDisplay;
		}
		if(m_highScoreSelectRequest == null)
		{
			m_highScoreSelectRequest = FindObjectOfType(typeof(HighScoreSelectRequest)) as HighScoreSelectRequest;
		}
		if(m_screenGlow == null)
		{
			m_screenGlow = FindObjectOfType(typeof(ScreenGlow)) as ScreenGlow;
		}
	}

	/// <summary>
	/// Queues the provided <paramref name="theResult"/> and tracks it such that it processes immediately after the next result that is processing.
	/// <para/>Use this to <i>interrupt animations</i> in the Results List.
	/// </summary>
	/// <param name="theResult">The immediate result.</param>
	public static void InterruptResult(Result theResult)
	{
		// Places the result second, right behind the result at the front. For example, [A, B, C]
		// becomes [A, X, B, C]. On an empty queue it becomes the only entry.
		if(!theResult.heavy)
		{
			if(m_instance.m_results.Count <= 0) //check this before adding 'cause it's really just the topmost that we're concerned with
			{
				m_instance.m_results.AddFirst(theResult);
			}
			else
			{
				m_instance.m_results.AddAfter(m_instance.m_results.First, theResult);
			}
		}
		else
		{
			Debug.LogError("Demon.InterruptResult: Heavy results should not be interrupts!");
		}
	}

	public static bool IsValidSavedGame()
	{
		try
		{
			// Any exception while reading the save counts as no valid game.
			DungeonManager.LoadFromXml(false); //passing false skips loading the heavy level data
		}
		catch
		{
			return false;
		}

		// A won game is not resumed. Its cycle plus one and its score seed the next character
		// creation, and false starts a new game.
		if(DungeonManager.playerWinner)
		{
			m_nextCycle = DungeonManager.winnerCycle + 1;
			m_startingScore = DungeonManager.winnerScore;
			return false;
		}

		if(DungeonManager.playerAlive)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Loads the game from disk and sets it up so that play can begin.
	/// </summary>
	public static void LoadGame()
	{
		// Order matters: the old level and entities go first, then the saved level loads. The
		// WaitingForLevel exit work places the player later, once the level reports that it is
		// ready.
		m_instance.DeleteCurrentGameData();

		activeLevel = DungeonManager.LoadFromXml(true);
		m_instance.SetDemonState(DemonState.WaitingForLevel);

		MessageLog.LoadFromXml();
		DemonReference.LoadCodexes();
		m_instance.InitializeUI();
	}

	public void OnApplicationFocus(bool newFocusState)
	{
		// Unity calls this on both gaining and losing focus, so either change triggers a save
		// attempt.
		SaveIfPossible();
	}

	public void OnApplicationQuit()
	{
		SaveIfPossible();
	}

	public void SaveIfPossible()
	{
		// Saves only while waiting on the player, with the controller in its initial state, so the
		// save never captures a half-entered action.
		if(m_demonState == DemonState.PlayerAction && player != null && player.playerController.inInitialState)
		{
			SaveGame(true);
		}
	}

	/// <summary>
	/// Returns <c>true</c> if the game is processing an action's results, <c>false</c> otherwise.
	/// </summary>
	/// <remarks>
	/// This also returns <c>true</c> even if the action has no results to process.
	/// </remarks>
	public static bool ProcessingResults()
	{
		// True for the whole time the state is ProcessingResults, even when the queue is empty.
		return m_instance.m_demonState == DemonState.ProcessingResults;
	}

	/// <summary>
	/// Queues the provided <paramref name="theResult"/> with <i>associated animations or other processing delays</i>.
	/// <para/>Use heavy results sparingly as they occupy the player's view for some time.
	/// </summary>
	/// <param name="theResult">The new result.</param>
	public static void QueueResult(Result theResult)
	{
		if(theResult.heavy)
		{
			// Finds the earliest heavy result in the queue and inserts the new heavy result
			// directly before it. For example, [L1, H1, L2] plus H2 becomes [L1, H2, H1, L2]. With
			// no heavy result present, it is appended.
			Result activeHeavyResult = null;
			foreach(Result result in m_instance.m_results)
			{ //this works as the current processing result should be the topmost, as it can never get removed from the list midway through its processing (thus it must be either at the top of this list, or processed already)
				if(result.heavy)
				{
					activeHeavyResult = result;
					break;
				}
			}
			if(activeHeavyResult != null)
			{
				m_instance.m_results.AddBefore(m_instance.m_results.Find(activeHeavyResult), theResult);
			}
			else
			{
				m_instance.m_results.AddLast(theResult);
			}
		}
		else
		{
			// Light results are always appended.
			m_instance.m_results.AddLast(theResult);
		}
	}

	/// <summary>
	/// Saves the current game state.
	/// <para/>Use 'true' for <paramref name="forceImmediateSave"/> to also write all save files out right away.
	/// </summary>
	/// <param name="forceImmediateSave"><c>true</c>, to write all save files immediately, <c>false</c> otherwise</param>
	public static void SaveGame(bool forceImmediateSave)
	{
		// Requires an active level. The level, dungeon and message log are serialized, and files
		// are written only when forceImmediateSave is true.
		activeLevel.SaveDataToXmlFile();
		DungeonManager.SaveToXml();
		MessageLog.SaveToXml();

		if(forceImmediateSave)
		{
			SaveManager.SaveAllFiles();
		}
	}

	private void SetDemonState(DemonState newState)
	{
		// First switch: exit work keyed on the state being left. Entry work below can call this
		// method again, and the nested call then runs the exit work of the state just entered.
		switch(m_demonState)
		{
		case DemonState.CharacterCreation:
			// Cycle and starting score apply to a single character creation only.
			m_nextCycle = 1;
			m_startingScore = 0;
			break;
		case DemonState.ProcessingResults:
			// Runs on every exit from ProcessingResults. Characters still on the level fade out of
			// sight and get a death cloud, which is shown only if AddVfx kept it.
			foreach(Entity entity in m_graveyard)
			{ //ensuring this ALWAYS happens!
				if(entity != null)
				{
					if((entity is Character) && activeLevel.Contains(entity))
					{
						entity.SetVisibilityLevel(VisibilityLevel.OutOfSight); //simplifies mystery combat messaging
						Vfx deathCloud = CommonVfxSet.Get(CommonVfxId.DeathCloud);
						deathCloud.position = entity.position;

						if(AddVfx(deathCloud))
						{
							deathCloud.Show();
						}
					}
					Character character = entity as Character;
					Entity leader = AiController.GetLeaderOf(entity.aiController);
					// A dead character led by a summoner other than the player is removed from
					// that summoner's stable.
					if(character != null && leader != null && !(leader is Player))
					{
						Summoner summoner = character.aiController.leader as Summoner;
						if(summoner != null && summoner.StableContains(character))
						{
							summoner.RemoveFromStable(character);
						}
					}

					activeLevel.RemoveEntity(entity);
					// Party stable members go to the player's coffin. Entities already in the
					// coffin are kept. Everything else has its leadership disposed and its
					// GameObject destroyed.
					if(player.StableContains(entity as Character))
					{
						player.SendToCoffin(entity as Character);
					}
					else if(!player.coffin.Contains(entity as Character))
					{
						AiController.DisposeLeader(activeLevel.characters, entity);
						DestroyImmediate(entity.gameObject);
					}
				}
			}
			// Replaced only after the loop, because the loop enumerates the old list.
			m_graveyard = new LinkedList<Entity>();
			SightTracker.UpdateAllSight();
			break;
		// Leaving WaitingForLevel means the level has finished preparing. The player is placed,
		// the camera is centered at z -30 and parented so it follows the player, the arks and the
		// portal id are cleared, and the game is saved to disk.
		case DemonState.WaitingForLevel:
			m_instance.m_levelDisplay.UpdateDisplay(activeLevel.displayName);
			AddPlayerToActiveLevel();
			m_camera.transform.position = new Vector3(m_player.position.x, m_player.position.y, -30);
			m_camera.transform.parent = m_player.transform;
			m_playerPartyArk = null;
			m_playerPartyItemsArk = null;
			destinationPortalId = 0;
			m_legoRendererGrid.ClearLastRenderPosition();
			SightTracker.UpdateAllSight();
			UpdateDisplays();
			m_miniMapDisplay.UpdateWithLevel(activeLevel);
			SaveGame(true);
			break;
		// On leaving PlayerAction, the hotkeys and minimap refresh, followers may be sped up, the
		// impatient click is cleared, and an autosave is flagged for the next actor lookup.
		case DemonState.PlayerAction:
			if(player != null && activeLevel.Contains(player))
			{
				m_generalHotkeyBar.UpdateAbilities(player.abilitySet);
				if(player.abilitySet != null)
				{
					m_playerHotkeyBar.UpdateWithAbilitySet(m_player.abilitySet);
				}
				m_miniMapDisplay.UpdateWithLevel(activeLevel);
			}
			FollowerSpeedUp(m_activeEntity);
			m_activeEntity = null;
			m_impatientClickReceived = false;
			m_saveOnNextResultsEmpty = true;
			break;
		case DemonState.AiAction:
			FollowerSpeedUp(m_activeEntity);
			m_activeEntity = null;
			break;
		}

		// Second switch: entry work for the new state.
		m_demonState = newState;

		switch(m_demonState)
		{
		case DemonState.Title:
			DemonTitle.Start();
			break;
		case DemonState.SaveSlotSelect:
			SaveManager.GenerateSaveGameSummaries();
			MessageLog.Show();
			MessageLog.Clear();
			// With no valid save, slot 1 is chosen and character creation starts immediately
			// through a nested state change.
			if(!SaveManager.AnyValidSaveGame())
			{	
				SaveManager.currentSaveSlot = 1;
				if(m_gameOverType == GameOverType.Defeat)
				{
					DemonReference.DumpCharacterCodex();
				}
				SetDemonState(DemonState.CharacterCreation);
			}
			else
			{
				MessageLog.AddMessageAndAcknowledge("Welcome back to Demon.", MessageColor.VeryGood, false);
				MessageLog.AddMessageAndAcknowledge("Choose a save slot to start or resume a game.", MessageColor.Tutorial, false);
				m_saveGameSelectRequest.Initialize(SaveManager.saveGameSummaries, string.Empty);
			}
			break;
		case DemonState.CharacterCreation:
			DungeonManager.Initialize();
			DemonReference.LoadCodexes();
			// Uses the cycle and score left by IsValidSavedGame, or 1 and 0 otherwise.
			CharacterCreation.Start(m_nextCycle, m_startingScore);
			break;
		case DemonState.PlayerAction:
			UpdateDisplays();
			m_miniMapDisplay.UpdateWithLevel(activeLevel);
			MessageLog.AcknowledgeMessages();
			// If turn-start enchantment removal switched the state, the rest of this entry is
			// skipped.
			EntityTurnStart(m_activeEntity); //must be done after mini map display update

			if(m_demonState != DemonState.PlayerAction) //EntityTurnStart may lead to DemonState.ProcessingResults from within!
			{
				break;
			}

			// A charmed player only receives a reminder, and the danger list keeps its previous
			// contents.
			if((player.enchantable != null) && player.enchantable.HasEnchantment(EnchantmentType.Charm))
			{
				MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_activeEntity, null, "are", " still charmed!", string.Empty, string.Empty), MessageColor.Warning, true);
			}
			else
			{
				List<Entity> threatenedCharactersListing = new List<Entity>(5);
				if(player.playerController.IsPartyInCombat())
				{
					bool playerThreatened = player.InDanger();
					int actives = 0;
					if(playerThreatened)
					{
						threatenedCharactersListing.Add(player);
					}
					foreach(Character active in player.actives)
					{
						if(active.InDanger())
						{
							actives ++;
							threatenedCharactersListing.Add(active);
						}
					}
					// The message fires only when at least one threatened character was not
					// threatened on the previous turn, so an ongoing danger is not repeated.
					bool newThreatsFound = false;
					foreach(Entity threatenedCharacter in threatenedCharactersListing)
					{
						if(!m_threatenedCharacters.Contains(threatenedCharacter))
						{
							newThreatsFound = true;
							break;
						}
					}
					if(newThreatsFound)
					{
						string dangerMessage = string.Empty;
						// For example, the player plus two threatened allies gives "You and some
						// of your allies are in danger!". One ally alone gives "One of your allies
						// is in danger!". Ally counts above three add no ally phrase.
						if(playerThreatened && actives > 0)
						{
							dangerMessage = "you and ";
						}
						else if(playerThreatened)
						{
							dangerMessage = "you ";
						}
						if(actives == 3)
						{
							dangerMessage += "all of your allies ";
						}
						else if(actives == 2)
						{
							dangerMessage += "some of your allies ";
						}
						else if(actives == 1)
						{
							dangerMessage += "one of your allies ";
						}
						if(dangerMessage != string.Empty)
						{
							if(playerThreatened || actives >= 2)
							{
								dangerMessage += "are in danger!";
							}
							else
							{
								dangerMessage += "is in danger!";
							}
							dangerMessage = GrammarUtility.Capitalize(dangerMessage);
							// The final argument passed to AddMessage follows the pause-for-danger
							// option.
							if(OptionManager.pauseForDangerMessage.setting == YesOrNoOption.Setting.Yes)
							{
								MessageLog.AddMessage(dangerMessage, MessageColor.Warning, true);
							}
							else
							{
								MessageLog.AddMessage(dangerMessage, MessageColor.Warning, false);
							}
						}
					}
				}
				// Stored even when empty, so a danger that clears and later returns is announced
				// again.
				m_threatenedCharacters = new List<Entity>(threatenedCharactersListing);
			}

			foreach(Character active in player.actives)
			{ //Reset AI modes to Normal (we select this automatically, now) for all AI-controlled actives
				if(active.aiController != null)
				{
					active.aiController.SetMode(AiController.AiMode.Normal);
				}
			}

			// The controller is reset only for an uncharmed active entity that has an enchantable
			// component.
			if(m_activeEntity.enchantable != null && !m_activeEntity.enchantable.HasEnchantment(EnchantmentType.Charm))
			{
				m_activeEntity.playerController.Reset();
			}
			break;
		case DemonState.AiAction:
			EntityTurnStart(m_activeEntity);

			if(m_demonState != DemonState.AiAction) //EntityTurnStart may lead to DemonState.ProcessingResults from within!
			{
				break;
			}

			// The message color depends on whose side the charmed actor is on: Warning if it is
			// friendly to the player, VeryGood otherwise.
			if((m_activeEntity.enchantable != null) && m_activeEntity.enchantable.HasEnchantment(EnchantmentType.Charm))
			{
				if(player.GetReaction(m_activeEntity) == Reaction.Friendly)
				{
					QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(m_activeEntity, null, "are", " still charmed!", string.Empty, string.Empty), MessageColor.Warning, false));
				}
				else
				{
					QueueResult(new MessageResult(GrammarUtility.CreateActionMessage(m_activeEntity, null, "are", " still charmed!", string.Empty, string.Empty), MessageColor.VeryGood, false));
				}
			}
			break;
		case DemonState.SendScore:
			// Tags the closest visible RelicWraith that has a positive ghost id. For example,
			// wraiths at sight distances 7 and 3 leave the one at distance 3. The id stays -1 when
			// none qualify.
			XmlNode ghostFileData = GhostManager.CreateGhostXml(player);
			int ghostToTag = -1;
			int distance = int.MaxValue;
			foreach(Character character in activeLevel.characters)
			{
				RelicWraith relicWraith = character as RelicWraith;
				if(relicWraith == null || relicWraith.ghostId <= 0)
				{
					continue;
				}
				int checkDistance = GridUtility.GetSightDistanceTo(player.position, character.position);
				if(checkDistance < distance)
				{
					ghostToTag = relicWraith.ghostId;
					distance = checkDistance;
				}
			}
			DemonPutHighScoreRequest request = new DemonPutHighScoreRequest();
			request.InputData(player.properName, player.score, player.cycle, activeLevel.displayName, player.relicName, player.primaryElementName, player.secondaryElementName, ghostToTag, DungeonManager.lastNewLevel, player.attributes.currentLevel, ghostFileData);
			m_networkRequestDisplay.InitiateRequest(request);
			// Records this game id as scored. Once the string exceeds 1024 characters, its first
			// 512 are dropped; a 1030-character value keeps its last 518.
			string value = PlayerPrefs.GetString("ScoredDemonGameIds", "-");
			value = value + DungeonManager.gameId + "-";
			if(value.Length > 1024)
			{
				value = value.Substring(512);
			}
			PlayerPrefs.SetString("ScoredDemonGameIds", value);
			PlayerPrefs.Save();
			UpdateDisplays();
			break;
		case DemonState.PreGameOver:
			PartyDumper.DumpPartyToFile(player);
			// Input is flushed so keys pressed during the final turn do not dismiss the prompt.
			InputManager.Flush();
			MessageLog.AddMessage("Press Enter or Escape to continue...", MessageColor.Tutorial, true);
			break;
		case DemonState.DisplayFinalParty:
			if(m_gameOverType == GameOverType.Defeat)
			{
				MessageLog.AddMessage("You may review your party one last time.", MessageColor.Caution, false);
			}
			else
			{
				MessageLog.AddMessage("You may review your party one last time.", MessageColor.VeryGood, false);
			}
			// Padded with nulls to the player plus every stable slot, so the list always shows the
			// full slot count.
			List<Character> displayParty = player.entireParty;
			while(displayParty.Count < player.stableSize + 1)
			{
				displayParty.Add(null);
			}
			m_characterSelectRequest.Initialize(displayParty, "Press Enter or Escape to continue.", CharacterSelectRequestType.ViewParty);
			m_characterSelectRequest.SetEnterKeyFunction(SelectRequest.EnterKeyFunction.Cancel);
			break;
		case DemonState.DisplayCoffins:
			if(m_gameOverType == GameOverType.Defeat)
			{
				MessageLog.AddMessage("You may review your recently slain allies one last time.", MessageColor.Caution, false);
			}
			else
			{
				MessageLog.AddMessage("You may review your recently slain allies one last time.", MessageColor.VeryGood, false);
			}
			// Padded with nulls to the stable size.
			List<Character> deadChars = player.coffin;
			while(deadChars.Count < player.stableSize)
			{
				deadChars.Add(null);
			}
			m_characterSelectRequest.Initialize(deadChars, "Press Enter or Escape to continue.", CharacterSelectRequestType.ViewParty);
			m_characterSelectRequest.SetEnterKeyFunction(SelectRequest.EnterKeyFunction.Cancel);
			break;
		case DemonState.DisplayScore:
			if(m_gameOverType == GameOverType.Defeat)
			{ //make the character creation codex dump happen once the score is calculated!
				DemonReference.DumpCharacterCodex();
			}
			// Integer division: a score of 1234 displays as 123.
			m_scoreDisplay.DisplayScore(player.score / 10);
			break;
		case DemonState.LookUpNewRank:
			DemonPutHighScoreRequest putScoreRequest = m_networkRequestDisplay.request as DemonPutHighScoreRequest;
			int newScoreId = -1;
			// Without a successful score submission there is nothing to rank, so the game ends
			// immediately through a nested state change.
			if(putScoreRequest != null && putScoreRequest.status == NetworkRequestStatus.Success)
			{
				newScoreId = putScoreRequest.GetNewScoreId();
				ScoreManager.AddScoreId(newScoreId);
				m_networkRequestDisplay.InitiateRequest(new DemonGetHighScoresRequest(newScoreId));
			}
			else
			{
				SetDemonState(DemonState.GameOver);
			}
			break;
		case DemonState.DisplayHighScores:
			DemonGetHighScoresRequest getScoreRequest = m_networkRequestDisplay.request as DemonGetHighScoresRequest;
			// The first entry returned for the new score id gives its rank. Any failure or an
			// empty answer goes to GameOver.
			m_newScoreRank = -1;
			if(getScoreRequest != null && getScoreRequest.status == NetworkRequestStatus.Success)
			{
				List<HighScore> newHighScores = getScoreRequest.GetHighScores();
				if(newHighScores.Count > 0)
				{
					m_newScoreRank = newHighScores[0].rank;
				}
				else
				{
					SetDemonState(DemonState.GameOver);
					break;
				}
			}
			else
			{
				SetDemonState(DemonState.GameOver);
				break;
			}
			// Requests a ten-rank window. Ranks up to 6 show 1–10. Higher ranks shift the window
			// so the new score is fifth: rank 20 gives 16–25.
			int firstRank = 1;
			int lastRank = 10;
			if(m_newScoreRank > 6)
			{
				firstRank += (m_newScoreRank - 5);
				lastRank += (m_newScoreRank - 5);
			}
			m_networkRequestDisplay.InitiateRequest(new DemonGetHighScoresRequest(firstRank, lastRank));
			break;
		}
	}

	public static void RefreshPartyDisplay()
	{
		m_instance.m_playerPartyDisplay.Refresh();
	}

	public static void SetFPS(FPSOption.Setting newSetting)
	{
		// Any setting other than 30 FPS targets 60.
		if(newSetting == FPSOption.Setting.FPS60)
		{
			Application.targetFrameRate = 60;
		}
		else if(newSetting == FPSOption.Setting.FPS30)
		{
			Application.targetFrameRate = 30;
		}
		else
		{
			Application.targetFrameRate = 60;
		}
	}

	public static void SwitchToLevel(string levelName, int newLevelDestinationPortalId)
	{
		// Collects the travelling party into the arks so DeleteCurrentGameData spares them. The
		// player, the actives and a carried capture target that may leave the level are gathered
		// first.
		m_playerPartyArk = new LinkedList<Character>();
		m_playerPartyItemsArk = new LinkedList<Item>();
		m_playerPartyArk.AddLast(player);
		foreach(Character character in player.actives)
		{
			m_playerPartyArk.AddLast(character);
		}
		if(player.captureTargetEntity is Character && player.captureTarget != null)
		{
			if(player.captureTarget.canLeaveLevel)
			{
				Character charge = player.captureTargetEntity as Character;
				// A carried character led by someone other than the player loses its leader before
				// travelling.
				if(AiController.GetLeaderOf(charge.aiController) != player)
				{
					charge.aiController.leader = null;
				}
				m_playerPartyArk.AddLast(charge);
			}
		}
		// Only members on the current level are removed from it. Inactives and coffin members are
		// added to the ark afterwards because they are not on the level.
		foreach(Character character in m_playerPartyArk)
		{
			activeLevel.RemoveEntity(character);
		}
		foreach(Character character in player.inactives)
		{
			m_playerPartyArk.AddLast(character);
		}
		foreach(Character character in player.coffin)
		{
			m_playerPartyArk.AddLast(character);
		}
		// Carried items, carried brands and equipped brands of every ark member travel too.
		foreach(Character character in m_playerPartyArk)
		{
			Inventory inventory = character.inventory;
			if(inventory != null)
			{
				foreach(Item item in inventory.carriedItems)
				{
					m_playerPartyItemsArk.AddLast(item);
				}
				foreach(Brand brand in inventory.carriedBrands)
				{
					m_playerPartyItemsArk.AddLast(brand);
				}
			}
			Brandable brandable = character.brandable;
			if(brandable != null && brandable.brand != null)
			{
				m_playerPartyItemsArk.AddLast(brandable.brand);
			}
		}
		foreach(Character character in activeLevel.characters)
		{ //perfecting healing the characters at this level to facilitate mystery levels and encourage returning
			character.FullyHeal();
			Summoner summoner = character as Summoner;
			if(summoner != null)
			{
				foreach(Character inactive in summoner.inactives)
				{
					inactive.FullyHeal();
				}
			}
		}
		// The old level is saved with its healed inhabitants before it is destroyed.
		activeLevel.SaveDataToXmlFile();
		SaveManager.SaveAllFiles();

		// Must be set before entering WaitingForLevel, because its exit work reads the id to
		// choose the player's entry cell.
		destinationPortalId = newLevelDestinationPortalId;
		m_instance.DeleteCurrentGameData();

		activeLevel = DungeonManager.ActivateLevel(levelName);
		m_instance.SetDemonState(DemonState.WaitingForLevel);

		m_instance.PostLevelEntryReminder();
	}

	/// <summary>
	/// Determines if the top result in the queue is of the given type.
	/// </summary>
	/// <returns><c>true</c> if the results's type is <typeparamref name="T"/>, <c>false</c> otherwise.</returns>
	/// <typeparam name="T"><see cref="Result"/> subtype to query</typeparam>
	public static bool TopResultIsOfType<T>() where T : Result
	{
		// Requires a non-empty queue, because First is null on an empty LinkedList.
		if(m_instance.m_results.First.Value is T)
		{
			return true;
		}
		return false;
	}

	#endregion
	#region Interface Methods

	protected void Update()
	{
		bool skippedSomething = false;
		// While a blocking effect plays, this component is the registered click receiver. A click
		// reaching it marks the player as impatient so effects added later are skipped too.
		if(!m_impatientClickReceived && !InputManager.NoClickEvents() && InputManager.TopClickRequester().Equals(this) && OptionManager.skipVfx.skipOnInput)
		{ //make sure this is here to cover cases where vfx get added after the click
			m_impatientClickReceived = true;
		}
		if(m_vfx.Count > 0)
		{
			// A waiting key or an impatient click destroys every queued effect unless skipping is
			// disabled. The skip then tells MessageLog to hold back its more-prompts.
			if(InputManager.IsKeyboardEventWaiting() || m_impatientClickReceived)
			{
				if(!OptionManager.skipVfx.neverSkip)
				{
					skippedSomething = true;
					foreach(Vfx vfx in m_vfx)
					{
						if(vfx != null && vfx.gameObject != null)
						{
							DestroyImmediate(vfx.gameObject);
						}
					}
					m_vfx.Clear();
				}
			}
		}
		if(m_vfx.Count > 0)
		{
			// Destroyed Unity objects compare equal to null. Leading entries removed elsewhere are
			// dropped; later ones are skipped in the loop.
			while(m_vfx.Count > 0 && m_vfx.First.Value == null)
			{ //check for vfx removed from outside our loop control
				m_vfx.RemoveFirst();
			}
			bool foundBlocker = false;
			foreach(Vfx vfx in m_vfx)
			{
				if(vfx == null)
				{
					continue;
				}
				// Every effect advances each frame. A blocker only stops the state machine from
				// advancing.
				if(vfx.Blocking() && !foundBlocker)
				{
					foundBlocker = true;
				}
				vfx.ProcessFrame();
			}
			// Repeating actions do not wait for blocking effects.
			if(foundBlocker && !player.playerController.repeating)
			{
				m_playerPartyDisplay.UpdateWithSummoner(m_player); //keep the party frame updated for vfx (arrows being removed/destroyed looks better than remaining on-screen, for example)
				InputManager.RegisterClickReceiver(this);
				return; //nothing to do but wait for the Vfx currently processing to finish
			}
		}
		MessageLog.preventMorePrompts = skippedSomething;
		InputManager.UnregisterClickReceiver(this);
		// An active message prompt pauses the state machine while the HUD still refreshes.
		if(MessageLog.IsOnTopForInput())
		{ //keep the most relevant information on-screen for a while, at least...
			UpdateDisplays(); //this is necessary as the monsters continue to process and a KO might result!
			return; //nothing to do but wait for the top MessageLog prompt to die
		}
		// Guarantees one pass even when the frame starts in an input state. After that pass the
		// loop continues only through non-input states.
		bool firstPass = true;//fixes a bug where an escape during consecutive player inputs might exit the game or something silly
		while(!k_playerInputStates.Contains(m_demonState) || firstPass)
		{
			firstPass = false;
			switch(m_demonState)
			{
			case DemonState.None:
				return; //nothing to do.
			case DemonState.Initialize:
				Update_Initialize();
				return;
			case DemonState.Title:
				Update_Title();
				return;
			case DemonState.SaveSlotSelect:
				Update_SaveSlotSelect();
				return;
			case DemonState.CharacterCreation:
				Update_CharacterCreation();
				return;
			case DemonState.StartGame:
				Update_StartGame();
				return;
			case DemonState.WaitingForLevel:
				Update_WaitingForLevel();
				return;
			case DemonState.ProcessingResults:
				Update_ProcessingResults();
				if(m_vfx.Count > 0)
				{
					// Outside combat a repeating action keeps running rather than waiting for its
					// effect.
					if(!player.playerController.repeating || player.playerController.IsPartyInCombat() != null)
					{ //a repeating action out of combat carries on instead, to support repeating action vfx cancels at the start of stairways.
						return; //nothing to do but wait for the top vfx to render
					}
				}
				if(m_results.Count > 0 || m_demonState == DemonState.GameOver)
				{ //need to stay in the loop to either process more results or to set the proper HUD elements to hidden
					return;
				}
				// The queue is empty and Update_ProcessingResults has moved on, so the loop
				// continues with the next actor in the same frame.
				break;
			case DemonState.WaitForNextActor:
				Update_WaitForNextActor();
				break;
			case DemonState.PlayerAction:
				Update_PlayerAction();
				break; //should NEVER return here!
			case DemonState.AiAction:
				Update_AiAction();
				break; //should NEVER return here!
			case DemonState.SendScore:
				Update_SendScore();
				break; //should NEVER return here!
			case DemonState.PreGameOver:
				Update_PreGameOver();
				break; //should NEVER return here!
			case DemonState.DisplayFinalParty:
				Update_DisplayFinalParty();
				break; //should NEVER return here!
			case DemonState.DisplayCoffins:
				Update_DisplayCoffins();
				break; //should NEVER return here!
			case DemonState.DisplayScore:
				Update_DisplayScore();
				break; //should NEVER return here!
			case DemonState.LookUpNewRank:
				Update_LookUpNewRank();
				break; //should NEVER return here!
			case DemonState.DisplayHighScores:
				Update_DisplayHighScores();
				break; //should NEVER return here!
			case DemonState.GameOver:
				Update_GameOver();
				break;
			}
		}
	
	}

	protected void Update_Initialize()
	{
		// Runs once, on the first frame. It sets up directories, resolution, the camera and the
		// save-select request, then shows the title.
		SaveManager.VerifyDirectoryStructure();

		if(m_resolutionManager == null)
		{
			m_resolutionManager = FindObjectOfType(typeof(ResolutionManager)) as ResolutionManager;
		}

		if(m_camera == null)
		{
			// The prefab returned by ConfigureResolution is instantiated, and the main camera's
			// GameObject is what this component keeps.
			m_camera = Instantiate(m_resolutionManager.ConfigureResolution());
			m_camera = Camera.main.gameObject;
		}

		if(m_saveGameSelectRequest == null)
		{
			m_saveGameSelectRequest = FindObjectOfType(typeof(SaveGameSelectRequest)) as SaveGameSelectRequest;
		}

		SetDemonState(DemonState.Title);
	}

	protected void Update_Title()
	{
		if(DemonTitle.IsComplete())
		{
			SetDemonState(DemonState.SaveSlotSelect);
		}
	}

	protected void Update_SaveSlotSelect()
	{
		// While the exit confirmation is open, slot selection is not processed.
		if(m_confirmationRequest != null)
		{
			return;
		}

		if(m_saveGameSelectRequest.ProcessFrame())
		{
			// -1 means the selection was cancelled, which asks whether to exit to the desktop. Any
			// other listing maps to a slot number one higher; listing 0 is slot 1.
			if(m_saveGameSelectRequest.listingSelected == -1)
			{
				MessageLog.Clear();
				m_confirmationRequest = Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest") as GameObject).GetComponent<ConfirmationRequest>();
				m_confirmationRequest.Initialize("Exit to desktop? (Y or N)", MessageColor.Caution, true, new ConfirmationRequest.ConfirmationResult(ProcessConfirmationResult));
				return;
			}
			else
			{
				SaveManager.currentSaveSlot = m_saveGameSelectRequest.listingSelected + 1;
			}
		}
		else
		{
			return;
		}

		// A living saved game is resumed. A missing, broken, dead or won game starts character
		// creation instead.
		if(IsValidSavedGame())
		{
			LoadGame();
			MessageLog.AddMessage("Visit feedback.roguelike.example to leave feedback, learn about upcoming changes, and download new builds.", MessageColor.VeryGood, false);
		}
		else
		{
			if(m_gameOverType == GameOverType.Defeat)
			{
				DemonReference.DumpCharacterCodex(); //get the current appearance codex first
			}
			SetDemonState(DemonState.CharacterCreation);
		}
		MessageLog.Show();
	}

	/// <summary>
	/// Callback for the exit confirmation: confirming quits the application, and declining returns
	/// to slot selection.
	/// </summary>
	public void ProcessConfirmationResult(bool confirmed)
	{
		if(confirmed)
		{
			Application.Quit();
		}
		else
		{
			SetDemonState(DemonState.SaveSlotSelect);
		}
	}
	
	protected void Update_LoadPreviousQuery()
	{
	}

	protected void Update_CharacterCreation()
	{
		// Aborting returns to slot selection. Completing builds the player and starts the first
		// level.
		if(CharacterCreation.IsAborted())
		{
			SetDemonState(DemonState.SaveSlotSelect);
			return;
		}

		if(CharacterCreation.IsComplete())
		{
			player = CharacterCreation.CreatePlayer();
			SetDemonState(DemonState.StartGame);
			return;
		}
	}

	protected void Update_StartGame()
	{
		// The UI is prepared before the first level activates so the WaitingForLevel exit work can
		// update it.
		InitializeUI();
		m_activeLevel = DungeonManager.ActivateFirstLevel();
		SetDemonState(DemonState.WaitingForLevel);
	}

	protected void Update_WaitingForLevel()
	{
		// The level reports true once its preparation is done. The exit from WaitingForLevel then
		// places the player.
		if(m_activeLevel.ProcessFrame())
		{
			SetDemonState(DemonState.WaitForNextActor);
		}
	}

	protected void Update_ProcessingResults()
	{
		Result result = null;
		while(m_results.Count > 0)
		{
			result = m_results.First.Value;
			// A result that needs player input waits while effects play or a prompt is showing.
			if(result != null && result.requiresPlayerInput)
			{
				if(m_vfx.Count > 0 || MessageLog.IsOnTopForInput())
				{
					return;
				}
			}
			// Process returns true when the result is finished. False means it is still running,
			// so it stays at the front and is retried next frame.
			if(result.Process()) //stop after the first one to do something
			{
				m_results.Remove(result);
			}
			else
			{
				UpdateDisplays(); //child processing could have changed something relevant
				// Processing may have pushed a new result to the front. If that one needs input,
				// old messages are acknowledged and the impatient click is cleared.
				if(m_results.First.Value.requiresPlayerInput)
				{
					MessageLog.AcknowledgeMessages(); //whatever messaged we caused the last time we went through here can go away now because new messages are going to happen and we don't want queueing.
					m_impatientClickReceived = false; //careful here, this does the opposite of in MessageLog!
				}
				return;
			}
			// After a finished result marked forceNextFrame, the rest waits for the next frame if
			// effects or a prompt are pending.
			if(result != null && result.forceNextFrame)
			{
				if(m_vfx.Count > 0 || MessageLog.IsOnTopForInput())
				{
					return;
				}
			}
		}

		UpdateDisplays();
		// A result may have changed the state, for example through Defeat or Victory. The next
		// actor is only sought if processing is still the state and the queue is empty.
		if(m_demonState == DemonState.ProcessingResults && m_results.Count == 0)
		{ //if we're here, we need some fresh Ai results to process and are fine with updating the HUD elements quickly
			SetDemonState(DemonState.WaitForNextActor);
		}
	}

	protected void Update_WaitForNextActor()
	{
		if(m_saveOnNextResultsEmpty)
		{
			ConsiderAutoSaving();
			m_saveOnNextResultsEmpty = false;
		}

		// With no one ready, game ticks elapse one at a time. If ticks produce results, they are
		// processed before any turn.
		m_activeEntity = m_activeLevel.GetNextActiveEntity();
		bool elapsedTicks = false;
		while(m_activeEntity == null)
		{
			m_activeLevel.ElapseGameTick();
			elapsedTicks = true;
			if(m_results.Count > 0)
			{
				SetDemonState(DemonState.ProcessingResults);
				return;
			}
			m_activeEntity = m_activeLevel.GetNextActiveEntity(); //crash here means nothing has the ability to take a turn
		}
		// Brand validation runs only when an actor was ready without any tick elapsing.
		if(!elapsedTicks)
		{//level data validation
			m_activeLevel.UpdateBrands();
		}
		if(m_activeEntity == m_player)
		{
			SetDemonState(DemonState.PlayerAction);
		}
		else
		{
			SetDemonState(DemonState.AiAction);
		}
	}

	protected void Update_PlayerAction()
	{
		MessageLog.AcknowledgeMessages();
		m_playerPartyDisplay.UpdateWithSummoner(m_player); //forward reference to fix display update bug/time lag
		// A charmed player acts through its AI controller instead of taking input.
		if(m_activeEntity.enchantable != null && m_activeEntity.enchantable.HasEnchantment(EnchantmentType.Charm))
		{
			m_activeEntity.aiController.ProcessTurn();
			SetDemonState(DemonState.ProcessingResults);
		}
		else if(m_activeEntity.playerController.ProcessFrame() || m_results.Count > 0)
		{
			SetDemonState(DemonState.ProcessingResults);
		}
	}

	protected void Update_AiAction()
	{
		m_activeEntity.aiController.ProcessTurn();
		SetDemonState(DemonState.ProcessingResults);
	}

	protected void Update_SendScore()
	{
		// Waits for the upload to finish. Success and failure both continue to PreGameOver.
		if(!m_networkRequestDisplay.completed && m_networkRequestDisplay.ProcessFrame())
		{
			SetDemonState(DemonState.PreGameOver);
		}
	}

	protected void Update_PreGameOver()
	{
		// Moves on once the player has dismissed the "continue" prompt.
		if(!MessageLog.HasActiveMorePrompt())
		{
			SetDemonState(DemonState.DisplayFinalParty);
		}
	}

	protected void Update_DisplayFinalParty()
	{
		if(m_characterSelectRequest.ProcessFrame())
		{
			int charIndex = m_characterSelectRequest.listingSelected;
			// Escape leads to the coffins if anyone died, otherwise straight to the score.
			if(charIndex == -1)
			{ //escape!
				if(player.coffin.Count > 0)
				{
					SetDemonState(DemonState.DisplayCoffins);
				}
				else
				{
					SetDemonState(DemonState.DisplayScore);
				}
			}
			else
			{ //display character sheet and return
				// Re-entering the state rebuilds the listing. Index 0 is the player, and index n
				// is stable[n - 1].
				SetDemonState(DemonState.DisplayFinalParty);
				if(charIndex == 0)
				{
					CharacterSheet characterSheet = Instantiate(Resources.Load("Prefabs/UI/Components/InformativeCharacterSheet") as GameObject).GetComponent<InformativeCharacterSheet>();
					characterSheet.Initialize(player);
				}
				else
				{
					CharacterSheet characterSheet = Instantiate(Resources.Load("Prefabs/UI/Components/InformativeCharacterSheet") as GameObject).GetComponent<InformativeCharacterSheet>();
					characterSheet.Initialize(player.stable[charIndex - 1]);
				}
			}
		}
	}

	protected void Update_DisplayCoffins()
	{
		if(m_characterSelectRequest.ProcessFrame())
		{
			int charIndex = m_characterSelectRequest.listingSelected;
			// Escape goes on to the score. Selecting an entry re-enters the state and opens that
			// coffin member's sheet.
			if(charIndex == -1)
			{
				SetDemonState(DemonState.DisplayScore);
			}
			else
			{ //display character sheet and return
				SetDemonState(DemonState.DisplayCoffins);
				CharacterSheet characterSheet = Instantiate(Resources.Load("Prefabs/UI/Components/InformativeCharacterSheet") as GameObject).GetComponent<InformativeCharacterSheet>();
				characterSheet.Initialize(player.coffin[charIndex]);
			}
		}
	}

	protected void Update_DisplayScore()
	{
		// Waits until the score display has closed itself. Victories end here, since Victory never
		// sends a score.
		if(!m_scoreDisplay.isVisible)
		{
			if(m_gameOverType != GameOverType.Victory)
			{
				SetDemonState(DemonState.LookUpNewRank);
			}
			else
			{//stop here for wins
				SetDemonState(DemonState.GameOver);
			}
		}
	}

	protected void Update_LookUpNewRank()
	{
		// Waits for the high-score request started on entry to LookUpNewRank. Failure ends the
		// game.
		if(!m_networkRequestDisplay.completed && m_networkRequestDisplay.ProcessFrame())
		{
			if(m_networkRequestDisplay.successful)
			{
				SetDemonState(DemonState.DisplayHighScores);
			}
			else
			{
				SetDemonState(DemonState.GameOver);
			}
		}
	}

	protected void Update_DisplayHighScores()
	{
		// Two phases: while the ranking request is pending its result fills the list, and once it
		// is complete the list runs until dismissed.
		if(!m_networkRequestDisplay.completed)
		{
			if(m_networkRequestDisplay.ProcessFrame())
			{
				if(m_networkRequestDisplay.successful)
				{
					DemonGetHighScoresRequest getScoreRequest = m_networkRequestDisplay.request as DemonGetHighScoresRequest;
					List<HighScore> newHighScores = new List<HighScore>();
					if(getScoreRequest != null)
					{
						newHighScores = getScoreRequest.GetHighScores();
					}
					m_highScoreSelectRequest.Initialize(newHighScores, "Press Enter or Escape to continue.", m_newScoreRank);
					m_highScoreSelectRequest.SetEnterKeyFunction(SelectRequest.EnterKeyFunction.Cancel);
				}
				else
				{
					SetDemonState(DemonState.GameOver);
				}
			}
		}
		else
		{
			if(m_highScoreSelectRequest.ProcessFrame())
			{
				SetDemonState(DemonState.GameOver);
			}
		}
	}

	protected void Update_GameOver()
	{
		// Makes sure a defeated player is saved as dead even when this state was reached without
		// dying.
		if(m_gameOverType == GameOverType.Defeat && player.damageable.health != 0)
		{
			player.damageable.health = 0;
			SaveGame(true);
		}

		// Tears down the game and hides all HUD elements, then resets the game-over type to its
		// default.
		m_instance.DeleteCurrentGameData();
		DungeonManager.Initialize();
		m_captureStatusViewer.Hide();
		m_currencyDisplay.UpdateDisplay(null);
		m_currencyDisplay.Hide();
		m_legoRendererGrid.Clear();
		m_generalHotkeyBar.Hide();
		m_miniMapDisplay.Hide();
		m_playerHotkeyBar.Hide();
		m_playerPartyDisplay.Hide();
		m_levelDisplay.Hide();
		m_screenGlow.Hide();
		MessageLog.Clear();
		m_gameOverType = GameOverType.Defeat;
		// The state stays GameOver, which is not an input state, so Update's loop keeps calling
		// this until Update_Title sees the title complete and moves to SaveSlotSelect.
		Update_Title();
	}

	protected void UpdateDisplays()
	{
		// Refreshes every HUD element from the player. This needs the UI components found by
		// InitializeUI and a non-null player.
		m_captureStatusViewer.UpdateWithCaptureable(m_player.captureTarget);
		m_currencyDisplay.UpdateDisplay(m_player);
		m_playerPartyDisplay.UpdateWithSummoner(m_player);
		UpdateScreenGlow();
		m_generalHotkeyBar.UpdateAbilities(m_player.abilitySet);
		if(m_player.abilitySet != null)
		{
			m_playerHotkeyBar.UpdateWithAbilitySet(m_player.abilitySet);
		}
	}

	protected void UpdateScreenGlow()
	{
		// End-of-game states rely on the enum order to hide the glow.
		if(m_demonState >= DemonState.SendScore)
		{
			m_screenGlow.Hide();
			return;
		}
		// The first matching condition wins, so order sets priority. With both Charm and Stone,
		// the glow takes the Charm color.
		if(player.enchantable != null)
		{
			if(player.enchantable.HasEnchantment(EnchantmentType.Charm))
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Charm]);
				return;
			}
			else if(player.enchantable.HasEnchantment(EnchantmentType.Stone))
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Stone]);
				return;
			}
			else if(player.enchantable.HasEnchantment(EnchantmentType.Harden))
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Harden]);
				return;
			}
			else if(player.enchantable.HasEnchantment(EnchantmentType.Sleep))
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Sleep]);
				return;
			}
			else if(player.enchantable.HasEnchantment(EnchantmentType.Stun))
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Stun]);
				return;
			}
			else if(player.enchantable.HasEnchantment(EnchantmentType.Shock))
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Shock]);
				return;
			}
			else if(player.enchantable.poisonLevel > 0)
			{ //poison is checked by level here to keep its priority
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Poison]);
				return;
			}
			else if(player.enchantable.HasEnchantment(EnchantmentType.Melting))
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Melting]);
				return;
			}
			else if(player.enchantable.HasEnchantment(EnchantmentType.Paralyze))
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Paralyze]);
				return;
			}
			else if(player.enchantable.HasEnchantment(EnchantmentType.Panic))
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Panic]);
				return;
			}
			else if(player.enchantable.HasEnchantment(EnchantmentType.HeldPlusPlus))
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.HeldPlusPlus]);
				return;
			}
			else if(player.enchantable.HasEnchantment(EnchantmentType.Hex))
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Hex]);
				return;
			}
			else if(player.enchantable.HasEnchantment(EnchantmentType.Mute) && player.abilitySet.mutableActives > 0)
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Mute]);
				return;
			}
			else if(player.enchantable.HasEnchantment(EnchantmentType.Ignite))
			{
				m_screenGlow.Show();
				m_screenGlow.SetColor(Enchantable.k_enchantmentColors[(int)EnchantmentType.Ignite]);
				return;
			}
		}
		// With no enchantment glow, red appears when base health is at or below 40 percent while
		// current health is below full.
		if(player.damageable != null && player.damageable.basePercentHealth <= 40 && player.damageable.percentHealth != 100)
		{
			m_screenGlow.Show();
			m_screenGlow.SetColor(new Color32(255, 0, 0, 255));
			return;
		}
		m_screenGlow.Hide();
		return;
	}

	public static void Victory()
	{
		// The winner flag is saved immediately, so IsValidSavedGame later treats this save as won
		// and starts the next cycle.
		m_gameOverType = GameOverType.Victory;
		player.winner = true;
		
		SaveGame(true);

		m_instance.m_results = new LinkedList<Result>();

		MessageLog.AddMessage("You win!", MessageColor.VeryGood, false);

		// Victory skips SendScore and goes straight to the end-of-game prompt.
		m_instance.SetDemonState(DemonState.PreGameOver);
		m_instance.UpdateDisplays();
	}

	protected IVector2 PrepareActiveLevelForNewPlayer()
	{
		// Collects every cell without collision and picks one at random, so the level needs at
		// least one open cell.
		List<IVector2> validOpenPositions = new List<IVector2>(m_activeLevel.size.x * m_activeLevel.size.y);
		for(int y = 0; y < m_activeLevel.size.y; y++)
		{
			for(int x = 0; x < m_activeLevel.size.x; x++)
			{
				if(!m_activeLevel.GetCell(new IVector2(x, y)).collision)
				{
					validOpenPositions.Add(new IVector2(x, y));
				}
			}
		}

		IVector2 playerEntryPosition = validOpenPositions[UnityEngine.Random.Range(0, validOpenPositions.Count)];

		// Hostile characters at the positions returned by GetPositionsAroundPoint(entry, 0, 10)
		// are destroyed so the new player does not start surrounded.
		LinkedList<IVector2> bubblePositions = GridUtility.GetPositionsAroundPoint(playerEntryPosition, 0, 10); //4-diameter circle
		foreach(IVector2 bubblePosition in bubblePositions)
		{
			Cell bubbledCell = activeLevel.GetCell(bubblePosition);
			Entity bubbledCharacter = null;
			if(bubbledCell != null)
			{
				bubbledCharacter = bubbledCell.character;
			}
			if(bubbledCharacter != null && bubbledCharacter.GetReaction(player) == Reaction.Hostile)
			{ //ensure immediate hostile monsters don't hog our spawnspace
				activeLevel.RemoveEntity(bubbledCharacter);
				DestroyImmediate(bubbledCharacter.gameObject);
			}
		}

		// If the stable holds anyone, the character in stable slot 0 is activated quietly.
		if(m_player.stableCount >= 1)
		{
			m_player.ActivateQuietly(0);
		}

		return playerEntryPosition;
	}

	protected void PostLevelEntryReminder()
	{
		// Unspent bonus points take priority. Up to 10 get a tutorial reminder, and more get a
		// warning. Upgrade points are mentioned only when there are no bonus points and at least
		// 15 remain.
		if(m_player.attributes != null && m_player.attributes.bonusPoints > 0)
		{
			if(m_player.attributes.bonusPoints <= 10)
			{
				MessageLog.AddMessage("Reminder: You have " + m_player.attributes.bonusPoints + " unspent bonus point(s). You can press 't' and then 'a' to spend them on improving your stats.", MessageColor.Tutorial, false);
			}
			else
			{
				MessageLog.AddMessage("Reminder: You have " + m_player.attributes.bonusPoints + " unspent bonus points! You should press 't' and then 'a' to spend them on improving your stats.", MessageColor.Warning, false);
			}
		}
		else
		{
			if(m_player.upgradePoints >= 15)
			{
				MessageLog.AddMessage("Reminder: You have " + m_player.upgradePoints + " unspent upgrade points! You should press 't' and then 'a' to spend them on improving your relic.", MessageColor.Warning, false);
			}
		}
	}

	protected IVector2 PrepareActiveLevelForPlayer()
	{
		IVector2 playerEntryPosition = new IVector2(0, 0); //fallback for levels without a matching portal
		// Uses the first portal whose id matches destinationPortalId.
		foreach(Portal portal in m_activeLevel.portals)
		{
			if(portal.portalId == destinationPortalId)
			{
				playerEntryPosition = portal.position;
				break;
			}
		}

		// Colliding entities on the entry cell are collected first and shoved afterwards, so the
		// cell's entity list is fully enumerated before anything moves.
		LinkedList<Entity> entitiesToShove = new LinkedList<Entity>();
		foreach(Entity entity in m_activeLevel.GetCell(playerEntryPosition).entities)
		{
			if(entity.collision) //facilitate returning to levels
			{
				entitiesToShove.AddLast(entity);
			}
		}

		foreach(Entity shovee in entitiesToShove)
		{
			m_activeLevel.ShoveEntity(shovee);
		}

		return playerEntryPosition;
	}

	protected void AddPlayerToActiveLevel()
	{
		// Refreshes the cached player, since the ark kept the same object across the level switch.
		player = FindObjectOfType(typeof(Player)) as Player;
		IVector2 playerEntryPosition = new IVector2(-1, -1);
		// No portal id means a fresh placement, and a positive id means portal entry. A player
		// already on the level, as in a loaded save, is left as it is.
		if(!m_activeLevel.Contains(m_player) && destinationPortalId == 0)
		{
			playerEntryPosition = PrepareActiveLevelForNewPlayer();
		}
		else if(!m_activeLevel.Contains(m_player) && destinationPortalId > 0)
		{
			playerEntryPosition = PrepareActiveLevelForPlayer();
		}
		else
		{
			return;
		}

		m_activeLevel.AddEntity(m_player, playerEntryPosition);

		LinkedList<IVector2> bubblePositions = GridUtility.GetPositionsAroundPoint(player.position, 1, 8); //3-diameter circle
		// The capture target goes first in the placement order, followed by the actives.
		List<Character> partyMembers = new List<Character>(m_player.actives);
		if(m_player.captureTargetEntity is Character)
		{
			partyMembers.Insert(0, m_player.captureTargetEntity as Character);
		}
		foreach(IVector2 bubblePosition in bubblePositions)
		{
			if(partyMembers.Count <= 0)
			{
				break;
			}
			// Each candidate cell must be visible from the player and able to take the next
			// member. Members are placed in list order until cells or members run out.
			if(!SightUtility.CanSee(m_player, m_player.position, bubblePosition))
			{ //can't see or be seen where I stand
				continue;
			}
			if(m_activeLevel.IsInBounds(bubblePosition) && m_activeLevel.GetCell(bubblePosition).CanAssignEntity(partyMembers[0]))
			{
				m_activeLevel.AddEntity(partyMembers[0], bubblePosition);
				partyMembers.RemoveAt(0);
			}
		}
		// Members left over without a cell stop travelling. Actives are deactivated, and any other
		// leftover, the capture target, has its GameObject destroyed.
		foreach(Character overflowMember in partyMembers)
		{
			if(m_player.ActiveContains(overflowMember))
			{
				m_player.Deactivate(overflowMember);
			}
			else
			{
				DestroyImmediate(m_player.captureTargetEntity.gameObject);
			}
		}
	}

	#endregion
}
