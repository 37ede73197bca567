/*
 * Shows the player's party as four stacked character listings: the summoner in the first slot and
 * up to three active characters below it, with hint banners that can replace an empty slot. Show
 * must run first, because it builds the banner mode list and, on first use only, obtains the four
 * listings and lays them out for the current resolution. UpdateWithSummoner then fills the slots
 * and picks a banner for the first empty one, and UpdateBanners swaps each slot between its
 * listing and its banner. Refresh and Clear act on listings that already exist.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Party Display")]
public class PartyDisplay : MonoBehaviour
{
    [SerializeField] protected GameObject m_background;
    [SerializeField] protected TextArea m_header;

    /// <summary>
    /// Indexed by slot 0 to 3, in step with m_bannerModes and m_characterListings; UpdateBanners
    /// reads four entries from each.
    /// </summary>
    [SerializeField] protected List<TextArea> m_banners = new List<TextArea>();
    [SerializeField] protected List<BannerMode> m_bannerModes = new List<BannerMode>();

    /// <summary>
    /// Null until the first Show, which fills it with four listings and keeps them for every later
    /// call.
    /// </summary>
    protected List<CharacterListing> m_characterListings;
    /// <summary>
    /// Set once the first UpdateWithSummoner has written the header and blanked the listings.
    /// </summary>
    protected bool m_initialized;

    #region Main UI
    /// <summary>
    /// Hides banners and listings alike, whatever their mode; Show brings back only the header and
    /// listings, so banners return only when UpdateBanners next runs.
    /// </summary>
    public void Hide()
    {
        m_background.GetComponent<Renderer>().enabled = false;
        m_header.Hide();
        foreach (TextArea banner in m_banners)
        {
            banner.Hide();
        }

        foreach (CharacterListing listing in m_characterListings)
        {
            listing.Hide();
        }
    }

    //------------------------------------------
    // Method: Refresh()
    // Description: Ensures all displayed Character names are current.
    //              This prevents a bug where it is possible that we display a name from before the name change option might
    //              have been selected.
    //------------------------------------------
    public void Refresh()
    {
        foreach (CharacterListing listing in m_characterListings)
        {
            // The character is read before the null assignment, which would otherwise lose it; the
            // listing is then assigned the same character again.
            Character character = listing.character;
            listing.Assign(null, string.Empty);
            listing.Assign(character, string.Empty);
        }
    }

    public void Show()
    {
        // Rebuilding the list as four NoBanner entries gives UpdateBanners and UpdateWithSummoner
        // the indexes 0 to 3 they read and write, and drops any banner chosen earlier.
        m_bannerModes.Clear();

        m_bannerModes.Add(BannerMode.NoBanner);
        m_bannerModes.Add(BannerMode.NoBanner);
        m_bannerModes.Add(BannerMode.NoBanner);
        m_bannerModes.Add(BannerMode.NoBanner);

        //Perform one-time lazy initialization of the party member listings on player request (accessing the display).
        if (m_characterListings == null)
        {
            m_characterListings = ListingManager.RequestCharacterListings(4);

            int i = 0;
            foreach (CharacterListing listing in m_characterListings)
            {
                // The resolution picks the listing layout. Final and High both use a status
                // display size of 4 and differ in two of the display flags; any other resolution
                // uses the High flags with a size of 3.
                int res = ResolutionManager.GetCurrentResolutionIndex();

                if (res == (int)ResolutionManager.Resolution.Final)
                {
                    listing.ReconfigureDisplay(0, string.Empty, true, true, false, true, false, true, true, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
                    listing.SetStatusDisplaySize(4);
                }
                else if (res == (int)ResolutionManager.Resolution.High)
                {
                    listing.ReconfigureDisplay(0, string.Empty, true, true, true, false, false, true, true, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
                    listing.SetStatusDisplaySize(4);
                }
                else
                {
                    listing.ReconfigureDisplay(0, string.Empty, true, true, true, false, false, true, true, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
                    listing.SetStatusDisplaySize(3);
                }
                // Each listing is parented here and placed one unit below the one before it, so
                // slot i sits at local y = -i (0, -1, -2, -3).
                listing.transform.parent = transform;
                listing.transform.localPosition = new Vector3(0.0f, -1 * i, 0.0f);
                ++i;
            }
        }

        m_background.GetComponent<Renderer>().enabled = true;
        m_header.Show();
        foreach (CharacterListing listing in m_characterListings)
        {
            listing.Show();
        }
    }

    #region Banners
    protected enum BannerMode
    {
        NoBanner = 0,
        SummonHint = 1,
        RecruitHint = 2,
    }

    /// <summary>
    /// Each slot shows either its listing or its banner, never both. A hint banner hides the
    /// listing and rewrites its text on every call.
    /// </summary>
    public void UpdateBanners()
    {
        for (int i = 0; i < 4; i++)
        {
            switch(m_bannerModes[i])
            {
                case BannerMode.NoBanner:
                    m_banners[i].Hide();
                    m_characterListings[i].Show();
                    break;

                case BannerMode.SummonHint:
                    m_characterListings[i].Hide();
                    m_banners[i].Show();
                    m_banners[i].Clear();
                    m_banners[i].SetTextColor(new Color32(255, 255, 0, 255));
                    m_banners[i].Write("     Press 's' to summon allies!");
                    break;
                case BannerMode.RecruitHint:
                    m_characterListings[i].Hide();
                    m_banners[i].Show();
                    m_banners[i].Clear();
                    m_banners[i].SetTextColor(new Color32(255, 64, 255, 255));
                    m_banners[i].Write("     Press 'a' to recruit enemies!");
                    break;
            }
        }
    }
    #endregion
    #endregion

    #region Updates
    //------------------------------------------
    // Method: UpdateWithSummoner(Summoner summoner)
    // Description: Updates the Party Display modal UI with the specified Summoner and its active characters.
    //------------------------------------------
    public void UpdateWithSummoner(Summoner summoner)
    {
        // Needs the listings created by Show. The header is built from the first listing, and all
        // four listings are blanked only on the first call.
        if (!m_initialized)
        {
            m_header.Clear();
            m_header.SetTextColor(TextArea.k_highlightTextColor);
            m_header.Write(m_characterListings[0].GenerateHeader());

            foreach (CharacterListing listing in m_characterListings)
            {
                //Initialize the 4 listing elements with default values.
                listing.Assign(null, string.Empty);
                listing.Enable();
                listing.Show();
                listing.UpdateDisplay();
            }
            m_initialized = true;
        }

        m_header.Show();

        m_bannerModes[0] = BannerMode.NoBanner;
        m_bannerModes[1] = BannerMode.NoBanner;
        m_bannerModes[2] = BannerMode.NoBanner;
        m_bannerModes[3] = BannerMode.NoBanner;

        // Slot 0 always holds the summoner and is always enabled.
        m_characterListings[0].Assign(summoner, string.Empty);
        m_characterListings[0].Enable();
        m_characterListings[0].UpdateDisplay();

        int i = 1;

        // summoner.actives hands out a copy, so the padding below leaves the summoner's own list as
        // it is.
        List<Character> activeCharacters = summoner.actives;
        int indexForMulti = -1;

        // Padding to three entries fills slots 1 to 3, and indexForMulti marks the first empty
        // slot. With one active character it is 2, so slot 1 holds that character and slots 2 and
        // 3 are disabled. With none it is 1, and with three or more it stays -1, so no banner is
        // set.
        if (activeCharacters.Count < 3)
        {
            indexForMulti = activeCharacters.Count + 1;
            while (activeCharacters.Count < 3)
            {
                activeCharacters.Add(null);
            }
        }

        //Then place the listings for the 1-3 active archons in.
        foreach (Character currentActive in activeCharacters)
        {
            m_characterListings[i].Assign(currentActive, string.Empty);
            m_characterListings[i].UpdateDisplay();
            if (currentActive != null)
            {
                m_characterListings[i].Enable();
            }
            else
            {
                m_characterListings[i].Disable();
            }

            ++i;
        }

        // The summon hint wins when both hints are wanted. Either hint replaces only the first
        // empty slot, and the other empty slots stay as disabled listings.
        if (indexForMulti > 0 && indexForMulti <= 3)
        {
            if (Demon.player.playerController.summonHintBannerNeeded)
            {
                m_bannerModes[indexForMulti] = BannerMode.SummonHint;
            }
            else if (Demon.player.playerController.recruitHintBannerNeeded)
            {
                m_bannerModes[indexForMulti] = BannerMode.RecruitHint;
            }
        }


        UpdateBanners();
    }
    #endregion

    /// <summary>
    /// Disables every listing and resets the modes, but nothing is redrawn until UpdateBanners or
    /// UpdateWithSummoner runs, so banners already on screen stay.
    /// </summary>
    public void Clear()
    {
        foreach (CharacterListing listing in m_characterListings)
        {
            listing.Disable();
        }

        m_bannerModes[0] = BannerMode.NoBanner;
        m_bannerModes[1] = BannerMode.NoBanner;
        m_bannerModes[2] = BannerMode.NoBanner;
        m_bannerModes[3] = BannerMode.NoBanner;
    }
}
