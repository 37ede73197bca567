using UnityEngine;

[AddComponentMenu("Vfx/Float and Fade")]
public class FloatAndFade : Vfx
{
    protected bool m_started = false;

    protected TintedSprite m_tintedSprite;

    [SerializeField]
    protected float m_floatDistance = 1.0f;
    [SerializeField]
    protected float m_floatTime = 1.0f;
    [SerializeField]
    protected float m_fadeTime = 0.5f; //Time before the end that we start fading

    protected Vector3 m_destination3d = new Vector3(0, 0, 0);
    protected Color32 m_originalTint = new Color32();
    protected float m_timeRemaining = 1.0f;
    protected float m_velocity = 1.0f;

    //float and fade stops blocking once it starts fading, so other actions don't need to wait for the fade
    public override bool Blocking()
    {
        // Once the fade window begins this effect stops blocking, so the next action can start
        // while it fades.
        if (m_timeRemaining <= m_fadeTime)
        {
            return false;
        }
        return true;
    }

    //float and fade has been told to hide: make it stay invisible until its Show() function is called
    public override void Hide()
    {
        //make sure we go unseen until Show() is called
        GetComponent<Renderer>().enabled = false;
    }


    public override void ProcessFrame()
    {
        if (!m_started)
        {
            //our destination vector will be oriented from our current position, so make sure and calculate this on our first frame
            m_destination3d = new Vector3(transform.position.x, transform.position.y + m_floatDistance, drawHeight);
            m_tintedSprite = GetComponent<TintedSprite>();
            m_originalTint = m_tintedSprite.tint;

            //determine our velocity by the float time and distance, then how long our float will take
            m_velocity = m_floatDistance / m_floatTime;
            m_timeRemaining = m_floatTime;

            m_started = true;
        }

        // With the defaults the float covers 1 unit in 1 second; the fade runs during the last 0.5
        // seconds.
        transform.position = Vector3.MoveTowards(transform.position, m_destination3d, m_velocity * Time.deltaTime);

        if (m_timeRemaining <= m_fadeTime)
        {
            // Goes from 1 at the start of the fade to 0 at the end; with fadeTime 0.5 and 0.25
            // seconds left the alpha is halved.
            float transparencyScale = 1.0f - ((m_fadeTime - m_timeRemaining) / m_fadeTime);
            m_tintedSprite.tint = new Color32(m_originalTint.r, m_originalTint.g, m_originalTint.b, (byte)(m_originalTint.a * transparencyScale));
        }

        m_timeRemaining -= Time.deltaTime;

        if (m_timeRemaining <= 0)
        {
            DestroyImmediate(gameObject);
        }
    }

    public override void Show()
    {
        GetComponent<Renderer>().enabled = true;
    }
}
