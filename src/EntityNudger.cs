using UnityEngine;

[AddComponentMenu("Vfx/Entity Nudger")]
public class EntityNudger : Vfx
{
    //data: used to get the entity's component data
    protected Entity m_entity;
    protected Camera m_camera;

    protected float m_timeRemaining;
    protected float m_returnTimeRemaining;

    [SerializeField]
    protected float m_velocity = 0.4f;

    protected Vector3 m_destination3d = new Vector3(0, 0, 0);
    protected Vector3 m_resetPosition = new Vector3(0, 0, 0);
    protected Vector3 m_returnDestination3d = new Vector3(0, 0, 0);

    public override bool Blocking()
    {
        return true;
    }

    //nudger has been told to hide: the entity stays visible, so there is nothing to do
    public override void Hide()
    {
    }

    //nudger has been told to show: it wants to show
    public override void Show()
    {
        // The camera is unparented so it stays put while the entity bumps; OnDestroy reattaches
        // it.
        m_camera = m_entity.GetComponentInChildren<Camera>();
        if (m_camera) m_camera.transform.parent = null;

        //make sure the entity is set to the appropriate height (it dipped down for the nudger)
        m_entity.transform.position = new Vector3(m_entity.transform.position.x, m_entity.transform.position.y, drawHeight);
    }

    /// <summary>
    /// Sets up a bump toward destination that stops half a unit short of it, then returns; the bump
    /// is only as long as the real gap minus 0.5, and if the target is within 0.5 the destination
    /// becomes the start.
    /// </summary>
    public void LoadEntity(Entity entity, IVector2 destination)
    {
        this.m_entity = entity;
        m_destination3d = new Vector3(destination.x, destination.y, drawHeight);
        m_resetPosition = m_entity.transform.position;
        m_returnDestination3d = new Vector3(m_entity.transform.position.x, m_entity.transform.position.y, drawHeight);
        // MoveTowards never overshoots, so for a target 1 unit away the bump covers 0.5 units; at
        // the default velocity of 0.4 that takes 1.25 seconds each way.
        m_destination3d = Vector3.MoveTowards(m_destination3d, m_returnDestination3d, 0.5f);

        // Measured from the entity's real position, which can sit at a different z than
        // drawHeight, so the timer may slightly outlast the movement; MoveTowards just holds at
        // the end.
        m_timeRemaining = Vector3.Distance(m_resetPosition, m_destination3d) / m_velocity;
        // The return leg takes exactly as long as the outward leg, since both cover the same
        // distance at the same velocity.
        m_returnTimeRemaining = m_timeRemaining;
    }

    public override void ProcessFrame()
    {
        if(m_timeRemaining > 0)
        {
            m_entity.transform.position = Vector3.MoveTowards(m_entity.transform.position, m_destination3d, m_velocity * Time.deltaTime);
            m_timeRemaining -= Time.deltaTime;
        }
        else if (m_returnTimeRemaining > 0)
        {
            m_entity.transform.position = Vector3.MoveTowards(m_entity.transform.position, m_returnDestination3d, m_velocity * Time.deltaTime);
            m_returnTimeRemaining -= Time.deltaTime;

            if (m_returnTimeRemaining <= 0)
            {
                DestroyImmediate(gameObject);
            }
        }
    }

    /// <summary>
    /// Restores the exact position captured in LoadEntity, which undoes the drawHeight z change and
    /// any leftover drift.
    /// </summary>
    public void OnDestroy()
    {
        if (m_entity != null)
        {
            //reset our entity's position coordinates back to what they were
            m_entity.transform.position = m_resetPosition;
        }

        if(m_camera)
        {
            // The camera is placed back over the entity at a fixed z of -30 before it is parented
            // again.
            m_camera.transform.position = new Vector3(m_entity.position.x, m_entity.position.y, -30);
            m_camera.transform.parent = m_entity.transform;
        }
    }
}
