/*
 * Tests the main menu, the save file, the menu music and the splash image by starting a scene and
 * driving it with text commands. Each test then checks the text snapshot that comes back, or the
 * saved data. Saves are written before Start so that the menu reads them when it builds. Waits
 * inside one test add up, because each Play call carries on the same running scene.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void TheMenuListsUnlockedDishesAndNewGameResetsTheSave()
    {
        // The save is seeded before the menu starts so that an all-time unlocked recipe exists to
        // be listed.
        SaveSystem.SaveGame(new GameData { currentDay = 3, allTimeUnlockedRecipeNames = { "Apple Puree" }, totalHappyCustomers = 4 });
        Start("MainMenu");

        // The recipe name appears after Close, so the menu adds one button per all-time unlocked
        // recipe behind its fixed buttons.
        Assert.Contains("buttons: New Game, Continue, Recipes, Close, Apple Puree\n", Play("press Recipes", "look"));
        Assert.Contains("text RecipeDetails: Slice two apples", Play("press Apple Puree", "look"));
        Assert.DoesNotContain("RecipeDetails", Play("press Close", "look"));

        // New Game sets the day back to 1 and the happy customers back to 0, but the all-time
        // recipe list from the seeded save survives.
        Play("press New Game");
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        var save = SaveSystem.LoadGame();
        Assert.Equal((1, 0), (save.currentDay, save.totalHappyCustomers));
        Assert.Equal(new[] { "Apple Puree" }, save.allTimeUnlockedRecipeNames);
    }

    [Fact]
    public void ContinueNeedsASaveAndLoadsTheKitchen()
    {
        Start("MainMenu");
        // No save has been written yet in this test, so Continue is shown but disabled.
        Assert.Contains("Continue (not interactable)", Look());

        SaveSystem.SaveGame(new GameData { currentDay = 2 });
        // The menu is started again after saving so that it rebuilds Continue against the new
        // save.
        Start("MainMenu");
        Play("press Continue");
        Assert.Equal("jallera", SceneManager.GetActiveScene().name);
        Assert.Equal(2, DayManager.Instance.CurrentDay);
    }

    [Fact]
    public void TheSaveIsAJsonFileAndDeleteSaveKeepsOnlyTheAllTimeRecipes()
    {
        Assert.Null(SaveSystem.LoadGame());
        SaveSystem.SaveGame(new GameData { currentDay = 4, unlockedRecipeNames = { "Apple Puree" }, allTimeUnlockedRecipeNames = { "Apple Puree" }, totalHappyCustomers = 7 });
        // The raw file text is checked for a compact key and value with no spaces, which shows the
        // save is plain JSON on disk.
        Assert.Contains("\"currentDay\":4", File.ReadAllText(SavePath));
        Assert.Equal(7, SaveSystem.LoadGame().totalHappyCustomers);

        // After DeleteSave a load still returns data, with day 1, zero counts and only the
        // all-time recipes carried over.
        SaveSystem.DeleteSave();
        var save = SaveSystem.LoadGame();
        Assert.Equal((1, 0, 0), (save.currentDay, save.totalHappyCustomers, save.unlockedRecipeNames.Count));
        Assert.Equal(new[] { "Apple Puree" }, save.allTimeUnlockedRecipeNames);
    }

    [Fact]
    public void ACorruptSaveIsDeletedAndLoadsAsNone()
    {
        // Unparseable text makes LoadGame return null, and HasSave false afterwards shows the bad
        // file was removed.
        File.WriteAllText(SavePath, "{ not json");
        Assert.Null(SaveSystem.LoadGame());
        Assert.False(SaveSystem.HasSave());
    }

    [Fact]
    public void TheMusicFadesInAndFadesOutBeforeItsClipEnds()
    {
        Start("MainMenu");
        // Advances time by the given wait, then reads the Music volume out of the snapshot. For
        // example, the totals reach 0.5 s (fading in), 2.5 and 17.5 s (full), 19 s (fading out),
        // 20 s (near silent) and 21 s (rising again as the loop restarts).
        float Volume(string wait) => float.Parse(Regex.Match(Play(wait, "look"), @"sound Music: Theme, volume ([\d.]+)").Groups[1].Value);

        Assert.True(Volume("wait 0.5") is > 0.1f and < 0.5f);
        Assert.Equal(1f, Volume("wait 2"));
        Assert.Equal(1f, Volume("wait 15"));
        Assert.True(Volume("wait 1.5") is > 0.2f and < 0.8f);
        Assert.True(Volume("wait 1") < 0.2f);
        Assert.True(Volume("wait 1") > 0.3f);
    }

    [Fact]
    public void TheMusicWarnsWithoutAClip()
    {
        Start("MainMenu");
        // A second object with an AudioSource but no clip is enough to make the fader log its
        // warning on the next frame.
        new GameObject("Silence", typeof(AudioSource), typeof(AudioFaderLoop));
        Assert.Contains("Warning: AudioFaderLoop: No AudioClip assigned.", Play("wait 0.1"));
    }

    [Fact]
    public void TheSplashFadesFromOpaqueToClearThenHides()
    {
        Start("MainMenu");
        // Reads the Splash alpha after the wait. The totals are 0.01 s (almost opaque), 0.51 s
        // (about half) and 1.11 s, by which time the image is gone from the snapshot.
        float Alpha(string wait) => float.Parse(Regex.Match(Play(wait, "look"), @"image Splash: alpha ([\d.]+)").Groups[1].Value);

        Assert.True(Alpha("wait 0.01") > 0.9f);
        Assert.True(Alpha("wait 0.5") is > 0.3f and < 0.7f);
        Assert.DoesNotContain("image Splash", Play("wait 0.6", "look"));
    }
}
