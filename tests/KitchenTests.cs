/*
 * Checks the kitchen by tapping, holding, swiping and pressing buttons in the jallera scene, then
 * reading the printed look, tooltips, highlights and sounds. A tap on an interactable first
 * selects it and then acts on it, unless the preference turns selection off. Pickups fill two
 * hands, stations craft only the day's recipes, and the counter, trash bin, recipe book, highlight
 * button and camera arrows each get a test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class KitchenTests : GameTest
{
    [Fact]
    public void StationsCraftTheDaysRecipeFromWhatIsPutOnThem()
    {
        Start("jallera");
        Play("click Apples", "click Apples", "click CuttingBoard", "click CuttingBoard");
        var board = Look();
        // The board's tooltip lists the one apple placed on it, and the player's hands are empty
        // again.
        Assert.Contains("text TooltipText: CuttingBoard | Inventory:  | Apple: 1", board);
        Assert.Contains("text InventoryText: Inventory", board);
        // Enumerating a Transform yields its children, so exactly one food object sits on the
        // first spot.
        Assert.Single(Find<Crafter>().transform.Find("CuttingBoardSpot1").Cast<Transform>());

        MakeApplePuree();
        // Even with an apple already on the board from above, the whole chain ends with one Apple
        // Puree in hand.
        Assert.Contains("text InventoryText: 1. Apple Puree: 1", Look());
    }

    [Fact]
    public void AStationWithoutAnAnimatorOrFoodObjectsDeliversAndCraftsAgain()
    {
        Start("jallera");
        Object.Destroy(Find<Crafter>().GetComponent<Animator>());
        // The third tap on the board, with the apple on it, starts the craft, and without an
        // Animator 0.1 seconds is enough where other tests wait 1.2.
        Play("click Apples", "click Apples", "click CuttingBoard", "click CuttingBoard", "click CuttingBoard", "wait 0.1");
        Assert.Contains("text InventoryText: 1. Sliced Apple: 1", Look());

        Play("click TrashBin", "click TrashBin", "click Apples", "click Apples");
        // The held apple now has no food object to show, yet the board still crafts and delivers a
        // Sliced Apple.
        Find<Player>().CurrentItemHeld().prefab = null;
        Play("click CuttingBoard", "click CuttingBoard", "click CuttingBoard", "wait 0.1");
        Assert.Contains("text InventoryText: 1. Sliced Apple: 1", Look());
    }

    [Fact]
    public void AStationCraftsNoRecipeOfALaterDayAndGivesTheLastItemBack()
    {
        Start("jallera");
        Play("click Apples", "click Apples", "click CuttingBoard", "click CuttingBoard", "click CuttingBoard", "wait 1.2");
        // The first line slices an apple and takes it back; Cheese then joins it on the pot.
        Play("click Cheese", "click Cheese", "click Pot", "click Pot", "click Pot");
        Assert.Contains("TooltipText: Pot | Inventory:  | Sliced Apple: 1 | Cheese: 1", Look());

        var tap = Play("click Pot", "wait 2.2", "look");
        Assert.DoesNotContain("Cheesy Apples", tap);
        // Cheesy Apples is a day-4 recipe, so on day 1 the pot makes nothing and returns the
        // Cheese, the last item put on it.
        Assert.Contains("text InventoryText: 1. Cheese: 1", tap);
    }

    [Fact]
    public void ATapInteractsThenSelectsAndATapOnNothingDeselects()
    {
        Start("jallera");
        var first = Play("click Apples", "look");
        Assert.Contains("text TooltipText: Apple", first);
        // The first tap only selects: the tooltip and highlight appear, but the hands stay empty
        // until the second tap.
        Assert.Contains("highlighted: Apples", first);
        Assert.Contains("text InventoryText: Inventory", first);
        Assert.Contains("text InventoryText: 1. Apple: 1", Play("click Apples", "look"));

        var nothing = Play("click Player", "look");
        // A tap on the Player hits no interactable, which clears the highlight and hides the
        // tooltip.
        Assert.Contains("highlighted: \n", nothing);
        Assert.DoesNotContain("TooltipText", nothing);

        var held = Play("hold Cheese", "look");
        Assert.Contains("highlighted: Cheese", held);
        // Holding on Cheese selects it but takes nothing, so the earlier apple is still the only
        // item.
        Assert.Contains("text InventoryText: 1. Apple: 1", held);
    }

    [Fact]
    public void HandsHoldTwoItemsAndDropTheOldest()
    {
        Start("jallera");
        Play("click Apples", "click Apples", "click Cheese", "click Cheese", "click Apples", "click Apples");
        // Apple, then Cheese, then Apple makes three items for two hands, so the first apple is
        // dropped and Cheese moves to slot 1.
        Assert.Contains("text InventoryText: 1. Cheese: 1 | 2. Apple: 1", Look());
    }

    [Fact]
    public void ArrowsAndSwipesSwitchTheLiveCamera()
    {
        Start("jallera");
        Assert.Contains("camera KitchenCam\n", Look());
        Assert.Contains("buttons: LeftArrow, TopArrow, RightArrow, BookButton", Look());

        var left = Play("press LeftArrow", "look");
        Assert.Contains("camera PantryCam\n", left);
        // From the pantry only the right arrow is offered.
        Assert.Contains("buttons: RightArrow, BookButton", left);
        Assert.Contains("camera KitchenCam\n", Play("swipe 100 0", "look"));
        // A 10-unit swipe is too short to switch cameras, while a 100-unit swipe is long enough.
        Assert.Contains("camera KitchenCam\n", Play("swipe 0 10", "look"));
        Assert.Contains("camera CustomerCam\n", Play("swipe 0 100", "look"));

        Preferences.SwipeGesturesInverted = true;
        // With swipes inverted, the same upward swipe goes back from CustomerCam to KitchenCam.
        Assert.Contains("camera KitchenCam\n", Play("swipe 0 100", "look"));
        Assert.Contains("camera StoveCam\n", Play("swipe -100 0", "look"));
    }

    [Fact]
    public void APickupGivesItsItemWhenSelectedWithEffectAndSoundAndAFiniteOneGoes()
    {
        Start("jallera");
        Assert.Contains("text InventoryText: Inventory", Play("click Cheese", "look"));
        var picked = Play("click Cheese", "look");
        Assert.Contains("text InventoryText: 1. Cheese: 1", picked);
        // One particle effect is playing, and the Cheese pickup is gone because it was finite,
        // while Apples stays.
        Assert.Single(Object.FindObjectsByType<ParticleSystem>(FindObjectsInactive.Exclude, FindObjectsSortMode.None));
        Assert.Equal(new[] { "Apples" }, Object.FindObjectsByType<BasePickup>(FindObjectsInactive.Include, FindObjectsSortMode.None).Select(p => p.name));

        Assert.Contains("sound Apples: Pop", Play("click Apples", "click Apples", "look"));
    }

    [Fact]
    public void APickupNeedsNoSelectionWhenThePreferenceSaysSo()
    {
        Start("jallera");
        // GameTest's Dispose restores this preference, so later tests still need a selecting tap.
        Preferences.InteractionRequiresSelection = false;
        Assert.Contains("text InventoryText: 1. Apple: 1", Play("click Apples", "look"));
    }

    [Fact]
    public void TheCounterStoresWhatIsHeldAndGivesBackTheFirstStored()
    {
        Start("jallera");
        Play("click Apples", "click Apples", "click Cheese", "click Cheese", "click Counter", "click Counter");
        var stored = Look();
        // Both held items went onto the counter with the second tap, leaving the hands empty.
        Assert.Contains("text TooltipText: Inventory:  | Apple (FoodItem) | Cheese (FoodItem)", stored);
        Assert.Contains("text InventoryText: Inventory", stored);
        // The counter gives back the Apple, the first item stored, and keeps the Cheese.
        Assert.Contains("text InventoryText: 1. Apple: 1", Play("click Counter", "look"));
    }

    [Fact]
    public void TheTrashBinDiscardsTheHeldItemOnceSelected()
    {
        Start("jallera");
        // The first tap on the bin only selects it, so the apple is still held.
        Assert.Contains("text InventoryText: 1. Apple: 1", Play("click Apples", "click Apples", "click TrashBin", "look"));
        var discarded = Play("click TrashBin", "look");
        Assert.Contains("text InventoryText: Inventory", discarded);
        Assert.Contains("sound TrashBin: Thud", discarded);
    }

    [Fact]
    public void TheRecipeBookOpensWithTheDaysDishesAndClosesFromOutsideOrItsButton()
    {
        Start("jallera");
        var open = Play("click RecipeBook", "wait 1", "look");
        Assert.Contains("text RecipeText: No recipe selected", open);
        Assert.Contains("BookButton, HighlightButton, Apple Puree\n", open);
        // The wait of 1 second lets the book move to the player's book spot.
        Assert.True(Vector3.Distance(Find<BookInteractable>().transform.position, Find<Player>().recipeBookTransform.position) < 0.5f);
        Assert.Contains("text RecipeText: Slice two apples", Play("press Apple Puree", "look"));

        // Tapping anything outside the book closes it, and BookButton then opens and closes it in
        // turn.
        Assert.DoesNotContain("RecipeText", Play("click Pot", "look"));
        Assert.Contains("RecipeText", Play("press BookButton", "look"));
        Assert.DoesNotContain("RecipeText", Play("press BookButton", "look"));
    }

    [Fact]
    public void HighlightAllTogglesTheHighlightOfEveryInteractable()
    {
        Start("jallera");
        // These are the six interactables the scene starts with.
        const string all = "highlighted: Apples, Cheese, Counter, CuttingBoard, Pot, TrashBin\n";
        Assert.Contains(all, Play("press HighlightButton", "look"));
        Assert.Contains("highlighted: \n", Play("press HighlightButton", "look"));
        Assert.Contains(all, Play("press HighlightButton", "look"));

        Play("press HighlightButton", "click Cheese", "click Cheese");
        // With the finite Cheese pickup taken, switching the highlight back on leaves Cheese out
        // of the list.
        Assert.Contains("highlighted: Apples, Counter, CuttingBoard, Pot, TrashBin\n", Play("press HighlightButton", "look"));
    }
}
