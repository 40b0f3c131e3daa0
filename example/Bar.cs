// The example's bar scene ("Scenes/SampleScene"), built in code the way the Unity scene would hold
// it, with blank sprites for the art, and the typed commands that stand in for keyboard and mouse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>
/// Builds the bar scene's objects in the constructor, wired as a scene file would wire them, then
/// drives them: Do turns one typed command into key presses, drags or frames, and Screen reads the
/// resulting state back as text.
/// </summary>
public class Bar
{
    /// <summary>
    /// Keyed by the names in the constructor's array; MakeRecipe and the order lists index it
    /// directly, so a name missing here throws KeyNotFoundException while the scene is built.
    /// </summary>
    public readonly Dictionary<string, Ingredient> ingredients = new Dictionary<string, Ingredient>();
    public readonly Dictionary<string, Tool> tools = new Dictionary<string, Tool>();
    /// <summary>
    /// Keys are lowercase because Do lowercases the typed target; "nowhere" maps to null, so "drag
    /// lemon nowhere" finds a target and drops the item onto nothing, and the constructor adds
    /// "shaker", "mixer" and "counter".
    /// </summary>
    public readonly Dictionary<string, GameObject> targets = new Dictionary<string, GameObject> { ["nowhere"] = null };
    public readonly List<ItemSlot> slots = new List<ItemSlot>();
    public readonly RoomCameraController rooms;
    public readonly BackgroundScaler backgrounds;
    public readonly Canvas canvas;
    public readonly Canvas toolCanvas;
    public readonly Transform barPanel;
    public readonly OrderSystem orders;
    public readonly ReplacePanel shelf;
    public readonly RecipeManager recipes;

    public Bar()
    {
        // Order matters: the test below reads Count before the add, so Syrup, added fifth, sees 4
        // and is not final, while Lemonade sees 5 and is; moving a name in this array moves that
        // line.
        foreach (string name in new[] { "Lemon", "Sugar", "Water", "Ice", "Syrup", "Lemonade", "Slush", "Whisky", "Wine" })
        {
            Ingredient ingredient = ScriptableObject.CreateInstance<Ingredient>();
            // ingredientName is what drag commands match, ignoring case, and what Screen prints.
            ingredient.name = ingredient.ingredientName = name;
            ingredient.ingredientIcon = Engine.Sprite(name, 1f, 1f);
            // The drinks, from Lemonade on, are final; Syrup is an intermediate.
            ingredient.isFinalIngredient = ingredients.Count > 4;
            ingredients[name] = ingredient;
        }
        foreach (string name in new[] { "Shaker", "Mixer" })
        {
            tools[name] = ScriptableObject.CreateInstance<Tool>();
            tools[name].name = tools[name].toolName = name;
        }
        // The same list object goes to each ItemSlot and to the RecipeManager, so they share one
        // set of recipes.
        var allRecipes = new List<Recipe>
        {
            MakeRecipe("Shaker", "Syrup", "Lemon", "Sugar"),
            MakeRecipe("Mixer", "Lemonade", "Syrup", "Water"),
            MakeRecipe("Shaker", "Slush", "Ice")
        };

        // With orthographic size 5 the view is 10 world units tall, and at aspect 16/9 about 17.78
        // wide.
        GameObject mainCamera = new GameObject("Main Camera", typeof(Camera), typeof(AudioSource));
        Camera camera = mainCamera.GetComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5f;
        camera.aspect = 16f / 9f;
        rooms = mainCamera.AddComponent<RoomCameraController>();
        rooms.audioSource = mainCamera.GetComponent<AudioSource>();
        rooms.moveSound = Engine.Sound("Room Move");

        backgrounds = new GameObject("Backgrounds").AddComponent<BackgroundScaler>();
        backgrounds.mainCamera = camera;
        backgrounds.leftBackground = MakeBackground("Left Room");
        backgrounds.middleBackground = MakeBackground("Middle Room");
        backgrounds.rightBackground = MakeBackground("Right Room");
        backgrounds.midleftBackground = MakeBackground("Mid Left");
        backgrounds.midrightBackground = MakeBackground("Mid Right");

        canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
        toolCanvas = MakeUI("Tool Canvas", canvas.transform, typeof(Canvas)).GetComponent<Canvas>();
        barPanel = MakeUI("Bar Panel", canvas.transform).transform;
        // The result item is built parentless with no ingredient and then taken out of the scene,
        // so it gets no frames and reaches the slots only as their ingredientImagePrefab.
        GameObject resultPrefab = MakeItem("Result Item", null);
        Engine.Prefab(resultPrefab);
        foreach (Tool tool in tools.Values)
        {
            // Each slot's private fields are set by name; a name that matches no ItemSlot field
            // makes GetField return null and Set throw.
            ItemSlot slot = MakeUI(tool.toolName, canvas.transform, typeof(ItemSlot)).GetComponent<ItemSlot>();
            Engine.Set(slot, "assignedTool", tool);
            Engine.Set(slot, "allRecipes", allRecipes);
            Engine.Set(slot, "ingredientImagePrefab", resultPrefab);
            Engine.Set(slot, "ToolSlotUI", toolCanvas);
            Engine.Set(slot, "panelInCanvaBar", barPanel.gameObject);
            slots.Add(slot);
            targets[tool.toolName.ToLowerInvariant()] = slot.gameObject;
        }

        // Dropbox is the counter's own transform, and Items skips that transform, so objects under
        // the counter are neither draggable nor listed.
        orders = MakeUI("Counter", canvas.transform, typeof(OrderSystem)).GetComponent<OrderSystem>();
        orders.Guys = new List<Sprite> { Engine.Sprite("Guest A", 1f, 2f), Engine.Sprite("Guest B", 1f, 2f) };
        orders.Police = new List<Sprite> { Engine.Sprite("Police Officer", 1f, 2f) };
        orders.possibleOrders = new List<Ingredient> { ingredients["Lemonade"], ingredients["Slush"] };
        orders.policeOrders = new List<Ingredient> { ingredients["Whisky"], ingredients["Wine"] };
        orders.policeRecives = new List<Ingredient> { ingredients["Slush"], ingredients["Lemonade"] };
        orders.orderText = MakeUI("Order Text", orders.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        orders.Person = MakeUI("Person", orders.transform, typeof(Image));
        orders.personImage = orders.Person.GetComponent<Image>();
        orders.Dropbox = orders.transform;
        orders.gameover = new List<GameObject> { MakeUI("Game Over", canvas.transform), MakeUI("Restart Button", canvas.transform) };
        targets["counter"] = orders.gameObject;

        shelf = MakeUI("New Panel Button", canvas.transform, typeof(ReplacePanel)).GetComponent<ReplacePanel>();
        shelf.parentTransform = MakeUI("Shelf", canvas.transform).transform;
        // The panel template is built parentless with the four base ingredients and then taken out
        // of the scene, so it gets no frames and never shows up in Items.
        shelf.panelPrefab = MakeUI("Ingredient Panel", null);
        foreach (string name in new[] { "Lemon", "Sugar", "Water", "Ice" })
        {
            MakeItem(name, ingredients[name]).transform.SetParent(shelf.panelPrefab.transform, false);
        }
        Engine.Prefab(shelf.panelPrefab);
        // The shelf starts filled, as after one press of the panel button.
        shelf.ReplacePanelWithNew();

        recipes = new GameObject("Recipe Manager").AddComponent<RecipeManager>();
        recipes.allRecipes = allRecipes;
    }

    /// <summary>
    /// Runs one typed line; returns a message for a line it cannot run, else null.
    /// </summary>
    public string Do(string line)
    {
        // RemoveEmptyEntries lets repeated spaces pass; a blank line gives no words,
        // FirstOrDefault gives null and the help text comes back.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "right":
            case "left":
                Engine.Press(words[0] == "right" ? KeyCode.RightArrow : KeyCode.LeftArrow);
                // Frames run until the camera stops.
                for (float x = float.NaN; x != rooms.transform.position.x; Engine.Frame())
                {
                    // x holds the camera's x before the next frame; starting from NaN, which
                    // equals no float, the body runs at least once, and the loop stops after the
                    // first frame that leaves x unchanged.
                    x = rooms.transform.position.x;
                }
                return null;
            // Exactly three words are needed; "drag lemon" fails the guard and falls to the help
            // text.
            case "drag" when words.Length == 3:
                // Items searches depth first in child order, so with two Lemon items the first one
                // found is dragged.
                DragDrop item = Items(canvas.transform).FirstOrDefault(d => d.GetIngredient().ingredientName.Equals(words[1], StringComparison.OrdinalIgnoreCase));
                if (item == null || !targets.TryGetValue(words[2].ToLowerInvariant(), out GameObject target))
                {
                    return $"No item {words[1]} or no target {words[2]} (a slot, counter or nowhere).";
                }
                Engine.Drag(item.gameObject, target);
                return null;
            // The invariant culture makes "0.5" parse in any locale, while "0,5" fails the guard
            // and gives the help text.
            case "volume" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float volume):
                rooms.SetVolume(volume);
                return null;
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                // Frames of 1/60 s run until their total reaches seconds, so "wait 0.5" runs about
                // 30 frames and zero or a negative value runs none.
                for (float time = 0f; time < seconds; time += 1f / 60f)
                {
                    Engine.Frame();
                }
                return null;
            case "panel":
                shelf.ReplacePanelWithNew();
                // One frame lets the new panel's components get their Start before Screen reads
                // them.
                Engine.Frame();
                return null;
            default:
                return "Commands: right, left, drag ITEM TARGET, volume V, wait S, panel.";
        }
    }

    /// <summary>
    /// What the screen shows.
    /// </summary>
    public string Screen()
    {
        // GAME OVER is shown while gameover[0], the Game Over object, is active.
        var lines = new List<string>
        {
            $"camera x {rooms.transform.position.x.ToString("F2", CultureInfo.InvariantCulture)} | order: {orders.orderText.text} ({orders.personImage.sprite.name})" + (orders.gameover[0].activeSelf ? " | GAME OVER" : "")
        };
        foreach (ItemSlot slot in slots)
        {
            // "holds" comes from the slot's stored list, "items" from the draggable objects under
            // the slot's transform.
            lines.Add($"{slot.gameObject.name}: holds [{string.Join(", ", slot.GetStoredIngredients().Select(i => i.ingredientName))}], items [{Names(slot.transform)}]");
        }
        lines.Add($"tool canvas [{Names(toolCanvas.transform)}] | bar panel [{Names(barPanel)}] | shelf [{Names(shelf.parentTransform)}]");
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// The draggable items under parent, leaving out the drinks served on the counter.
    /// </summary>
    private IEnumerable<DragDrop> Items(Transform parent)
    {
        // A child with a DragDrop is yielded without searching below it; any other child is
        // searched recursively, and the counter's subtree is skipped at each level.
        return parent.Cast<Transform>().Where(c => c != orders.transform)
            .SelectMany(c => c.GetComponent<DragDrop>() is DragDrop item ? new[] { item } : Items(c));
    }

    private string Names(Transform parent)
    {
        return string.Join(", ", Items(parent).Select(i => i.GetIngredient().ingredientName));
    }

    /// <summary>
    /// Inputs are a params list, so Slush takes the single input Ice; each name must be a key of
    /// tools or ingredients.
    /// </summary>
    private Recipe MakeRecipe(string tool, string result, params string[] inputs)
    {
        Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
        recipe.name = result;
        recipe.tool = tools[tool];
        recipe.result = ingredients[result];
        recipe.ingredients = inputs.Select(i => ingredients[i]).ToArray();
        return recipe;
    }

    private static SpriteRenderer MakeBackground(string name)
    {
        SpriteRenderer background = new GameObject(name, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // 19.2 by 10.8 world units, slightly larger than the 17.78 by 10 view set up in the
        // constructor.
        background.sprite = Engine.Sprite(name, 19.2f, 10.8f);
        return background;
    }

    private static GameObject MakeUI(string name, Transform parent, params Type[] components)
    {
        // RectTransform goes first so the GameObject takes it as its transform; worldPositionStays
        // false keeps the local position, and a null parent leaves the object at the root.
        var gameObject = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
        gameObject.transform.SetParent(parent, false);
        return gameObject;
    }

    private GameObject MakeItem(string name, Ingredient ingredient)
    {
        // ingredient may be null, as for the result template; itemImage and ingredient are private
        // DragDrop fields filled by name.
        GameObject item = MakeUI(name, null, typeof(Image), typeof(CanvasGroup), typeof(DragDrop));
        DragDrop dragDrop = item.GetComponent<DragDrop>();
        dragDrop.SetCanvas(canvas);
        Engine.Set(dragDrop, "itemImage", item.GetComponent<Image>());
        Engine.Set(dragDrop, "ingredient", ingredient);
        return item;
    }
}
