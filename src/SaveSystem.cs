/*
 * Writes GameData as JSON with JsonUtility to save.json in the persistent data folder. Loading
 * returns null when no file exists, or when reading or parsing throws, in which case the file is
 * deleted.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class GameData
{
    public int currentDay;
    public List<string> unlockedRecipeNames = new(); // recipe names for unlocked recipe array/list
    public List<string> allTimeUnlockedRecipeNames = new();
    public int totalHappyCustomers;
}

public static class SaveSystem
{
    private static readonly string FileName = Path.Combine(Application.persistentDataPath, "save.json");

    public static void SaveGame(GameData data)
    {
        string json = JsonUtility.ToJson(data);
        File.WriteAllText(FileName, json);
    }

    public static GameData LoadGame()
    {
        if (!File.Exists(FileName))
        {
            return null;
        }

        try
        {
            string json = File.ReadAllText(FileName);
            GameData data = JsonUtility.FromJson<GameData>(json);

            return data;
        }
        catch
        {
            File.Delete(FileName);
            return null;
        }
    }

    public static bool HasSave()
    {
        return File.Exists(FileName);
    }

    /// <summary>
    /// Does not remove the file. It resets the day to 1, clears the unlocked recipes and the
    /// happy-customer count, keeps allTimeUnlockedRecipeNames, and saves the result.
    /// </summary>
    public static void DeleteSave()
    {
        GameData empty = LoadGame() ?? new GameData();
        empty.currentDay = 1;
        empty.unlockedRecipeNames.Clear();
        empty.totalHappyCustomers = 0;
        SaveGame(empty);
    }
}
