/*
 * A Recipe asset listing its input ingredients, the required tool and the produced ingredient.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Recipe", menuName = "Crafting/Recipe")]
public class Recipe : ScriptableObject
{
    public Ingredient[] ingredients;
    public Tool tool;
    public Ingredient result;


}
