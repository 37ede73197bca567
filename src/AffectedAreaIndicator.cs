/*
 * Map widget with draw height -3 whose sprite alpha can be scaled by a percentage.
 */
using UnityEngine;

[AddComponentMenu("UI/Widget/Affected Area Indicator")]
public class AffectedAreaIndicator : MapWidget
{
  protected override float drawHeight { get { return -3f; } }
  public void SetAttenuationValue(int attenuationValue)
  {
    TintedSprite tintedSprite = GetComponent<TintedSprite>();
    if (tintedSprite != null)
    {
      // Scales the current alpha, so repeated calls compound: 200 at 50 gives 100, then 50.
      int alpha = tintedSprite.tint.a * attenuationValue / 100;
      tintedSprite.tint = new Color32(tintedSprite.tint.r, tintedSprite.tint.g, tintedSprite.tint.b, (byte)Mathf.Min(alpha, 255));
    }
  }
}
