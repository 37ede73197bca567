/*
 * Base for per-entity link conditions: the instance that Demon.player.captureTarget points at is
 * the link in progress. Begin ends any other link, records itself, updates the indicator and then
 * calls the subclass hook _Begin. End either passes a CaptureResult to Demon.InterruptResult or
 * applies distrust, the enemy faction and the penalties, then clears the target and calls _End.
 * Shared blockers run before the subclass's _valid, and shared ability rules run before
 * _EvaluateAbilityUse and _ProcessAbilityUse. WriteStatusTo renders validity plus the subclass's
 * success, failure and note strings into a text area.
 */
using UnityEngine;
using System.Collections.Generic;

// Represents a linking condition that must be fulfilled while a link with this entity is in progress.
public abstract class Captureable : EntityComponent {
	public virtual bool alwaysPassEvents {
		get {
			return false;
		}
	}
	/// <summary>
	/// With the default false, any portal ability used by the player breaks or forbids the link.
	/// </summary>
	public virtual bool canLeaveLevel {
		get {
			return false;
		}
	}
	public CaptureRequirement failedRequirement {
		get {
			return m_failedRequirement;
		}
	}
	public virtual bool forbidSummoning {
		get {
			return false;
		}
	}
	/// <summary>
	/// False when there are no penalties; true as soon as any one of them reports itself serious.
	/// </summary>
	public bool hasSeriousPenalty {
		get {
			foreach(CapturePenalty penalty in m_penalties) {
				if(penalty.IsSerious()) {
					return true;
				}
			}
			return false;
		}
	}
	public bool inProgress {
		get {
			// Since it compares with a single player field, at most one captureable can be in
			// progress at a time.
			return Demon.player.captureTarget == this;
		}
	}
	public CaptureValidityResult valid {
		get {
			// Checks run in a fixed order and the first failure wins: distrust, serving another
			// summoner, not a Character or already owned, extra requirements, then the subclass's
			// _valid.
			if(entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Distrust)) {
				return CaptureValidityResult.Distrust;
			}
			if(entity.aiController != null && entity.aiController.leader != null && entity.aiController.leader is Summoner && entity.aiController.leader != Demon.player) {
				return CaptureValidityResult.OtherSummoner;
			}
			if(!(entity is Character) || Demon.player.StableContains(entity as Character)) {
				return CaptureValidityResult.AlreadyHave;
			}
			foreach(CaptureRequirement extraRequirement in m_extraRequirements) {
				if(!extraRequirement.IsRequirementMet()) {
					// Records the failing requirement for WriteStatusTo to print; it is not
					// cleared when a later evaluation passes.
					m_failedRequirement = extraRequirement;
					return CaptureValidityResult.ExtraRequirementFailed;
				}
			}
			return _valid;
		}
	}
	protected virtual CaptureValidityResult _valid {
		get {
			return CaptureValidityResult.NoProblem;
		}
	}

	// Runtime function -- Called when this is selected.
	public void Begin() {
		if(Demon.player.captureTarget != null) {
			// Ending the previous link as a failure applies its distrust and penalties before this
			// one starts.
			Demon.player.captureTarget.End(false);
		}

		// Set before UpdateIndicator and _Begin so both already see this link as in progress.
		Demon.player.captureTarget = this;
		UpdateIndicator();
		_Begin();
	}
	public virtual void _Begin() {
	}

	// Runtime function -- Called when linking succeeds or fails.
	public void End(bool successful) {
		if(successful) {
			if(entity.enchantable != null && entity.enchantable.HasEnchantment(EnchantmentType.Heroism)) {
				Demon.InterruptResult(new DisenchantResult(entity, entity, EnchantmentType.Heroism));
			}
			Demon.InterruptResult(new CaptureResult(Demon.player, entity as Character, true));
		}
		else {
			MessageLog.AddMessage(GrammarUtility.CreateActionMessage(Demon.player, entity, "fail to link with", "!", string.Empty, string.Empty), MessageColor.Warning, false);
			// The Distrust enchantment added here makes valid report Distrust while the
			// enchantment remains.
			Demon.InterruptResult(new EnchantResult(Demon.player, entity, -1, EnchantmentType.Distrust));
			entity.faction = Faction.Enemy;

			foreach(CapturePenalty penalty in m_penalties) {
				penalty.ApplyPenalty(entity);
			}
		}

		// Cleared before UpdateIndicator and _End, so the indicator drops its link state.
		Demon.player.captureTarget = null;
		Demon.player.playerController.UpdateAllySightIndicators();
		UpdateIndicator();
		_End(successful);
	}

	public virtual void _End(bool successful) {
	}

	// Runtime method -- Called before the player performs their actual selected action.
	public CaptureAbilityEvaluationResult FullyEvaluateAbilityUse(ActiveAbility ability, Entity source, LinkedList<IVector2> possibleTargetPositions) {
		// Results compare by enum order. The first position's result is taken as is, but a later
		// position that raises the maximum yields AimRisk instead: [NoProblem, CertainViolation]
		// gives AimRisk, [CertainViolation, NoProblem] gives CertainViolation, and an empty list
		// gives NoProblem.
		CaptureAbilityEvaluationResult highestResult = CaptureAbilityEvaluationResult.NoProblem;
		bool firstCheck = true;
		foreach(IVector2 targetPosition in possibleTargetPositions) {
			CaptureAbilityEvaluationResult currentResult = EvaluateAbilityUse(ability, source, targetPosition, ability.GetTargetEntities(source, targetPosition));
			if(currentResult > highestResult) {
				if(firstCheck == true) {
					highestResult = currentResult;
				}
				else {
					highestResult = CaptureAbilityEvaluationResult.AimRisk;
				}
			}
			firstCheck = false;
		}
		return highestResult;
	}

	public CaptureAbilityEvaluationResult EvaluateAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, Entity targetEntity) {
		// Wraps the single target so that both overloads share one evaluation path.
		LinkedList<Entity> targetEntities = new LinkedList<Entity>();
		targetEntities.AddLast(targetEntity);
		return EvaluateAbilityUse(ability, source, targetPosition, targetEntities);
	}
	public CaptureAbilityEvaluationResult EvaluateAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities) {
		// These shared rules return CertainViolation before the subclass is consulted, so no
		// subclass can override them.
		if(source is Player && ability.HasEffectOfType<LinkEffect>()) {
			return CaptureAbilityEvaluationResult.CertainViolation;
		}
		if(!canLeaveLevel && source is Player && ability.HasEffectOfType<PortalEffect>()) {
			return CaptureAbilityEvaluationResult.CertainViolation;
		}
		if(forbidSummoning && source == Demon.player && ability is SummonAbility) {
			return CaptureAbilityEvaluationResult.CertainViolation;
		}
		return _EvaluateAbilityUse(ability, source, targetPosition, targetEntities);
	}
	public abstract CaptureAbilityEvaluationResult _EvaluateAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities);

	// Runtime method -- Called after ability usage and potentially negates capture condition.
	public void ProcessAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities) {
		// Link and portal use by the player end the link outright, without calling the subclass
		// hook.
		if(source is Player && ability.HasEffectOfType<LinkEffect>()) {
			End(false);
			return;
		}
		if(!canLeaveLevel && source is Player && ability.HasEffectOfType<PortalEffect>()) {
			End(false);
			return;
		}
		_ProcessAbilityUse(ability, source, targetPosition, targetEntities);
	}
	public abstract void _ProcessAbilityUse(ActiveAbility ability, Entity source, IVector2 targetPosition, LinkedList<Entity> targetEntities);

	public abstract void ProcessTick();

	public virtual void ReactTo(ReactionType reactionType, Entity source, Entity target) {
	}

	// Runtime method -- Called on game boot after a save file has been loaded.
	public virtual void Relink(Dictionary<int, Entity> linkData) {
	}

	// Runtime method -- Creates or updates the capture indicator to reflect the current link state.
	public void UpdateIndicator() {
		bool inProgress = Demon.player.captureTarget == this;
		// An existing child indicator is reused; a new one is created only when there is a state
		// worth showing.
		CaptureTargetIndicator indicator = GetComponentInChildren<CaptureTargetIndicator>();
		Summoner ourLeader = AiController.GetLeaderOf(entity.aiController) as Summoner;
		if(indicator != null) {
			if(inProgress) {
				indicator.SetState(CaptureTargetIndicator.CaptureTargetIndicatorState.Link);
			}
			else if(ourLeader != null && !(ourLeader is Player)) {
				indicator.SetState(CaptureTargetIndicator.CaptureTargetIndicatorState.EnemySummonerAlly);
			}
			else {
				indicator.SetState(CaptureTargetIndicator.CaptureTargetIndicatorState.NoLink);
			}
		}
		else if(inProgress || (ourLeader != null && !(ourLeader is Player))) {
			CaptureTargetIndicator newIndicator = ((GameObject) Instantiate(Resources.Load("Prefabs/UI/Entity/CaptureTargetIndicator"))).GetComponent<CaptureTargetIndicator>();
			Vector3 indicatorWorldPosition = transform.position;
			// The indicator sits 0.5 lower on z than the entity, and parenting keeps it following
			// the entity.
			indicatorWorldPosition.z -= 0.5f;

			newIndicator.transform.position = indicatorWorldPosition;
			newIndicator.transform.parent = transform;
			if(inProgress) {
				newIndicator.SetState(CaptureTargetIndicator.CaptureTargetIndicatorState.Link);
			}
			else {
				newIndicator.SetState(CaptureTargetIndicator.CaptureTargetIndicatorState.EnemySummonerAlly);
			}

			// Match the indicator's renderer visibility to our own renderer.
			newIndicator.GetComponent<Renderer>().enabled = GetComponent<Renderer>().enabled;
		}
	}

	public void WriteStatusTo(TextArea textArea) {
		CaptureValidityResult validity = CaptureValidityResult.NoProblem;

		// The link in progress always displays as NoProblem, without re-running valid.
		if(Demon.player.captureTarget != this) {
			validity = this.valid;
		}
		// Rows are fixed by index: the header goes at size.y - 1 and "Success:" at size.y - 4.
		// With size.y = 20 that is rows 19 and 16, and the lists then fill downward from row 15.
		textArea.MoveCursor(new IVector2(0, textArea.size.y - 1));
		if(validity == CaptureValidityResult.NoProblem) {
			if(DemonReference.IsInActiveCodex(entity as Character)) {
				textArea.SetTextColor(new Color32(64, 255, 64, 255));
				textArea.WriteAndFill("Link Target: ");
			}
			else {
				textArea.SetTextColor(new Color32(64, 255, 64, 255));
				textArea.Write("Link Target ");
				textArea.SetTextColor(TextArea.k_defaultTextColor);
				textArea.Write("(");
				textArea.SetTextColor(TextArea.k_highlightTextColor);
				textArea.Write("New!");
				textArea.SetTextColor(TextArea.k_defaultTextColor);
				textArea.Write(")");
				textArea.SetTextColor(new Color32(64, 255, 64, 255));
				textArea.WriteAndFill(": ");
			}
		}
		else {
			textArea.SetTextColor(new Color32(192, 64, 64, 255));
			switch(validity) {
				case CaptureValidityResult.NoLongerPossible:
					textArea.WriteAndFill("Link no longer possible.");
					break;
				case CaptureValidityResult.AlreadyHave:
					if(Demon.player.StableContains(entity as Character)) {
						textArea.WriteAndFill("This demon is already your ally.");
					}
					else {
						textArea.WriteAndFill("You already have one of this demon.");
					}
					break;
				case CaptureValidityResult.Distrust:
					textArea.WriteAndFill("The demon is unwilling to link.");
					break;
				case CaptureValidityResult.OtherSummoner:
					textArea.WriteAndFill("This demon serves " + GrammarUtility.Capitalize(entity.aiController.leader.messageName) + "!");
					break;
				case CaptureValidityResult.PlayerCannotTalk:
					textArea.WriteAndFill("You are in no condition to talk!");
					break;
				case CaptureValidityResult.TargetCannotTalk:
					textArea.WriteAndFill("Target is in no condition to talk!");
					break;
				case CaptureValidityResult.ExtraRequirementFailed:
					textArea.WriteAndFill(m_failedRequirement.GenerateLinkImpossibleString());
					break;
			}
		}

		textArea.MoveCursor(new IVector2(0, textArea.size.y - 4));
		if(validity == CaptureValidityResult.NoProblem) {
			textArea.SetTextColor(new Color32(64, 64, 255, 255));
		}
		else {
			textArea.SetTextColor(new Color32(32, 32, 128, 255));
		}
		textArea.WriteAndFill("Success:");

		// rowsWritten is the next free row index and drops by one after every written line.
		int rowsWritten = textArea.size.y - 5;
		if(validity == CaptureValidityResult.NoProblem) {
			textArea.SetTextColor(TextArea.k_defaultTextColor);
		}
		else {
			textArea.SetTextColor(TextArea.k_disabledTextColor);
		}
		foreach(string successString in GetSuccessStrings()) {
			textArea.MoveCursor(new IVector2(0, rowsWritten));
			textArea.WriteAndFill(successString);
			--rowsWritten;
		}

		textArea.MoveCursor(new IVector2(0, rowsWritten));
		if(validity == CaptureValidityResult.NoProblem) {
			textArea.SetTextColor(new Color32(255, 64, 64, 255));
		}
		else {
			textArea.SetTextColor(new Color32(128, 32, 32, 255));
		}
		textArea.WriteAndFill("Failure:");
		--rowsWritten;
		if(validity == CaptureValidityResult.NoProblem) {
			textArea.SetTextColor(TextArea.k_defaultTextColor);
		}
		else {
			textArea.SetTextColor(TextArea.k_disabledTextColor);
		}
		foreach(string failureString in GetFailureStrings()) {
			textArea.MoveCursor(new IVector2(0, rowsWritten));
			textArea.WriteAndFill(failureString);
			--rowsWritten;
		}

		LinkedList<string> notesList = GetNotesStrings();
		// Notes from extra requirements and penalties are appended after the subclass's own notes.
		foreach(CaptureRequirement extraRequirement in m_extraRequirements) {
			LinkedList<string> extraNotes = extraRequirement.GenerateNotesStrings();
			foreach(string extraNote in extraNotes) {
				notesList.AddLast(extraNote);
			}
		}
		foreach(CapturePenalty penalty in m_penalties) {
			LinkedList<string> penaltyNotes = penalty.GenerateNotesStrings();
			foreach(string penaltyNote in penaltyNotes) {
				notesList.AddLast(penaltyNote);
			}
		}

		if(notesList.Count > 0) {
			textArea.MoveCursor(new IVector2(0, rowsWritten));
			if(validity == CaptureValidityResult.NoProblem) {
				textArea.SetTextColor(new Color32(255, 255, 64, 255));
			}
			else {
				textArea.SetTextColor(new Color32(128, 128, 32, 255));
			}
			textArea.WriteAndFill("Notes:");
			--rowsWritten;
			if(validity == CaptureValidityResult.NoProblem) {
				textArea.SetTextColor(TextArea.k_defaultTextColor);
			}
			else {
				textArea.SetTextColor(TextArea.k_disabledTextColor);
			}
			foreach(string notesString in notesList) {
				textArea.MoveCursor(new IVector2(0, rowsWritten));
				textArea.WriteAndFill(notesString);
				--rowsWritten;
			}
		}
		// Clear remainder if text is too small to fit all.
		for(;rowsWritten >= 0; --rowsWritten) {
			// Every row from rowsWritten down to 0 is blanked, so lines left over from a longer
			// earlier status disappear.
			textArea.MoveCursor(new IVector2(0, rowsWritten));
			textArea.WriteAndFill(string.Empty);
		}
	}

	protected abstract LinkedList<string> GetFailureStrings();
	protected abstract LinkedList<string> GetNotesStrings();
	protected abstract LinkedList<string> GetSuccessStrings();

	public static readonly LinkedList<CaptureValidityResult> k_resolvableFailures = new LinkedList<CaptureValidityResult>(new CaptureValidityResult[] {
		CaptureValidityResult.PlayerCannotTalk,
		CaptureValidityResult.TargetCannotTalk,
		CaptureValidityResult.ExtraRequirementFailed
	});
	public const string k_continuingStringHeader = "   ";
	/// <summary>
	/// Prefix that starts a new bullet in the subclass strings; k_continuingStringHeader indents a
	/// continuation line.
	/// </summary>
	public const string k_newStringHeader = " - ";

	[SerializeField]
	protected List<CaptureRequirement> m_extraRequirements = new List<CaptureRequirement>();
	[SerializeField]
	protected List<CapturePenalty> m_penalties = new List<CapturePenalty>();

	/// <summary>
	/// Last requirement that failed in valid, read by WriteStatusTo for the ExtraRequirementFailed
	/// message.
	/// </summary>
	protected CaptureRequirement m_failedRequirement = null;
}
