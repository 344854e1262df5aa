/*
 * Walks the Tutorial scene through its steps by commands, checking after each one the hint, camera
 * or speech it should show, and ends by loading the kitchen scene. A second test checks that a
 * speech bubble types out its line over time and hides when tapped.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests : GameTest
{
    [Fact]
    public void TheTutorialTakesThePlayerThroughItsStepsToDayOne()
    {
        Start("Tutorial");
        Assert.Contains("text TutorialText: Welcome to your kitchen!", Look());
        // Continue switches to the customer camera and shows the arrival hint together.
        var customer = Play("press Continue", "look");
        Assert.Contains("camera CustomerCam", customer);
        Assert.Contains("text HintText: A customer has arrived", customer);
        // Clicking the spawned customer shows its need in the snapshot.
        Assert.Contains("Needs: BabySoftFood", Play("click TutorialCustomer(Clone)", "look"));

        Assert.Contains("text HintText: Tap the recipe book", Play("wait 5", "look"));
        Assert.Contains("Apple Puree", Play("click RecipeBook", "look"));
        Assert.Contains("text HintText: Use the arrows", Play("click ClickAway", "look"));
        Assert.Contains("text HintText: Hold on the apple", Play("press LeftArrow", "look"));
        Assert.Contains("text HintText: Tap the apple", Play("hold Apples", "look"));
        Assert.Contains("text HintText: You can hold 2 ingredients", Play("click Apples", "look"));
        // Serving a plain held apple is refused, and the refusal names the customer's need.
        Assert.Contains("This isn't what I asked for. I asked fpr BabySoftFood.", Play("click TutorialCustomer(Clone)"));
        Assert.Contains("text HintText: Tap again to pick up a second apple.", Play("click Apples", "wait 7", "look"));
        Assert.Contains("text HintText: Put the apples on the cutting board", Play("click Apples", "look"));
        // Three taps on the cutting board move to the storage hint.
        Assert.Contains("text HintText: You can store your items", Play("click CuttingBoard", "click CuttingBoard", "click CuttingBoard", "look"));
        Assert.Contains("text HintText: Slice the second apple.", Play("wait 7", "look"));
        Assert.Contains("text HintText: Put sliced apples in the pot.", Play("click CuttingBoard", "click CuttingBoard", "wait 1.2", "look"));
        Assert.Contains("text HintText: Tap the pot to craft!", Play("click Pot", "click Pot", "look"));
        // Two taps on the pot switch to the trash camera and highlight both the pot and the bin.
        var trash = Play("click Pot", "click Pot", "look");
        Assert.Contains("camera TrashCam", trash);
        Assert.Contains("highlighted: Pot, TrashBin", trash);
        Assert.Contains("text HintText: Tap the customer", Play("wait 3", "look"));
        Assert.Contains("text TutorialText: All set! Ready to start Day 1?", Play("click TutorialCustomer(Clone)", "look"));
        // The thank-you line appears after 1.5 s, and two more seconds later the bubble is gone.
        Assert.Contains("text Speech: Thank you! This is perfect!\n", Play("wait 1.5", "look"));
        Assert.DoesNotContain("Speech", Play("wait 2", "look"));

        Play("press Continue");
        Assert.Equal("jallera", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ASpeechBubbleShowsItsLineLetterByLetterAndHidesWhenTapped()
    {
        Start("Tutorial");
        // After 0.6 s the start of the line is visible and the rest already sits inside a color
        // tag, so the full line is present while only part of it shows.
        Assert.Matches("text Speech: I'm running [^<]+<color=#FFFFFF00>[^<]+ massive help.</color>\n", Play("press Continue", "wait 0.6", "look"));
        Assert.Contains("would be a massive help.\n", Play("wait 7", "look"));
        // Clicking the spawned dialogue object hides the bubble.
        Assert.DoesNotContain("Speech", Play("click Dialogue(Clone)", "look"));
    }
}
