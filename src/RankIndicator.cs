/*
 * Picks a rank icon from a sprite atlas for a character and records whether any rank icon applies.
 * The SimpleSprite on the same object is cached in Awake, so SetRank needs it to have run first.
 */
using UnityEngine;

[AddComponentMenu("UI/Rank Indicator")]
public class RankIndicator : MonoBehaviour {
  public bool inUse { get { return m_inUse; } }
  protected bool m_inUse = false;
  protected SimpleSprite m_simpleSprite = null;

  public void Awake() {
    m_simpleSprite = GetComponent<SimpleSprite>();
  }

  public void SetRank(Character character) {
    // The checks run in priority order: hero rank, then unique (with a separate tile for
    // Summoner), then minion rank, then a non-empty prefix. A character matching several of these
    // gets the first tile.
    if (character.rank == CharacterRank.Hero) {
      m_simpleSprite.SetAtlasTileAndRecompute(new IVector2(0, 1));
      m_inUse = true;
    } else if (character.unique == true) {
      if (character is Summoner) {
        m_simpleSprite.SetAtlasTileAndRecompute(new IVector2(0, 0));
      } else {
        m_simpleSprite.SetAtlasTileAndRecompute(new IVector2(2, 0));
      }
      m_inUse = true;
    } else if (character.rank == CharacterRank.Minion) {
      m_simpleSprite.SetAtlasTileAndRecompute(new IVector2(1, 0));
      m_inUse = true;
    } else if (character.prefix != string.Empty) {
      m_simpleSprite.SetAtlasTileAndRecompute(new IVector2(1, 1));
      m_inUse = true;
    } else {
      // No rank applies: a fallback tile is still set, but inUse reports false.
      m_simpleSprite.SetAtlasTileAndRecompute(new IVector2(3, 1));
      m_inUse = false;
    }
  }
}
