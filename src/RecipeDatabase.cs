/*
 * Asset listing every DishRecipe asset in one array.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Cooking/Recipe Database")]
public class RecipeDatabase : ScriptableObject
{
    [Tooltip("Drag every DishRecipe ScriptableObject here")]
    public DishRecipe[] allRecipes;
}
