/*
 * Base for objects placed in the dungeon that can be stepped on and interacted with. m_collision
 * drives both collision and solid, and the uid is stored so it survives save and load. OnStep
 * posts a tutorial prompt, then calls the _OnStep hook. Visibility keeps remembered objects drawn
 * but dimmed.
 */
using UnityEngine;

public abstract class Interactable : Entity {
	public override bool collision { get { return m_collision; } }
	public abstract string dangerMessage { get; }
	/// <summary>
	/// Uses the name with "(Clone)" removed but, unlike messageName, not lowercased.
	/// </summary>
	public override string description { get { return InteractableDescriptions.GetInteractableDescription( name.Replace( "(Clone)", string.Empty ) ); } }
	protected override float drawHeight { get { return -5f; } }
	public abstract bool knownDanger { get; }
	protected virtual string onStepMessage { get { return "interact with the " + messageName + "."; } }
	public override bool solid { get { return m_collision; } }
	public override int uid { get { return m_uid; } set { m_uid = value; } }
	
	protected bool m_collision;
	private int m_uid = -1;
	
	/// <summary>
	/// The prompt wording changes only when knownDanger is true; _OnStep always runs afterwards.
	/// </summary>
	public void OnStep() {
		if ( knownDanger ) {
			MessageLog.AddMessageAndAcknowledge( "There is a " + messageName + " (that you know to be dangerous) here. You can press 'g' to " + onStepMessage, MessageColor.Tutorial, false );
		} else {
			MessageLog.AddMessageAndAcknowledge( "There is a " + messageName + " here. You can press 'g' to " + onStepMessage, MessageColor.Tutorial, false );
		}
		_OnStep();
	}
	protected virtual void _OnStep() {}
	public abstract void OnInteract();
	
	public override void SetVisibilityLevel( VisibilityLevel visibilityLevel ) {
		switch ( visibilityLevel ) {
			case VisibilityLevel.OutOfSight:
				GetComponent<Renderer>().enabled = false;
				foreach ( Transform childTransform in transform ) {
					if ( childTransform.GetComponent<Renderer>() != null ) {
						childTransform.GetComponent<Renderer>().enabled = false;
					}
				}
				break;
			// Unlike the base class, Remembered keeps the root drawn and scales its stored tint by
			// 3/16 (0.1875) while hiding children; InSight then restores the stored tint.
			case VisibilityLevel.Remembered:
				GetComponent<Renderer>().enabled = true;
				TintedSprite tintedSprite = GetComponent<TintedSprite>();
				if ( tintedSprite != null ) {
					tintedSprite.ApplyStoredTintWithModifier( 3f / 16 );
				}
				foreach ( Transform childTransform in transform ) {
					if ( childTransform.GetComponent<Renderer>() != null ) {
						childTransform.GetComponent<Renderer>().enabled = false;
					}
				}
				break;
			case VisibilityLevel.InSight:
				GetComponent<Renderer>().enabled = true;
				TintedSprite tintedSprite1 = GetComponent<TintedSprite>();
				if ( tintedSprite1 != null ) {
					tintedSprite1.ResetToStoredTint();
				}
				foreach ( Transform childTransform in transform ) {
					if ( childTransform.GetComponent<Renderer>() != null ) {
						childTransform.GetComponent<Renderer>().enabled = true;
					}
				}
				break;
		}
	}
}
