/*
 * Map widget that only overrides its draw height, to -4.
 */
using UnityEngine;

[AddComponentMenu("UI/Widget/Landing Point Indicator")]
public class LandingPointIndicator : MapWidget
{
  protected override float drawHeight { get { return -4f; } }
}
