/*
 * Matches recipes against an inventory and consumes their inputs. A recipe counts as craftable
 * only when its inputs use up the whole inventory, and this is checked on a clone so the real
 * inventory is untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CraftingManager
{
    private readonly List<Recipe> _recipes;

    public CraftingManager(List<Recipe> recipes)
    {
        _recipes = recipes;
    }

    public List<Recipe> CanBeCrafted(Inventory inventory)
    {
        return _recipes.Where(recipe => CanBeCrafted(inventory, recipe)).ToList();
    }

    private static bool CanBeCrafted(Inventory inventory, Recipe recipe)
    {
        var missingItems = inventory.Clone();
        foreach (var requirement in recipe.input)
        {
            if (!missingItems.CanBeRemoved(requirement))
            {
                return false;
            }

            missingItems.RemoveItemStack(requirement);
        }

        // Leftovers disqualify the recipe. For example, two tomatoes against a recipe needing one
        // leaves one behind, so the recipe is not craftable.
        if (missingItems.IsEmpty())
        {
            return true;
        }

        return false;
    }

    public static List<ItemStack> Craft(ref Inventory inventory, Recipe recipe)
    {
        if (!CanBeCrafted(inventory, recipe))
        {
            throw new Exception("The provided recipe cannot be crafted with the provided inventory manager");
        }

        foreach (var requirement in recipe.input)
        {
            inventory.RemoveItemStack(requirement);
        }


        return recipe.output;
    }
}
