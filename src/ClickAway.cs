/*
 * Closes the linked book when interacted with; it has no hover highlight.
 */
using UnityEngine;

public class ClickAway : MonoBehaviour, IInteractable
{
    [SerializeField] private BookInteractable book;


    public void Interact(Player player, out bool wasDestroyed)
    {
        wasDestroyed = false;
        book.CloseBook();
    }

    public void ShowInfo()
    {
    }

    public void HideInfo()
    {
    }
}
