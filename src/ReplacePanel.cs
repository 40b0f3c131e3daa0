/*
 * Each call destroys the panel made by the previous call and instantiates a fresh panelPrefab
 * under parentTransform.
 */
using UnityEngine;

public class ReplacePanel : MonoBehaviour
{
    public GameObject panelPrefab;
    public Transform parentTransform;

    private GameObject currentPanel;

    public void ReplacePanelWithNew()
    {
        if (currentPanel != null)
        {
            Destroy(currentPanel);
        }

        currentPanel = Instantiate(panelPrefab, parentTransform);
    }
}
