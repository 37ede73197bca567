/*
 * Each frame, sets the sprite's tint from ColorUtility.FadeColorInAndOut applied to one fixed
 * colour.
 */
using UnityEngine;

public class HeyUseMeIndicator : MonoBehaviour
{
    [SerializeField] protected TintedSprite             m_tintedSprite;


    protected void Update()
    {
        m_tintedSprite.tint = ColorUtility.FadeColorInAndOut( new Color32( 255, 64, 255, 192 ), 1.0f, 0.0f, 1.0f );
    }
}
