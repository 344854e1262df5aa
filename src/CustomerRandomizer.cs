/*
 * Randomizes a character's look at start. For each of six body sections it picks one entry
 * uniformly from that section's list and applies it as the material or the shared mesh of the
 * section's SkinnedMeshRenderer. A section whose list for its change type is empty keeps its
 * current look.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PartType
{
    /// <summary>
    /// Decides which list GenLogic reads; the other list is ignored.
    /// </summary>
    public ChangeType changeType;
    public enum ChangeType { Material, Mesh }

    [Header("Add Section's prefabs below")]
    public List<Material> materialTypes;
    public List<Mesh> meshTypes;

    [Header("DON'T TOUCH FIELD BELOW!")]
    public SkinnedMeshRenderer gOBJ;
}

public class CustomerRandomizer : MonoBehaviour
{
    [SerializeField] private PartType hair;
    [SerializeField] private PartType face;
    [SerializeField] private PartType skin;
    [SerializeField] private PartType shirt;
    [SerializeField] private PartType pants;
    [SerializeField] private PartType shoes;

    public void GenLogic(PartType sectionPart)
    {
        int pick;

        switch (sectionPart.changeType)
        {
            case PartType.ChangeType.Material:
                if (sectionPart.materialTypes.Count == 0) return;
                pick = Random.Range(0, sectionPart.materialTypes.Count);
                // Assigning material gives this renderer its own material instance.
                sectionPart.gOBJ.material = sectionPart.materialTypes[pick];
                break;

            case PartType.ChangeType.Mesh:
                if (sectionPart.meshTypes.Count == 0) return;
                pick = Random.Range(0, sectionPart.meshTypes.Count);
                // Swaps the mesh asset without copying it; the renderer's bones must fit the new
                // mesh.
                sectionPart.gOBJ.sharedMesh = sectionPart.meshTypes[pick];
                break;
        }
    }

    /// <summary>
    /// Each section gets an independent pick, so any combination of parts can appear.
    /// </summary>
    public void GenerateCustomer()
    {
        PartType[] parts = { hair, face, skin, shirt, pants, shoes };

        foreach (var part in parts)
            GenLogic(part);
    }

    private void Start()
    {
        GenerateCustomer();
        Debug.Log("[DEBUG INFO] - Press Enter to Re-Generate Customers manually*");
    }
}
