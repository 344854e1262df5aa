/*
 * Recipe asset that adds free-form text, shown as details in the main menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DishRecipe", menuName = "Scriptable Objects/DishRecipe")]
public class DishRecipe : Recipe
{
    [TextArea]
    public string recipeText;
}
