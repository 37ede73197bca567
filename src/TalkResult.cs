/*
 * Runs a talk with a target as a state machine driven by repeated Process calls, with progress
 * shown in the scene's DemandViewer. The Intro, ReportDemandResult and Outro states wait for
 * player input through a WaitRequest whose callback, ProcessWaitResult, moves to the next state;
 * the other states advance on their own. SetTalkResultState tallies the finished demand when
 * leaving ProcessDemand and then sets up the viewer for the new state. The talk ends when
 * successes reach the required count, when failures exceed the allowed rejections, or when no
 * demand is valid; the captureable then gets the outcome.
 */
using UnityEngine;
using System.Collections.Generic;

public class TalkResult : Result {
	public TalkResult(Player source, Entity target, TalkCaptureable talkCaptureable) {
		m_source = source;
		m_target = target;
		m_talkCaptureable = talkCaptureable;
	}
	
	public override bool forceNextFrame {
		get { return true; }
	}
	public override bool heavy {
		get { return false; }
	}
	public override bool requiresPlayerInput {
		get { return true; }
	}
	
	public int failures {
		get { return m_failureCount; }
	}
	/// <summary>
	/// Successes still needed; with no captureable it reports int.MaxValue.
	/// </summary>
	public int missingSuccesses {
		get {
			if(m_talkCaptureable == null) {
				return int.MaxValue;
			}
			
			return m_successesRequired - m_successCount;
		}
	}
	public int missingFailures { // Number of additional failures that can be tolerated before ending talk process.
		get {
			if(m_talkCaptureable == null) {
				return int.MaxValue;
			}
			
			return m_talkCaptureable.demandRejectionsAllowed - m_failureCount;
		}
	}
	
	/// <summary>
	/// Returns true only once the state is Complete, telling the caller the result is finished;
	/// every other state returns false, so the caller processes it again.
	/// </summary>
	public override bool Process() {
		switch(m_talkResultState) {
			case TalkResultState.None:
				Process_None();
				break;
			case TalkResultState.Intro:
				Process_Intro();
				break;
			case TalkResultState.SelectDemand:
				Process_SelectDemand();
				break;
			case TalkResultState.ProcessDemand:
				Process_ProcessDemand();
				break;
			case TalkResultState.ReportDemandResult:
				Process_ReportDemandResult();
				break;
			case TalkResultState.Evaluation:
				Process_Evaluation();
				break;
			case TalkResultState.Outro:
				Process_Outro();
				if(m_talkResultState == TalkResultState.Complete) {
					return true;
				}
				break;
			case TalkResultState.Complete:
				Process_Complete();
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The first call moves to Intro, and SetTalkResultState then performs the intro setup.
	/// </summary>
	protected void Process_None() {
		SetTalkResultState(TalkResultState.Intro);
	}
	/// <summary>
	/// Intro, ReportDemandResult and Outro do no work per frame; they are left only through
	/// ProcessWaitResult.
	/// </summary>
	protected void Process_Intro() {
	}
	/// <summary>
	/// Collects the demands valid for this source, target and history. The first valid one with
	/// weight zero replaces the list and is taken without a draw.
	/// </summary>
	protected void Process_SelectDemand() {
		List<DemandEntry> validEntries = new List<DemandEntry>(m_talkCaptureable.demandEntryTable.Count);
		int totalWeight = 0;
		
		foreach(DemandEntry entry in m_talkCaptureable.demandEntryTable) {
			if(entry.demand.IsValid(m_source, m_target, m_historyStrings) == false) {
				continue;
			}
			
			if(entry.weight == 0) {
				validEntries = new List<DemandEntry>();
				validEntries.Add(entry);
				totalWeight = 0;
				break;
			} else {
				validEntries.Add(entry);
				totalWeight += entry.weight;
			}
		}
		
		// A single valid entry is taken directly, which also covers the zero-weight case where
		// totalWeight is 0.
		if(validEntries.Count == 1) {
			m_demand = validEntries[0].demand;
			// The demand starts with the current remaining successes and failure count.
			m_demand.Initialize(m_source, m_target, missingSuccesses, failures, m_reputationCheckResult, m_historyStrings);
			SetTalkResultState(TalkResultState.ProcessDemand);
		} else if(validEntries.Count >= 2) {
			// Uses the same subtract-until-nonpositive draw as the spawn table: with weights 5 and
			// 15 and a draw of 8, the first leaves 3 and the second is chosen.
			int randomDraw = Random.Range(1, totalWeight + 1);
			foreach(DemandEntry entry in validEntries) {
				randomDraw -= entry.weight;
				
				if(randomDraw <= 0) {
					m_demand = entry.demand;
					m_demand.Initialize(m_source, m_target, missingSuccesses, failures, m_reputationCheckResult, m_historyStrings);
					SetTalkResultState(TalkResultState.ProcessDemand);
					break;
				}
			}
		} else {
			// With no valid demand, the outcome comes from successOnEmptyDeck, and m_emptyDeck
			// selects the empty-deck outro line.
			m_talkSuccessful = m_talkCaptureable.successOnEmptyDeck;
			m_emptyDeck = true;
			SetTalkResultState(TalkResultState.Outro);
		}
	}
	protected void Process_ProcessDemand() {
		// Stays here until the demand's own Process reports it is done; leaving this state tallies
		// the demand's result.
		if(m_demand.Process()) {
			SetTalkResultState(TalkResultState.ReportDemandResult);
		}
	}
	protected void Process_ReportDemandResult() {
	}
	protected void Process_Evaluation() {
		if(m_successCount >= m_successesRequired) {
			m_talkSuccessful = true;
			SetTalkResultState(TalkResultState.Outro);
			return;
		}
		
		// Failures must exceed the allowance, not just equal it, to end the talk; otherwise
		// another demand is selected.
		if(m_failureCount > m_talkCaptureable.demandRejectionsAllowed) {
			SetTalkResultState(TalkResultState.Outro);
			return;
		}
		
		SetTalkResultState(TalkResultState.SelectDemand);
	}
	protected void Process_Outro() {
	}
	protected void Process_Complete() {
	}
	
	/// <summary>
	/// Callback for every WaitRequest; it advances only from the three waiting states and ignores
	/// any other state.
	/// </summary>
	public void ProcessWaitResult() {
		switch(m_talkResultState) {
			case TalkResultState.Intro:
				SetTalkResultState(TalkResultState.SelectDemand);
				break;
			case TalkResultState.ReportDemandResult:
				SetTalkResultState(TalkResultState.Evaluation);
				break;
			case TalkResultState.Outro:
				SetTalkResultState(TalkResultState.Complete);
				break;
		}
	}
	
	protected enum TalkResultState {
		None,
		Intro,
		SelectDemand,
		ProcessDemand,
		ReportDemandResult,
		Evaluation,
		Outro,
		Complete
	}
	protected void SetTalkResultState(TalkResultState newState) {
		TalkResultState prevState = m_talkResultState;
		
		switch(prevState) {
			case TalkResultState.ProcessDemand:
				// Critical results count twice. Total results set the counter to int.MaxValue, so
				// the next evaluation ends the talk and the outro can recognise them.
				switch(m_demand.GetResult()) {
					case DemandResult.Success:
						++m_successCount;
						break;
					case DemandResult.CriticalSuccess:
						++m_successCount;
						++m_successCount;
						break;
					case DemandResult.TotalSuccess:
						m_successCount = int.MaxValue;
						break;
					case DemandResult.Failure:
						++m_failureCount;
						break;
					case DemandResult.CriticalFailure:
						++m_failureCount;
						++m_failureCount;
						break;
					case DemandResult.TotalFailure:
						m_failureCount = int.MaxValue;
						break;
				}
				
				m_demandViewer.UpdateApprovalAndPatience(m_successCount, m_successesRequired, missingFailures);
				m_demandViewer.UpdateContinuePrompt(true);
				break;
		}
		
		m_talkResultState = newState;
		
		switch(m_talkResultState) {
			case TalkResultState.Intro:
				// Required successes start at demandGrantsRequired. A target character with a
				// non-empty prefix adds one required success and one starting failure.
				m_reputationCheckResult = m_source.GetReputationFor(m_target);
				m_successesRequired = m_talkCaptureable.demandGrantsRequired;
				
				Character targetAsCharacter = m_target as Character;
				if(targetAsCharacter != null && targetAsCharacter.prefix != string.Empty) {
					m_successesRequired = m_successesRequired + 1;
					m_failureCount = m_failureCount + 1;
				}
				
				int levelDifference = 0;
				if(targetAsCharacter != null && targetAsCharacter.attributes != null) {
					levelDifference = targetAsCharacter.attributes.displayLevel - Demon.player.attributes.displayLevel;
				}
				// Larger level gaps add more. For example, target level 14 and player level 6 give
				// a gap of 8: +1, then +1 (8 is at least 3), then +2 with one failure (8 is at
				// least 6), and the 9 and 12 thresholds are not reached, so the total is +4
				// successes and one failure.
				if(levelDifference > 1) {
					m_successesRequired = m_successesRequired + 1;
					
					if(levelDifference >= Demon.player.attributes.displayLevel / 2 && levelDifference > 2) {
						m_successesRequired = m_successesRequired + 1;
					}
					if(levelDifference >= Demon.player.attributes.displayLevel && levelDifference > 3) {
						m_successesRequired = m_successesRequired + 2;
						m_failureCount = m_failureCount + 1;
					}
					if(levelDifference >= Demon.player.attributes.displayLevel * 3 / 2 && levelDifference > 4) {
						m_successesRequired = m_successesRequired + 3;
						m_failureCount = m_failureCount + 1;
					}
					if(levelDifference >= Demon.player.attributes.displayLevel * 2 && levelDifference > 5) {
						m_successesRequired = m_successesRequired + 4;
						m_failureCount = m_failureCount + 1;
					}
				}
				
				// Caps the starting failures at the allowance, so these penalties alone never
				// exceed what Evaluation tolerates.
				if(m_failureCount > m_talkCaptureable.demandRejectionsAllowed) {
					m_failureCount = m_talkCaptureable.demandRejectionsAllowed;
				}
				
				// The scene's DemandViewer is found here and reused by every later state.
				m_demandViewer = UnityEngine.Object.FindObjectOfType(typeof(DemandViewer)) as DemandViewer;
				m_demandViewer.Show();
				m_demandViewer.UpdateApprovalAndPatience(0, m_successesRequired, missingFailures);
				m_demandViewer.UpdateSpeakers(m_target, m_source);
				// A gap of more than one level selects the weakling intro line.
				if(levelDifference <= 1) {
					m_demandViewer.UpdateMessages(m_target.personality.GetDialogueString(DialogueType.TalkIntro, null));
				} else {
					m_demandViewer.UpdateMessages(m_target.personality.GetDialogueString(DialogueType.TalkWeaklingIntro, null));
				}
				
				m_demandViewer.UpdateContinuePrompt(true);
				
				// Each waiting state creates a WaitRequest that calls ProcessWaitResult when the
				// player continues.
				m_waitRequest = WaitRequest.Initialize(ProcessWaitResult);
				break;
			case TalkResultState.ProcessDemand:
				m_demandViewer.UpdateContinuePrompt(false);
				break;
			case TalkResultState.ReportDemandResult:
				
				Color32 resultMessageColor = new Color32();
				string resultMessageString = string.Empty;
				switch(m_demand.GetResult()) {
					case DemandResult.Success:
						resultMessageColor = new Color32(64, 255, 64, 255);
						resultMessageString = "The demon seems to approve... (+1 Approval)";
						break;
					case DemandResult.CriticalSuccess:
						resultMessageColor = new Color32(0, 255, 0, 255);
						resultMessageString = "The demon seems to greatly approve... (+2 Approval)";
						break;
					case DemandResult.Failure:
						resultMessageColor = new Color32(255, 64, 64, 255);
						resultMessageString = "The demon seems angry... (-1 Patience)";
						break;
					case DemandResult.CriticalFailure:
						resultMessageColor = new Color32(255, 0, 0, 255);
						resultMessageString = "The demon seems very angry... (-2 Patience)";
						break;
					default:
						// Results with no message, such as total results, skip the report and go
						// straight to evaluation. The recursive call leaves from
						// ReportDemandResult, so the tally is not counted again, and the return
						// skips creating a wait.
						SetTalkResultState(TalkResultState.Evaluation);
						return;
				}
				
				m_demandViewer.UpdateMessages(resultMessageString, resultMessageColor);
				m_waitRequest = WaitRequest.Initialize(ProcessWaitResult);
				break;
			case TalkResultState.Outro:
				if(m_talkSuccessful) {
					// int.MaxValue marks a total success; the empty-deck and normal endings use
					// lines from the target's personality.
					if(m_successCount == int.MaxValue) {
						m_demandViewer.UpdateMessages("The demon is completely satisfied!", new Color32(0, 255, 0, 255));
					} else if(m_emptyDeck) {
						m_demandViewer.UpdateMessages(m_target.personality.GetDialogueString(DialogueType.TalkSuccessEmptyDeck, null), new Color32(0, 255, 0, 255));
					} else {
						m_demandViewer.UpdateMessages(m_target.personality.GetDialogueString(DialogueType.TalkSuccess, null), new Color32(0, 255, 0, 255));
					}
				} else {
					if(m_failureCount == int.MaxValue) {
						m_demandViewer.UpdateMessages("The demon is absolutely furious!", new Color32(255, 0, 0, 255));
					} else if(m_emptyDeck) {
						m_demandViewer.UpdateMessages(m_target.personality.GetDialogueString(DialogueType.TalkFailureEmptyDeck, null), new Color32(255, 0, 0, 255));
					} else {
						m_demandViewer.UpdateMessages(m_target.personality.GetDialogueString(DialogueType.TalkFailure, null), new Color32(255, 0, 0, 255));
					}
				}
				
				m_waitRequest = WaitRequest.Initialize(ProcessWaitResult);
				break;
			case TalkResultState.Complete:
				// Reports the outcome to the captureable and hides the viewer.
				m_talkCaptureable.ProcessTalkConclusion(m_talkSuccessful);
				
				m_demandViewer.Hide();
				break;
		}
	}
	
	protected Player m_source;
	protected Entity m_target;
	protected TalkCaptureable m_talkCaptureable = null;
	/// <summary>
	/// Set when no demand was valid; selects the empty-deck outro lines.
	/// </summary>
	protected bool m_emptyDeck;
	protected int m_failureCount;
	/// <summary>
	/// Shared with every demand through IsValid and Initialize.
	/// </summary>
	protected LinkedList<string> m_historyStrings = new LinkedList<string>();
	protected Demand m_demand = null;
	protected DemandViewer m_demandViewer = null;
	protected ReputationCheckResult m_reputationCheckResult;
	protected int m_successCount; // Not the number of repeat talks that have succeeded, but successful consecutive demand challenges in a single talk!
	protected int m_successesRequired;
	protected TalkResultState m_talkResultState = TalkResultState.None;
	protected bool m_talkSuccessful = false;
	protected WaitRequest m_waitRequest = null;
}
