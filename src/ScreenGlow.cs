/*
 * Shows a tinted glow sprite while visible and recolours it every frame from the screen-glow
 * options. SetColor only takes effect while visible, and Hide resets the colour, so after Show
 * nothing appears until SetColor is called.
 */
using UnityEngine;

[AddComponentMenu("UI/Screen Glow")]
public class ScreenGlow : MonoBehaviour {
	// instant refrences
	protected TintedSprite m_tintedSprite;

	// runtime status
	protected bool m_visible;

	// constants
	protected byte k_glowAlpha = 240;
	protected float k_glowPulseFrequency = 0.33f;

	// runtime data
	protected Color32 m_glowColor = new Color32(0, 0, 0, 0);

	public void Awake() {
		m_tintedSprite = GetComponent<TintedSprite>();
	}

	public void Hide() {
		m_glowColor = new Color32(0, 0, 0, 0);
		m_tintedSprite.tint = m_glowColor;
		GetComponent<Renderer>().enabled = false;
		m_visible = false;
	}

	public void Show() {
		GetComponent<Renderer>().enabled = true;
		m_visible = true;
	}

	public void SetColor(Color32 newColor) {
		if (m_visible) {
			// The caller's alpha is dropped and always replaced with k_glowAlpha (240).
			m_glowColor = new Color32(newColor.r, newColor.g, newColor.b, k_glowAlpha);
		}
	}

	public void Update() {
		if (m_visible) {
			// Pulsing takes precedence over constant; with neither option set, the glow is fully
			// transparent but the renderer stays on.
			if (OptionManager.screenGlow.pulsing) {
				m_tintedSprite.tint = ColorUtility.FadeColorInAndOut(m_glowColor, k_glowPulseFrequency, 0.75f, 1f);
			}
			else if (OptionManager.screenGlow.constant) {
				m_tintedSprite.tint = m_glowColor;
			}
			else {
				m_tintedSprite.tint = new Color(0, 0, 0, 0);
			}
		}
	}
}
