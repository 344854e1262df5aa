/*
 * Asset that pairs a crafting station with the item stacks it consumes and the stacks it produces.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Recipe", menuName = "Scriptable Objects/Recipe")]
public class Recipe : ScriptableObject
{
    public Crafter cratingStation;
    public List<ItemStack> input;
    public List<ItemStack> output;
}
