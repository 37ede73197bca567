/*
 * Plays a one-shot title animation that writes the word Demon in a text area. Its color fades from
 * black to white, then to red, then back to black. The instance registers itself in Awake so the
 * static Start and IsComplete can reach it. Start sets Initialize, the next Update enters
 * MainTitle, and when the last fade ends the state becomes Complete and the text areas hide.
 */
using UnityEngine;


[AddComponentMenu("UI/Demon Title")]
public class DemonTitle : MonoBehaviour
{
  public enum DemonTitleState
  {
    None,
    Initialize,
    MainTitle,
    Complete,
  }

  public enum MainTitleFadeState
  {
    None,
    FadeIn,
    FadeRed,
    FadeOut,
  }

  protected const float k_mainTitleFadeIn = 1.5f;

  protected const float k_mainTitleFadeRed = 0.33f;

  protected const float k_mainTitleFadeOut = 0.33f;


  /// <summary>
  /// Set by the most recent Awake, so Start and IsComplete need an awakened instance.
  /// </summary>
  protected static DemonTitle m_instance = null;

  [SerializeField]
  protected TextArea m_mainTitleTextArea;

  [SerializeField]
  protected TextArea m_mainTitleExtraTextArea;


  protected DemonTitleState m_demonTitleState;

  protected MainTitleFadeState m_mainTitleFadeState;

  protected float m_mainTitleFadeTimer;


  protected void Awake()
  {
    m_instance = this;
  }

  public static bool IsComplete()
  {
    return m_instance.m_demonTitleState == DemonTitleState.Complete;
  }

  protected void SetDemonTitleState(DemonTitleState newState)
  {
    // Runs the exit step of the old state before switching and then the entry step of the new one;
    // leaving MainTitle hides both text areas.
    switch (m_demonTitleState)
    {
      case DemonTitleState.MainTitle:
        m_mainTitleTextArea.Hide();
        m_mainTitleExtraTextArea.Hide();

        break;
    }

    m_demonTitleState = newState;

    switch (m_demonTitleState)
    {
      case DemonTitleState.MainTitle:
        m_mainTitleFadeState = MainTitleFadeState.FadeIn;
        m_mainTitleFadeTimer = 0;

        m_mainTitleTextArea.Show();
        m_mainTitleExtraTextArea.Show();
        m_mainTitleExtraTextArea.WriteAndCenter(string.Empty);

        break;
    }
  }

  public static void Start()
  {
    m_instance.SetDemonTitleState(DemonTitleState.Initialize);
  }

  public void Update()
  {
    switch (m_demonTitleState)
    {
      case DemonTitleState.None:
        break;

      case DemonTitleState.Initialize:
        Update_Initialize();
        break;

      case DemonTitleState.MainTitle:
        Update_MainTitle();
        break;

      case DemonTitleState.Complete:
        break;
    }
  }

  protected void Update_Initialize()
  {
    SetDemonTitleState(DemonTitleState.MainTitle);
  }

  protected void Update_MainTitle()
  {
    m_mainTitleTextArea.MoveCursor(new IVector2(0, 0));

    m_mainTitleFadeTimer += Time.deltaTime;

    float fadePct = 0;

    switch (m_mainTitleFadeState)
    {
      case MainTitleFadeState.FadeIn:
        // Progress through the current phase, clamped to 1 so the byte casts stay within 255. For
        // example, 0.75 seconds into FadeIn gives 0.5 and a gray of 127.
        fadePct = m_mainTitleFadeTimer / k_mainTitleFadeIn;

        if (fadePct > 1.0f)
        {
          fadePct = 1.0f;
        }

        m_mainTitleTextArea.SetTextColor(new Color32((byte) (255.0f * fadePct),
                                                     (byte) (255.0f * fadePct),
                                                     (byte) (255.0f * fadePct),
                                                     255));

        if (fadePct >= 1.0f)
        {
          m_mainTitleFadeState = MainTitleFadeState.FadeRed;
          // The timer restarts at each phase change, so any overshoot past a phase's length is
          // dropped.
          m_mainTitleFadeTimer = 0;
        }

        break;

      case MainTitleFadeState.FadeRed:
        fadePct = m_mainTitleFadeTimer / k_mainTitleFadeRed;

        if (fadePct > 1.0f)
        {
          fadePct = 1.0f;
        }

        // Red stays full while green and blue drop, turning white into red over 0.33 seconds.
        m_mainTitleTextArea.SetTextColor(new Color32((byte) 255,
                                                     (byte) (255.0f - 255.0f * fadePct),
                                                     (byte) (255.0f - 255.0f * fadePct),
                                                     255));

        if (fadePct >= 1.0f)
        {
          m_mainTitleFadeState = MainTitleFadeState.FadeOut;
          m_mainTitleFadeTimer = 0;
        }

        break;

      case MainTitleFadeState.FadeOut:
        fadePct = m_mainTitleFadeTimer / k_mainTitleFadeOut;

        if (fadePct > 1.0f)
        {
          fadePct = 1.0f;
        }

        m_mainTitleTextArea.SetTextColor(new Color32((byte) (255.0f - 255.0f * fadePct),
                                                     (byte) 0,
                                                     (byte) 0,
                                                     255));

        if (fadePct >= 1.0f)
        {
          SetDemonTitleState(DemonTitleState.Complete);

          // Returns before writing, so nothing is drawn after the areas hide.
          return;
        }

        break;
    }

    // Redraws the word every frame in the color just set, from the cursor moved to the origin at
    // the top.
    m_mainTitleTextArea.Write("Demon");
  }
}
