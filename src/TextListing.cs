/*
 * Listing that shows one string, in a fixed or pulsing color, on row 0 of the base class's text
 * area, and ties its mouse receiver to the enabled flag.
 */
using UnityEngine;

[AddComponentMenu("UI/Text Listing")]
public class TextListing : Listing
{
	protected string m_text;
	protected bool m_pulsingColor;

	[SerializeField] protected bool m_showText = true;
	protected Color32 m_color = TextArea.k_defaultTextColor;

	public void Assign(string text, Color32 color, bool pulsingColor)
	{
		// Clears only when the text changes; nothing is redrawn until UpdateDisplay runs.
		if (m_textArea != null && m_text != text)
			Clear();

		m_text = text;
		m_color = color;
		m_pulsingColor = pulsingColor;

		ResizeMouseReceiver();
	}

	protected int AddText(int startX)
	{
		m_textArea.MoveCursor(new IVector2(startX, 0));

		// A pulsing color is sampled once per call, so it changes only as AddText runs again.
		if (!m_pulsingColor)
			m_textArea.SetTextColor(m_color);
		else
			m_textArea.SetTextColor(ColorUtility.FadeColorInAndOut(m_color, 1f, 0f, 1f));

		m_textArea.Write(m_text + ' ');
		// Returns the column after the text and its trailing space.
		return startX + m_text.Length + 1;
	}

	public override void Clear()
	{
		m_text = string.Empty;
		m_textArea.Clear();
	}

	public override void Disable()
	{
		m_mouseReceiver.Disable();
		m_enabled = false;
	}

	public override void Enable()
	{
		m_mouseReceiver.Enable();
		m_enabled = true;
	}

	public override void Hide()
	{
		m_textArea.Hide();
		m_mouseReceiver.Disable();
	}

	public override void Show()
	{
		m_textArea.Show();
		if (m_enabled)
			m_mouseReceiver.Enable();
	}

	public override void UpdateDisplay()
	{
		int position = 0;

		if (m_showText)
			position = AddText(position);
	}
}
