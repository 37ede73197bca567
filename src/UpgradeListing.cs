/*
 * Shows one upgrade as a single text row of optional columns: a prefix label, an icon slot, the
 * name and the cost. UpdateDisplay writes the enabled columns left to right, each Add method
 * returning the next start column, and GenerateHeader builds a heading with the same widths. The
 * enabled flag only picks the text color for the next redraw, and hovering sends the upgrade to
 * the tooltip found in _Awake.
 */
using UnityEngine;

[AddComponentMenu("UI/Upgrade Listing")]
public class UpgradeListing : Listing
{
	[SerializeField] protected string m_prefixHeading = string.Empty;
	[SerializeField] protected bool m_showUpgradeIcon = true;
	[SerializeField] protected bool m_showName = true;
	[SerializeField] protected bool m_showUpgradeCost = true;

	/// <summary>
	/// Width of the prefix column; 0 leaves the column out of the row and the header.
	/// </summary>
	[SerializeField] protected int m_prefixSize = 0;

	protected Upgrade m_upgrade;
	protected string m_prefix = string.Empty;

	protected Icon m_upgradeIcon;
	protected Tooltip m_tooltip;

	protected override void _Awake()
	{
		m_upgradeIcon = GetComponentInChildren<Icon>();
		m_tooltip = FindObjectOfType(typeof(Tooltip)) as Tooltip;
	}

	public void Assign(Upgrade upgrade, string prefix = "")
	{
		m_upgrade = upgrade;

		// Longer prefixes are cut to the column, so "ab)" with size 2 becomes "ab".
		if (prefix.Length > m_prefixSize)
			m_prefix = prefix.Substring(0, m_prefixSize);
		else
			m_prefix = prefix;

		ResizeMouseReceiver();
	}

	protected int AddUpgradeIcon(int startX)
	{
		// With no upgrade the column stays blank but still advances, so later columns keep their
		// alignment.
		if (m_upgrade == null)
			return startX + 4;

		m_textArea.SetTextColor(TextArea.k_defaultTextColor);

		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write("   ");

		Vector3 position;

		// The icon sits midway between the second and third cells of the blank slot, raised 0.25.
		position = m_textArea.GetPositionOf(new IVector2(startX + 1, 0));
		position.x += m_textArea.GetPositionOf(new IVector2(startX + 2, 0)).x;
		position.x /= 2f;
		position.y += 0.25f;

		m_upgradeIcon.transform.position = position;
		m_upgradeIcon.CopyAppearance(m_upgrade.gameObject, false, false);
		m_upgradeIcon.Show();

		return startX + 4;
	}

	protected int AddName(int startX)
	{
		if (m_upgrade == null)
			return startX + 19;

		if (m_enabled)
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);

		string contents = GrammarUtility.Capitalize(m_upgrade.name);
		// Names are cut or padded to 18 characters, plus a space, for a 19-column field.
		if (contents.Length > 18)
			contents = contents.Substring(0, 18);
		else
			contents = contents.PadRight(18);

		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write(contents + ' ');

		return startX + 19;
	}

	protected int AddPrefix(int startX)
	{
		if (m_enabled)
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);

		m_textArea.MoveCursor(new IVector2(startX, 0));

		if (m_prefix.Length > m_prefixSize)
			m_textArea.Write(m_prefix.Substring(0, m_prefixSize) + ' ');
		else
			m_textArea.Write(m_prefix.PadRight(m_prefixSize) + ' ');

		return startX + 1 + m_prefixSize;
	}

	protected int AddUpgradeCost(int startX)
	{
		if (m_upgrade == null)
			return startX + 5;

		// Red marks a cost above the player's points and overrides the enabled or disabled color.
		if (Demon.player.upgradePoints < m_upgrade.upgradeCost)
			m_textArea.SetTextColor(new Color32(255, 0, 0, 255));
		else if (m_enabled)
			m_textArea.SetTextColor(TextArea.k_defaultTextColor);
		else
			m_textArea.SetTextColor(TextArea.k_disabledTextColor);

		string upgradeCost = m_upgrade.upgradeCost.ToString();
		// Costs are right-aligned in 4 columns; longer numbers keep their first four digits, so
		// 12345 shows as 1234.
		if (upgradeCost.Length > 4)
			upgradeCost = upgradeCost.Substring(0, 4);
		else
			upgradeCost = upgradeCost.PadLeft(4);

		m_textArea.MoveCursor(new IVector2(startX, 0));
		m_textArea.Write(upgradeCost + ' ');

		return startX + 5;
	}

	public override void Clear()
	{
		m_upgrade = null;
		m_upgradeIcon.Clear();
		m_textArea.Clear();
	}

	public override void Disable()
	{
		m_enabled = false;
	}

	public override void Enable()
	{
		m_enabled = true;
	}

	/// <summary>
	/// Each part matches its Add method's width: prefix plus one, 4 for the icon, 19 for the name,
	/// 5 for the cost.
	/// </summary>
	public override string GenerateHeader()
	{
		string header = string.Empty;

		if (m_prefixSize > 0)
			header += m_prefixHeading.PadRight(m_prefixSize) + ' ';

		if (m_showUpgradeIcon)
			header += "    ";

		if (m_showName)
			header += "Name               ";

		if (m_showUpgradeCost)
			header += "Cost ";

		return header;
	}

	public override void Hide()
	{
		m_upgradeIcon.Hide();
		m_textArea.Hide();
		m_mouseReceiver.Disable();
	}

	protected override void _OnMouseOver(MouseReceiver receiver)
	{
		m_tooltip.UpdateWithUpgrade(m_upgrade);
	}

	public void ReconfigureDisplay(int prefixSize, string prefixHeading, bool showName, bool showUpgradeIcon, bool showUpgradeCost)
	{
		m_showName = showName;
		m_showUpgradeIcon = showUpgradeIcon;
		m_showUpgradeCost = showUpgradeCost;
		m_prefixSize = prefixSize;
		m_prefixHeading = prefixHeading;

		// An existing prefix is shortened to fit a smaller column, and the row is then redrawn at
		// once.
		if (m_prefix.Length > m_prefixSize)
			m_prefix = m_prefix.Substring(0, m_prefixSize);

		ResizeMouseReceiver();
		UpdateDisplay();
	}

	public override void Show()
	{
		m_upgradeIcon.Show();
		m_textArea.Show();
		m_mouseReceiver.Enable();
	}

	public override void UpdateDisplay()
	{
		int position = 0;

		if (m_prefixSize > 0)
			position = AddPrefix(position);

		if (m_showUpgradeIcon)
			position = AddUpgradeIcon(position);
		else
			m_upgradeIcon.Hide();

		if (m_showName)
			position = AddName(position);

		if (m_showUpgradeCost)
			position = AddUpgradeCost(position);
	}
}
