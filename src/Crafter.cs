/*
 * Station where the player deposits held items one at a time and then crafts a recipe whose inputs
 * are exactly those items. Interact handles deposit, craft and take-back. A craft removes the
 * inputs at once and plays an animation whose end event, added in Start, sets _isFoodDestroying.
 * Update then shrinks the placed food models, hands over or stores the outputs, and clears the
 * station. Without an Animator the shrink phase starts immediately.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.Serialization;

public class Crafter : MonoBehaviour, IInteractable, ITooltip
{
    public string actionName;

    [SerializeField] private Material highlightMaterial;

    [Tooltip(
        "The length of this list determines how many items will be able to fit into the crafter, the transforms CAN BE NULL")]
    [SerializeField]
    private List<Transform> foodPositions;

    private MeshRenderer _meshRenderer;

    [SerializeField] private List<Recipe> recipes = new();

    /// <summary>
    /// Entries follow deposit order. Each pairs the spawned model (null when none was placed) with
    /// its item, so the last entry is the one handed back.
    /// </summary>
    private readonly List<(GameObject gameObject, Item item)> _foodObjects = new();


    private readonly List<List<Material>> _materials = new();
    /// <summary>
    /// Holds each renderer's original material count. ShowInfo appends this many highlight copies,
    /// and HideInfo removes everything from this index on.
    /// </summary>
    private readonly List<int> _materialCounts = new();
    [SerializeField] private List<MeshRenderer> meshRenderers;


    [Header("Particles")] [SerializeField] private GameObject cookingParticlesPrefab;
    [SerializeField] private Transform particleSpawnPoint;
    private Inventory _inventory;
    private CraftingManager _craftingManager;
    private bool _isSelected;
    private bool _isFoodDestroying;
    private List<ItemStack> _inCrafting;
    private Player _player;
    private bool _justDeposited;

    private bool _craftingInProgress;

    private void Awake()
    {
        if (meshRenderers.Count == 0)
        {
            meshRenderers.Add(GetComponent<MeshRenderer>());
        }

        for (var i = 0; i < meshRenderers.Count; i++)
        {
            _materials.Add(new List<Material>());
            meshRenderers[i].GetMaterials(_materials[i]);
            _materialCounts.Add(_materials[i].Count);
            meshRenderers[i].SetMaterials(_materials[i]);
        }
    }

    

    private void Start()
    {
        _inventory = new Inventory(Int32.MaxValue);
        // Outside the Tutorial scene, the save is loaded and only recipes whose names are unlocked
        // for the current day stay craftable. The tutorial keeps every serialized recipe.
        if (SceneManager.GetActiveScene().name != "Tutorial")
        {
            SaveSystem.LoadGame();
            
            var unlockedNames = DayManager.Instance.GetRecipesForCurrentDay()
                .Select(x => x.name)
                .ToList();

            recipes = recipes
                .Where(r => unlockedNames.Contains(r.name))
                .ToList();
        }

        _craftingManager = new CraftingManager(recipes);
        if (!GetComponent<Animator>()) return;
        // An event at the very end of each clip calls OnCraftAnimationEnd, which moves the station
        // from animating to the shrink phase.
        foreach (var clip in GetComponent<Animator>().runtimeAnimatorController.animationClips)
        {
            var animEvent = new AnimationEvent();
            animEvent.time = clip.length;
            animEvent.functionName = "OnCraftAnimationEnd";
            clip.AddEvent(animEvent);
        }
    }

    public void Interact(Player player, out bool wasDestroyed)
    {
        _justDeposited = false;

        wasDestroyed = false;

        if (_craftingInProgress)
            return;

        if (!_isSelected && Preferences.InteractionRequiresSelection)
            return;


        var playerHeldItem = player.CurrentItemHeld();
        var itemstack = new ItemStack(playerHeldItem, 1);
        // Deposit branch: it needs an item in hand, room in the inventory and a free slot, because
        // foodPositions.Count caps how many items fit.
        if (playerHeldItem != null && _inventory.CanBePut(itemstack) && _foodObjects.Count < foodPositions.Count)
        {
            _inventory.PutItemStack(itemstack);
            // The model goes to the slot at the current item count. With no prefab or a null slot,
            // the item is still tracked, just without a model.
            if ((playerHeldItem.prefab != null) && (foodPositions[_foodObjects.Count] != null))
            {
                var foodObject = Instantiate(playerHeldItem.prefab, foodPositions[_foodObjects.Count]);
                foodObject.transform.position = foodPositions[_foodObjects.Count].position;
                foodObject.transform.rotation = foodPositions[_foodObjects.Count].rotation;
                // Placed copies of pickups have their pickup and collider disabled, so they cannot
                // be taken as separate pickups.
                if (foodObject.GetComponent<BasePickup>())
                {
                    foodObject.GetComponent<BasePickup>().enabled = false;
                    foodObject.GetComponent<Collider>().enabled = false;
                }

                _foodObjects.Add((foodObject, playerHeldItem));
            }
            else
            {
                _foodObjects.Add((null, playerHeldItem));
            }

            player.TakeItem(playerHeldItem);
            _justDeposited = true;
            TutorialManager.Instance?.HandlePickup();
            return;
        }

        // Crafting is tried when the hands are empty or every slot is filled.
        if (playerHeldItem == null || _foodObjects.Count == foodPositions.Count)
        {
            var craftables = _craftingManager.CanBeCrafted(_inventory);
            if (craftables.Count > 0)
            {
                TutorialManager.Instance?.HandleCrafting();

                // When several recipes match, the first in list order is crafted.
                var recipeToCraft = craftables[0];
                _craftingInProgress = true;
                // The inputs leave the inventory now, and the outputs wait in _inCrafting until
                // Update hands them out.
                _inCrafting = CraftingManager.Craft(ref _inventory, recipeToCraft);
                _player = player;
                if (GetComponent<Animator>())
                {
                    // A disabled Animator is enabled rather than triggered, which starts its state
                    // machine from the entry state instead of setting the Craft trigger.
                    if (GetComponent<Animator>() && !GetComponent<Animator>().enabled)
                    {
                        GetComponent<Animator>().enabled = true;
                    }
                    else
                    {

                        GetComponent<Animator>()?.SetTrigger(Craft);

                    }

                    if (GetComponent<AudioSource>())
                    {
                        GetComponent<AudioSource>().Play();
                    }
                        
                }
                else
                {
                    // Without an Animator no end event can fire, so the shrink phase starts on the
                    // next Update.
                    _isFoodDestroying = true;
                    _craftingInProgress = false;
                }
                
                if (cookingParticlesPrefab != null)
                {
                    var spawnPos = particleSpawnPoint != null ? particleSpawnPoint.position : transform.position;
                    var spawnRot = particleSpawnPoint != null ? particleSpawnPoint.rotation : Quaternion.identity;

                    var particleObj = Instantiate(cookingParticlesPrefab, spawnPos, spawnRot);

                    var ps = particleObj.GetComponent<ParticleSystem>();
                    if (ps != null) ps.Play();

                    // The particle object lives for the system's duration plus its longest
                    // particle life, or 2 s if the prefab has no ParticleSystem.
                    Destroy(particleObj, ps != null ? ps.main.duration + ps.main.startLifetime.constantMax : 2f);
                }

                TutorialManager.Instance?.HandleCrafting();


                return;
            }


            // Take-back: only while the station is highlighted and holds items, the last deposited
            // item returns to the player and its model is destroyed.
            if (!_isSelected || _justDeposited || _foodObjects.Count == 0) return;
            if (!player.PickUpItem(_foodObjects[^1].item)) return;
            _inventory.RemoveItemStack(new ItemStack(_foodObjects[^1].item, 1));
            Destroy(_foodObjects[^1].gameObject);
            _foodObjects.RemoveAt(_foodObjects.Count - 1);
            TutorialManager.Instance?.HandlePickup();

        }
    }

    private void Update()
    {
        if (_isFoodDestroying)
        {
            // With no models placed this is already true, so the outputs are given out on the
            // first frame of the phase.
            var readyForCombine = _foodObjects.All(foodObject => !foodObject.gameObject);
            foreach (var foodObject in _foodObjects)
            {
                var food = foodObject.gameObject;
                if (food)
                {
                    // Models shrink to 85% each frame. A scale of (2,2,2), magnitude about 3.46,
                    // goes 2.94, 2.50, 2.12, then 1.80, meeting the 2 threshold on the fourth
                    // frame.
                    food.transform.localScale *= .85f;
                    if (food.transform.localScale.magnitude <= 2f)
                    {
                        readyForCombine = true;
                    }
                }
            }

            if (readyForCombine)
            {
                var totalItemsAmount = _inCrafting.Aggregate(0, (i, stack) => i + stack.amount);

                // A single output goes to the player if they can hold it. Otherwise, and for any
                // larger output set, the outputs stay in the station's inventory.
                switch (totalItemsAmount)
                {
                    case 1:
                        if (_player.CanPickUpItem(_inCrafting[0].item))
                        {
                            _player.PickUpItem(_inCrafting[0].item);
                        }
                        else
                        {
                            _inventory.PutItemStackCollection(_inCrafting);
                        }

                        break;
                    default:
                        _inventory.PutItemStackCollection(_inCrafting);
                        break;
                }


                foreach (var foodObject in _foodObjects)
                {
                    Destroy(foodObject.gameObject);
                }

                _foodObjects.Clear();
                _isFoodDestroying = false;
                _inCrafting = null;
            }
        }
    }

    private static readonly int Craft = Animator.StringToHash("Craft");

    private void OnCraftAnimationEnd()
    {
        _isFoodDestroying = true;
        _craftingInProgress = false;
        GetComponent<AudioSource>().Stop();
    }

    public void ShowInfo()
    {
        for (var i = 0; i < meshRenderers.Count; i++)
        {
            // Adds one highlight per original slot, so a renderer with materials [m0, m1] becomes
            // [m0, m1, h, h].
            for (var j = 0; j < _materialCounts[i]; j++)
            {
                _materials[i].Add(highlightMaterial);
            }

            meshRenderers[i].SetMaterials(_materials[i]);
        }

        _isSelected = true;
    }

    public void HideInfo()
    {
        for (var i = 0; i < meshRenderers.Count; i++)
        {
            for (var j = 0; j < _materialCounts[i]; j++)
            {
                // Removing at the original count repeatedly strips the appended copies; for
                // example, [m0, m1, h, h] loses index 2 twice and returns to [m0, m1].
                _materials[i].RemoveAt(_materialCounts[i]);
            }

            meshRenderers[i].SetMaterials(_materials[i]);
        }

        _isSelected = false;
    }

    public string GetTooltip()
    {
        return name + "\nInventory: \n" + _inventory.GetTooltip();
    }
}
