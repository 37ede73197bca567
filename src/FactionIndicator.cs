/*
 * Sets a TintedSprite's atlas tile and tint from an entity's faction, using the sprite that Awake
 * fetched from the same object.
 */
using UnityEngine;


[AddComponentMenu("UI/Faction Indicator")]
public class FactionIndicator : MonoBehaviour
{
  protected TintedSprite m_tintedSprite;

  public void Awake()
  {
    m_tintedSprite = GetComponent<TintedSprite>();
  }

  public void SetFaction(Entity entity, Faction faction)
  {
    switch (faction)
    {
      case Faction.Player:
        // A Player-faction entity that is a Player uses tile (1, 0) and any other uses (0, 0);
        // both are tinted green.
        if (entity is Player)
        {
          m_tintedSprite.SetAtlasTileAndRecompute(new IVector2(1, 0));
        }
        else
        {
          m_tintedSprite.SetAtlasTileAndRecompute(new IVector2(0, 0));
        }

        m_tintedSprite.tint = new Color32(48, 255, 0, 255);

        break;

      case Faction.NonCombatant:
        m_tintedSprite.SetAtlasTileAndRecompute(new IVector2(1, 0));

        m_tintedSprite.tint = new Color32(255, 255, 255, 255);

        break;

      case Faction.Enemy:
        // Enemy only sets an all-zero tint, alpha included, and keeps whatever tile an earlier
        // call set.
        m_tintedSprite.tint = new Color32(0, 0, 0, 0);

        break;
    }
  }
}
