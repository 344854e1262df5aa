/*
 * Scene singleton that lists the current day's dish recipes as buttons and shows the selected
 * recipe's text. Recipes come from DayManager, or from TutorialManager when no DayManager exists.
 * UpdateUI rebuilds the list and can be called again whenever the set of recipes changes.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RecipeBook : MonoBehaviour
{
    public static RecipeBook Instance { get; private set; }
    [SerializeField]
    private GameObject recipeButtonPrefab;

    [SerializeField]
    private GameObject recipeButtonsContent;

    [SerializeField]
    private TextMeshProUGUI recipeDetailsText;


    // Recipes to show
    private List<DishRecipe> _allRecipes;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    private void Start()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        // A TutorialManager instance must exist whenever DayManager.Instance is null.
        var currentRecipes = DayManager.Instance != null
            ? DayManager.Instance.GetRecipesForCurrentDay()
            : TutorialManager.Instance.GetRecipesForCurrentDay();

        // Recipes that are not DishRecipe are left out of the book.
        _allRecipes = currentRecipes
            .Where(recipe => recipe is DishRecipe)
            .Select(recipe => recipe as DishRecipe)
            .ToList();

        // Buttons from the previous build are destroyed so repeated calls do not add duplicates.
        foreach (Transform child in recipeButtonsContent.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (var recipe in _allRecipes)
        {
            GameObject recipeButton = Instantiate(recipeButtonPrefab, recipeButtonsContent.transform);
            recipeButton.GetComponentInChildren<TextMeshProUGUI>().text = recipe.name;

            if (recipeButton.GetComponent<Button>() != null)
            {
                // Each button's listener captures its own loop recipe and shows that recipe's
                // details.
                recipeButton.GetComponent<Button>().onClick.AddListener(() => UpdateDetails(recipe));
            }
        }

        // After every rebuild, the details start in the "No recipe selected" state.
        UpdateDetails(null);
    }

    public void UpdateDetails(DishRecipe recipe)
    {
        if (recipe == null)
        {
            recipeDetailsText.text = "No recipe selected";
        }
        else
        {
            recipeDetailsText.text = recipe.recipeText;
        }
    }
}
