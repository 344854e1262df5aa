/*
 * Recipe book that, when opened, shows its UI, plays its open animation and glides to the player's
 * recipeBookTransform. Closing reverses this and glides back to where it started. Toggle and
 * ToggleFromUI open through Interact and close through CloseBook, and ClickAway also calls
 * CloseBook. All of them read and write the _isOpen flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;

public class BookInteractable : MonoBehaviour, IInteractable, ITooltip
{
    private static readonly int IsOpen = Animator.StringToHash("isOpen");


    private bool _isOpen;

    [SerializeField] private Material highlightMaterial;
    [SerializeField] private List<SkinnedMeshRenderer> meshRenderers;
    [SerializeField] private GameObject bookUI;
    [SerializeField] private ClickAway clickAwayTrigger;

    [SerializeField] private GameObject preventClickAway;
    private bool _isSelected;
    private (Vector3 position, Quaternion rotation) _initialTransform;

    private (Vector3 position, Quaternion rotation) _targetTransform;


    public bool isOpen => _isOpen;

    private void Start()
    {
        // Records the world-space pose at startup; CloseBook makes it the target again.
        _initialTransform = (transform.position, transform.rotation);
        _targetTransform = _initialTransform;
    }

    public void Update()
    {
        // Each frame covers 10% of the remaining distance, so the book eases in without quite
        // arriving, and its speed depends on frame rate.
        transform.position = Vector3.Slerp(transform.position, _targetTransform.position, 0.1f);
        transform.rotation = Quaternion.Slerp(transform.rotation, _targetTransform.rotation, 0.1f);
    }

    public void Toggle(Player player)
    {
        Debug.Log($"Book Toggle called. IsOpen: {_isOpen}");
        if (_isOpen)
        {
            CloseBook();
        }
        else
        {
            Interact(player, out _);
            _isOpen = true;
        }
    }


    public void ToggleFromUI(Player player)
    {
        Debug.Log("ToggleFromUI called. isOpen = " + _isOpen);

        // If the UI is showing while the flag is false, the flag is corrected so this call closes
        // the book instead of opening it again.
        if (!_isOpen && bookUI.activeSelf)
        {
            Debug.LogWarning("Mismatch: UI is active but _isOpen is false. Forcing open state.");
            _isOpen = true;
        }

        if (_isOpen)
        {
            CloseBook();
        }
        else
        {
            Interact(player, out _);
        }
    }

    public void Interact(Player player, out bool wasDestroyed)
    {
        wasDestroyed = false;

        if (_isOpen) return;

        if (!_isOpen)
        {
            TutorialManager.Instance?.HandleRecipeBookOpen();
            _isOpen = true;
            EventSystem.current.SetSelectedGameObject(gameObject);
            bookUI.SetActive(_isOpen);
            GetComponent<Animator>().SetBool(IsOpen, _isOpen);
            _targetTransform = (player.recipeBookTransform.position, player.recipeBookTransform.rotation);
            clickAwayTrigger.gameObject.SetActive(_isOpen);
            // While open, the book's own collider is off and the click-away trigger is on, so a
            // click outside reaches ClickAway, which closes the book.
            GetComponent<Collider>().enabled = !_isOpen;
            preventClickAway.gameObject.SetActive(_isOpen);
        }
    }

    public void CloseBook()
    {
        TutorialManager.Instance?.HandleRecipeBookClose();
        _isOpen = false;
        bookUI.SetActive(_isOpen);
        GetComponent<Animator>().SetBool(IsOpen, _isOpen);
        _targetTransform = _initialTransform;
        clickAwayTrigger.gameObject.SetActive(_isOpen);
        GetComponent<Collider>().enabled = !_isOpen;
        preventClickAway.gameObject.SetActive(_isOpen);
    }

    /// <summary>
    /// The book has no hover highlight; these members only satisfy the interface.
    /// </summary>
    public void ShowInfo()
    {
    }

    public void HideInfo()
    {
    }

    public string GetTooltip()
    {
        return "Recipe Book";
    }
}
