/*
 * Food asset whose inspector checkboxes describe its ingredients. ToMealProfileFlags turns those
 * checkboxes into a MealProfile bit set, and MealValidator checks that set against dietary needs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FoodItem", menuName = "Scriptable Objects/Food Item")]
public class FoodItem : Item
{
    [Header("Allergy / Dietary Flags")]

    [Tooltip("Use for things that contain cheese or milk")]
    public bool containsDairy;

    [Tooltip("Use for things that contain bread or pasta")]
    public bool containsGluten;

    [Tooltip("Use for things that contain nuts")]
    public bool containsNuts;

    [Tooltip("Use for things that contain meat")]
    public bool isMeat;

    [Tooltip("Use for things that contain egg")]
    public bool isEgg;

    [Tooltip("Use for things that are soft (soups, etc)")]
    public bool isSoft;

    /// <summary>
    /// containsSugar sets the flag that a Diabetic need rejects in MealValidator.
    /// </summary>
    [Tooltip("Use for things that contain apple, carrot, pasta, bread")]
    public bool containsSugar;

    public MealProfile ToMealProfileFlags()
    {
        // Each ticked box ORs in one flag, so containsDairy and isSoft give Dairy | Soft, and no
        // ticked boxes leave None.
        MealProfile result = MealProfile.None;

        if (containsDairy)
            result |= MealProfile.Dairy;

        if (isSoft)
            result |= MealProfile.Soft;

        if (containsGluten)
            result |= MealProfile.Gluten;

        if (containsNuts)
            result |= MealProfile.Nuts;

        if (isMeat)
            result |= MealProfile.Meat;

        if (isEgg)
            result |= MealProfile.Egg;

        if (containsSugar)
            result |= MealProfile.Sugar;

        return result;
    }
}
