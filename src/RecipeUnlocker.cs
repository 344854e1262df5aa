/*
 * Keeps per-day recipe lists set in the Inspector and combines them cumulatively by day.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class RecipeUnlocker : MonoBehaviour
{
    [Header("UI Reference")]
    [SerializeField] private GameObject recipeBookUI;

    [Header("Day Settings")]
    [SerializeField] private int currentDay = 1;
    [SerializeField] private List<Recipe> day1Recipes = new List<Recipe>();
    [SerializeField] private List<Recipe> day2Recipes = new List<Recipe>();
    [SerializeField] private List<Recipe> day3Recipes = new List<Recipe>();
    [SerializeField] private List<Recipe> day4Recipes = new List<Recipe>();
    [SerializeField] private List<Recipe> day5Recipes = new List<Recipe>();
    
    public void UpdateAvailableRecipes()
    {
        var availableRecipes = GetRecipesForDay(currentDay);
        RecipeBook.Instance.UpdateUI();
    }
    
    /// <summary>
    /// Day N returns the recipes of days 1 through N in order, so day 3 yields the day 1, day 2 and
    /// day 3 lists. Days above 5 get all five lists.
    /// </summary>
    public List<Recipe> GetRecipesForDay(int day)
    {
        List<Recipe> availableRecipes = new List<Recipe>();

        if (day >= 1) availableRecipes.AddRange(day1Recipes);
        if (day >= 2) availableRecipes.AddRange(day2Recipes);
        if (day >= 3) availableRecipes.AddRange(day3Recipes);
        if (day >= 4) availableRecipes.AddRange(day4Recipes);
        if (day >= 5) availableRecipes.AddRange(day5Recipes);

        // Throws when the combined list is empty, which happens for a day below 1 or when all
        // included lists are empty.
        if (availableRecipes.Count == 0)
        {
            throw new System.ArgumentException($"Day {day} not implemented");
        }

        return availableRecipes;
    }
}
