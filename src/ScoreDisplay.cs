/*
 * Shows a final score in a modal panel and waits for Enter or Escape to dismiss it. DisplayScore
 * registers the panel for input, writes the framed heading and the formatted score, and shows the
 * panel. Update then ignores keys for the first second, after which it draws a pulsing prompt and
 * hides the panel when either key arrives. CreateScoreString shortens large numbers so the score
 * fits its six-character field.
 */
using UnityEngine;

[AddComponentMenu("UI/Score Display")]
public class ScoreDisplay : MonoBehaviour, IMainInputReceiver
{
    /// <summary>
    /// Seconds after DisplayScore during which key events are read but have no effect.
    /// </summary>
    public const float k_ignoreInputDuration = 1.0f;

    [SerializeField] protected GameObject m_background;
    [SerializeField] protected TextArea m_topTextArea;
    [SerializeField] protected TextArea m_scoreTextArea;
    [SerializeField] protected TextArea m_instructionsTextArea;

    protected bool m_isVisible;
    protected float m_ignoreInputTimer;

    public bool isVisible { get { return m_isVisible; } }

    public void Awake()
    {
        m_background.GetComponent<Renderer>().enabled = false;
        foreach (Transform child in m_background.transform)
        {
            if (child.GetComponent<Renderer>() != null)
                child.GetComponent<Renderer>().enabled = false;
        }
    }

    public void Hide()
    {
        if (m_isVisible)
        {
            m_background.GetComponent<Renderer>().enabled = false;
            foreach (Transform child in m_background.transform)
            {
                if (child.GetComponent<Renderer>() != null)
                    child.GetComponent<Renderer>().enabled = false;
            }

            m_topTextArea.Hide();
            m_scoreTextArea.Hide();
            m_instructionsTextArea.Hide();

            m_isVisible = false;
        }
    }

    public void Show()
    {
        if (!m_isVisible)
        {
            m_background.GetComponent<Renderer>().enabled = true;
            foreach (Transform child in m_background.transform)
            {
                if (child.GetComponent<Renderer>() != null)
                    child.GetComponent<Renderer>().enabled = true;
            }

            m_topTextArea.Show();
            m_scoreTextArea.Show();
            m_instructionsTextArea.Show();

            m_isVisible = true;
        }
    }

    /*
     * Warning!  Nobody else should ever give pure ints to this thing!  They should always go through this method first.
     */
    public static string CreateScoreString(int score)
    {
        string str = string.Empty;
        
        // Integer division truncates: 123456789 becomes 123 and "123M", 5000000 becomes 5000 and
        // "5000K", and 999999 stays "999999". Any score from 0 upward gives at most six characters
        // (99999999 gives "99999K", int.MaxValue gives "2147M"), which matches the PadLeft(6) in
        // DisplayScore.
        if (score > 99999999)
        {
            score = score / 1000000;
            str = score.ToString() + "M";
        }
        else if (score > 999999)
        {
            score = score / 1000;
            str = score.ToString() + "K";
        }
        else
        {
            str = score.ToString();
        }
        
        return str;
    }

    public void DisplayScore(int score)
    {
        InputManager.RegisterInputReceiver(this);

        string strScore = CreateScoreString(score);
        // Right-aligns the score in six characters, so 42 is written as four spaces followed by
        // "42".
        strScore = strScore.PadLeft(6);

        m_topTextArea.Clear();
        m_topTextArea.SetTextColor(TextArea.k_defaultTextColor);
        m_topTextArea.MoveCursor(new IVector2(0, 0));
        m_topTextArea.Write("    -            -   ");
        m_topTextArea.MoveCursor(new IVector2(0, 1));
        m_topTextArea.Write("   -- Your Score --  ");
        m_topTextArea.MoveCursor(new IVector2(0, 2));
        m_topTextArea.Write("  ---            --- ");

        m_scoreTextArea.Clear();
        m_instructionsTextArea.Clear();

        // Resetting the timer restarts the one-second input delay each time a score is shown.
        m_ignoreInputTimer = 0.0f;

        m_scoreTextArea.SetTextColor(TextArea.k_defaultTextColor);
        m_scoreTextArea.MoveCursor(new IVector2(0, 0));
        m_scoreTextArea.Write(strScore);

        Show();
    }

    public void Update()
    {
        // only do stuff if we are visible!
        if (isVisible)
        {
            bool acceptInput = false;

            // increment ignore-input timer if we are still within duration
            if (m_ignoreInputTimer < k_ignoreInputDuration)
            {
                m_ignoreInputTimer += Time.deltaTime;
            }

            // else we should enable blinking text region
            else
            {
                // Redrawn on every frame once the delay has passed, with the colour recomputed by
                // ColorUtility.FadeColorInAndOut so the prompt pulses.
                m_instructionsTextArea.SetTextColor(ColorUtility.FadeColorInAndOut(new Color32(255, 224, 0, 255), 2.0f, 0.0f, 1.0f));
                m_instructionsTextArea.MoveCursor(new IVector2(0, 0));
                m_instructionsTextArea.Write("-= Press Enter or Escape =-");

                acceptInput = true;
            }

            // process input only if we are to accept input
            // this prevents player from telegraphing the +ENTER
            for (Event currentEvent = InputManager.GetNextInputEvent(this); currentEvent != null; currentEvent = InputManager.GetNextInputEvent(this))
            {
                if (currentEvent.isKey && acceptInput)
                {
                    if (currentEvent.keyCode == KeyCode.Return || currentEvent.keyCode == KeyCode.Escape)
                    {
                        // Hiding clears m_isVisible, so Update does nothing more until the next
                        // DisplayScore; break leaves any later events from this frame unread.
                        InputManager.UnregisterInputReceiver(this);
                        Hide();
                        
                        break;
                    }
                }
            }
        }
    }
}
