using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

/* Class: MessageLog
 * ----------------------
 * This class is responsible for displaying messages in the message log UI.  When a true in-game
 * message (one that directly relates to gameplay) is sent, it's encapsulated into a Message object
 * and sent to this class to be displayed.
 *
 * It displays as many messages at once as its text area has lines.  When more messages have been sent
 * than can be shown, it will display "-more-" in blinking text, or "-next-" if the most recent message
 * has already been displayed.  While the prompt is displayed, the log waits for the player's input
 * before continuing.
 *
 * The message log keeps a list of previous messages, which is saved and loaded with the game.  To keep
 * memory and processing requirements low, only a certain number of messages are kept in the list.
 *
 * Message format:
 * ' '... Beginning of the line for most messages.
 * '_'... The last message of a block is preceded with the character "_" (appears as a space normally)
 *        to mark the end of the block.
 */
[AddComponentMenu("UI/Message Log")]
public class MessageLog : MonoBehaviour
{
    #region Methods

// Constants.
    public const int    k_messageLogLength = 100;       // Maximum number of messages to keep at one time.
    /// <summary>
    /// Ordinary lines start with this character; every stored line carries one leading marker
    /// character, which AddBlockEndCharacter overwrites in place.
    /// </summary>
    public const char   k_normalLineCharacter = ' ';
    /// <summary>
    /// Marks the last line of a block. It replaces the leading space, so the line keeps the same
    /// width on screen.
    /// </summary>
    public const char   k_endBlockCharacter = '_';


    // Colors for the various message types (in the order of the MessageColor enum).
    [SerializeField] protected Color32 m_normalMessageColor = new Color32(224, 224, 224, 255);
    /// <summary>
    /// These fields are copied into m_messageColorData by index in Awake, so their order must
    /// follow the MessageColor enum.
    /// </summary>
    [SerializeField] protected Color32 m_missMessageColor = new Color32(95, 95, 95, 255);
    [SerializeField] protected Color32 m_cautionMessageColor = new Color32(255, 255, 0, 255);
    [SerializeField] protected Color32 m_warningMessageColor = new Color32(255, 0, 0, 255);
    [SerializeField] protected Color32 m_highlightMessageColor = new Color32(255, 255, 255, 255);
    [SerializeField] protected Color32 m_goodMessageColor = new Color32(0, 145, 145, 255);
    [SerializeField] protected Color32 m_veryGoodMessageColor = new Color32(0, 255, 255, 255);
    [SerializeField] protected Color32 m_tutorialMessageColor = new Color32(255, 64, 255, 255);


    // Accessors.
    public static LinkedList<Message> currentMessages  { get { return new LinkedList<Message>(m_currentMessages); } }


    // Mutators.
    //------------------------------------------
    // Property: preventMorePrompts
    // Description: Accessor for the prevent more prompts flag.
    //------------------------------------------
    public static bool preventMorePrompts
    {
        // The player option can switch prompts off even when the flag is false; setting the flag
        // to false does not turn prompts back on if the option says No.
        get { return (m_preventMorePrompts || OptionManager.pauseForNumerousMessages.setting == YesOrNoOption.Setting.No); }
        set { m_preventMorePrompts = value; }
    }

    //------------------------------------------
    // Method: AcknowledgeMessages()
    // Description: This refreshes the remaining messages that can be
    //              displayed before the game will prompt the user with
    //              a -more-, and resets message combining.
    //              You should use this method whenever the player does
    //              an action that would clear all previous recent events.
    //              For example, when the player steps, fights, interacts with something,
    //              uses an item, this method should be used.
    //------------------------------------------
    public static void AcknowledgeMessages()
    {
        // Resetting the count lets another full screen of lines be pushed before a prompt. Setting
        // the flag stops the next message from merging into text the player has already acted on.
        m_unacknowledgedMessages = 0;
        m_preventCombining = true;
    }

    /// <summary>
    /// Marks the newest line as the end of a block. A pending line is changed silently because it
    /// will be drawn when it is pushed; a line already on screen needs a redraw. Substring(1)
    /// assumes the text has its marker character, so an empty text would throw.
    /// </summary>
    public static void AddBlockEndCharacter()
    {
        if (m_pendingMessages.Count > 0)
        {
            m_pendingMessages.Last.Value.m_text = k_endBlockCharacter + m_pendingMessages.Last.Value.m_text.Substring(1);
        }
        else if (m_currentMessages.Count > 0)
        {
            m_currentMessages.Last.Value.m_text = k_endBlockCharacter + m_currentMessages.Last.Value.m_text.Substring(1);
            UpdateDisplay();
        }
    }

    //------------------------------------------
    // Method: AddMessage(string message, MessageColor color = MessageColor.Normal, bool forceMorePrompt = false)
    // Description: This method takes a string and adds it to the message log for display.  It can display messages of various
    //              types based on color.
    //------------------------------------------
    public static void AddMessage(string message, MessageColor color = MessageColor.Normal, bool forceMorePrompt = false)
    {
        // don't process empty messages
        if (message == string.Empty)
            return;

        // Each wrapped part is handled on its own, so one long message can merge into the previous
        // line, bump a repeat count, or become several new pending lines.
        string subMessage = string.Empty;
        bool addedToPendingMessages = false;

        // Wraps one column narrower than the area, leaving room for the leading marker character
        // added below.
        List<string> parts = GrammarUtility.WordWrap(message, (m_messageLogTextAreaSize.x - 1));

        // process each part...
        while (parts.Count > 0)
        {
            subMessage = parts.First();
            parts.RemoveAt(0);

            // Check for combine-type collisions
            if (!m_preventCombining &&
                ((m_lastMessage.m_text == subMessage && m_lastMessage.m_color == color && !m_lastMessage.m_forceMorePrompt && !forceMorePrompt)))
            {
                // A repeat of the last part with the same color, where neither copy forces a
                // prompt, becomes a counter instead of a new line. The first repeat adds " (x2) "
                // and later repeats replace that suffix.
                m_repeatCount++;
                LinkedList<Message> repeatTarget = (m_pendingMessages.Count > 0) ? m_pendingMessages : m_currentMessages;
                if (m_repeatCount == 2)
                {
                    // we only need to attempt to combine the last message if its length
                    // is close to the maximum length...lets do that
                    // +6 is there for the count text we're inserting, 2 spaces on either side, and the 2-digit count specifier
                    if (repeatTarget.Last.Value.m_text.Count() + 6 <= m_messageLogTextAreaSize.x)
                    {
                        // The suffix is always 6 characters for counts 2 to 9 (" (x2) "). This is
                        // why the code checks for +6 columns and why it later replaces the last 6
                        // characters.
                        string countText = " (x" + m_repeatCount + ") ";

                        // insert '(x2) ' into the previous message
                        repeatTarget.Last.Value.m_text += countText;
                        // Only one merge is allowed per part; setting the flag stops later parts
                        // of the same call from merging again.
                        m_preventCombining = true;
                        continue;
                    }
                }
                else if (m_repeatCount <= 9)
                {
                    // Counts stop at 9, so the suffix stays 6 characters. From the 10th repeat on,
                    // the part falls through to the normal merge or new-line path.
                    string countText = " (x" + m_repeatCount + ") ";

                    // insert '(x2) ' into the previous message
                    repeatTarget.Last.Value.m_text = repeatTarget.Last.Value.m_text.Replace(repeatTarget.Last.Value.m_text.Substring(repeatTarget.Last.Value.m_text.Length - 6),
                                                                                                      countText);
                    m_preventCombining = true;
                    continue;
                }

            }
        
            // we can add the message splice to the end of prior items ONLY if the previous is_turn_break
            // isn't going to single-handedly hit the -more- message.
            
            if (!m_preventCombining &&
                m_currentMessages.Count > 0 &&
                m_currentMessages.Last.Value.m_color == color &&
                !m_currentMessages.Last.Value.m_forceMorePrompt &&
                !forceMorePrompt &&
                m_currentMessages.Last.Value.m_text.Length + 1 + subMessage.Length < m_messageLogTextAreaSize.x)
            {
                // Appends to the last visible line when the color matches and the joined text,
                // plus one space, still fits. Because the line is already current, nothing is
                // added to the pending list.
                m_currentMessages.Last.Value.m_text = m_currentMessages.Last.Value.m_text + ' ' + subMessage;
                
                m_lastMessage.m_text = subMessage;
                m_lastMessage.m_color = color;
                m_lastMessage.m_forceMorePrompt = forceMorePrompt;
                // Resets to 1 so that an identical part arriving next starts counting again from
                // x2.
                m_repeatCount = 1;
                m_preventCombining = true;

                continue;
            }
            else
            {
                // If the above combines-checks didn't get triggered, or we wouldn't be within the
                // text area width, we know this instance will definitely be a
                // new message, so create and process it and store it in the queue for display.
                m_lastMessage.m_text = subMessage;
                m_lastMessage.m_color = color;
                m_lastMessage.m_forceMorePrompt = forceMorePrompt;
                m_repeatCount = 1;

                // Adds the marker character only to new lines. Merged text was added after an
                // existing marker.
                subMessage = k_normalLineCharacter + subMessage;

                m_pendingMessages.AddLast(new Message(subMessage, color, forceMorePrompt));
                addedToPendingMessages = true;
                m_preventCombining = true;
            }
        }

        // A redraw happens in both branches: pushing to current redraws on its own, and merge-only
        // changes need the direct redraw below.
        if (addedToPendingMessages)
        {
            // 'push pending' will update the display for us.
            PushPendingToCurrent();
        }
        else
        {
            // push pending will save us into updating the display...
            // if nothing got pushed, we'll just update ourselves
            UpdateDisplay();
        }

        // reset parameters
        m_preventCombining = false;
    }

    //------------------------------------------
    // Method: AddMessageAndAcknowledge(string message, MessageColor color = MessageColor.Normal, bool forceMorePrompt = false)
    // Description: Acknowledges the current unacknowledged messages first, then refreshes them.
    //------------------------------------------
    public static void AddMessageAndAcknowledge(string message, MessageColor color = MessageColor.Normal, bool forceMorePrompt = false)
    {
        // Acknowledge now to get rid of unacknowledged messages.
        AcknowledgeMessages();

        // Add the message.
        AddMessage(message, color, forceMorePrompt);

        // Acknowledge now to get rid of unacknowledged messages and
        // fix output before continuing to other outputs.
        AcknowledgeMessages();
    }

    //------------------------------------------
    // Method: Awake()
    // Description: Called when this object is created by the Unity3D system.
    //------------------------------------------
    public void Awake()
    {
        // Indexes match the MessageColor enum values; UpdateDisplay casts the color to int to look
        // up this array.
        m_messageColorData[0] = m_normalMessageColor;
        m_messageColorData[1] = m_missMessageColor;
        m_messageColorData[2] = m_cautionMessageColor;
        m_messageColorData[3] = m_warningMessageColor;
        m_messageColorData[4] = m_highlightMessageColor;
        m_messageColorData[5] = m_goodMessageColor;
        m_messageColorData[6] = m_veryGoodMessageColor;
        m_messageColorData[7] = m_tutorialMessageColor;

        m_textArea = GetComponentInChildren<TextArea>();
        // The size is copied once, so a text area resized later is not reflected in wrapping,
        // merging or paging.
        m_messageLogTextAreaSize = m_textArea.size;
    }

    //------------------------------------------
    // Method: Clear()
    // Description: Clears all messages in the log, resetting it for fresh messages.
    //------------------------------------------
    public static void Clear()
    {
        // After Clear, no message can count as a repeat, and the next message starts a fresh page
        // with no prompt pending. Any open wait request is left as it is.
        m_lastMessage.m_text = string.Empty;
        m_lastMessage.m_color = MessageColor.Normal;
        m_repeatCount = 0;
        m_currentMessages.Clear();
        m_pendingMessages.Clear();

        m_unacknowledgedMessages = 0;
        m_preventCombining = true;
        m_textArea.Clear();
    }

    /// <summary>
    /// Only one wait request exists at a time. When the player controller is not the top input
    /// receiver, the log skips the prompt and keeps flowing rather than block input it cannot
    /// receive.
    /// </summary>
    protected static void ForceMorePrompt()
    {
        // do nothing if we're already in this mode
        if (m_waitRequest != null)
            return;

        // if the player isn't the top input requester, we can't force a more prompt;
        // we'll simply process the msg log to keep moving.
        if (!(InputManager.TopInputRequester() is PlayerController))
        {
            // A fresh acknowledge is needed here; without it the push would stop again at the page
            // limit.
            AcknowledgeMessages();
            PushPendingToCurrent();
            return;
        }

        // register to take input.
        m_waitRequest = WaitRequest.Initialize(ProcessWaitResult);
    }

    //------------------------------------------
    // Method: HasActiveMorePrompt ()
    // Description: Checks if here is an active more prompt being displayed.
    //------------------------------------------
    public static bool HasActiveMorePrompt()
    {
        return m_waitRequest != null;
    }

    public static void Hide()
    {
        m_textArea.Hide();
    }

    //------------------------------------------
    // Method: IsOnTopForInput()
    // Description: A forced morePromp will disallow actions on input, unless the message log is on top of the input stack
    //              for requesting events.  This prevents staggered status messages from being displayed overtop the log.
    //------------------------------------------
    public static bool IsOnTopForInput()
    {
        // True only while a prompt is active and its request is the top input receiver; Update
        // treats false as a reason to drop the prompt.
        return (m_waitRequest != null && InputManager.TopInputRequester().Equals(m_waitRequest));
    }

    public static void LoadFromXml()
    {
        m_currentMessages = new LinkedList<Message>();
        m_pendingMessages = new LinkedList<Message>();
        // Loading discards pending messages and the repeat state; only lines already shown were
        // saved.
        m_lastMessage = new Message(string.Empty, MessageColor.Normal, false);;
        m_repeatCount = 0;

        XmlDocument fileData = XmlUtility.LoadXmlDocumentFromBinary(SaveManager.saveDirectory + "Messages.xml");

        // move ourselves to the game state, skipping the xml data
        XmlNode currentNode = fileData.GetElementsByTagName("MessageLog")[0];

        string text;
        MessageColor color;
        bool willForceMorePrompt;

        foreach (XmlNode node in currentNode.ChildNodes)
        {
            switch (node.Name)
            {
            case "Message":
                text = string.Empty;
                color = MessageColor.Normal;
                willForceMorePrompt = false;
                
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    switch(childNode.Name)
                    {
                    case "text":
                        text = childNode.InnerText;
                        break;
                        
                    case "color":
                        // Enum.Parse throws when the stored name is not a MessageColor value.
                        color = (MessageColor)System.Enum.Parse(typeof(MessageColor), childNode.InnerText);
                        break;
                        
                    case "willForceMorePrompt":
                        // Only the exact text "true" sets the flag; any other value or a missing
                        // element leaves it false.
                        if (childNode.InnerText == "true")
                        {
                            willForceMorePrompt = true;
                        }
                        break;
                    }
                }
                
                // Lines wider than the area would break the redraw padding. On any such line the
                // whole log is dropped, including lines already loaded.
                if (text.Length > m_messageLogTextAreaSize.x)
                {
                    // we somehow have a saved message which is wider than the allowed space
                    // something is wrong, so we should clear the list and carry on
                    m_currentMessages = new LinkedList<Message>();
                    UpdateDisplay();
                    return;
                }
                
                m_currentMessages.AddLast(new Message(text, color, willForceMorePrompt));
                break;
            }
        }

        UpdateDisplay();
    }

    //------------------------------------------
    // Method: ProcessWaitResult ()
    // Description: Processes the player's response to a wait request.
    //------------------------------------------
    public static void ProcessWaitResult()
    {
        // Clearing the request first matters: PushPendingToCurrent returns early while a prompt is
        // active.
        m_waitRequest = null;
        AcknowledgeMessages();
        PushPendingToCurrent();
    }

    protected static void PushPendingToCurrent()
    {
        // if we currently have a more prompt, we won't push any messages to the active range
        if (HasActiveMorePrompt())
        {
            return;
        }

        // Counts the lines moved. Both later branches redraw anyway, so the count only decides
        // which branch runs.
        int pushedAtLeastOnce = 0;

        // Stops once a screen height of unacknowledged lines has been shown. For example, with a
        // 4-line area and 6 pending lines, 4 are pushed and 2 wait behind -more-.
        while (m_unacknowledgedMessages < m_messageLogTextAreaSize.y && m_pendingMessages.Count > 0)
        {
            m_currentMessages.AddLast(m_pendingMessages.First.Value);
            m_pendingMessages.RemoveFirst();

            // Keeps at most k_messageLogLength lines (100); the oldest is dropped, so saves stay
            // bounded.
            if (m_currentMessages.Count > k_messageLogLength) // maintain entries for saving
            {
                m_currentMessages.RemoveFirst();
            }

            ++pushedAtLeastOnce;

            // increment unacknowledged count if we wish to normally...
            if (!preventMorePrompts)
            {
                ++m_unacknowledgedMessages;
            }

            // A line flagged to force a prompt stops the push right after itself, so lines after
            // it wait even when the page has room.
            if (m_currentMessages.Last.Value.m_forceMorePrompt)
            {
                ForceMorePrompt();
                UpdateDisplay();
                break;
            }

        }

        // do we need to show a more prompt?
        if (!preventMorePrompts && m_unacknowledgedMessages >= m_messageLogTextAreaSize.y && m_pendingMessages.Count > 0)
        {
            ForceMorePrompt();
        }

        if (pushedAtLeastOnce == 0)
        {
            UpdateDisplay();
            return;
        }

        UpdateDisplay();
    }

    //------------------------------------------
    // Method: SaveToXml()
    // Description: Everything is stored in the queue-like object in this class, so this is really simple...
    //------------------------------------------
    public static void SaveToXml()
    {
        // We push any pending messages to current, so no messages are left out.
        // Ignore anything about -more- prompts, however, as we don't record that in any way
        // other than a tag that says whether that message will cause one.
        PushPendingToCurrent();

        // Update the display after doing this, as it alters the more prompt line
        // if necessary (for example, if we're the first message displayed after the
        // prompt)
        UpdateDisplay();

        // Save off the data.
        XmlDocument fileData = XmlUtility.CreateXmlDocument();
        XmlNode messageLogNode = fileData.CreateElement("MessageLog");

        // Only current lines are written. The push above moves pending lines only up to the page
        // limit or an active prompt, so lines still pending are not saved.
        foreach (Message msg in m_currentMessages)
        {
            XmlNode messageNode = fileData.CreateElement("Message");
            
            XmlUtility.AddInnerTextNode(messageNode, "text", msg.m_text);
            XmlUtility.AddInnerTextNode(messageNode, "color", msg.m_color.ToString());
            if (msg.m_forceMorePrompt)
            {
                XmlUtility.AddInnerTextNode(messageNode, "willForceMorePrompt", "true");
            }
            else
            {
                XmlUtility.AddInnerTextNode(messageNode, "willForceMorePrompt", "false");
            }

            messageLogNode.AppendChild(messageNode);
        }

        fileData.AppendChild(messageLogNode);

        SaveManager.UpdateFile(SaveManager.saveDirectory + "Messages.xml", fileData);
    }

    public static void Show()
    {
        m_textArea.Show();
    }

    //------------------------------------------
    // Method: Update()
    // Description: Called each frame by the Unity3D system to update stateful operations and
    //              animations.
    //------------------------------------------
    public void Update()
    {
        // if there is a waitrequest, we need to process input...
        if (HasActiveMorePrompt())
        {
            // if the waitrequest isn't on top, we can't do anything
            // other than cancel this out...
            if (!IsOnTopForInput())
            {
                // forcibly remove the waitrequest and do a standard push pending to our pipes...
                ProcessWaitResult();
            }

            else
            {
                // make the '-more-' or '-next-' text blink
                if (Time.time % 0.7f >= 0.35f)
                {
                    // Records that the prompt was drawn so the off half of the blink redraws only
                    // once, not every frame.
                    m_waitTextWritten = true;
                    m_textArea.SetTextColor(new Color32(0, 255, 0, 255));
                    // Draws over the right end of the first row, 8 columns from the edge. This
                    // overwrites part of the top line until the next redraw.
                    m_textArea.MoveCursor(new IVector2(m_messageLogTextAreaSize.x - 8, 0));

                    // "-next-" means nothing is pending and the prompt only confirms the current
                    // page; "-more-" means more lines are waiting.
                    if (m_pendingMessages.Count == 0)
                    {
                        m_textArea.Write("-next-");
                    }
                    else
                    {
                        m_textArea.Write("-more-");
                    }
                }
                else if (m_waitTextWritten)
                {
                    // clear out the last message...
                    UpdateDisplay();
                }
            }
        }
    }

    //------------------------------------------
    // Method: UpdateDisplay();
    // Description: Updates all onscreen text with the currently active messages.
    //------------------------------------------
    protected static void UpdateDisplay()
    {
        LinkedListNode<Message> currentMessageNode = m_currentMessages.Last;

        // Fills rows from the bottom: the newest line goes on the last row and older lines go
        // upward. It stops early when there are fewer lines than rows.
        for (int messageNum = m_messageLogTextAreaSize.y - 1; messageNum >= 0; messageNum--)
        {
            if (m_messageLogTextAreaSize.y - 1 - messageNum >= m_currentMessages.Count)
                break;

            m_textArea.MoveCursor(new IVector2(0, m_messageLogTextAreaSize.y - 1 - messageNum));
            m_textArea.SetTextColor(m_messageColorData[(int)currentMessageNode.Value.m_color]);
            // Padding to full width erases leftover text, including an earlier -more- or -next-
            // prompt.
            m_textArea.Write(currentMessageNode.Value.m_text.PadRight(m_messageLogTextAreaSize.x));

            currentMessageNode = currentMessageNode.Previous;
        }

        m_waitTextWritten = false;
    }

    // Member variables.
    // The current messages being displayed.
    protected static LinkedList<Message> m_currentMessages = new LinkedList<Message>();
    // The last message that was recorded into the log.
    protected static Message m_lastMessage = new Message(string.Empty, MessageColor.Normal, false);
    // Holds the color data for the various message types (defined in the MessageColor enum, just like the member variable names).
    protected static Color32[] m_messageColorData = new Color32[8];
    // Holds the dimensions of the message log.
    public static IVector2 m_messageLogTextAreaSize = new IVector2(0, 0);
    // Keeps messages that should be shown, but can't be due to the more prompt/overflow conditions.
    protected static LinkedList<Message> m_pendingMessages = new LinkedList<Message>();
    // Flag to control whether messages should be combined or not.
    protected static bool m_preventCombining = true;
    // Determines whether morePrompt will be disabled.
    protected static bool m_preventMorePrompts = true;
    // Holds the number of times the last message has been repeated.
    protected static int m_repeatCount = 0;
    // Holds the UI text area object for the message log region.
    protected static TextArea m_textArea = null;
    // Holds the number of unacknowledged messages currently.
    protected static int m_unacknowledgedMessages = 0;

    // Waitrequest to process more inputs.
    protected static WaitRequest m_waitRequest = null;

    // Flag for light checking if more/next has been written to stave off unneccesary updates.
    protected static bool m_waitTextWritten = false;
    #endregion
}
