/*
 * Base for pickup objects. An item never collides or blocks. Its description and uid are stored
 * per instance. Remembered items stay drawn but dimmed, and an ignored flag is kept for callers.
 */
using UnityEngine;

public abstract class Item : Entity {
	public override bool collision { get { return false; } }
	public override string description { get { return m_description; } }
	protected override float drawHeight { get { return -6f; } }
	public bool ignored { get { return m_ignored; } set { m_ignored = value; } }
	public override bool solid { get { return false; } }
	public override int uid { get { return m_uid; } set { m_uid = value; } }
	
	protected bool m_ignored;
	[SerializeField] protected string m_description = string.Empty;
	private int m_uid = -1;
	
	/// <summary>
	/// Remembered draws only the root, with its stored tint scaled by 3/16, and hides the direct
	/// children; InSight restores the tint and shows them all.
	/// </summary>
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
