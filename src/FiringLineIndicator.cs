/*
 * Map widget with draw height -2 that switches its sprite between two blue tints that differ only
 * in alpha.
 */
using UnityEngine;

[AddComponentMenu("UI/Widget/Firing Line Indicator")]
public class FiringLineIndicator : MapWidget
{
  protected override float drawHeight { get { return -2f; } }
  public void SetBrightness(IndicatorBrightness newBrightness)
  {
    switch (newBrightness)
    {
    case IndicatorBrightness.Normal:
      // A value matching neither case leaves the tint as it was.
      GetComponent<TintedSprite>().tint = new Color32(96, 96, 255, 128);
      break;

    case IndicatorBrightness.Dim:
      GetComponent<TintedSprite>().tint = new Color32(96, 96, 255, 64);
      break;
    }
  }
}
