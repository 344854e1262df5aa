/*
 * Counts items by reference in a dictionary. Its capacity limits the total number of units across
 * all items, not the number of distinct items. Puts are refused when they would push that total
 * past capacity, and removals drop an item's entry once its count reaches zero. Clone copies the
 * counts into a new instance with the same limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Inventory : ITooltip
{
    private readonly Dictionary<Item, int> _inventory;
    private readonly int _capacity;

    public Inventory(int capacity = Int32.MaxValue)
    {
        _inventory = new Dictionary<Item, int>();
        _capacity = capacity;
    }

    public Inventory(List<ItemStack> itemStacks, int capacity = Int32.MaxValue)
    {
        _inventory = new Dictionary<Item, int>();
        foreach (var itemStack in itemStacks)
        {
            // Duplicate items in the list are merged, so stacks of 2 and 3 of one item give a
            // count of 5.
            if (_inventory.TryGetValue(itemStack.item, out int amount))
            {
                _inventory[itemStack.item] = amount + itemStack.amount;
            }
            else
            {
                _inventory[itemStack.item] = itemStack.amount;
            }
        }
        _capacity = capacity;
        //Sanity check for unintended bugs setting startingItems with a higher capacity than the fridge
        if (_inventory.Values.Sum() > _capacity) 
        {
            throw new Exception("Inventory exceeds capacity");
        }
    }

    // O(1) retrieval of item quantities from inventory given the item
    public int GetItemCount(Item item)
    {
        return _inventory.TryGetValue(item, out int count) ? count : 0;
    }

    public IEnumerable<KeyValuePair<Item, int>> GetContents()
    {
        // Returns the live dictionary, not a copy, so later puts and removes show through it.
        return _inventory;
    }

    public bool CanBePut(ItemStack itemStack)
    {
        // Sums every count on each call, so the cost grows with the number of distinct items.
        return _inventory.Values.Sum() + itemStack.amount <= _capacity;
    }

    public bool PutItemStack(ItemStack itemStack)
    {
        if (CanBePut(itemStack))
        {
            if (_inventory.ContainsKey(itemStack.item))
            {
                _inventory[itemStack.item] += itemStack.amount;
            }
            else
            {
                _inventory.Add(itemStack.item, itemStack.amount);
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    public bool PutItemStackCollection(ICollection<ItemStack> itemStackCollection)
    {
        int currentLoad = _inventory.Values.Sum(); 
        int incomingLoad = itemStackCollection.Sum(s => s.amount);
        // Checked once for the whole batch, so either every stack goes in or none does: with
        // capacity 10 and 6 held, stacks of 3 and 2 total 11 and nothing is added.
        if (currentLoad + incomingLoad > _capacity)
        {
            return false;
        }
        foreach (var itemStack in itemStackCollection)
        {
            PutItemStack(itemStack);
        }
        return true;
    }

    public bool CanBeRemoved(ItemStack itemStack)
    {
        return _inventory.TryGetValue(itemStack.item, out int amount) && itemStack.amount <= amount;
    }

    public bool RemoveItemStack(ItemStack itemStack)
    {
        if (!CanBeRemoved(itemStack))
            return false;
        _inventory[itemStack.item] -= itemStack.amount;
        // Dropping the entry at zero keeps IsEmpty accurate, since IsEmpty checks only the key
        // count.
        if (_inventory[itemStack.item] <= 0)
            _inventory.Remove(itemStack.item);
        return true;
    }

    // Will send back any item; prioritizes returning one that you have
    public Item GetItemToRemove()
    {
        // Returns the first qualifying key in dictionary enumeration order, or null when no entry
        // qualifies.
        List<KeyValuePair<Item, int>> entriesWithPositiveValues = _inventory
            .Where(entry => entry.Value >= 0)
            .ToList();

        if (entriesWithPositiveValues.Count == 0)
        {
            return null;
        }
        else
        {
            return entriesWithPositiveValues.First().Key;
        }
    }

    public void Clear()
    {
        _inventory.Clear();
    }

    public bool IsEmpty()
    {
        return _inventory.Count == 0;
    }

    public string GetTooltip()
    {
        string tooltipText = "";
        foreach(var (item, amount) in _inventory)
        {
            // Writes one line per item, each ending in a newline; an empty inventory yields an
            // empty string.
            tooltipText += item.itemName + ": " + amount + "\n";
        }
        return tooltipText;
    }

    public Inventory Clone()
    {
        // Builds new ItemStack objects, but they point at the same Item assets.
        var snapshot = _inventory
            .Select(pair => new ItemStack(pair.Key, pair.Value))
            .ToList();

        return new Inventory(snapshot, _capacity);
    }
}
