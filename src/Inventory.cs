/*
 * Holds what an entity carries and keeps a count of it grouped by display name. Items enter
 * through AddItem, which sorts them when the owner is a Summoner: brands go to their own list, and
 * currency becomes a queued currency result and its object is destroyed. Anything else, including
 * brands on a non-Summoner, goes into the regular item list, which RedoStackList regroups into
 * stacks. Saving writes the uids of items whose uid is not -1; LoadFromXmlNode reads them back,
 * and Relink must run afterwards with a uid-to-entity map to re-add the objects. The inventory
 * destroys its item objects when they are deleted and when it is destroyed itself.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;

[AddComponentMenu("Entity/Components/Inventory")]
public class Inventory : EntityComponent
{
    public const int k_baseBrandCapacity = 12;
    /// <summary>
    /// A Summoner with the BrandCapacity upgrade flag gets 24; every other entity, Summoner or not,
    /// gets 12.
    /// </summary>
    public int brandCapacity
    {
        get
        {
            Summoner summoner = entity as Summoner;
            if(summoner != null && summoner.HasUpgradeFlag(UpgradeFlag.BrandCapacity))
            {
                return k_baseBrandCapacity * 2;
            }
            return k_baseBrandCapacity;
        }
    }


    /// <summary>
    /// Serialized by Unity and added once by Initialize with notifications off.
    /// </summary>
    [SerializeField] protected List<Item> m_startingItems = new List<Item>();
    protected List<Item> m_carriedItems = new List<Item>();
    /// <summary>
    /// True only when strictly more brands than capacity are carried: 12 brands at capacity 12 is
    /// false, 13 is true. AddItem does not check capacity, so the brand list can grow past it.
    /// </summary>
    public bool brandsOverflowing
    {
        get
        {
            if(m_carriedBrands.Count > brandCapacity)
            {
                return true;
            }
            return false;
        }
    }

    public List<Item> carriedItems
    {
        get { return m_carriedItems; }
    }

    /// <summary>
    /// Replaced wholesale by RedoStackList, so a list taken from stackedItems goes stale after any
    /// regular item is added or deleted.
    /// </summary>
    protected List<ItemStack> m_stackedItems = new List<ItemStack>();
    public List<ItemStack> stackedItems
    {
        get { return m_stackedItems; }
    }
    protected List<Brand> m_carriedBrands = new List<Brand>();

    public List<Brand> carriedBrands
    {
        get { return m_carriedBrands; }
    }

    /// <summary>
    /// Filled by LoadFromXmlNode and resolved to objects by Relink; Relink does not clear them.
    /// </summary>
    protected List<int> m_carriedItemsUids = new List<int>();
    protected List<int> m_carriedBrandsUids = new List<int>();


    //ADDS any type of item
    public void AddItem(Item newItem, bool sendNotifications = true)
    {
        // Always do this! The item is no longer sitting in a room, that state is no longer applicable.
        newItem.SetVisibilityLevel(VisibilityLevel.OutOfSight);
        // Summoners only have brands-- add those to a separate list
        if((newItem is Brand) && (entity is Summoner))
        {
            Brand thisBrand = newItem as Brand;
            // A brand already in the list is rejected with a warning and not added again.
            if(m_carriedBrands.Contains(thisBrand))
            {
                Debug.LogError("Same brand being added twice!");
                MessageLog.AddMessage("Huh. You already had the " + newItem.messageName + " . How strange.", MessageColor.Warning, false);
                return;
            }
            m_carriedBrands.Add(thisBrand);
        }
        // Summoners also handle currency separately from other items
        else if((newItem is Currency) && (entity is Summoner))
        {
            Currency thisCurrency = newItem as Currency;
            int amountToAdd = 0;
            if(entity.attributes != null)
            {
                // Example: baseAmount 10 at level 3 gives 30 before the random spread.
                amountToAdd = thisCurrency.baseAmount * entity.attributes.currentLevel;
            }
            else
            {
                amountToAdd = thisCurrency.baseAmount;
            }
            // The integer overload of Random.Range excludes its upper bound, so 30 becomes 24 to
            // 35. Integer division gives no spread for amounts below 5.
            amountToAdd += UnityEngine.Random.Range(amountToAdd/5 * -1, amountToAdd/5);
            // Clamps to at least 1, so a zero or negative base still pays out 1.
            if(amountToAdd <= 1){amountToAdd = 1;}
            // The currency object is consumed here rather than stored; the amount takes effect
            // through the queued result.
            GameObject.DestroyImmediate(newItem.gameObject);
            Demon.QueueResult(new AddCurrencyResult(entity as Summoner, amountToAdd));
        }
        // Non-summoners always add in the regular items
        else
        {
            // THIS SHOULD NEVER, EVER HAPPEN. IT'S A BIG SOLID ERROR.
            if(m_carriedItems.Contains(newItem))
            {
                Debug.LogError("Same item being added twice!");
                MessageLog.AddMessage("Huh. You already had the " + newItem.messageName + " . How strange.", MessageColor.Warning, false);
                return;
            }
            m_carriedItems.Add(newItem);
            // Stacks are recomputed after every regular add so counts stay in step with
            // carriedItems.
            RedoStackList();
            // Alert playerController when an item is first picked up
            if(sendNotifications && entity is Player && 
               GetQuantityOfItem(newItem) == 1 && 
               m_stackedItems.Count == 1 &&
               entity.playerController != null)
            {
                // Fires only for a Player's very first item: its stack holds 1 and it is the only
                // stack. Initialize and Relink pass false, so they never trigger it.
                entity.playerController.FirstItemFound();
            }
        }

    }

    /// <summary>
    /// Returns the first regular item whose display name matches exactly, or null; brands are not
    /// searched.
    /// </summary>
    public Item FindItemByName(string itemName)
    {
        foreach(Item item in carriedItems)
        {
            if(item.messageName == itemName)
            {
                return item;
            }
        }
        return null;
    }

    //QUANTITY of stackedItem
    public int GetQuantityOfItem(Item countedItem)
    {
        // Reads from the stacks, so the result reflects the last RedoStackList; a null item or an
        // unmatched name gives 0.
        if(countedItem == null){return 0;}
        // Count by name (we don't need a specific item type, just the name is fine):
        foreach(ItemStack stack in stackedItems)
        {
            if(stack.item.messageName == countedItem.messageName)
            {
                return stack.quantity;
            }
        }
        return 0;
    }

    //Adds starting items to the room/creature
    public void Initialize()
    {
        LinkedList<Entity> temporaryEntityLink = new LinkedList<Entity>();
        // Starting items are added first, then DungeonManager.SpawnItemsIntoInventory is given
        // this inventory and an empty entity list.
        foreach(Item startingItem in m_startingItems)
        {
            AddItem(startingItem, false);
        }

        DungeonManager.SpawnItemsIntoInventory(this, temporaryEntityLink);
    }

    //DELETES an item from the inventory
    public void DeleteItem(Item targetItem)
    {
        // Tries the exact object first; if that instance isn't carried, it deletes the first
        // carried item with the same display name instead, so any copy from a stack can be passed
        // in.
        if(!m_carriedItems.Remove(targetItem))
        {
            for(int i = 0; i < m_carriedItems.Count; i++)
            {
                if(m_carriedItems[i].messageName == targetItem.messageName)
                {
                    GameObject.DestroyImmediate(m_carriedItems[i].gameObject);
                    m_carriedItems.RemoveAt(i);
                    RedoStackList();
                    return;
                }
            }
            // Neither the instance nor a same-named item was found, so nothing is destroyed.
            Debug.LogWarning("Inventory.RemoveItem: Could not find a " + targetItem.messageName + " to remove from " + entity.messageName + "'s inventory!");
            return;
        }
        GameObject.DestroyImmediate(targetItem.gameObject);
        RedoStackList();
    }

    public void DeleteBrandByIndex(int deleteIndex)
    {
        // deleteIndex must be a valid index into carriedBrands. Stacks are not rebuilt because
        // brands are never stacked.
        GameObject.DestroyImmediate(m_carriedBrands[deleteIndex].gameObject);
        m_carriedBrands.RemoveAt(deleteIndex);
    }

    public override void LoadFromXmlNode(XmlNode node)
    {
        // Fresh lists keep a second load from appending to earlier uids. Unknown child elements
        // are ignored, and Convert.ToInt32 throws on non-numeric text.
        m_carriedItemsUids = new List<int>();
        m_carriedBrandsUids = new List<int>();
        foreach(XmlNode child in node.ChildNodes)
        {
            switch(child.Name)
            {
                case "carriedItemUid":
                    m_carriedItemsUids.Add(Convert.ToInt32(child.InnerText));
                    break;
                case "carriedBrandUid":
                    m_carriedBrandsUids.Add(Convert.ToInt32(child.InnerText));
                    break;
            }
        }
    }

    protected void RedoStackList()
    {
        // Groups carriedItems by display name in first-seen order; each stack holds the last item
        // with that name and the count of all of them. Example: A, B, A gives (second A, 2) then
        // (B, 1).
        m_stackedItems = new List<ItemStack>();
        LinkedList<string> namesCounted = new LinkedList<string>();
        foreach(Item item in carriedItems)
        {
            if(!namesCounted.Contains(item.messageName))
            {
                int quantity = 0;
                Item lastItem = item;
                foreach(Item other in carriedItems)
                {
                    if(other.messageName == item.messageName)
                    {
                        quantity += 1;
                        lastItem = other;
                    }
                }
                m_stackedItems.Add(new ItemStack(lastItem, quantity));
                namesCounted.AddLast(item.messageName);
            }
        }
    }

    // Finds the saved items by uid in the parsed link data and attaches them to this inventory
    public void Relink(Dictionary<int, Entity> linkData)
    {
        
        foreach(int uid in m_carriedItemsUids)
        {
            // The dictionary indexer throws for a uid missing from linkData; an entry of the wrong
            // type fails the as-cast and is skipped.
            Item newItem = linkData[uid] as Item;
            if(newItem != null)
            {
                // Passing false keeps the first-item notification from firing while loading.
                AddItem(newItem, false);
            }
        }
        foreach(int uid in m_carriedBrandsUids)
        {
            Brand newBrand = linkData[uid] as Brand;
            if(newBrand != null)
            {
                AddItem(newBrand, false);
            }
        }
        // Also resets the stacks when no uids were loaded and AddItem never ran.
        RedoStackList();
    }

    public override XmlNode SaveToXmlNode(XmlDocument document)
    {
        XmlNode node = document.CreateElement("Inventory");
        foreach(Item item in m_carriedItems)
        {
            if(item.uid != -1) // Based on the design, only saved (a.k.a. unique) items should be saved!
            {
                XmlUtility.AddInnerTextNode(node, "carriedItemUid", item.uid.ToString());
            }
        }
        foreach(Brand brand in m_carriedBrands)
        {
            if(brand.uid != -1) // Based on the design, only saved (a.k.a. unique) items should be saved!
            {
                XmlUtility.AddInnerTextNode(node, "carriedBrandUid", brand.uid.ToString());
            }
        }
        return node;
    }

    public void OnDestroy()
    {
        // Destroys every carried item and brand object along with the inventory; the null checks
        // skip objects Unity has already destroyed.
        foreach(Item item in m_carriedItems)
        {
            if(item != null)
            {
                GameObject.DestroyImmediate(item.gameObject);
            }
        }
        foreach(Brand brand in m_carriedBrands)
        {
            if(brand != null)
            {
                GameObject.DestroyImmediate(brand.gameObject);
            }
        }
    }
}
