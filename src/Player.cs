/*
 * Turns pointer input into gameplay. Clicks are raycast onto IInteractable objects, one of which
 * stays selected and highlighted, and the tooltip panel follows the last clicked ITooltip. Arrow
 * buttons or swipes move between Cinemachine cameras by following CameraNavigation neighbour
 * links. Picked-up items go into an Inventory, and a parallel pickup-order queue decides which
 * item counts as held, which one is evicted when full, and the order of the inventory text.
 * Storage and customers call back into CurrentItemHeld, TakeItem and PickUpItem from their
 * Interact methods.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;

public class Player : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI itemDisplayText;
    [SerializeField] private TextMeshProUGUI itemTooltipText;
    [SerializeField] private GameObject itemTooltip;
    
    /// <summary>
    /// Each arrow is shown only while the current camera has a neighbour in that direction.
    /// </summary>
    [SerializeField] private GameObject leftArrow;
    [SerializeField] private GameObject topArrow;
    [SerializeField] private GameObject rightArrow;
    [SerializeField] private GameObject bottomArrow;
    public Transform recipeBookTransform;
    private Item _inventoryItem;

    private PlayerInput _playerInput;
    private Camera _camera;
    private CinemachineBrain _cinemachineBrain;

    /// <summary>
    /// Interactable whose ShowInfo was last called; it receives HideInfo when the selection moves
    /// elsewhere or is cleared.
    /// </summary>
    private IInteractable _curInteractable;
    /// <summary>
    /// Tooltip source from the most recent raycast; null hides the tooltip panel.
    /// </summary>
    private ITooltip _tooltipObject;

    /// <summary>
    /// Pointer position recorded when a swipe starts, compared with the release position when it
    /// ends.
    /// </summary>
    private Vector2 _swipeStartPosition;
    
    /// <summary>
    /// Drags shorter than this many screen pixels are not treated as swipes.
    /// </summary>
    [SerializeField]
    private float swipeTriggerMinimumDistance = 20f;
    [SerializeField]
    private int inventoryCapacity = 2;
    private Inventory _inventory;

    /// <summary>
    /// One entry per picked-up unit, oldest first, so the same item can appear more than once. The
    /// front entry is the held item and the first to be evicted.
    /// </summary>
    private Queue<Item> _pickupOrder;

    public int InventoryCapacity
    {
        get { return inventoryCapacity; }
    }

    private CameraNavigation _curCameraNavigation;
    private static Player Instance {get; set;}
    
    private CameraNavigation
        CurCameraNavigation
    {
        get => _curCameraNavigation;
        // Every assignment refreshes the arrow visibility, so the arrows always match the camera
        // being navigated.
        set
        {
            _curCameraNavigation = value;
            ChangeNavigation();
        } 
    }

    private void Awake()
    {
        // Singleton pattern
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
        
        // PlayerInput and CinemachineBrain are expected on this same GameObject; the raycast
        // camera comes from PlayerInput.
        _playerInput = GetComponent<PlayerInput>();
        _camera = _playerInput.camera;
        _cinemachineBrain = GetComponent<CinemachineBrain>();
        _inventory = new Inventory(inventoryCapacity);
        _pickupOrder = new Queue<Item>();
    }
    
    private void Start()
    {
        // Forces the brain to update now so ActiveVirtualCamera already reflects the starting
        // camera when it is read below.
        _cinemachineBrain.ManualUpdate();
        var curCam =_cinemachineBrain.ActiveVirtualCamera;
        // Only a CinemachineCamera is searched for a CameraNavigation; any other active camera is
        // just logged and the arrows stay as authored.
        if (curCam is CinemachineCamera cinemachineCamera)
        {
            var cameraNavigation = cinemachineCamera.GetComponent<CameraNavigation>();
            CurCameraNavigation = cameraNavigation;
        }
        else
        {
            Debug.Log(curCam);
        }
        // With nothing picked up, this shows the placeholder text "Inventory".
        UpdateInventoryGUI();
    }

    /// <summary>
    /// Needs CurCameraNavigation to be non-null, because it reads all four neighbour links.
    /// </summary>
    private void ChangeNavigation()
    {
        leftArrow.SetActive(CurCameraNavigation.left != null);
        topArrow.SetActive(CurCameraNavigation.top != null);
        bottomArrow.SetActive(CurCameraNavigation.bottom != null);
        rightArrow.SetActive(CurCameraNavigation.right != null);
    }
    /// <summary>
    /// Disabling the current virtual camera's GameObject and enabling the neighbour makes the brain
    /// switch to it. The neighbour's CameraNavigation is read before it replaces the current one,
    /// which refreshes the arrows. The other three arrow handlers follow the same steps.
    /// </summary>
    public void LeftArrowClicked()
    {
        var curCam = _cinemachineBrain.ActiveVirtualCamera as CinemachineVirtualCameraBase;
        if (curCam != null && CurCameraNavigation.left != null)
        {
            curCam.gameObject.SetActive(false);
            CurCameraNavigation.left.gameObject.SetActive(true);
            CurCameraNavigation = CurCameraNavigation.left.GetComponent<CameraNavigation>();
            // The tutorial is told about the move only when a TutorialManager instance exists.
            TutorialManager.Instance?.HandleArrowPressed();
        }
    }
    
    public void RightArrowClicked()
    {
        var curCam = _cinemachineBrain.ActiveVirtualCamera as CinemachineVirtualCameraBase;
        if (curCam != null && CurCameraNavigation.right != null)
        {
            curCam.gameObject.SetActive(false);
            CurCameraNavigation.right.gameObject.SetActive(true);
            CurCameraNavigation = CurCameraNavigation.right.GetComponent<CameraNavigation>();
            TutorialManager.Instance?.HandleArrowPressed();
        }
    }
    
    public void TopArrowClicked()
    {
        var curCam = _cinemachineBrain.ActiveVirtualCamera as CinemachineVirtualCameraBase;
        if (curCam != null && CurCameraNavigation.top != null)
        {
            curCam.gameObject.SetActive(false);
            CurCameraNavigation.top.gameObject.SetActive(true);
            CurCameraNavigation = CurCameraNavigation.top.GetComponent<CameraNavigation>();
            TutorialManager.Instance?.HandleArrowPressed();
        }
    }
    
    public void BottomArrowClicked()
    {
        var curCam = _cinemachineBrain.ActiveVirtualCamera as CinemachineVirtualCameraBase;
        if (curCam != null && CurCameraNavigation.bottom != null)
        {
            curCam.gameObject.SetActive(false);
            CurCameraNavigation.bottom.gameObject.SetActive(true);
            CurCameraNavigation = CurCameraNavigation.bottom.GetComponent<CameraNavigation>();
            TutorialManager.Instance?.HandleArrowPressed();
        }
    }

    public void OnInteract(InputAction.CallbackContext context)
    {
        // Acts only in the performed phase, so a single press is not handled more than once.
        if (!context.performed) return;

        // A miss leaves hit.collider null, which makes clickedObject, interactable and the tooltip
        // object null below.
        var ray = _camera.ScreenPointToRay(Pointer.current.position.value);
        Physics.Raycast(ray, out var hit);
        
        var clickedObject = hit.collider?.gameObject;
        var interactable = clickedObject?.GetComponent<IInteractable>();
        // Overwritten on every click, so clicking empty space or an object without a tooltip hides
        // the panel at the end.
        _tooltipObject = clickedObject?.GetComponent<ITooltip>();
        var destroyed = false;
        if (interactable != null)
        {
            // An interactable that removes itself reports destroyed. Selection and tooltip are
            // then dropped so HideInfo is never called on it later.
            interactable.Interact(this, out destroyed);
            if (destroyed)
            {
                _curInteractable = null;
                _tooltipObject = null;
            }
            UpdateTooltip();
        }

        // Selects a newly clicked interactable. Clicking the one already selected keeps it
        // selected, and clicking nothing deselects.
        if (interactable != null && _curInteractable != interactable && !destroyed)
        {
            _curInteractable?.HideInfo();
            interactable.ShowInfo();
            _curInteractable = interactable;
            UpdateTooltip();
        }
        else if (interactable == null && _curInteractable != null)
        {
            _curInteractable.HideInfo();
            _curInteractable = null;
            UpdateTooltip();
        }
        
        // Runs in every case, so the tooltip text reflects any change Interact made, such as a
        // storage's contents.
        UpdateTooltip();
    }
    
    public void OnSwipe(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            _swipeStartPosition = context.ReadValue<Vector2>();
        }
        else if (context.canceled)
        {
            // The end point is the live pointer position, not a value read from the cancelled
            // context.
            var swipeVector = Pointer.current.position.value - _swipeStartPosition;
            if (swipeVector.magnitude < swipeTriggerMinimumDistance)
            {
                return;
            }
            
            swipeVector.Normalize();

            // A dot product above 0.8 means the swipe lies within about 37 degrees of that axis.
            // For (-30, 10), the length is 31.6, which passes the minimum, and the normalised
            // vector (-0.95, 0.32) matches left. A diagonal such as (20, 20) normalises to (0.71,
            // 0.71), matches no axis, and does nothing.
            if (Vector2.Dot(swipeVector, Vector2.left) > 0.8f)
            {
                // With inverted gestures, each direction triggers the opposite arrow.
                if (!Preferences.SwipeGesturesInverted)
                    LeftArrowClicked();
                else
                    RightArrowClicked();

            }
            else if (Vector2.Dot(swipeVector, Vector2.up) > 0.8f)
            {
                if (!Preferences.SwipeGesturesInverted)
                    TopArrowClicked();
                else
                    BottomArrowClicked();
            }
            else if (Vector2.Dot(swipeVector, Vector2.right) > 0.8f)
            {
                if (!Preferences.SwipeGesturesInverted)
                    RightArrowClicked();
                else
                    LeftArrowClicked();
            }
            else if (Vector2.Dot(swipeVector, Vector2.down) > 0.8f)
            {
                if (!Preferences.SwipeGesturesInverted)
                    BottomArrowClicked();
                else
                    TopArrowClicked();
            }
        }
    }
    
    /// <summary>
    /// Changes the selection like OnInteract but never calls Interact. The tooltip panel is
    /// refreshed only when the selection changes.
    /// </summary>
    public void OnMoreInfo(InputAction.CallbackContext context)
    {
        if (!context.performed) return;
        
        var ray = _camera.ScreenPointToRay(Pointer.current.position.value);
        Physics.Raycast(ray, out var hit);
        var clickedObject = hit.collider?.gameObject;
        var interactable = clickedObject?.GetComponent<IInteractable>();
        _tooltipObject = clickedObject?.GetComponent<ITooltip>();
        if (interactable != null && _curInteractable != interactable)
        {
            _curInteractable?.HideInfo();
            interactable.ShowInfo();
            _curInteractable = interactable;
            UpdateTooltip();
        }
        else if (interactable == null && _curInteractable != null)
        {
            _curInteractable.HideInfo();
            _curInteractable = null;
            UpdateTooltip();
        }
    }

    public bool CanPickUpItem(Item item)
    {
        return true;
    }
    
    /// <summary>
    /// When one more unit does not fit, the oldest unit in the pickup order is removed from the
    /// inventory first. For example, with the queue [A, B] and no room for C, A is removed, C is
    /// put in, and the queue becomes [B, C]. If the put still fails, false is returned and C is not
    /// queued, but the eviction has already happened.
    /// </summary>
    public bool PickUpItem(Item item)
    {
        if (!_inventory.CanBePut(new ItemStack(item, 1)))
        {
            Item dequeuedItem = _pickupOrder.Dequeue();
            _inventory.RemoveItemStack(new ItemStack(dequeuedItem, 1));
        }
        var success = _inventory.PutItemStack(new ItemStack(item, 1));
        if (!success)
        {
            return false;
        }

        _pickupOrder.Enqueue(item);
        UpdateInventoryGUI();
        return true;
    }

    /// <summary>
    /// Numbers each distinct item once with its inventory count. The held item comes first, then
    /// the remaining queued items in pickup order, then any inventory contents missing from the
    /// queue. For example, a queue [A, B, A] with A:2 and B:1 gives "1. A: 2" and "2. B: 1".
    /// </summary>
    private void UpdateInventoryGUI()
    {
        StringBuilder inventoryTextBuilder = new StringBuilder();
        HashSet<Item> addedItems = new HashSet<Item>();

        int index = 1;

        if (_pickupOrder.Count > 0)
        {
            Item firstItem = _pickupOrder.Peek();
            int count = _inventory.GetItemCount(firstItem);
            inventoryTextBuilder.AppendLine($"{index++}. {firstItem.itemName}: {count}");
            addedItems.Add(firstItem);
        }

        foreach (var itemType in _pickupOrder)
        {
            // Skips repeated queue entries so that an item picked up twice is listed only once.
            if (addedItems.Contains(itemType)) continue;

            int count = _inventory.GetItemCount(itemType);
            if (count > 0)
            {
                inventoryTextBuilder.AppendLine($"{index++}. {itemType.itemName}: {count}");
                addedItems.Add(itemType);
            }
        }

        foreach (var kvp in _inventory.GetContents())
        {
            if (!addedItems.Contains(kvp.Key))
            {
                inventoryTextBuilder.AppendLine($"{index++}. {kvp.Key.itemName}: {kvp.Value}");
            }
        }

        string result = inventoryTextBuilder.ToString().TrimEnd('\n');
        itemDisplayText.text = string.IsNullOrWhiteSpace(result) ? "Inventory" : result;
    }

    
    /// <summary>
    /// Returns the front of the pickup order, or null when nothing has been picked up.
    /// </summary>
    public Item CurrentItemHeld()
    {
        if (_pickupOrder.Count <= 0)
            return null;
        return _pickupOrder.Peek();
    }
    
    /// <summary>
    /// Removes one unit from the inventory, then drops the first matching entry from the pickup
    /// order by rebuilding the queue. For example, [A, B, A] minus A becomes [B, A], so B becomes
    /// the held item.
    /// </summary>
    public bool TakeItem(Item item)
    {
        bool hasItem = _inventory.RemoveItemStack(new ItemStack(item, 1));
        if (!hasItem)
        {
            return false;
        }
        if (_pickupOrder.Contains(item))
        {
            Queue<Item> itemQueue = new Queue<Item>(_pickupOrder.Count);

            bool removed = false;

            foreach (var queueItem in _pickupOrder)
            {
                if (!removed && queueItem.Equals(item))
                {
                    removed = true;
                }
                else
                {
                    itemQueue.Enqueue(queueItem);
                }
            }

            _pickupOrder = itemQueue;
        }

        UpdateInventoryGUI();
        return true;
    }
    
    /// <summary>
    /// Shows the panel with the current tooltip text when a tooltip source is set, and hides it
    /// otherwise.
    /// </summary>
    private void UpdateTooltip()
    {
        if (_tooltipObject != null)
        {
            itemTooltip.SetActive(true);
            itemTooltipText.text = _tooltipObject.GetTooltip();
        }
        else
        {
            itemTooltip.SetActive(false);
        }
    }
}
