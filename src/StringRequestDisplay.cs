/*
 * Shows and hides a panel for a text request: a background with its child renderers plus three
 * text areas for the request, the typed input and the instructions. Callers fill the areas through
 * the Set methods, which redraw each area from scratch, while m_isVisible keeps Show and Hide from
 * repeating work.
 */
using UnityEngine;

[AddComponentMenu("UI/String Request Display")]
public class StringRequestDisplay : MonoBehaviour {
	// references
	[SerializeField] protected GameObject m_background = null;
	[SerializeField] protected TextArea m_requestTextArea = null;
	[SerializeField] protected TextArea m_inputTextArea = null;
	[SerializeField] protected TextArea m_instructionsTextArea = null;

	// runtime status
	protected bool m_isVisible;

	// runtime data
	protected StringRequest m_stringRequest;

	// C# properties
	public bool isVisible => m_isVisible;

	/// <summary>
	/// Only the background renderers are turned off here; the text areas are left alone and
	/// m_isVisible starts false, so the first Show goes through.
	/// </summary>
	public void Awake () {
		m_background.GetComponent<Renderer>().enabled = false;
		foreach (Transform child in m_background.transform) {
			if (child.GetComponent<Renderer>() != null) {
				child.GetComponent<Renderer>().enabled = false;
			}
		}
	}

	public void Hide () {
		if (m_isVisible) {
			m_background.GetComponent<Renderer>().enabled = false;
			// Iterating a Transform visits only direct children, so deeper descendants keep their
			// renderer state.
			foreach (Transform child in m_background.transform) {
				if (child.GetComponent<Renderer>() != null) {
					child.GetComponent<Renderer>().enabled = false;
				}
			}
			m_requestTextArea.Hide();
			m_inputTextArea.Hide();
			m_instructionsTextArea.Hide();
			m_isVisible = false;
		}
	}

	public void Show () {
		if (!m_isVisible) {
			m_background.GetComponent<Renderer>().enabled = true;
			foreach (Transform child in m_background.transform) {
				if (child.GetComponent<Renderer>() != null) {
					child.GetComponent<Renderer>().enabled = true;
				}
			}
			m_requestTextArea.Show();
			m_inputTextArea.Show();
			m_instructionsTextArea.Show();
			m_isVisible = true;
		}
	}

	public void SetRequestText (string text) {
		m_requestTextArea.Clear();
		m_requestTextArea.SetTextColor(TextArea.k_highlightTextColor);
		m_requestTextArea.WriteAndCenter(text);
	}

	public void SetInputText (string text, Color32 color, bool showCursor) {
		m_inputTextArea.Clear();
		m_inputTextArea.SetTextColor(color);
		m_inputTextArea.WriteAndCenter(text);
		// The underscore is written right after the centred text, acting as a cursor at the end of
		// the input.
		if (showCursor) {
			m_inputTextArea.Write('_');
		}
	}

	public void SetInstructionsText (string text, Color32 color) {
		m_instructionsTextArea.Clear();
		// The caller's coloured text goes at cursor position (0, 1), then the fixed key hint is
		// written at (0, 0) in the highlight colour.
		m_instructionsTextArea.MoveCursor(new IVector2(0, 1));
		m_instructionsTextArea.SetTextColor(color);
		m_instructionsTextArea.WriteAndCenter(text);
		m_instructionsTextArea.MoveCursor(new IVector2(0, 0));
		m_instructionsTextArea.SetTextColor(TextArea.k_highlightTextColor);
		m_instructionsTextArea.WriteAndCenter("Enter: Confirm     Escape: Go Back");
	}
}
