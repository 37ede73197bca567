/*
 * Map widget that only overrides its draw height, to -10.
 */
using UnityEngine;

[AddComponentMenu("UI/Widget/Invalid Target Indicator")]
public class InvalidTargetIndicator : MapWidget
{
  protected override float drawHeight { get { return -10f; } }
}
