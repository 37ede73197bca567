using UnityEngine;

[AddComponentMenu("Vfx/Stationary Animate")]
public class StationaryAnimate : Vfx
{
    [SerializeField]
    protected bool m_releaseBlockEarly = false;
    [SerializeField]
    protected int m_releaseBlockFrame = 0;

    protected AnimatedSprite m_animatedSprite;
    protected bool m_started;

    public override bool Blocking()
    {
        // With m_releaseBlockEarly set, others may go ahead once the animation reaches
        // m_releaseBlockFrame while it is still playing.
        if (m_releaseBlockEarly && m_animatedSprite != null && m_animatedSprite.currentFrame >= m_releaseBlockFrame)
        {
            return false;
        }

        return true;
    }

    //stationary animation has been told to hide: make it stay invisible until its Show() function is called
    public override void Hide()
    {
        //make sure we go unseen until Show() is called
        GetComponent<Renderer>().enabled = false;
    }

    public override void ProcessFrame()
    {
        // Needs Show to have run first, because it sets m_animatedSprite.
        if(!m_started)
        {
            m_started = true;
            GetComponent<Renderer>().enabled = true;
            m_animatedSprite.Play();
        }
        // The object is destroyed on the first frame its animation reports not playing.
        if(m_started && !m_animatedSprite.playing)
        {
            DestroyImmediate(gameObject);
        }
    }

    public override void Show()
    {
        m_animatedSprite = GetComponent<AnimatedSprite>();
    }
}
