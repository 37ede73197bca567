/*
 * Pairs a representative item with how many carried items share its display name; Inventory
 * rebuilds these and reads quantity for counts.
 */
using UnityEngine;

public class ItemStack
{
    private Item m_item;
    public Item item
    {
        get { return m_item; }
        set { m_item = value; }
    }

    private int m_quantity;
    public int quantity
    {
        get { return m_quantity; }
        set { m_quantity = value; }
    }

    public ItemStack(Item initItem, int initQuantity)
    {
        m_item = initItem;
        m_quantity = initQuantity;
    }
}
