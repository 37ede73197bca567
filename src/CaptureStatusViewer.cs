/*
 * Shows a captureable entity's status text next to a single character listing borrowed from
 * ListingManager. The listing is requested and configured the first time Show runs and is reused
 * after that, parented under this object. UpdateWithCaptureable fills and shows both parts, or
 * hides them when given null.
 */
using UnityEngine;


[AddComponentMenu("UI/Capture Status Viewer")]
public class CaptureStatusViewer : MonoBehaviour
{
  [SerializeField]
  protected TextArea m_textArea;

  protected CharacterListing m_characterListing;


  public void Hide()
  {
    // The listing does not exist until Show has run once.
    if (m_characterListing != null)
    {
      m_characterListing.Hide();
    }

    m_textArea.Hide();
  }

  public void Show()
  {
    if (m_characterListing == null)
    {
      // Requests a single listing, and later calls to Show reuse it.
      m_characterListing = ListingManager.RequestCharacterListings(1)[0];

      m_characterListing.ReconfigureDisplay(0,    // dropX,
                                            string.Empty,
                                            /*revealReputation=*/false,
                                            /*revealLabels=*/true,
                                            /*forceRevealHunger=*/false,
                                            /*forceRevealHealth=*/false,
                                            /*forceNoXP=*/true,
                                            /*showColon=*/false,
                                            /*fullWidthText=*/false,
                                            /*revealAffinity=*/false,
                                            /*revealDemo=*/false,
                                            /*showItemState=*/false,
                                            /*showStatPool=*/false,
                                            /*revealCapturable=*/false,
                                            /*showStatGrowth=*/false,
                                            /*changeColor=*/false,
                                            /*forceRevealVitality=*/false,
                                            /*forceShowMagic=*/false,
                                            /*noSpaceAfterLabels=*/false,
                                            /*includeBackground=*/false,
                                            /*revealBane=*/false,
                                            /*forceHideHungerPool=*/false,
                                            /*showSkullIndicator*/false);


      // Sets the world position first, then parents the listing, then places it at a fixed local
      // offset from this object.
      m_characterListing.transform.position = transform.position;
      m_characterListing.transform.parent = transform;
      m_characterListing.transform.localPosition = new Vector3(0.3f, 5.6f, 10.0f);
    }

    m_characterListing.Show();

    m_textArea.Show();
  }

  public void UpdateWithCaptureable(Captureable captureable)
  {
    if (captureable != null)
    {
      captureable.WriteStatusTo(m_textArea);


      // The as cast gives null for an entity that is not a Character, and that null is passed to
      // Assign.
      Character demon = captureable.entity as Character;

      // Relies on m_characterListing already existing, and only Show creates it, so Show must run
      // before the first non-null call.
      m_characterListing.Assign(demon, string.Empty);

      m_characterListing.Enable();
      m_characterListing.UpdateDisplay();

      Show();
    }
    else
    {
      Hide();
    }
  }
}
