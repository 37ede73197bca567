/*
 * Shows a capture-target marker whose sprite tile follows a link state, except for NoLink, which
 * removes the marker's GameObject outright.
 */
using UnityEngine;

[AddComponentMenu("UI/Capture Target Indicator")]
public class CaptureTargetIndicator : MonoBehaviour
{
  public enum CaptureTargetIndicatorState
  {
    NoLink,
    Link,
    EnemySummonerAlly
  }

  [SerializeField] protected SimpleSprite m_simpleSprite;

  public void Awake()
  {
  }

  public void SetState(CaptureTargetIndicatorState newState)
  {
    switch (newState)
    {
      case CaptureTargetIndicatorState.NoLink:
        // DestroyImmediate removes the object within this call, so callers must not touch this
        // indicator after passing NoLink.
        DestroyImmediate(gameObject);
        break;
      case CaptureTargetIndicatorState.Link:
        m_simpleSprite.SetAtlasTileAndRecompute(new IVector2(1, 0));
        break;
      case CaptureTargetIndicatorState.EnemySummonerAlly:
        m_simpleSprite.SetAtlasTileAndRecompute(new IVector2(0, 0));
        break;
    }
  }
}
