/*
 * An Ingredient asset holding a name, an icon and flags; the code compares ingredients by asset
 * reference.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Ingredient", menuName = "Crafting/Ingredient")]
public class Ingredient : ScriptableObject
{
    public string ingredientName;
    public Sprite ingredientIcon;
    public bool isFinalIngredient;
    public bool unlocked;
    public int quantity;
}
