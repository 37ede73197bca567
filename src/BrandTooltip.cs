/*
 * Shows a tooltip for one brand for as long as a caller keeps passing it to UpdateWithBrand every
 * frame. Each call resets a 0.1 second timer that Update counts down. When the timer runs out, the
 * tooltip drops its brand and hides. Show and Update both pick a screen side from the mouse
 * position and move the tooltip between two serialized local positions.
 */
using UnityEngine;


[AddComponentMenu("UI/Brand Tooltip")]
public class BrandTooltip : MonoBehaviour
{
  protected enum VisibleSide
  {
    Left,
    Right
  }

  protected Brand m_brand;

  protected Character m_brandOwner;

  protected bool m_visible;

  /// <summary>
  /// Seconds left before Update hides the tooltip; every non-null UpdateWithBrand call sets it back
  /// to 0.1.
  /// </summary>
  protected float m_timeUntilSelfHide = 0.1f;

  [SerializeField]
  protected TextArea m_textArea;

  [SerializeField]
  protected Icon m_tooltipIcon;

  /// <summary>
  /// The transform is moved only when this side changes, so until the first change the tooltip
  /// keeps whatever position the object already had.
  /// </summary>
  protected VisibleSide m_visibleSide = VisibleSide.Right;

  [SerializeField]
  protected float m_leftSideX;

  [SerializeField]  
  protected float m_leftSideY;

  [SerializeField]
  protected float m_rightSideX;

  [SerializeField]  
  protected float m_rightSideY;


  public Brand brand
  {
    get { return m_brand; }
  }

  public bool visible
  {
    get { return m_visible; }
  }

  public void Hide()
  {
    m_textArea.Hide();
    m_tooltipIcon.Hide();

    m_visible = false;
  }

  public void Show()
  {
    // The 330 and 340 thresholds leave a 10 pixel band where neither branch runs and the side
    // stays as it is. On a 1920 wide screen, x above 1590 moves left, 1580 or below moves right,
    // and 1585 keeps the current side.
    if (Input.mousePosition.x > (Screen.width - 330) && InputManager.TopInputRequester() is PlayerController)
    {
      if (m_visibleSide == VisibleSide.Right)
      {
        transform.localPosition = new Vector3(m_leftSideX,
                                              m_leftSideY,
                                              transform.localPosition.z);

        m_visibleSide = VisibleSide.Left;
      }
    }
    else if (Input.mousePosition.x <= (Screen.width - 340) || !(InputManager.TopInputRequester() is PlayerController))
    {
      if (m_visibleSide == VisibleSide.Left)
      {
        transform.localPosition = new Vector3(m_rightSideX,
                                              m_rightSideY,
                                              transform.localPosition.z);

        m_visibleSide = VisibleSide.Right;
      }
    }



    m_textArea.Show();
    m_tooltipIcon.Show();

    m_visible = true;
  }

  public void Update()
  {
    if (m_timeUntilSelfHide > 0.0f)
    {
      // The side is checked here only while the timer is at least 0.09, which is roughly the first
      // frame after a refresh.
      if (m_visible == true && m_timeUntilSelfHide >= 0.09f)
      {
        if (Input.mousePosition.x > (Screen.width - 330) && InputManager.TopInputRequester() is PlayerController)
        {
          if (m_visibleSide == VisibleSide.Right)
          {
            transform.localPosition = new Vector3(m_leftSideX,
                                                  m_leftSideY,
                                                  transform.localPosition.z);

            m_visibleSide = VisibleSide.Left;
          }
        }
        else if (Input.mousePosition.x <= (Screen.width - 340) || !(InputManager.TopInputRequester() is PlayerController))
        {
          if (m_visibleSide == VisibleSide.Left)
          {
            transform.localPosition = new Vector3(m_rightSideX,
                                                  m_rightSideY,
                                                  transform.localPosition.z);

            m_visibleSide = VisibleSide.Right;
          }
        }
      }


      m_timeUntilSelfHide -= Time.deltaTime;

      if (m_timeUntilSelfHide <= 0.0f)
      {
        m_brand = null;
        m_brandOwner = null;

        Hide();
      }
    }
  }

  public void UpdateWithBrand(Brand brand, Character brandHolder = null)
  {
    if (brand == null)
    {
      m_brand = null;
      m_brandOwner = null;

      Hide();

      return;
    }


    m_timeUntilSelfHide = 0.1f;

    // A repeated call with the same brand only refreshes the timer. After a self-hide m_brand is
    // null, so the same brand is redrawn in full on its next call.
    if (m_brand != brand)
    {
      Show();

      m_textArea.Clear();
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);

      m_brand = brand;
      m_brandOwner = brandHolder;

      m_tooltipIcon.CopyAppearance(m_brand.gameObject, false, false);

      m_textArea.MoveCursor(new IVector2(4, m_textArea.size.y - 1));
      m_textArea.Write(GrammarUtility.Capitalize(m_brand.messageName));

      m_textArea.MoveCursor(new IVector2(0, m_textArea.size.y - 5));
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);
      brand.WriteToTextArea(m_textArea, brandHolder);

      string levelString = "Lv." + brand.displayLevel;

      // Right-aligns the level on the top row; for example, "Lv.12" in a 30 column area starts at
      // column 25.
      m_textArea.MoveCursor(new IVector2(m_textArea.size.x - levelString.Length, m_textArea.size.y - 1));
      m_textArea.SetTextColor(TextArea.k_defaultTextColor);
      m_textArea.Write(levelString);
    }
  }
}
