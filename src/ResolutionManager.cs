using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles resolution changes while running the game.
/// </summary>
[AddComponentMenu("Framework/Resolution Manager")]
public class ResolutionManager : MonoBehaviour
{
	/// <summary>
	/// A list of all the supported resolutions. The default resolution is 984x720.
	/// </summary>
	public static readonly List<IVector2> k_supportedResolutions = new List<IVector2>( new IVector2[] { 
		new IVector2(984, 720),
		new IVector2(1080, 720),
		new IVector2(1152, 864)
	});

	/// <summary>
	/// The supported resolutions by their index in k_supportedResolutions.
	/// </summary>
	public enum Resolution { Standard, High, Final }

	/// <summary>
	/// If the currently chosen resolution is this far revered from the max available resolution, it is considered comfortable.
	/// It is recommended that the game gets windowed instead.
	/// </summary>
	protected static readonly IVector2 k_comfortPadding = new IVector2(24, 64);

	/// <summary>
	/// Gameobject used to control the camera at 984x720. They are managed by the LegoRenderer, so they should be redundant.
	/// </summary>
	[SerializeField]
	protected GameObject m_984x720Camera;

	/// <summary>
	/// Gameobject used to control the camera at 1080x720. They are managed by the LegoRenderer, so they should be redundant.
	/// </summary>
	[SerializeField]
	protected GameObject m_1080x720Camera;

	/// <summary>
	/// Gameobject used to control the camera at 1152x864. They are managed by the LegoRenderer, so they should be redundant.
	/// </summary>
	[SerializeField]
	protected GameObject m_1152x864Camera;

	/// <summary>
	/// The current resolution setting. Might be out of date if the player uses the Control Panel to change the resolution instead.
	/// </summary>
	protected static IVector2 m_activeResolution = new IVector2(984, 720);

	/// <summary>
	/// Other classes may order the camera to get a new resolution.
	/// </summary>
	protected static bool m_cameraUpdate = false;

	/// <summary>
	/// The current size of the scene camera. Will be applied in the next Update().
	/// </summary>
	protected static IVector2 m_newCameraSize = new IVector2(0, 0);

	/// <summary>
	/// Breaks the resolution setter to Window mode in the next Update(). Pointless while quitting, but it means we can use this version
	/// in a (void) OnClick event.
	/// </summary>
	protected static bool m_lateWindow = false;

	/// <summary>
	/// Breaks the resolution setter to Fullscreen mode in the next Update(). Pointless while quitting, but it means we can use this version
	/// in a (void) OnClick event.
	/// </summary>
	protected static bool m_lateFullScreen = false;

	/// <summary>
	/// A mutable list of available cameras. They are managed by the LegoRenderer, so they should be redundant.
	/// </summary>
	protected List<GameObject> m_cameras = new List<GameObject>(k_supportedResolutions.Count);

	/// <summary>
	/// Grabs the camera objects and adds them to a manageable list, also so they can be destroyed.
	/// </summary>
	public void Awake()
	{
		// Order matters: the list index must match k_supportedResolutions, since
		// ConfigureResolution returns m_cameras at the index of the chosen resolution.
		m_cameras.Add(m_984x720Camera);
		m_cameras.Add(m_1080x720Camera);
		m_cameras.Add(m_1152x864Camera);
	}

	/// <summary>
	/// Gets the index of the current resolution, for the Options Menu's dropdown.
	/// </summary>
	/// <returns>The index for the dropdown menu.</returns>
	public static int GetCurrentResolutionIndex()
	{
		foreach (IVector2 supportedResolution in k_supportedResolutions)
		{
			// Compares components rather than the struct itself, so a resolution that is not in
			// the list falls through to index 0.
			if (supportedResolution.x == m_activeResolution.x && supportedResolution.y == m_activeResolution.y)
			{
				return k_supportedResolutions.IndexOf(supportedResolution);
			}
		}

		return 0;
	}

	/// <summary>
	/// Toggles between windowed and fullscreen mode.
	/// </summary>
	public static void ToggleFullScreen()
	{
		// The switch takes effect when the frame is finished, so the flag still reads the state
		// before the toggle: a true value here means the game is fullscreen and leaves it.
		Screen.fullScreen = !Screen.fullScreen;

		if (Screen.fullScreen)
		{
			ExitFullScreen();
		}
		else
		{
			EnterFullScreen();
		}
	}

	/// <summary>
	/// Applies more space into the scene camera using the display height as the base so we can keep our pixel perfection.
	/// </summary>
	protected static void EnterFullScreen()
	{
		IVector2 maximumAvailableResolution = new IVector2(Screen.currentResolution.width, Screen.currentResolution.height);
		IVector2 idealResolution = new IVector2(m_activeResolution.x, m_activeResolution.y);

		// Generate Ideal Fullscreen Params
		idealResolution.y = maximumAvailableResolution.y;
		// Rounds the display height down to a multiple of 32. For example, a height of 1080
		// becomes 1056.
		idealResolution.y = (idealResolution.y / 32) * 32;
		// Scales the aspect ratio by 1000000 to keep integer precision. For 984x720 at a height of
		// 1056: 984000000/720 = 1366666, and 1056*1366666 = 1443199296. The product is a long, since
		// it passes int's range once the height passes about 1571 for this ratio.
		long scaledWidth = idealResolution.y * (long)((m_activeResolution.x * 1000000) / m_activeResolution.y);
		// Adds 999999 before dividing so the result rounds up: 1443199296 becomes 1444. The next
		// line then rounds it down to a multiple of 32, giving 1440.
		idealResolution.x = (int)((scaledWidth + 999999) / 1000000);
		idealResolution.x = (idealResolution.x / 32) * 32;

		// Apply Orthographic Size Change
		Camera.main.orthographicSize = idealResolution.y / 64f;

		// Apply Window Size Change
		Screen.SetResolution(maximumAvailableResolution.x, maximumAvailableResolution.y, true);

		// Apply Camera Size Change
		QueueCameraUpdate(new IVector2(idealResolution.x, idealResolution.y));
	}

	/// <summary>
	/// Restores the window and the scene camera to the active resolution.
	/// </summary>
	protected static void ExitFullScreen()
	{
		// Apply Orthographic Size Change
		Camera.main.orthographicSize = m_activeResolution.y / 64f;
	
		// Apply Window Size Change
		Screen.SetResolution(m_activeResolution.x, m_activeResolution.y, false);

		// Apply Camera Size Change
		QueueCameraUpdate(new IVector2(m_activeResolution.x, m_activeResolution.y));
	}

	/// <summary>
	/// Queues a camera update on the next tick.
	/// </summary>
	/// <param name="newCameraSize">The new size for the camera.</param>
	protected static void QueueCameraUpdate(IVector2 newCameraSize)
	{
		// The rect is applied in Update, because the screen size set by SetResolution only takes
		// effect on a later frame.
		m_cameraUpdate = true;
		m_newCameraSize = newCameraSize;
	}

	/// <summary>
	/// Executes all the late-set settings at their appropriate time.
	/// </summary>
	protected void Update()
	{
		if (m_cameraUpdate)
		{
			// Centres the camera rect inside the screen. Any spare pixels become letterbox
			// borders.
			IVector2 cameraPosition = new IVector2((Screen.width - m_newCameraSize.x) / 2, (Screen.height - m_newCameraSize.y) / 2);
			Camera.main.pixelRect = new Rect(cameraPosition.x, cameraPosition.y, m_newCameraSize.x, m_newCameraSize.y);

			// Keeps retrying every frame until the camera reports the requested size, because the
			// screen may not have resized yet.
			if (Camera.main.pixelWidth == m_newCameraSize.x && Camera.main.pixelHeight == m_newCameraSize.y)
			{
				m_cameraUpdate = false;
			}
		}

		if (m_lateFullScreen)
		{
			EnterFullScreen();

			m_lateFullScreen = false;
		}

		if (m_lateWindow)
		{
			ExitFullScreen();

			m_lateWindow = false;
		}
	}

	/// <summary>
	/// Chooses a resolution to use when starting the game in order to promote a pixel-perfect experience.
	/// Reference: https://docs.unity3d.com/Manual/SupportedAspectRatios.html
	/// </summary>
	public GameObject ConfigureResolution()
	{
		IVector2 fallbackResolution = k_supportedResolutions[0];

		bool useFallback = true;
		// Starts at int.MinValue so the first resolution that does not fit is always accepted as a
		// candidate.
		int fallbackChance = int.MinValue;
		foreach (IVector2 supportedResolution in k_supportedResolutions)
		{
			int horizontalDisparity = Screen.currentResolution.width - supportedResolution.x;
			int verticalDisparity = Screen.currentResolution.height - supportedResolution.y;

			// If we're in windowed mode, we should leave a little comfort on the display to give room for the Window to enlarge.
			if (!Screen.fullScreen)
			{
				horizontalDisparity -= k_comfortPadding.x;
				verticalDisparity -= k_comfortPadding.y;
			}

			// If the current supported resolution option fits in the current display...
			if (horizontalDisparity >= 0 && verticalDisparity >= 0)
			{
				// Set it as the preferred resolution. If nothing better fits, we'll default to this.
				fallbackResolution = supportedResolution;
				// Once any resolution fits, the fallback scoring stops. Later resolutions that
				// also fit still replace it, so the last fitting entry in the list wins.
				useFallback = false;
			}

			// If we still need a better resolution, anything that is not hard cut off or outside of the display is worth considering.
			if (useFallback)
			{
				// The score is the sum of the negative overflows, so 0 is best. With >=, a tie
				// goes to the later entry.
				int fallbackViability = 0;
				if (horizontalDisparity < 0)
				{
					fallbackViability += horizontalDisparity;
				}
				if (verticalDisparity < 0)
				{
					fallbackViability += verticalDisparity;
				}

				// If this fallback resolution is better than the ones checked before, use this one.
				if (fallbackViability >= fallbackChance)
				{
					fallbackResolution = supportedResolution;
					fallbackChance = fallbackViability;
				}
			}
		}

		m_activeResolution = fallbackResolution;
		// Exactly one of these flags is set, so the next Update re-applies either fullscreen or
		// windowed sizing for the chosen resolution.
		m_lateFullScreen = Screen.fullScreen;
		m_lateWindow = !Screen.fullScreen;
		Screen.SetResolution(fallbackResolution.x, fallbackResolution.y, false);

		// If the scene fields were left unassigned, this returns null.
		return m_cameras[k_supportedResolutions.IndexOf(fallbackResolution)];
	}
}
