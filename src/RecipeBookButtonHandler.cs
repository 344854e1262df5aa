/*
 * Connects a UI button to a BookInteractable, passing the assigned Player to its ToggleFromUI
 * method.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecipeBookButtonHandler : MonoBehaviour
{
    [SerializeField]
    private Button toggleButton; // Assign in Inspector

    [SerializeField]
    private BookInteractable book;

    [SerializeField]
    private Player player;

    private void Awake()
    {
        // Missing references are only logged at Awake.
        if (toggleButton == null)
        {
            Debug.LogWarning("RecipeBookButtonHandler: Toggle Button is not assigned.");
        }

        if (book == null)
        {
            Debug.LogWarning("RecipeBookButtonHandler: BookInteractable is not assigned.");
        }

        if (player == null)
        {
            Debug.LogWarning("RecipeBookButtonHandler: Player is not assigned.");
        }
    }

    private void Start()
    {
        if (toggleButton != null)
        {
            toggleButton.onClick.AddListener(OnButtonPressed);
        }
    }

    private void OnButtonPressed()
    {
        // A press does nothing while the book or player is unassigned.
        if (book == null || player == null) return;

        book.ToggleFromUI(player);
    }
}
