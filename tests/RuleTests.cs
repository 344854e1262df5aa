/*
 * Unit tests for the dietary rules, crafting, inventory capacity, text lookup and stored
 * preferences. They build ScriptableObject instances directly and need no scene. Two small helpers
 * make foods with chosen flags and one-to-one recipes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Sets each named bool field to true by reflection. A name that is not a public field of
    /// FoodItem makes GetField return null, so SetValue then throws.
    /// </summary>
    static FoodItem Food(params string[] flags)
    {
        var food = ScriptableObject.CreateInstance<FoodItem>();
        foreach (var flag in flags) typeof(FoodItem).GetField(flag).SetValue(food, true);
        return food;
    }

    [Theory]
    [InlineData(DietaryProfile.LactoseIntolerant, "containsDairy")]
    [InlineData(DietaryProfile.GlutenFree, "containsGluten")]
    [InlineData(DietaryProfile.NutAllergy, "containsNuts")]
    [InlineData(DietaryProfile.Vegetarian, "isMeat")]
    [InlineData(DietaryProfile.Vegan, "isMeat")]
    [InlineData(DietaryProfile.Vegan, "containsDairy")]
    [InlineData(DietaryProfile.Vegan, "isEgg")]
    [InlineData(DietaryProfile.Diabetic, "containsSugar")]
    public void EachNeedRulesOutItsFlags(DietaryProfile need, string flag)
    {
        // Both foods are soft, so the flag under test is the only difference between the accepted
        // and the rejected meal.
        Assert.True(MealValidator.IsValidMeal(Food("isSoft"), need));
        Assert.False(MealValidator.IsValidMeal(Food("isSoft", flag), need));
    }

    [Fact]
    public void BabyFoodMustBeSoft()
    {
        // With no flags set the food is not soft, so a baby is refused it.
        Assert.False(MealValidator.IsValidMeal(Food(), DietaryProfile.BabySoftFood));
        Assert.True(MealValidator.IsValidMeal(Food("isSoft"), DietaryProfile.BabySoftFood));
    }

    /// <summary>
    /// Builds a recipe that takes one of each given item and yields exactly one output item.
    /// </summary>
    static Recipe Recipe(Item output, params Item[] input)
    {
        var recipe = ScriptableObject.CreateInstance<Recipe>();
        recipe.input = new List<ItemStack>();
        foreach (var item in input) recipe.input.Add(new ItemStack(item, 1));
        recipe.output = new List<ItemStack> { new(output, 1) };
        return recipe;
    }

    [Fact]
    public void ARecipeIsCraftedOnlyFromExactlyItsInputs()
    {
        Item apple = Food(), slice = Food();
        var recipe = Recipe(slice, apple);
        var crafting = new CraftingManager(new List<Recipe> { recipe });

        // Two apples against a recipe needing one: the extra apple blocks both CanBeCrafted and
        // Craft, so inputs must match exactly.
        var inventory = new Inventory(new List<ItemStack> { new(apple, 2) });
        Assert.Empty(crafting.CanBeCrafted(inventory));
        // Craft takes the inventory by ref, so it can replace the caller's inventory as well as
        // change it.
        Assert.Throws<Exception>(() => CraftingManager.Craft(ref inventory, recipe));
        inventory.RemoveItemStack(new ItemStack(apple, 1));
        Assert.Equal(new[] { recipe }, crafting.CanBeCrafted(inventory));
        // With exactly one apple left the recipe is offered, Craft returns the slice as its first
        // output, and the inventory is emptied of the used apple.
        Assert.Equal(slice, CraftingManager.Craft(ref inventory, recipe)[0].item);
        Assert.True(inventory.IsEmpty());
    }

    [Fact]
    public void AnInventoryKeepsToItsCapacityAndRemovesOnlyWhatItHas()
    {
        Item apple = Food(), cheese = Food();
        // Two apples fill a capacity of 2, so a single cheese is refused whether it is put alone
        // or in a collection.
        var inventory = new Inventory(2);
        Assert.True(inventory.PutItemStack(new ItemStack(apple, 2)));
        Assert.False(inventory.PutItemStack(new ItemStack(cheese, 1)));
        Assert.False(inventory.PutItemStackCollection(new List<ItemStack> { new(cheese, 1) }));
        // The constructor throws rather than accept three items into a capacity of 2.
        Assert.Throws<Exception>(() => new Inventory(new List<ItemStack> { new(apple, 3) }, 2));

        // Removal fails for more than is held and for an item that is absent, and succeeds only
        // for the exact held count.
        Assert.False(inventory.RemoveItemStack(new ItemStack(apple, 3)));
        Assert.False(inventory.RemoveItemStack(new ItemStack(cheese, 1)));
        Assert.True(inventory.RemoveItemStack(new ItemStack(apple, 2)));
        Assert.Equal(0, inventory.GetItemCount(apple));
        Assert.True(inventory.IsEmpty());
    }

    [Fact]
    public void TextsComeInEnglishOrDutchAndAMissingKeyIsItself()
    {
        var data = ScriptableObject.CreateInstance<LocalizationData>();
        data.entries.Add(new LocalizationData.Entry { key = "hello", englishText = "Hello", dutchText = "Hallo" });
        Assert.Equal("Hello", data.Get("hello", LocalizationData.Language.English));
        Assert.Equal("Hallo", data.Get("hello", LocalizationData.Language.Dutch));
        // An unknown key falls back to the key text itself instead of null or an empty string.
        Assert.Equal("goodbye", data.Get("goodbye", LocalizationData.Language.Dutch));
    }

    [Fact]
    public void PreferencesAreKeptInPlayerPrefs()
    {
        Preferences.SwipeGesturesInverted = true;
        Preferences.InteractionRequiresSelection = false;
        // The GetInt defaults are the opposite of the expected values, so the check fails if a key
        // was never written. Booleans are stored as 1 and 0.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("swipeGesturesInverted", 0), PlayerPrefs.GetInt("interactionRequiresSelection", 1)));
        // The preferences are put back to their default values so later tests start from them.
        Preferences.SwipeGesturesInverted = false;
        Preferences.InteractionRequiresSelection = true;
    }

    [Fact]
    public void PreferencesRequireSelectionAndKeepSwipesByDefault()
    {
        PlayerPrefs.DeleteAll();
        // A fresh copy of the game's code reads the preferences anew.
        var preferences = new AssemblyLoadContext(null, true).LoadFromAssemblyPath(typeof(Preferences).Assembly.Location).GetType("Preferences");
        Assert.True((bool)preferences.GetProperty("InteractionRequiresSelection").GetValue(null));
        Assert.False((bool)preferences.GetProperty("SwipeGesturesInverted").GetValue(null));
    }
}
