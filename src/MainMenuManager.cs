/*
 * Drives the main menu: new game, continue and a recipe browser. RefreshRecipesUI rebuilds the
 * recipe list from the save data and adds a button only for DishRecipe assets whose names appear
 * in the saved unlocked list. Clicking a button puts that recipe's text into the details panel.
 * Start wires up the buttons and enables Continue only when a save exists.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    [Header("UI References (assign)")]
    [SerializeField] private Button newGameButton;
    [SerializeField] private Button continueButton;
    [SerializeField] private Button recipesButton;
    [SerializeField] private GameObject recipesPanel;
    [SerializeField] private Button recipesCloseButton;
    [SerializeField] private ScrollRect recipesScrollRect;
    [SerializeField] private RectTransform recipesContentParent;
    [SerializeField] private GameObject recipeButtonPrefab;

    [SerializeField] TextMeshProUGUI recipeDetailsText;

    [Header("All Recipes (via RecipeDatabase SO)")]
    [Tooltip("Asssign Recipe Database SO here")]
    [SerializeField] private RecipeDatabase database;

    GameData _gameData;


    void Start()
    {
        RefreshRecipesUI();

        newGameButton.onClick.AddListener(OnNewGame);
        continueButton.onClick.AddListener(OnContinue);
        recipesButton.onClick.AddListener(() => recipesPanel.SetActive(true));
        recipesCloseButton.onClick.AddListener(() => recipesPanel.SetActive(false));

        continueButton.interactable = SaveSystem.HasSave();
        RefreshRecipesUI();
    }

    void RefreshRecipesUI()
    {
        // When LoadGame returns null, a fresh GameData is used, so the unlocked-name lookup below
        // always has an object to read.
        _gameData = SaveSystem.LoadGame() ?? new GameData();

        // Old buttons are destroyed first so that repeated refreshes do not duplicate entries.
        foreach (Transform child in recipesContentParent)
        {
            Destroy(child.gameObject);
        }

        if (recipeDetailsText != null)
            recipeDetailsText.text = "No recipe selected";

        // Recipes are sorted by asset name, and OfType skips recipes of other Recipe subclasses.
        foreach (var recipe in database.allRecipes.OfType<DishRecipe>().OrderBy(r => r.name))
        {
            if (_gameData.allTimeUnlockedRecipeNames.Contains(recipe.name))
            {
                Debug.Log("[MainMenuManager] Adding recipe button for: " + recipe.name);
                GameObject buttonObject = Instantiate(recipeButtonPrefab, recipesContentParent.transform);
                TextMeshProUGUI textComponent = buttonObject.GetComponentInChildren<TextMeshProUGUI>();
                textComponent.text = recipe.name;

                if (buttonObject.GetComponent<Button>() != null)
                {
                    // foreach gives each iteration its own recipe variable, so each button's
                    // closure shows its own recipe.
                    buttonObject.GetComponent<Button>().onClick.AddListener(() => ShowRecipeDetails(recipe));
                }
            }
        }

        // Forcing the layout rebuild updates the content size before the scroll position is set; a
        // value of 1 is the top of the list.
        Canvas.ForceUpdateCanvases();
        LayoutRebuilder.ForceRebuildLayoutImmediate(recipesContentParent);

        if (recipesScrollRect != null)
            recipesScrollRect.verticalNormalizedPosition = 1f;
    }

    private void ShowRecipeDetails(DishRecipe recipe)
    {
        if (recipeDetailsText == null) return;

        if (recipe == null)
        {
            recipeDetailsText.text = "No recipe selected";
            return;
        }

        recipeDetailsText.text = recipe.recipeText;
    }

    void OnNewGame()
    {
        // The existing save is deleted before the Tutorial scene is loaded by name.
        SaveSystem.DeleteSave();
        SceneManager.LoadScene("Tutorial");
    }

    void OnContinue()
    {
        SceneManager.LoadScene("jallera");
    }
}
