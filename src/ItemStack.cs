/*
 * Serializable pairing of an item with an amount; the constructor does not validate the amount.
 */
using System;
using Random = UnityEngine.Random;


[Serializable]
public class ItemStack
{
    public Item item;
    public int amount;

    public ItemStack(Item item, int amount)
    {
        this.item = item;
        this.amount = amount;
    }
}
