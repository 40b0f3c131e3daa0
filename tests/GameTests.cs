/*
 * xUnit tests that drive the bar game through the Engine helper and check the logged messages it
 * writes. The constructor loads the "Test" scene and routes the console into a per-test log, and
 * Dispose restores the console. Each test builds a Bar with Open, then advances it with
 * Engine.Frame, Press and Drag or with command strings passed to Bar.Do. It then asserts on
 * positions, parents, stored ingredients and log text, so the assertions depend on the exact
 * message wording.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// The scene and the console are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable
{
    /// <summary>
    /// Kept so Dispose can put the previous writer back; otherwise later output would keep going
    /// into this instance's log.
    /// </summary>
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // One frame runs before the console is redirected, so messages from loading the scene
        // never reach the log.
        SceneManager.LoadScene("Test");
        Engine.Frame();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    /// <summary>
    /// Seeding before the Bar exists makes its random choices, such as the sequence of customers,
    /// repeat for a given seed; the frame lets its components start before the test acts.
    /// </summary>
    private static Bar Open(int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        var bar = new Bar();
        Engine.Frame();
        return bar;
    }

    private static DragDrop Single(Transform parent)
    {
        // Single throws on zero or several children, so callers also assert that exactly one item
        // is there.
        return parent.Cast<Transform>().Single().GetComponent<DragDrop>();
    }

    [Fact]
    public void IntroPreparesAndPlaysTheVideoThenLoadsTheBarScene()
    {
        VideoIntro intro = Program.MakeIntro();
        Engine.Frame();
        Assert.False(intro.videoPlayer.isPrepared);
        Engine.Frame();
        Assert.True(intro.videoPlayer.isPlaying);
        // Playback has started by now, and these 61 frames are expected to finish the intro and
        // switch to the bar scene.
        for (int frame = 0; frame < 61; frame++)
        {
            Engine.Frame();
        }
        Assert.Equal("Scenes/SampleScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BackgroundsFitTheCameraWidthAndLineUp()
    {
        BackgroundScaler backgrounds = Open().backgrounds;
        // Each background is 17.78 wide and neighbouring centres are 18.78 apart, which leaves a
        // gap of 18.78 - 17.78 = 1 unit between them.
        var expected = new[] { (backgrounds.leftBackground, -18.78), (backgrounds.middleBackground, 0.0), (backgrounds.rightBackground, 18.78) };
        foreach ((SpriteRenderer background, double x) in expected)
        {
            Assert.Equal(17.78, background.bounds.size.x, 2);
            Assert.Equal(x, background.transform.position.x, 2);
        }
    }

    [Fact]
    public void ArrowsMoveTheCameraOneRoomOverFramesAndIgnorePressesDuringTheMove()
    {
        Transform camera = Open().rooms.transform;
        Engine.Press(KeyCode.RightArrow);
        // Partway after one press shows that the move spans frames. The second press comes during
        // the move and is ignored: the camera stops one room over at 17.78 and only one move sound
        // is logged.
        Assert.InRange(camera.position.x, 1f, 17f);
        Engine.Press(KeyCode.RightArrow);
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(17.78, camera.position.x, 2);
        Assert.Single(log.ToString().Split('\n'), line => line.StartsWith("[sound] Room Move at volume 1"));
        Engine.Press(KeyCode.LeftArrow);
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(0.0, camera.position.x, 2);
    }

    [Fact]
    public void SetVolumeHoldsForTheNextMoveSounds()
    {
        Bar bar = Open();
        bar.rooms.SetVolume(0.25f);
        bar.Do("right");
        Assert.Contains("[sound] Room Move at volume 0.25", log.ToString());
        // A volume of 3 is logged as 1, so values above 1 are clamped.
        bar.rooms.SetVolume(3f);
        bar.Do("left");
        Assert.Contains("[sound] Room Move at volume 1", log.ToString());
    }

    [Fact]
    public void DroppedOnNothingAnItemGoesBackAndItsSlotKeepsItTillItLandsElsewhere()
    {
        Bar bar = Open();
        ItemSlot shaker = bar.slots[0];
        bar.Do("drag Lemon Shaker");
        GameObject lemon = Single(shaker.transform).gameObject;
        bar.canvas.scaleFactor = 2f;
        // With scaleFactor 2, a drag delta of (20, 10) moves the item by (10, 5). Dropped on
        // nothing, it returns to its slot and raycasts are blocked again.
        Engine.Drag(lemon, null, new Vector2(20f, 10f));
        Assert.Same(shaker.transform, lemon.transform.parent);
        Assert.Equal(new[] { bar.ingredients["Lemon"] }, shaker.GetStoredIngredients());
        Assert.Equal(new Vector2(10f, 5f), lemon.GetComponent<RectTransform>().anchoredPosition);
        Assert.True(lemon.GetComponent<CanvasGroup>().blocksRaycasts);
        // Once the lemon lands in the Mixer, the Shaker no longer lists it.
        bar.Do("drag Lemon Mixer");
        Assert.Empty(shaker.GetStoredIngredients());
        bar.Do("drag Sugar nowhere");
        // Sugar dropped nowhere stays on the shelf, whose single panel still holds three items.
        Assert.Equal(3, bar.shelf.parentTransform.Cast<Transform>().Single().Cast<Transform>().Count());
    }

    [Theory]
    [InlineData("Lemon", "Sugar")]
    [InlineData("Sugar", "Lemon")]
    public void TwoIngredientsBecomeTheResultOnTheToolCanvasAndAFinalDrinkGoesToTheBar(string first, string second)
    {
        Bar bar = Open();
        bar.Do($"drag {first} Shaker");
        bar.Do($"drag {second} Shaker");
        // Matching in either order consumes both ingredients and their slot children. The Syrup
        // item then appears on the tool canvas with its icon.
        Assert.Empty(bar.slots[0].GetStoredIngredients());
        Assert.Empty(bar.slots[0].transform.Cast<Transform>());
        DragDrop syrup = Single(bar.toolCanvas.transform);
        Assert.Same(bar.ingredients["Syrup"], syrup.GetIngredient());
        Assert.Same(bar.ingredients["Syrup"].ingredientIcon, syrup.GetComponent<Image>().sprite);
        // Water and Syrup in the Mixer make Lemonade, a final drink that goes to the bar panel and
        // leaves the tool canvas empty.
        bar.Do("drag Water Mixer");
        bar.Do("drag Syrup Mixer");
        Assert.Empty(bar.toolCanvas.transform.Cast<Transform>());
        Assert.Same(bar.ingredients["Lemonade"], Single(bar.barPanel).GetIngredient());
    }

    [Fact]
    public void OneIngredientRecipesMatchAndOtherToolsRecipesAndThirdIngredientsDoNot()
    {
        Bar bar = Open();
        // A lone Ice in the Shaker already matches a recipe and goes straight to the bar as Slush.
        bar.Do("drag Ice Shaker");
        Assert.Same(bar.ingredients["Slush"], Single(bar.barPanel).GetIngredient());
        bar.Do("drag Lemon Mixer");
        bar.Do("drag Sugar Mixer");
        // Lemon and Sugar make nothing in the Mixer, and the third ingredient is refused, so the
        // slot keeps exactly two.
        bar.Do("drag Water Mixer");
        Assert.Equal(new[] { bar.ingredients["Lemon"], bar.ingredients["Sugar"] }, bar.slots[1].GetStoredIngredients());
        Assert.Equal(2, bar.slots[1].transform.Cast<Transform>().Count());
        Assert.Empty(bar.toolCanvas.transform.Cast<Transform>());
    }

    private string Serve(Bar bar, string drink)
    {
        var item = new GameObject(drink, typeof(RectTransform), typeof(CanvasGroup), typeof(DragDrop));
        item.GetComponent<DragDrop>().SetIngredient(bar.ingredients[drink]);
        item.GetComponent<DragDrop>().SetCanvas(bar.canvas);
        item.transform.SetParent(bar.barPanel);
        // Only log text written after this offset counts, so the new-customer check sees this
        // serve alone.
        int start = log.ToString().Length;
        Engine.Drag(item, bar.orders.gameObject);
        string shown = bar.orders.orderText.text;
        bar.Do("wait 2");
        Assert.Contains("Neuer Kunde gesetzt", log.ToString().Substring(start));
        return shown;
    }

    /// <summary>
    /// The drink the current order accepts: police take the drink at their order's index.
    /// </summary>
    private static string RightDrink(Bar bar)
    {
        // A result of -1 means an ordinary customer, whose order text is itself the drink name.
        int police = bar.orders.policeOrders.FindIndex(o => o.name == bar.orders.orderText.text);
        return police < 0 ? bar.orders.orderText.text : bar.orders.policeRecives[police].ingredientName;
    }

    private void ServeRightDrinksUntil(Bar bar, bool police)
    {
        // The loop stops once the current customer's kind matches police, or after at most 100
        // serves.
        for (int order = 0; order < 100 && bar.orders.policeOrders.Exists(o => o.name == bar.orders.orderText.text) != police; order++)
        {
            Assert.Matches("Richtiges Getränk|Gut gemacht", Serve(bar, RightDrink(bar)));
        }
    }

    [Fact]
    public void CustomersTakeTheDrinkTheyNameAndPoliceTheDrinkAtTheSameIndex()
    {
        Bar bar = Open(2);
        ServeRightDrinksUntil(bar, true);
        Assert.Contains("Gut gemacht", Serve(bar, RightDrink(bar)));
        ServeRightDrinksUntil(bar, false);
        // A wrong drink for an ordinary customer does not end the game.
        Assert.Contains("Falsches Getränk", Serve(bar, "Whisky"));
        Assert.False(bar.orders.gameover[0].activeSelf);
        ServeRightDrinksUntil(bar, true);
        // Police handed the drink their text names are not fooled, and every gameover object is
        // activated.
        Assert.Contains("nicht überlistet", Serve(bar, bar.orders.orderText.text));
        Assert.True(bar.orders.gameover.TrueForAll(g => g.activeSelf));
    }

    [Fact]
    public void FindRecipeTakesEitherOrderAndNeedsTheTool()
    {
        Bar bar = Open();
        Ingredient lemon = bar.ingredients["Lemon"];
        Ingredient sugar = bar.ingredients["Sugar"];
        Recipe syrup = bar.recipes.FindRecipe(lemon, sugar, bar.tools["Shaker"]);
        Assert.Same(bar.ingredients["Syrup"], syrup.result);
        // Swapping the ingredients returns the same recipe. A different tool or a missing second
        // ingredient returns null.
        Assert.Same(syrup, bar.recipes.FindRecipe(sugar, lemon, bar.tools["Shaker"]));
        Assert.Null(bar.recipes.FindRecipe(lemon, sugar, bar.tools["Mixer"]));
        Assert.Null(bar.recipes.FindRecipe(lemon, null, bar.tools["Shaker"]));
    }

    [Fact]
    public void ReplacingThePanelTwiceLeavesOnePanel()
    {
        Bar bar = Open();
        bar.Do("panel");
        bar.Do("panel");
        // Replacing the panel twice leaves exactly one panel.
        Assert.Single(bar.shelf.parentTransform.Cast<Transform>());
    }

    [Fact]
    public void TheExamplePlaysTheIntroThenTypedLines()
    {
        // The intro plays first, then the three typed lines run; the log must show the scene
        // switch, the camera move, the Slush on the bar and an accepted drink.
        Program.Run(new StringReader("right\ndrag Ice Shaker\ndrag Slush counter\n"), 3);
        string shown = log.ToString();
        Assert.Contains("Scene wird gewechselt", shown);
        Assert.Contains("camera x 17.78", shown);
        Assert.Contains("bar panel [Slush]", shown);
        Assert.Contains("Richtiges Getränk", shown);
    }
}
