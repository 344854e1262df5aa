// The console host: it does the engine's part of starting the game, runs its frames, and turns typed
// commands into a player's presses, taps and swipes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    public static void Start(string scene = "MainMenu")
    {
        // Sets the invariant culture so that the numbers Look prints with F2, and any the game
        // formats or parses, use a dot as the decimal mark on every machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Frame();
    }

    // Runs a command, then a frame; returns false to quit.
    public static bool Run(string line)
    {
        // Splits once at the first space, so "press New Game" gives the command press and the
        // argument New Game; a blank line gives no words, takes case null and still runs a frame.
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var argument = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "press":
                    Press(argument);
                    break;
                case "click":
                    // PointAt moves the pointer to the object first, so the performed interaction
                    // happens over that object; hold does the same through OnMoreInfo.
                    PointAt(argument).OnInteract(new InputAction.CallbackContext(InputActionPhase.Performed, null));
                    break;
                case "hold":
                    PointAt(argument).OnMoreInfo(new InputAction.CallbackContext(InputActionPhase.Performed, null));
                    break;
                case "swipe":
                    // Takes an x and a y distance, as in "swipe 100 0"; a missing number throws
                    // IndexOutOfRangeException in Swipe, text that is no number throws in Number,
                    // and the catch below prints either.
                    Swipe(argument.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray());
                    break;
                case "wait":
                    // Rounds the seconds to whole frames and runs all but one here, since the
                    // frame after the switch is the last: with a step of 0.02, "wait 1" gives 50,
                    // so 49 here and 1 below, while "wait 0" still runs that one.
                    for (var frames = Math.Round(Number(argument) / Engine.step); frames > 1; frames--) Frame();
                    break;
                case "look":
                    Look();
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine($"Unknown command: {line}");
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine($"Error: {e.Message}");
        }
        Frame();
        return true;
    }

    // A frame, and one more after a frame that loaded a scene, so that the new scene's scripts have started.
    static void Frame()
    {
        while (Engine.Frame())
        {
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static IEnumerable<T> Active<T>() where T : Object => Object.FindObjectsByType<T>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);

    /// <summary>
    /// Reads the first direct child that has a TextMeshProUGUI, such as a recipe button's Label,
    /// and falls back to the button's own name for a bare button such as Continue.
    /// </summary>
    static string Label(Button button) =>
        button.transform.Cast<Transform>().Select(child => child.GetComponent<TextMeshProUGUI>()).FirstOrDefault(text => text != null)?.text ?? button.name;

    static void Press(string name)
    {
        // A button matches by object name or by label, and only while it is active, enabled and
        // interactable; if several match, the unsorted search decides which one is pressed.
        var button = Active<Button>().FirstOrDefault(b => b.isActiveAndEnabled && b.interactable && (b.name == name || Label(b) == name))
                     ?? throw new ArgumentException($"no button {name} can be pressed");
        button.onClick.Invoke();
    }

    // Points at the named object and returns the player, who receives the tap.
    static Player PointAt(string name)
    {
        var target = Object.FindObjectsByType<Transform>(FindObjectsInactive.Include, FindObjectsSortMode.None)
                         .OrderBy(t => !t.gameObject.activeInHierarchy)
                         .FirstOrDefault(t => t.name == name)
                     ?? throw new ArgumentException($"no object {name}");
        // The object's world x and y go straight into the pointer position, and z is dropped.
        Pointer.current.position.value = new Vector2(target.position.x, target.position.y);
        // Throws when the scene has no active Player, as in the main menu, and Run prints the
        // error.
        return Active<Player>().First();
    }

    static void Swipe(float[] distance)
    {
        var player = Active<Player>().First();
        // A swipe starts at the origin and ends at the start plus the distance, so "swipe 0 -200"
        // runs from (0, 0) to (0, -200), with the start phase sent before the end phase.
        var start = new Vector2(0, 0);
        Pointer.current.position.value = start;
        player.OnSwipe(new InputAction.CallbackContext(InputActionPhase.Started, start));
        Pointer.current.position.value = start + new Vector2(distance[0], distance[1]);
        player.OnSwipe(new InputAction.CallbackContext(InputActionPhase.Canceled, Pointer.current.position.value));
    }

    // Prints what a player sees and hears now.
    static void Look()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}, {Time.time:F2} s");
        foreach (var brain in Active<CinemachineBrain>())
            Console.WriteLine($"camera {brain.ActiveVirtualCamera?.name}");
        // Texts under a button are left out, because the buttons line below already lists them as
        // labels.
        foreach (var text in Active<TextMeshProUGUI>().Where(t => t.transform.parent?.GetComponent<Button>() == null))
            Console.WriteLine($"text {text.name}: {text.text.Replace("\n", " | ")}");
        var buttons = Active<Button>().Select(b => Label(b) + (b.interactable ? "" : " (not interactable)"));
        Console.WriteLine("buttons: " + string.Join(", ", buttons));
        var materials = new List<Material>();
        var highlighted = Active<MeshRenderer>().Where(r =>
        {
            // One list is refilled for each renderer; the Where only runs inside string.Join
            // below, one renderer at a time, so the reuse holds.
            r.GetMaterials(materials);
            return materials.Any(m => m.name == "Highlight");
        });
        Console.WriteLine("highlighted: " + string.Join(", ", highlighted.Select(r => r.name)));
        foreach (var part in Active<SkinnedMeshRenderer>())
            Console.WriteLine($"looks {part.name}: {part.material?.name}{part.sharedMesh?.name}");
        foreach (var image in Active<RawImage>())
            Console.WriteLine($"image {image.name}: alpha {image.color.a:F2}");
        foreach (var sound in Active<AudioSource>().Where(s => s.isPlaying))
            Console.WriteLine($"sound {sound.name}: {sound.clip.name}, volume {sound.volume:F2}");
    }
}
