/*
 * A clickable container that stores items first in, first out. Clicking with a held item deposits
 * it. Clicking empty-handed hands back the oldest stored item. Selection is shown by appending a
 * highlight material to each renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class Storage : MonoBehaviour, IInteractable, ITooltip
{
    [SerializeField]
    private List<MeshRenderer> meshRenderers;
    [SerializeField]
    private Material highlightMaterial;
    
    private readonly List<List<Material>> _materials = new List<List<Material>>();
    
    private bool _isSelected;
    private Queue<Item> _inventory = new Queue<Item>();

    private void Awake()
    {
        // With no renderers assigned, this object's own MeshRenderer is used.
        if (meshRenderers.Count == 0)
        {
            meshRenderers.Add(GetComponent<MeshRenderer>());
        }
        for (int i = 0; i < meshRenderers.Count; i++)
        {
            _materials.Add(new List<Material>());
            // Keeps an editable copy of each renderer's materials so the highlight can be added
            // and removed later.
            meshRenderers[i].GetMaterials(_materials[i]);
            meshRenderers[i].SetMaterials(_materials[i]);
        }
    }

    public void Interact(Player player, out bool wasDestroyed)
    {
        wasDestroyed = false;
        
        Item currentItemHeld = player.CurrentItemHeld();
        
        if (currentItemHeld != null) // player has an item
        {
            // The item is enqueued here before the player gives it up.
            _inventory.Enqueue(currentItemHeld);
            player.TakeItem(currentItemHeld);
        }
        else if (_inventory.TryDequeue(out Item item) && player.CanPickUpItem(item))
        {
            player.PickUpItem(item);
        }
    }
    
    public void ShowInfo()
    {
        for (int i = 0; i < meshRenderers.Count; i++)
        {
            // Each call appends one highlight material and each HideInfo removes one. Player pairs
            // the two calls through its selection.
            _materials[i].Add(highlightMaterial);
            meshRenderers[i].SetMaterials(_materials[i]);
        }
        _isSelected = true;
    }

    public void HideInfo()
    {
        for (int i = 0; i < meshRenderers.Count; i++)
        {
            _materials[i].Remove(highlightMaterial);
            meshRenderers[i].SetMaterials(_materials[i]);
        }
        _isSelected = false;
    }

    public string GetTooltip()
    {
        // Lists the stored items in queue order, using each item's ToString.
        string tooltip = "Inventory: \n";
        foreach (var item in _inventory)
        {
            tooltip += item + "\n";
        }
        return tooltip;
    }
}
