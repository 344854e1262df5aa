/*
 * Holds two boolean settings in static fields. They are loaded from PlayerPrefs once, in the
 * static constructor, and written back as 1 or 0 each time a setter runs.
 */
using UnityEngine;

public static class Preferences
{
    private static bool _interactionRequiresSelection;
    private static bool _swipeGesturesInverted;
    public static bool InteractionRequiresSelection
    {
        get => _interactionRequiresSelection;
        set
        {
            _interactionRequiresSelection = value;
            PlayerPrefs.SetInt("interactionRequiresSelection", _interactionRequiresSelection ? 1 : 0);
        }
    }
    
    public static bool SwipeGesturesInverted
    {
        get => _swipeGesturesInverted;
        set
        {
            _swipeGesturesInverted = value;
            PlayerPrefs.SetInt("swipeGesturesInverted", _swipeGesturesInverted ? 1 : 0);
        }
    }

    static Preferences()
    {
        // When nothing is stored, interaction requires selection by default and swipes are not
        // inverted.
        _interactionRequiresSelection = PlayerPrefs.GetInt("interactionRequiresSelection", 1) == 1;
        _swipeGesturesInverted = PlayerPrefs.GetInt("swipeGesturesInverted", 0) == 1;
    }
}
