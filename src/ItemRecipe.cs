/*
 * An asset type that can be created from the editor menu and holds no data.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item Recipe", menuName = "Scipatble Objects/Item Recipe")]
public class ItemRecipe : ScriptableObject
{

}
