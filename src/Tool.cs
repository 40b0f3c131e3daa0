/*
 * A Tool asset; recipes and slots compare tools by asset reference.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Tool", menuName = "Crafting/Tool")]
public class Tool : ScriptableObject
{
    public string toolName;

}
