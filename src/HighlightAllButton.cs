/*
 * Toggles highlight info on every interactable object in the scene from one button. Start collects
 * all MonoBehaviours that implement IInteractable, inactive ones included, and does this only
 * once, so objects created later are not in the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HighlightAllButton : MonoBehaviour
{
    [SerializeField]
    private Button highlightButton;

    private readonly List<IInteractable> allInteractables = new List<IInteractable>();
    private bool highlighted;

    void Start()
    {
        foreach(var mono in FindObjectsByType<MonoBehaviour>(FindObjectsInactive.Include, FindObjectsSortMode.None)) {
            if (mono is IInteractable interactable)
            {
                allInteractables.Add(interactable);
            }
        }
        if (highlightButton != null)
        {
            highlightButton.onClick.AddListener(ToggleHighlightAll);
        }
        else
        {
            Debug.LogWarning("highlight button reference is missing");
        }
    }

    void ToggleHighlightAll()
    {
        // Unity's overloaded bool test treats destroyed objects as false, so entries whose objects
        // were destroyed since Start are dropped before the loop.
        allInteractables.RemoveAll(interactable => !(interactable as MonoBehaviour));
        // highlighted tracks only this button's last action, not each object's own state.
        if (!highlighted) {
            foreach (var interactable in allInteractables)
            {
                interactable.ShowInfo();
            }
            highlighted = true;
        } else {
            foreach (var interactable in allInteractables)
            {
                interactable.HideInfo();
            }
            highlighted = false;
        }
    }
}
