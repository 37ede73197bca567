/*
 * Cursor drawn at z -15 whose mode is shown only through the tint of the TintedSprite fetched in
 * Awake. That means Awake must run before SetMode.
 */
using UnityEngine;

[AddComponentMenu("UI/Widget/Target Cursor")]
public class TargetCursor : MapWidget
{
	protected TargetCursorMode m_mode;
	protected TintedSprite m_tintedSprite;
	protected override float drawHeight { get { return -15; } }

	public void Awake()
	{
		m_tintedSprite = GetComponent<TintedSprite>();
	}

	public void SetMode(TargetCursorMode newMode)
	{
		// A call with the current mode returns early and leaves the tint as it is.
		if (m_mode == newMode)
		{
			return;
		}
		m_mode = newMode;

		switch (m_mode)
		{
		case TargetCursorMode.Normal:
			m_tintedSprite.tint = new Color32(255, 255, 255, 255);
			break;
		case TargetCursorMode.Invalid:
			m_tintedSprite.tint = new Color32(255, 0, 0, 255);
			break;
		// Hidden keeps the object in place but makes it fully transparent.
		case TargetCursorMode.Hidden:
			m_tintedSprite.tint = new Color32(0, 0, 0, 0);
			break;
		}
	}
}
