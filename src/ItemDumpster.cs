/*
 * Trash-bin object that the player interacts with to hand over the held item, with an optional
 * highlight. ShowInfo and HideInfo append and strip a highlight material on each renderer. They
 * also set _isSelected, which Interact checks when the preference requires selection.
 */
using System.Collections.Generic;
using UnityEngine;
public class ItemDumpster : MonoBehaviour, IInteractable, ITooltip
{
    [SerializeField]
    private Material highlightMaterial;

    [SerializeField]
    private List<MeshRenderer> meshRenderers;

    private readonly List<List<Material>> _materials = new List<List<Material>>();
    private readonly List<int> _materialCounts = new List<int>();

    private bool _isSelected;
    public void Interact(Player player, out bool wasDestroyed)
    {
        wasDestroyed = false;
        if (!_isSelected && Preferences.InteractionRequiresSelection)
        {
            return;
        }
        if (player.CurrentItemHeld() != null)
        {
            player.TakeItem(player.CurrentItemHeld());
            if (GetComponent<AudioSource>())
                GetComponent<AudioSource>().Play();
        }
    }

    void Awake()
    {
        // With no renderers assigned in the inspector, the object's own MeshRenderer is used.
        if (meshRenderers.Count == 0)
        {
            meshRenderers.Add(GetComponent<MeshRenderer>());
        }
        for (int i = 0; i < meshRenderers.Count; i++)
        {
            _materials.Add(new List<Material>());
            meshRenderers[i].GetMaterials(_materials[i]);
            // The original material count per renderer tells HideInfo where the appended
            // highlights start.
            _materialCounts.Add(_materials[i].Count);
            meshRenderers[i].SetMaterials(_materials[i]);
        }
    }

    public void ShowInfo()
    {
        for (int i = 0; i < meshRenderers.Count; i++)
        {
            for (int j = 0; j < _materialCounts[i]; j++)
            {
                // Adds one highlight per original material, so a renderer with materials [a, b]
                // becomes [a, b, h, h].
                _materials[i].Add(highlightMaterial);
            }
            meshRenderers[i].SetMaterials(_materials[i]);
        }
        _isSelected = true;
    }

    public void HideInfo()
    {
        for (int i = 0; i < meshRenderers.Count; i++)
        {
            for (int j = 0; j < _materialCounts[i]; j++)
            {
                // Each removal at the original count shifts the next highlight into that slot, so
                // [a, b, h, h] returns to [a, b].
                _materials[i].RemoveAt(_materialCounts[i]);
            }
            meshRenderers[i].SetMaterials(_materials[i]);
        }
        _isSelected = false;
    }

    public string GetTooltip()
    {
        return "Trash Bin:" +
               "\nRemoves the item you are holding";
    }
}
