/*
 * Asks the player to confirm picking up an item and waits for the answer across repeated Process
 * calls. The first call re-renders the level around the item and opens a ConfirmationRequest.
 * Later calls keep the item tooltip current and return false until ProcessConfirmationResult sets
 * m_complete.
 */
using UnityEngine;

public class ConfirmPickupResult : Result
{
    protected Entity m_source;

    protected Item m_target;

    protected ConfirmationRequest m_confirmationRequest;

    protected Tooltip m_tooltip;

    /// <summary>
    /// Set only by the confirmation callback; once true, Process returns true at once.
    /// </summary>
    protected bool m_complete;

    public override bool forceNextFrame
    {
        get
        {
            return true;
        }
    }

    public override bool heavy
    {
        get
        {
            return true;
        }
    }

    public override bool requiresPlayerInput
    {
        get
        {
            return true;
        }
    }

    public ConfirmPickupResult(Entity source, Item target)
    {
        m_source = source;
        m_target = target;
    }

    public override bool Process()
    {
        if (m_complete)
        {
            return true;
        }
        if (m_confirmationRequest == null)
        {
            SightTracker.UpdateAllSight();
            Demon.legoRendererGrid.ClearLastRenderPosition();
            Demon.legoRendererGrid.RenderLevel(Demon.activeLevel, m_target.position);
            // If the source has no inventory, or the item is null or no longer in the level, no
            // prompt is opened and the result ends immediately.
            if (m_source.inventory != null && m_target != null && Demon.activeLevel.Contains(m_target))
            {
                m_confirmationRequest = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/UI/Components/ConfirmationRequest"))).GetComponent<ConfirmationRequest>();
                m_confirmationRequest.Initialize("Pick up " + m_target.messageName + "? (Y or N)", MessageColor.Caution, allowEscapeCancel: true, ProcessConfirmationResult);
                m_confirmationRequest.EnableOCancel();
            }
            else
            {
                return true;
            }
        }
        if (m_tooltip == null)
        {
            // The tooltip is looked up once in the scene and then cached; if none exists, the
            // update step is skipped.
            m_tooltip = Object.FindObjectOfType<Tooltip>();
        }
        // The tooltip is updated only when it is hidden or already showing this item, so it never
        // replaces another item's tooltip.
        if (m_tooltip != null && (!m_tooltip.visible || m_tooltip.item == m_target))
        {
            m_tooltip.UpdateWithItem(m_target);
        }
        return false;
    }

    protected void ProcessConfirmationResult(bool confirmed)
    {
        if (confirmed)
        {
            MessageLog.AddMessage(GrammarUtility.CreateActionMessage(m_source, m_target, "pick up", "."), MessageColor.Normal);
            Demon.activeLevel.RemoveEntity(m_target);
            m_source.inventory.AddItem(m_target);
        }
        else
        {
            // Declining sets ignored on the item and leaves it where it is.
            m_target.ignored = true;
        }
        m_complete = true;
    }
}
