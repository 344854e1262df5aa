/*
 * Decides whether a food item suits a set of dietary needs by comparing its meal flags against
 * each need. The meal must pass every need that is present. Most needs reject a meal that carries
 * a conflicting ingredient flag, but BabySoftFood instead requires the Soft flag.
 */
using UnityEngine;

public static class MealValidator
{
    public static bool IsValidMeal(FoodItem meal, DietaryProfile needs)
    {
        MealProfile mp = meal.ToMealProfileFlags();
        
        if (needs.HasFlag(DietaryProfile.LactoseIntolerant) && 
            mp.HasFlag(MealProfile.Dairy))
        { 
            return false;
        }
        
        if (needs.HasFlag(DietaryProfile.GlutenFree) && 
            mp.HasFlag(MealProfile.Gluten))
        { 
            return false;
        }

        if (needs.HasFlag(DietaryProfile.NutAllergy) && 
            mp.HasFlag(MealProfile.Nuts))
        { 
            return false;
        }

        if (needs.HasFlag(DietaryProfile.Vegetarian) && 
            mp.HasFlag(MealProfile.Meat))
        { 
            return false;
        }
        
        // Vegan rejects any of meat, dairy or egg, so a cheese dish checked against Vegan needs
        // returns false here.
        if (needs.HasFlag(DietaryProfile.Vegan) && 
            (
                mp.HasFlag(MealProfile.Meat) || 
                mp.HasFlag(MealProfile.Dairy) || 
                mp.HasFlag(MealProfile.Egg))
            ) 
        { 
            return false;
        }

        if (needs.HasFlag(DietaryProfile.Diabetic) &&
            mp.HasFlag(MealProfile.Sugar))
        {
            return false;
        }

        // The test is inverted here: a meal without the Soft flag fails, so soup with isSoft
        // ticked passes.
        if (needs.HasFlag(DietaryProfile.BabySoftFood) && 
            !mp.HasFlag(MealProfile.Soft))
        { 
            return false;
        }

        return true;
    }
}
