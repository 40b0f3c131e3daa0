/*
 * A UI slot that collects up to two dropped ingredients and turns them into a recipe result. Each
 * accepted drop reparents the dragged item under the slot, adds its ingredient to
 * storedIngredients and scans allRecipes. The first matching recipe replaces the stored list with
 * its result and rebuilds the visuals. The result image is created under ToolSlotUI and moved to
 * panelInCanvaBar if it is a final ingredient, and then the slot list is cleared. DragDrop calls
 * RemoveIngredient when an item leaves the slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemSlot : MonoBehaviour, IDropHandler
{
    /// <summary>
    /// When this is set, only recipes whose tool is this exact asset can match; when it is null,
    /// the tool is ignored.
    /// </summary>
    [SerializeField] private Tool assignedTool;

    [SerializeField] private List<Recipe> allRecipes;
    [SerializeField] private GameObject ingredientImagePrefab;
    [SerializeField] private Canvas ToolSlotUI;
    [SerializeField] private GameObject panelInCanvaBar;

    /// <summary>
    /// The ingredients currently held, at most two, compared by reference against the recipe
    /// assets.
    /// </summary>
    private List<Ingredient> storedIngredients = new List<Ingredient>();
    /// <summary>
    /// Runs on the slot under the pointer when a drag ends, before the item's own OnEndDrag.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        Debug.Log("Item wurde in den Slot gelegt");

        if (eventData.pointerDrag != null)
        {
            DragDrop draggableItem = eventData.pointerDrag.GetComponent<DragDrop>();
            if (draggableItem != null)
            {
                Ingredient ingredient = draggableItem.GetIngredient();
                // When the slot is full or the ingredient is null, the item is not taken, so the drag
                // sends it back, and recipes are not checked.
                if (ingredient != null && storedIngredients.Count < 2)
                {
                    // The item is snapped onto the slot and then parented here, and OnEndDrag
                    // reads that parent as an accepted drop.
                    eventData.pointerDrag.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
                    eventData.pointerDrag.transform.SetParent(transform);
                    storedIngredients.Add(ingredient);
                    Debug.Log("Zutat hinzugefügt: " + ingredient.ingredientName);
                }
                else
                {
                    Debug.LogWarning("Slot ist voll oder Zutat null!");
                    return;
                }

                // This is always true after an add, so recipes are checked on every accepted drop
                // and a single ingredient can already match a one-item recipe.
                if (storedIngredients.Count > 0)
                {
                    Debug.Log("Zutaten im Slot: " + string.Join(", ", storedIngredients.ConvertAll(i => i.ingredientName).ToArray()));
                    CheckRecipe();
                }
            }
        }
    }

    private void CheckRecipe()
    {
        // Recipes are tried in list order, and only the first match is applied.
        foreach (var recipe in allRecipes)
        {
            if (IsRecipeMatching(recipe))
            {
                Debug.Log("Rezept gefunden: " + recipe.result.ingredientName);

                // The inputs are replaced by the single result, so two stored items become one
                // entry holding recipe.result.
                storedIngredients.Clear();
                Debug.Log("Alle Zutaten wurden entfernt.");

                storedIngredients.Add(recipe.result);
                Debug.Log("Endprodukt hinzugefügt: " + recipe.result.ingredientName);

                UpdateSlotVisual();
                return;
            }
        }
    }

    private void UpdateSlotVisual()
    {
        // Destroy is deferred to the end of the frame, so the dragged items under the slot
        // disappear after this call returns.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        if (storedIngredients.Count > 0)
        {
            Ingredient result = storedIngredients[0];
            // The result image is parented to ToolSlotUI, not to the slot, so the clearing loop
            // above does not remove it.
            GameObject ingredientImageObject = Instantiate(ingredientImagePrefab, ToolSlotUI.transform);

            Image itemImage = ingredientImageObject.GetComponent<Image>();
            if (itemImage != null)
            {
                itemImage.sprite = result.ingredientIcon;
            }

            RectTransform rectTransform = ingredientImageObject.GetComponent<RectTransform>();
            // The image gets a fixed size of 100×100 and is centred on its parent.
            rectTransform.sizeDelta = new Vector2(100, 100);
            rectTransform.localPosition = Vector3.zero;

            DragDrop dragDrop = ingredientImageObject.GetComponent<DragDrop>();
            if (dragDrop != null)
            {
                dragDrop.SetIngredient(result);
                // Giving the new item its canvas lets it be dragged later.
                dragDrop.SetCanvas(ToolSlotUI);
            }

            if (result.isFinalIngredient)
            {   
             ingredientImageObject.transform.SetParent(panelInCanvaBar.transform, false);
             Debug.Log($"{result.ingredientName} ist eine Endzutat und wurde in das Panel im CanvaBar abgelegt.");
            }
           // This clears the list and calls back into this method. With the list empty, the second
           // pass only destroys the slot's children, which ends the recursion. The result image
           // stays where it was placed while the slot becomes empty.
           RemoveEndProduct();
        }
    }


    private bool IsRecipeMatching(Recipe recipe)
    {
        // In the single-ingredient case, the one stored item must be the very asset named in the
        // recipe.
        if (recipe.ingredients.Length == 1 && storedIngredients.Count == 1 &&
            recipe.ingredients[0] == storedIngredients[0])
        {
            if (assignedTool != null && recipe.tool != assignedTool) return false;
            return true;
        }

        // Two-ingredient recipe: order does not matter; each recipe ingredient must be one of the
        // two stored ones that no other recipe ingredient took.
        if (recipe.ingredients.Length == 2 && storedIngredients.Count == 2)
        {
            // A working copy lets each matched stored item be removed so it cannot satisfy both
            // recipe entries. For example, recipe [A, A] with stored [A, B] fails on the second A.
            List<Ingredient> unmatched = new List<Ingredient>(storedIngredients);
            foreach (var ingredient in recipe.ingredients)
            {
                bool found = false;
                foreach (var storedIngredient in unmatched)
                {
                    if (ingredient == storedIngredient)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found) return false;
                unmatched.Remove(ingredient);
            }
            if (assignedTool != null && recipe.tool != assignedTool) return false;
            return true;
        }
        // Any other count never matches, such as a three-ingredient recipe or an empty slot.
        return false;
    }

    public void RemoveIngredient(Ingredient ingredient)
    {
        // Only one occurrence is removed, so with two equal ingredients stored the other one
        // remains.
        if (storedIngredients.Contains(ingredient))
        {
            storedIngredients.Remove(ingredient);
            Debug.Log("Zutat entfernt: " + ingredient.ingredientName);
        }
    }

    public Ingredient[] GetStoredIngredients()
    {
        // The returned array is a copy, so callers cannot change the slot's list through it.
        return storedIngredients.ToArray();
    }
    public void RemoveEndProduct()
    {
        storedIngredients.Clear();
        Debug.Log("Endprodukt entfernt, alle Zutaten wurden gelöscht.");
        UpdateSlotVisual();
    }
}
