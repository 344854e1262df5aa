/*
 * Asset holding a display name and a prefab; Inventory counts items by this reference.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "Scriptable Objects/Item")]
public class Item : ScriptableObject
{
    public string itemName;
    public GameObject prefab;
}
