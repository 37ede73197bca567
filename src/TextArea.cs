/*
 * Draws a grid of single-character letter sprites over a scaled background and writes text into it
 * through a cursor. Awake builds the grid and background from the serialized width, height and
 * scale and then hides it, so callers must call Show before text appears. Cells are stored row by
 * row at index x + y * width; row y sits at local height y * 0.5 * scale, and the cursor moves
 * from higher rows toward row 0. Every write uses the current text color and advances through
 * AdvanceCursor.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Text Area")]
public class TextArea : MonoBehaviour
{
	/// <summary>
	/// Local distance between neighbouring cells at scale 1, horizontal then vertical; it is
	/// multiplied by m_scale.
	/// </summary>
	public static readonly Vector2 k_characterSpacing = new Vector2(0.3f, 0.5f);

	public static readonly Color32 k_defaultTextColor = new Color32(224, 224, 224, 255);
	public static readonly Color32 k_disabledTextColor = new Color32(112, 112, 112, 255);
	public static readonly Color32 k_highlightTextColor = new Color32(255, 255, 0, 255);

	[SerializeField] protected int m_width = 0;
	[SerializeField] protected int m_height = 0;
	[SerializeField] protected bool m_addBackgroundBorder = false;
	
	protected TintedSprite m_background;
	[SerializeField] protected Color32 m_backgroundColor = new Color32(0, 0, 0, 255);
	[SerializeField] protected float m_backgroundSizePadding = 0.1f;
	[SerializeField] protected int m_scale = 1;
	
	protected IVector2 m_cursorPosition = new IVector2(0, 0);
	public IVector2 cursorPosition { get { return m_cursorPosition; } }

	protected IVector2 m_size = new IVector2(0, 0);
	/// <summary>
	/// Falls back to the serialized dimensions until Awake has filled m_size.
	/// </summary>
	public IVector2 size { get { if (m_size.x == 0 || m_size.y == 0) return new IVector2(m_width, m_height); return m_size; } }

	protected Color32 m_textColor = k_defaultTextColor;
	protected bool m_visible = true;
	
	protected List<TextSprite> m_foreground = new List<TextSprite>();

	/// <summary>
	/// Steps right within the row; from the last column it moves to column 0 of the row below, and
	/// below row 0 it wraps to the top row. Width 3, height 2: (2,0) goes to (0,1). Returns false
	/// only for an empty grid.
	/// </summary>
	public bool AdvanceCursor()
	{
		if (m_size.x <= 0 || m_size.y <= 0)
			return false;

		if (m_cursorPosition.x < m_size.x - 1)
		{
			++m_cursorPosition.x;
			return true;
		}

		if (m_cursorPosition.y > 0)
			--m_cursorPosition.y;
		else
			m_cursorPosition.y = m_size.y - 1;
		
		m_cursorPosition.x = 0;

		return true;
	}

	public void Awake()
	{
		m_size = new IVector2(m_width, m_height);

		// Width and height must both be at least 1, since the background sizing below reads the
		// first and last letters.
		m_foreground = new List<TextSprite>(m_size.x * m_size.y);

		for (int y = 0; y < m_size.y; y++)
		{
			for (int x = 0; x < m_size.x; x++)
			{
				GameObject newLetter = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Text/Letter"));

				newLetter.transform.parent = transform;
				newLetter.transform.localScale = new Vector3(m_scale, m_scale, 1);
				// Letters sit at local z -0.1 and the background at -0.01.
				newLetter.transform.localPosition = new Vector3(((float)x) * k_characterSpacing.x * m_scale, ((float)y) * k_characterSpacing.y * m_scale, -0.1f);
				
				TextSprite textSprite = newLetter.GetComponent<TextSprite>();
				
				textSprite.SetAtlasTileByASCII(0);
				textSprite.tint = m_textColor;

				m_foreground.Add(textSprite);
			}
		}

		GameObject newBackground = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Text/TextAreaBackground"));

		// The background spans the first and last cell centres plus one cell and the padding.
		// Width 10, height 2, scale 1: centres (0,0) and (2.7,0.5) give a scale of 3.1 by 1.1.
		Vector3 center = (m_foreground[0].transform.position + m_foreground[m_foreground.Count - 1].transform.position) / 2;
		Vector3 size = (m_foreground[0].transform.position - center);

		size.x = Mathf.Abs(size.x) * 2 + k_characterSpacing.x + m_backgroundSizePadding;
		size.y = Mathf.Abs(size.y) * 2 + k_characterSpacing.y + m_backgroundSizePadding;
		size.z = 1;
		newBackground.transform.localScale = size;

		// Unity's parent setter keeps the world transform, so the scale set above stays in world
		// units.
		newBackground.transform.parent = transform;
		newBackground.transform.localPosition = (m_foreground[0].transform.localPosition + m_foreground[m_foreground.Count - 1].transform.localPosition) / 2;
		newBackground.transform.localPosition = new Vector3(newBackground.transform.localPosition.x, newBackground.transform.localPosition.y, -0.01f);

		m_background = newBackground.GetComponent<TintedSprite>();
		m_background.tint = m_backgroundColor;

		// The border becomes a child of the background, so Hide and Show reach it through the
		// background's children.
		if (m_addBackgroundBorder)
			UiUtility.AddBackgroundBorder(m_background.gameObject, false, false);

		// start life hidden
		Hide();
	}

	// different from MoveCursor, this sets all letters to be empty
	public void Clear()
	{
		foreach (TextSprite letter in m_foreground)
			letter.SetAtlasTileByASCII(0);

		MoveCursor(new IVector2(0, 0));
	}

	public Vector3 GetPositionOf(IVector2 position)
	{
		// Out-of-range cells return the world origin.
		if (position.x >= 0 && position.x < m_size.x && position.y >= 0 && position.y < m_size.y)
			return m_foreground[position.x + position.y * m_size.x].transform.position;

		return new Vector3(0, 0, 0);
	}

	public void Hide()
	{
		// Repeated calls do nothing; the flag starts true so the Hide in Awake runs.
		if (!m_visible)
			return;

		foreach (TextSprite letter in m_foreground)
			letter.GetComponent<Renderer>().enabled = false;

		m_background.GetComponent<Renderer>().enabled = false;

		// hide any sprites in the border
		foreach (Transform child in m_background.transform)
		{
			if (child.GetComponent<Renderer>() != null)
				child.GetComponent<Renderer>().enabled = false;
		}

		m_visible = false;
	}

	public bool MoveCursor(IVector2 newPosition)
	{
		// Out-of-range positions are rejected and leave the cursor where it was.
		if (newPosition.x < 0 || newPosition.x >= m_size.x || newPosition.y < 0 || newPosition.y >= m_size.y)
			return false;

		m_cursorPosition = newPosition;

		return true;
	}

	public void NewLine(bool onlyIfCurrentHasText = false)
	{
		if (onlyIfCurrentHasText)
		{
			bool hasData = false;

			for (int x = 0; x < m_size.x; x++)
			{
				// Cells whose last set code is 0 (cleared) or 32 (space) count as empty.
				if (m_foreground[x + cursorPosition.y * m_size.x].lastIndexSet != 0 && m_foreground[x + cursorPosition.y * m_size.x].lastIndexSet != 32)
				{
					hasData = true;
					break;
				}
			}

			if (!hasData)
				return;
		}

		--m_cursorPosition.y;

		// On row 0 the cursor stays on that row and keeps its column; otherwise it returns to
		// column 0.
		if (m_cursorPosition.y < 0)
			m_cursorPosition.y = 0;
		else
			m_cursorPosition.x = 0;
	}

	public void SetBackgroundColor(Color32 newColor)
	{
		m_background.tint = newColor;
	}

	public void SetTextColor(Color32 newColor)
	{
		// Affects only later writes; cells already written keep their tint.
		m_textColor = newColor;
	}

	public void Show()
	{
		if (m_visible)
			return;

		foreach (TextSprite letter in m_foreground)
			letter.GetComponent<Renderer>().enabled = true;

		m_background.GetComponent<Renderer>().enabled = true;

		// show any sprites in the border
		foreach (Transform child in m_background.transform)
		{
			if (child.GetComponent<Renderer>() != null)
				child.GetComponent<Renderer>().enabled = true;
		}

		m_visible = true;
	}

	// writes one char and advances the cursor
	public void Write(char letter)
	{
		// Writing past the last cell of row 0 wraps to the top row and overwrites it.
		m_foreground[m_cursorPosition.x + m_cursorPosition.y * m_size.x].SetAtlasTileByASCII(letter);
		m_foreground[m_cursorPosition.x + m_cursorPosition.y * m_size.x].tint = m_textColor;
		
		AdvanceCursor();
	}

	// writes each char in turn, advancing the cursor after each
	public void Write(string contents)
	{
		foreach (char letter in contents)
		{
			m_foreground[m_cursorPosition.x + m_cursorPosition.y * m_size.x].SetAtlasTileByASCII(letter);
			m_foreground[m_cursorPosition.x + m_cursorPosition.y * m_size.x].tint = m_textColor;

			AdvanceCursor();
		}
	}

	public void WriteAndFill(string contents)
	{
		int length = contents.Length;

		// Pads with spaces to the row end so leftover text is overwritten: width 10, cursor x 2
		// and "abc" add 5 spaces. Text that reaches the row end is written unpadded.
		if (m_cursorPosition.x + length >= m_size.x)
			Write(contents);
		else
			Write(contents + new string(' ', m_size.x - (m_cursorPosition.x + length)));
	}
	
	public void WriteAndWrap(string contents)
	{
		// Wraps to the columns right of the cursor, starting each line in the original column one
		// row down; at row 0 that move is rejected and the next line continues from where the
		// previous write left the cursor.
		List<string> lines = GrammarUtility.WordWrap(contents, m_size.x - m_cursorPosition.x);

		int startingX = m_cursorPosition.x;

		foreach (string line in lines)
		{
			int startingY = m_cursorPosition.y;

			Write(line);

			MoveCursor(new IVector2(startingX, startingY - 1));
		}
	}

	// convenience helpers
	public bool WriteIfRoomOnThisLine(string contents)
	{
		if (contents.Length <= (m_size.x - m_cursorPosition.x))
		{
			Write(contents);
			return true;
		}

		return false;
	}

	public bool WriteAndCenter(string contents)
	{
		// Room is checked from the cursor, but the start column is centred over the whole row plus
		// one: width 20 and "hello" start at column 8.
		if (contents.Length <= (m_size.x - m_cursorPosition.x))
		{
			MoveCursor(new IVector2((m_size.x - contents.Length) / 2 + 1, m_cursorPosition.y));
			Write(contents);
			return true;
		}

		return false;
	}
}
