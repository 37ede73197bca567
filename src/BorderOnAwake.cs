/*
 * When Unity wakes this object, it asks UiUtility to add a background border here, passing both
 * Inspector flags through unchanged.
 */
using UnityEngine;

[AddComponentMenu("UI/Border on Awake")]
public class BorderOnAwake : MonoBehaviour
{
    [SerializeField] protected bool m_addMouseBlocker;
    [SerializeField] protected bool m_addClickToCloser;

    public void Awake()
    {
        UiUtility.AddBackgroundBorder(this.gameObject, m_addMouseBlocker, m_addClickToCloser);
    }
}
