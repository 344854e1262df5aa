/*
 * Checks the game's days by playing them as a player would: each test starts the jallera scene,
 * types commands and asserts on what the game prints, on the save file and on the objects found.
 * The tests cover how a day ends and what follows it, how customers arrive, judge meals and get
 * harder by day, and how recipes build up from one day to the next.
 */
using System;
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

public class DayTests : GameTest
{
    [Fact]
    public void ADayEndsAfterThreeCustomersAndNextDayStartsTheNext()
    {
        Start("jallera");
        // GameTest's constructor deleted the save file, yet right after Start the loaded save
        // already lists the day-1 recipes.
        Assert.Equal(new[] { "Slice Apple", "Apple Puree" }, SaveSystem.LoadGame().unlockedRecipeNames);

        EndTheDay();
        // EndTheDay gives every customer an unsuitable meal, so both happy counts stay at 0.
        Assert.Contains("text EndDayText: Day 1 is over! | Happy customers today: 0 | Happy customers in all: 0", Look());

        Play("press Next Day");
        // Next Day reloads this same scene, not the menu, one day later.
        Assert.Equal(("jallera", 2), (SceneManager.GetActiveScene().name, DayManager.Instance.CurrentDay));
        Assert.Equal(new[] { "Slice Apple", "Apple Puree" }, SaveSystem.LoadGame().allTimeUnlockedRecipeNames);
    }

    [Fact]
    public void SaveAndQuitMovesToTheNextDayAndTheMenu()
    {
        Start("jallera");
        EndTheDay();
        Play("press Save & Quit");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // Save & Quit stores the following day, so the next session resumes at day 2.
        Assert.Equal(2, SaveSystem.LoadGame().currentDay);
    }

    [Fact]
    public void TheFifthDayEndsTheGame()
    {
        // Saving day 5 before Start starts the scene on the fifth day, and ending it shows the
        // end-game text in place of the day summary.
        SaveSystem.SaveGame(new GameData { currentDay = 5 });
        Start("jallera");
        EndTheDay();
        var look = Look();
        Assert.Contains("text EndGameText: You have run the kitchen for five days.", look);
        Assert.DoesNotContain("EndDayText", look);
    }

    [Fact]
    public void ACustomerComesUpTakesAMealThatSuitsThemAndLeaves()
    {
        Start("jallera");
        // Five seconds lets the first customer walk up and finish turning.
        var arrival = Play("wait 5");
        Assert.Contains("Customer: Arrived at destination; switching to final rotation", arrival);
        Assert.Contains("Customer: Final rotation complete", arrival);
        var customer = Find<Customer>();
        Assert.Contains($"Needs: {customer.personality.DietaryProfile}", Play("click Customer(Clone)", "look"));

        // A lactose-intolerant customer accepts a raw apple: two taps on Apples select the pickup
        // and then take one apple, and the tap on the customer hands it over.
        customer.personality.DietaryProfile = DietaryProfile.LactoseIntolerant;
        var served = Play("click Apples", "click Apples", "click Customer(Clone)", "look");
        Assert.Contains("Customer happy! Meal accepted.", served);
        Assert.Contains("text InventoryText: Inventory", served);
        Assert.Equal(1, SaveSystem.LoadGame().totalHappyCustomers);
        // A customer who is already happy takes no second meal, so the new apple stays held and
        // the count stays at 1.
        Assert.Contains("text InventoryText: 1. Apple: 1", Play("click Apples", "click Customer(Clone)", "look"));
        Assert.Equal(1, SaveSystem.LoadGame().totalHappyCustomers);
        // The departure takes longer than 2.9 seconds and is over within the next 6.
        Assert.DoesNotContain("departure", Play("wait 2.9"));
        Assert.Contains("Customer: Reached exit point, destroyed", Play("wait 6"));
    }

    [Fact]
    public void ACustomerLeavesAngryAtTheSecondMealThatDoesNotSuitThem()
    {
        Start("jallera");
        var customer = Find<Customer>();
        customer.personality.DietaryProfile = DietaryProfile.BabySoftFood;
        var first = Play("click Apples", "click Apples", "click Customer(Clone)", "look");
        Assert.Contains("This doesn't meet my needs!", first);
        Assert.Contains("text InventoryText: 1. Apple: 1", first);

        // The second refusal, with the refused apple still held, sends the customer off angry and
        // disables their collider, so taps no longer reach them.
        Assert.Contains("Customer angry leaving", Play("click Customer(Clone)"));
        Assert.False(customer.GetComponent<UnityEngine.Collider>().enabled);
        Assert.Equal(0, SaveSystem.LoadGame().totalHappyCustomers);
    }

    [Fact]
    public void CustomersGetHarderByDay()
    {
        // Saves the given day, starts the scene on it and draws 200 random personalities.
        DietaryProfile[] Draw(int day)
        {
            SaveSystem.SaveGame(new GameData { currentDay = day });
            Start("jallera");
            return Enumerable.Range(0, 200).Select(_ => Personality.RandomPersonality().DietaryProfile).ToArray();
        }
        // The zero member is skipped because HasFlag with 0 is true for every value.
        int Needs(DietaryProfile profile) => Enum.GetValues<DietaryProfile>().Count(need => need != 0 && profile.HasFlag(need));

        // Diabetic customers first appear on day 2, and customers with five needs first appear on
        // day 3.
        Assert.DoesNotContain(Draw(1), profile => profile.HasFlag(DietaryProfile.Diabetic));
        var dayTwo = Draw(2);
        Assert.Contains(dayTwo, profile => profile.HasFlag(DietaryProfile.Diabetic));
        Assert.DoesNotContain(dayTwo, profile => Needs(profile) == 5);
        Assert.Contains(Draw(3), profile => Needs(profile) == 5);
    }

    [Fact]
    public void EachDayHasTheRecipesOfItsDaysSoFarAndRefreshesTheBook()
    {
        Start("jallera");
        var unlocker = Find<RecipeUnlocker>();
        Assert.Equal(new[] { "Slice Apple", "Apple Puree" }, unlocker.GetRecipesForDay(1).Select(r => r.name));
        // The list grows day by day: day 4 keeps the day-1 pair and adds Cheesy Apples.
        Assert.Equal(new[] { "Slice Apple", "Apple Puree", "Cheesy Apples" }, unlocker.GetRecipesForDay(4).Select(r => r.name));

        Play("click RecipeBook", "press Apple Puree");
        // Refreshing after Apple Puree was chosen clears the selection within a frame and lists
        // the day's dishes again.
        unlocker.UpdateAvailableRecipes();
        var refreshed = Play("wait 0.1", "look");
        Assert.Contains("text RecipeText: No recipe selected", refreshed);
        Assert.Contains("HighlightButton, Apple Puree\n", refreshed);
    }

    [Fact]
    public void ADayWithNoRecipesThrows()
    {
        Start("jallera");
        Assert.Throws<ArgumentException>(() => Find<RecipeUnlocker>().GetRecipesForDay(0));
    }

    [Fact]
    public void EachCustomerPartGetsALookFromItsList()
    {
        Start("jallera");
        var look = Look();
        // The alternatives in each pattern are the two looks a part can get, and the trailing
        // newline stops a match from ending partway through a line.
        foreach (var part in new[] { "Hair: (Short|Long) Hair", "Face: (Round|Long) Face", "Skin: (Light|Dark) Skin", "Shirt: (Red|Blue) Shirt", "Pants: (Jeans|Shorts)", "Shoes: (Sneakers|Boots)" })
            Assert.Matches($"looks {part}\n", look);
    }
}
