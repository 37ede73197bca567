/*
 * Moves a sprite up or down by a set distance after an optional start delay, waits an end delay,
 * then destroys itself, blocking the whole time. Show shifts the sprite by the starting offset and
 * caches its animated sprite. The first ProcessFrame then takes that shifted position as the start
 * and steps through the None, Starting, Moving and Ending states. Time left over from one state
 * carries into the next within the same frame.
 */
using UnityEngine;

[AddComponentMenu("Vfx/Float and Fade")]
public class RiserFaller : Vfx
{
    public enum RiserFallerDirection
    {
        Up,
        Down
    }

    [SerializeField]
    protected RiserFallerDirection m_direction;
    [SerializeField]
    protected float m_distance;
    [SerializeField]
    protected float m_startingOffset;

    [SerializeField]
    protected float m_startDelay;
    [SerializeField]
    protected bool m_randomizeStartDelay = false;
    [SerializeField]
    protected bool m_hideDuringStartDelay = false;

    /// <summary>
    /// Sets speed: a distance of 2 over 0.5 seconds moves 4 units per second.
    /// </summary>
    [SerializeField]
    protected float m_movementDuration;
    /// <summary>
    /// Time spent at the destination before destruction.
    /// </summary>
    [SerializeField]
    protected float m_endDelay;

    public enum RiserFallerState
    {
        None,
        Starting,
        Moving,
        Ending
    }

    protected AnimatedSprite m_animatedSprite;
    protected RiserFallerState m_riserFallerState;
    /// <summary>
    /// Countdown for the current state, reset on each transition.
    /// </summary>
    protected float m_remainingTime;

    protected float m_velocity;
    protected Vector3 m_destinationPosition = new Vector3();

    public override bool Blocking()
    {
        return true;
    }

    //riserFaller has been told to hide: make it stay invisible until its Show() function is called
    public override void Hide()
    {
        //make sure we go unseen until Show() is called
        GetComponent<Renderer>().enabled = false;
    }


    public override void ProcessFrame()
    {
        float timeToProcess = Time.deltaTime;

        //Don't start moving just yet! Process up to our delay time, if we can!
        while (timeToProcess > 0) //If we have leftover time, process starting the effect
        {
            switch (m_riserFallerState)
            {
                // Takes no time, so the loop continues into Starting in the same frame.
                case RiserFallerState.None:
                    if (m_direction == RiserFallerDirection.Up)
                    {
                        m_destinationPosition = new Vector3(transform.position.x, transform.position.y + m_distance, transform.position.z);
                    }
                    else
                    {
                        m_destinationPosition = new Vector3(transform.position.x, transform.position.y - m_distance, transform.position.z);
                    }
                    m_velocity = m_distance / m_movementDuration;
                    if (m_animatedSprite) m_animatedSprite.Play();

                    m_riserFallerState = RiserFallerState.Starting;

                    // A float range, so the random delay can be any value from zero to
                    // m_startDelay.
                    if (m_randomizeStartDelay)
                        m_remainingTime = UnityEngine.Random.Range(0, m_startDelay);
                    else
                        m_remainingTime = m_startDelay;

                    if (m_hideDuringStartDelay) GetComponent<Renderer>().enabled = false;

                    break;

                case RiserFallerState.Starting: //Waiting to start!
                    m_remainingTime -= timeToProcess;
                    timeToProcess = 0;

                    if (m_remainingTime <= 0)
                    {
                        // Overshoot carries forward: with 0.05 seconds of delay left and a 0.08
                        // second frame, 0.03 seconds of movement happen this frame.
                        timeToProcess = m_remainingTime * -1; //If we have leftover time, move along the process below

                        m_riserFallerState = RiserFallerState.Moving;
                        m_remainingTime = m_movementDuration;

                        if (m_hideDuringStartDelay) GetComponent<Renderer>().enabled = true;
                    }

                    break;

                case RiserFallerState.Moving:
                    // MoveTowards stops at the destination rather than overshooting it.
                    transform.position = Vector3.MoveTowards(transform.position, m_destinationPosition, m_velocity * timeToProcess);

                    m_remainingTime -= timeToProcess;
                    timeToProcess = 0;

                    if (m_remainingTime <= 0)
                    {
                        timeToProcess = m_remainingTime * -1; //If we have leftover time, move along the process below

                        m_riserFallerState = RiserFallerState.Ending;
                        m_remainingTime = m_endDelay;
                    }

                    break;
                // Setting timeToProcess to zero ends the loop once this state has taken the
                // frame's time.
                case RiserFallerState.Ending:
                    m_remainingTime -= timeToProcess;
                    timeToProcess = 0;

                    if (m_remainingTime <= 0)
                    {
                        DestroyImmediate(gameObject);
                    }

                    break;
            }
        }
    }

    public override void Show()
    {
        // The offset moves the current position, so the destination computed later is measured
        // from the offset spot.
        transform.position = new Vector3(transform.position.x, transform.position.y + m_startingOffset, transform.position.z);
        m_animatedSprite = GetComponent<AnimatedSprite>();

        // While hidden during the delay, Show leaves the renderer off; the Starting case turns it
        // on when the delay ends.
        if (m_hideDuringStartDelay && (m_riserFallerState == RiserFallerState.None || m_riserFallerState == RiserFallerState.Starting))
            return;

        GetComponent<Renderer>().enabled = true;
    }
}
