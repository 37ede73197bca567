/*
 * Creates and exposes the game's options as static singletons. Awake builds one instance of each
 * option, collects all fourteen into allOptions in a fixed order, then loads each from
 * PlayerPrefs. Loading FPSOption and TileSetOption also applies their values through Demon.SetFPS
 * and TileSetManager.SetTileSet. Every static accessor returns null until an OptionManager's Awake
 * has run, and a later Awake replaces all instances with newly loaded ones.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Framework/Option Manager")]
public class OptionManager : MonoBehaviour
{
	/// <summary>
	/// Because these are static, the options are reached through the class accessors rather than
	/// through a particular component instance.
	/// </summary>
	protected static UseOnlineFeaturesOption m_useOnlineFeatures = null;
	protected static ViKeysOption m_viKeys;

	protected static PauseForNumerousMessagesOption m_pauseForNumerousMessages;
	protected static PauseForDangerMessageOption m_pauseForDangerMessage;

	protected static FPSOption m_fps;

	protected static SkipVfxOption m_skipVfx;

	protected static FirstPageOption m_firstPage;

	protected static ShowSuggestionsOption m_showSuggestions;

	protected static TileSetOption m_tileSet;

	protected static PortalConfirmationOption m_portalWarnings;

	protected static ScreenGlowOption m_screenGlow;

	protected static RecklessWarningOption m_recklessWarning;

	protected static CodexDaemoniumOption m_codexDaemonium;

	protected static ShowOtherPlayerNamesOption m_showOtherPlayerNames;

	/// <summary>
	/// Holds the same objects as the individual fields, so a change made through either path is
	/// seen by both.
	/// </summary>
	protected static List<Option> m_allOptions;

	/// <summary>
	/// Callers iterating this get the options in the order Awake added them.
	/// </summary>
	public static List<Option> allOptions { get { return m_allOptions; } }
	public static UseOnlineFeaturesOption useOnlineFeatures { get { return m_useOnlineFeatures; } }
	public static ViKeysOption viKeys { get { return m_viKeys; } }
	public static PauseForNumerousMessagesOption pauseForNumerousMessages { get { return m_pauseForNumerousMessages; } }
	public static PauseForDangerMessageOption pauseForDangerMessage { get { return m_pauseForDangerMessage; } }
	public static PortalConfirmationOption portalWarnings { get { return m_portalWarnings; } }
	public static FPSOption fps { get { return m_fps; } }
	public static SkipVfxOption skipVfx { get { return m_skipVfx; } }
	public static FirstPageOption firstPage { get { return m_firstPage; } }
	public static ShowSuggestionsOption showSuggestions { get { return m_showSuggestions; } }
	public static TileSetOption tileSet { get { return m_tileSet; } }
	public static ScreenGlowOption screenGlow { get { return m_screenGlow; } }
	public static RecklessWarningOption recklessWarning { get { return m_recklessWarning; } }
	public static CodexDaemoniumOption codexDaemonium { get { return m_codexDaemonium; } }
	public static ShowOtherPlayerNamesOption showOtherPlayerNames { get { return m_showOtherPlayerNames; } }


	// Methods
	public void Awake()
	{
		m_useOnlineFeatures = new UseOnlineFeaturesOption();
		m_viKeys = new ViKeysOption();

		m_pauseForNumerousMessages = new PauseForNumerousMessagesOption();
		m_pauseForDangerMessage = new PauseForDangerMessageOption();

		m_fps = new FPSOption();

		m_skipVfx = new SkipVfxOption();

		m_firstPage = new FirstPageOption();

		m_showSuggestions = new ShowSuggestionsOption();

		m_tileSet = new TileSetOption();

		m_portalWarnings = new PortalConfirmationOption();

		m_screenGlow = new ScreenGlowOption();

		m_recklessWarning = new RecklessWarningOption();

		m_codexDaemonium = new CodexDaemoniumOption();

		m_showOtherPlayerNames = new ShowOtherPlayerNamesOption();

		// Capacity 16 only reserves room; fourteen options are added.
		m_allOptions = new List<Option>(16);
		m_allOptions.Add(m_useOnlineFeatures);
		m_allOptions.Add(m_viKeys);
		m_allOptions.Add(m_pauseForNumerousMessages);
		m_allOptions.Add(m_pauseForDangerMessage);
		m_allOptions.Add(m_fps);
		m_allOptions.Add(m_skipVfx);
		m_allOptions.Add(m_firstPage);
		m_allOptions.Add(m_showSuggestions);
		m_allOptions.Add(m_tileSet);
		m_allOptions.Add(m_portalWarnings);
		m_allOptions.Add(m_screenGlow);
		m_allOptions.Add(m_recklessWarning);
		m_allOptions.Add(m_codexDaemonium);
		m_allOptions.Add(m_showOtherPlayerNames);

		// Loading waits until every option is built and listed, so the loop covers all of them;
		// options read their saved value here, not in their constructors.
		foreach (var option in m_allOptions)
		{
			option.LoadFromPlayerPrefs();
		}
	}
}
