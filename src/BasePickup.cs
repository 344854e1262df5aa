/*
 * Lets a player take an item from a world object. Hovering appends a highlight material to each
 * renderer. Interacting gives the item to the player, plays optional particles and sound, and
 * removes the object unless it is infinite. A preference can require the object to be highlighted
 * before it can be taken.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasePickup : MonoBehaviour, IInteractable, ITooltip
{
    [SerializeField] private bool isInfinite;
    [SerializeField] private Material highlightMaterial;
    [SerializeField] private Item pickupItem;
    [SerializeField] private List<MeshRenderer> meshRenderers;

    private readonly List<List<Material>> _materials = new();
    private readonly List<int> _materialCounts = new();
    private bool _isSelected;

    [Header("Pickup Effect (Optional)")]
    [SerializeField]
    [Tooltip("Optional particle effect to play on pickup.")]
    private ParticleSystem pickupEffect;

    [SerializeField]
    [Tooltip("Optional transform to position the particle effect. If null, this object's transform is used.")]
    private Transform effectSpawnPoint;

    private void Awake()
    {
        // With no renderers assigned, the object's own MeshRenderer is used. Each renderer's
        // material list is cached so the highlight can be appended and removed later.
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

    public void Interact(Player player, out bool wasDestroyed)
    {
        wasDestroyed = false;

        // When this preference is on, only an object currently highlighted by ShowInfo can be
        // picked up.
        if (!_isSelected && Preferences.InteractionRequiresSelection) return;
        if (!player.CanPickUpItem(pickupItem)) return;
        if (!player.PickUpItem(pickupItem)) return;
        
        PlayPickupEffect();
        if (GetComponent<AudioSource>())
        {
            GetComponent<AudioSource>().Play();
        }


        TutorialManager.Instance?.HandlePickup();

        // Infinite pickups stay in the scene, so wasDestroyed stays false.
        if (isInfinite) return;

        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so this flag is what tells the caller the
        // object is going away.
        wasDestroyed = true;
        Destroy(this);
    }
    
    private void PlayPickupEffect()
    {
        Debug.Log("Playing pickup effect maybe");
        if (pickupEffect == null) return;
        Debug.Log("Playing pickup effect");

        var spawnTransform = effectSpawnPoint != null ? effectSpawnPoint : transform;

        var effect = Instantiate(pickupEffect, spawnTransform.position, spawnTransform.rotation);

    
        effect.Play();

        var tMain = effect.main;
        // The instance outlives its emission by the longest particle lifetime. For example, a 1 s
        // duration and a 0.5 s max start lifetime destroy it after 1.5 s.
        Destroy(effect.gameObject, tMain.duration + tMain.startLifetime.constantMax);
    }

    public void ShowInfo()
    {
        for (var i = 0; i < meshRenderers.Count; i++)
        {
            _materials[i].Add(highlightMaterial);
            meshRenderers[i].SetMaterials(_materials[i]);
        }

        _isSelected = true;
        
        TutorialManager.Instance?.HandleShowInfo();

    }

    public void HideInfo()
    {
        for (var i = 0; i < meshRenderers.Count; i++)
        {
            // Remove drops one highlight entry per renderer, undoing the single one ShowInfo
            // appended.
            _materials[i].Remove(highlightMaterial);
            meshRenderers[i].SetMaterials(_materials[i]);
        }

        _isSelected = false;
    }

    public string GetTooltip()
    {
        return pickupItem.itemName;
    }
}
