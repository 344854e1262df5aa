/*
 * Two bit-flag enums, each member a separate bit, so values combine with bitwise OR and None
 * (zero) means no flags.
 */
using System;
using UnityEngine;

[Flags]
public enum DietaryProfile
{
    None = 0,
    LactoseIntolerant = 1 << 0,
    BabySoftFood = 1 << 1,
    GlutenFree = 1 << 2,
    NutAllergy = 1 << 3,
    Vegetarian = 1 << 4,
    Vegan = 1 << 5,
    Diabetic = 1 << 6
}

[Flags]
public enum MealProfile
{
    None = 0,
    Dairy = 1 << 0,
    Soft = 1 << 1,
    Gluten = 1 << 2,
    Nuts = 1 << 3,
    Meat = 1 << 4,
    Egg = 1 << 5,
    Sugar = 1 << 6,
}
