/*
 * Draws customer orders and checks what the player hands over. NewOrder makes the order a police
 * order when Random.Range returns 0, which is one draw in HowoftencomesWaterpolice. A police
 * order's expected item comes from policeRecives at the same index; a normal order expects the
 * item it names. ChangeGuy then shows a portrait from the matching list. On a police miss, OnDrop
 * activates every gameover object, and Start hides those objects before the first order.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Counter drop target: each drop is checked against the current order, then a new order is drawn
/// two seconds later.
/// </summary>
public class OrderSystem : MonoBehaviour, IDropHandler
{
    /// <summary>
    /// Random.Range on ints excludes this upper bound, so draws run from 0 to 4 and the police come
    /// on a 0, one order in five.
    /// </summary>
    private int HowoftencomesWaterpolice = 5;
    public List<Sprite> Guys;
    public List<Sprite> Police;
    public List<Ingredient> possibleOrders;
    public List<Ingredient> policeOrders;
    /// <summary>
    /// This list runs parallel to policeOrders: entry i here is the item that satisfies police
    /// order i, so it needs at least as many entries.
    /// </summary>
    public List<Ingredient> policeRecives;

    public TextMeshProUGUI orderText;
    public Transform Dropbox;
    public GameObject Person;
    public Image personImage;

    private int currentCustomerIndex;
    private int randomCostumer;
    private int randomOrder;
    /// <summary>
    /// A value of 0 marks the current order as a police order; ChangeGuy and OnDrop both read it.
    /// </summary>
    private int ComesWaterpolice;

    /// <summary>
    /// The item the current customer expects, compared by reference with the dropped ingredient.
    /// </summary>
    private Ingredient AbzugebendesIngredient;

    void Start()
    {
        for (int i = 0; i < gameover.Count; i++)
        {
            gameover[i].SetActive(false);
        }
        currentCustomerIndex = Guys.Count;
        NewOrder();
    }

    void ChangeGuy()
    {
        // This must run after NewOrder has drawn ComesWaterpolice, so that the portrait matches
        // the order type.
        if (ComesWaterpolice == 0)
        {
            randomCostumer = Random.Range(0, Police.Count);
            personImage.sprite = Police[randomCostumer];
        }

        else
        {
            randomCostumer = Random.Range(0, Guys.Count);
            personImage.sprite = Guys[randomCostumer];
        }

        Debug.Log("Neuer Kunde gesetzt");
    }

    public void NewOrder()
    {
        ComesWaterpolice = Random.Range(0, HowoftencomesWaterpolice);
        if (ComesWaterpolice == 0)
        {
            randomOrder = Random.Range(0, policeOrders.Count);
            // The order text shows the asset's object name, while the expected item is the
            // policeRecives entry at the same index.
            orderText.text = policeOrders[randomOrder].name;
            AbzugebendesIngredient = policeRecives[randomOrder];
        }
        else
        {
            randomOrder = Random.Range(0, possibleOrders.Count);
            orderText.text = possibleOrders[randomOrder].name;
            // A normal customer expects exactly the item named in the order.
            AbzugebendesIngredient = possibleOrders[randomOrder];
        }
        Debug.Log(orderText.text);
        ChangeGuy();
    }

    #region FetchingAndRemovingIngredients
    private List<Ingredient> storedIngredients = new List<Ingredient>();

    public void OnDrop(PointerEventData eventData)
    {
        Debug.Log("OnDrop");

        if (eventData.pointerDrag != null)
        {
            DragDrop draggableItem = eventData.pointerDrag.GetComponent<DragDrop>();
            if (draggableItem != null)
            {
                // Every drop is taken, right or wrong, because parenting the item to the counter
                // stops OnEndDrag from sending it back.
                eventData.pointerDrag.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
                eventData.pointerDrag.transform.SetParent(transform);

                storedIngredients.Add(draggableItem.GetIngredient());
                Debug.Log("Zutat hinzugefügt: " + draggableItem.GetIngredient().ingredientName);
                if (AbzugebendesIngredient == draggableItem.GetIngredient())
                {
                    Debug.Log("Richtiges Getränk");
                    orderText.text = "Richtiges Getränk";

                    // For a police order, this message replaces the plain verdict text.
                    if (ComesWaterpolice == 0)
                    {
                        Debug.Log("Gut gemacht, du hast die Polizei überlistet");
                        orderText.text = "Gut gemacht, du hast die Polizei überlistet";
                    }
                }

                else
                {
                    Debug.Log("Falsches Getränk");
                    orderText.text = "Falsches Getränk";

                    if (ComesWaterpolice == 0)
                    {
                        Debug.Log("Du hast die Polizei nicht überlistet");
                        orderText.text = "Du hast die Polizei nicht überlistet";
                        // Only a wrong item for a police order ends the game; a wrong normal order
                        // just shows the message.
                        for (int i = 0; i < gameover.Count; i++)
                        {
                            gameover[i].SetActive(true);
                        }
                    }
                }

                // The ingredient was added just above, so this add and remove cancel out and the
                // list does not grow between drops.
                RemoveIngredient(draggableItem.GetIngredient());
                // The message stays for two seconds, then a new order is drawn, even after game over.
                Invoke(nameof(NewOrder), 2f);
            }
        }
    }

    public void RemoveIngredient(Ingredient ingredient)
    {
        if (storedIngredients.Contains(ingredient))
        {
            storedIngredients.Remove(ingredient);
            Debug.Log("Zutat entfernt: " + ingredient.ingredientName);
        }
    }

    public Ingredient[] GetStoredIngredients()
    {
        return storedIngredients.ToArray();
    }

    #endregion

    [SerializeField] private Tool assignedTool;

    public List<GameObject> gameover;

}
