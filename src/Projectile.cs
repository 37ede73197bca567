using System.Collections.Generic;
using System;
using UnityEngine;

[AddComponentMenu("Vfx/Projectile")]
public class Projectile : Vfx
{
    //timer before we start flying at all, so we can let other VFX happen first (e.g. for delayed flights across a battle scene)
    [SerializeField]
    protected float m_startDelay = 0;
    [SerializeField]
    protected bool m_randomizeStartDelay = false;
    [SerializeField]
    protected bool m_hideDuringStartDelay = false;

    [SerializeField]
    protected bool m_reverseFlightPlan = false;

    protected float m_remainingDelay = 0;
    protected float m_timeRemaining = 0;
    [SerializeField]
    protected float m_secondsPerCell = 1.0f / 25.0f;

    protected LinkedList<IVector2> m_flightPlan = new LinkedList<IVector2>();

    public override bool Blocking()
    {
        return true;
    }

    //projectile has been told to hide: make it stay invisible until its Show() function is called
    public override void Hide()
    {
        //make sure we go unseen until Show() is called
        GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Takes the path cell by cell; the source and aim positions are not used here. When reversed,
    /// the copy is built with AddFirst so the order flips.
    /// </summary>
    public virtual void LoadFlightPlan(LinkedList<IVector2> flightPlan, IVector2 sourcePosition, IVector2 aimPosition)
    {
        if (m_reverseFlightPlan)
        {
            LinkedList<IVector2> newFlightPlan = new LinkedList<IVector2>();
            foreach (IVector2 iv in flightPlan)
                newFlightPlan.AddFirst(iv);
            m_flightPlan = newFlightPlan;
        }
        else
            m_flightPlan = flightPlan;

        if(m_flightPlan.Count > 0)
        {
            //move ourselves to our first position and remove it from our list
            m_timeRemaining += m_secondsPerCell;
            position = m_flightPlan.First.Value;
            m_flightPlan.RemoveFirst();
        }

        if (m_randomizeStartDelay)
            m_remainingDelay = UnityEngine.Random.Range(0, m_startDelay);
        else
            m_remainingDelay = m_startDelay;
	}

    public override void ProcessFrame()
    {
        if (m_remainingDelay > 0)
        {
            m_remainingDelay -= Time.deltaTime;

            // Show was held back during the delay, so it is called again here once the delay ends.
            if (m_remainingDelay <= 0 && m_hideDuringStartDelay)
                this.Show();

            return; //Don't start moving just yet!
        }

        m_timeRemaining -= Time.deltaTime;

        if (m_timeRemaining <= 0)
        {
            // One step per m_secondsPerCell; by default 25 cells per second. The leftover
            // overshoot carries into the next cell's timer. At most one cell advances per frame.
            m_timeRemaining += m_secondsPerCell;
            if (m_flightPlan.Count > 0)
            {
                position = m_flightPlan.First.Value;
                m_flightPlan.RemoveFirst();
            }
            else
            {
                // The object is destroyed one cell-time after the last cell is reached, so the
                // final cell is still shown.
                DestroyImmediate(gameObject);
            }
        }
    }

    public override void Show()
    {
        // Hidden until the start delay ends; ProcessFrame calls Show again when it does.
        if (m_remainingDelay > 0 && m_hideDuringStartDelay)
            return;

        GetComponent<Renderer>().enabled = true;
    }
}
