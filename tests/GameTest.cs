using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the host's scenes and commands, as a player types them, and reads what it prints.
public abstract class GameTest : IDisposable
{
    protected static readonly string SavePath = Path.Combine(Application.persistentDataPath, "save.json");
    readonly TextWriter _console = Console.Out;
    readonly StringWriter _output = new();

    protected GameTest()
    {
        // Each test starts with no save file, so LoadGame sees only what the test writes.
        File.Delete(SavePath);
        Console.SetOut(_output);
    }

    protected static void Start(string scene) => Host.Start(scene);

    // Runs the commands and returns what the game printed meanwhile.
    protected string Play(params string[] commands)
    {
        // Only text printed after this offset belongs to these commands.
        var from = _output.GetStringBuilder().Length;
        foreach (var command in commands) Host.Run(command);
        return _output.ToString()[from..];
    }

    protected string Look() => Play("look");

    /// <summary>
    /// Include also finds objects that are inactive; only the first match is returned.
    /// </summary>
    protected static T Find<T>() where T : Object =>
        Object.FindObjectsByType<T>(FindObjectsInactive.Include, FindObjectsSortMode.None).FirstOrDefault();

    // Slices two apples on the cutting board, one at a time, and cooks them into Apple Puree in the pot.
    protected void MakeApplePuree() => Play(
        "click Apples", "click Apples", "click Apples",
        "click CuttingBoard", "click CuttingBoard", "click CuttingBoard", "wait 1.2",
        "click CuttingBoard", "click CuttingBoard", "wait 1.2",
        "click Pot", "click Pot", "click Pot", "click Pot", "wait 2.2");

    // Sends each of the day's three customers away with two meals that do not suit them.
    protected void EndTheDay()
    {
        for (var customer = 0; customer < 3; customer++)
        {
            Find<Customer>().personality.DietaryProfile = DietaryProfile.BabySoftFood;
            // Per customer, the first unsuitable meal is refused and the second click sends them
            // off angry; the 10 s wait lets them leave and the next one arrive.
            Play("click Apples", "click Apples", "click Customer(Clone)", "click Customer(Clone)", "wait 10");
        }
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        File.Delete(SavePath);
        // These preferences are static, so a test that changes them would otherwise leave them
        // changed for the next test.
        Preferences.InteractionRequiresSelection = true;
        Preferences.SwipeGesturesInverted = false;
        // A tutorial left unfinished would still hear the kitchen's calls in the next test's scene.
        typeof(TutorialManager).GetProperty("Instance").SetValue(null, null);
    }
}
