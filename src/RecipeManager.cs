/*
 * Looks up a two-ingredient recipe for a given tool and accepts the two ingredients in either
 * order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RecipeManager : MonoBehaviour
{
    public List<Recipe> allRecipes;

    public Recipe FindRecipe(Ingredient ingredient1, Ingredient ingredient2, Tool tool)
    {
        // Any null argument returns null with a warning, so callers get null both for bad input
        // and for no match.
        if (ingredient1 == null || ingredient2 == null || tool == null)
        {
            Debug.LogWarning("Ein oder mehrere Parameter sind null!");
            return null;
        }

        // The first match in list order wins. For example, ingredients (B, A) with the right tool
        // find a recipe listed as [A, B].
        return allRecipes.FirstOrDefault(recipe =>
            recipe.tool == tool &&
            recipe.ingredients.Length == 2 &&
            ((recipe.ingredients[0] == ingredient1 && recipe.ingredients[1] == ingredient2) ||
             (recipe.ingredients[0] == ingredient2 && recipe.ingredients[1] == ingredient1)));
    }

}
