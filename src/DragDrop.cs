/*
 * Lets a UI item be dragged across a canvas and carries the Ingredient it shows. When a drag
 * starts, the item lifts itself onto the canvas root and stops blocking raycasts, so the drop
 * target under the pointer receives OnDrop. A target that accepts the item reparents it; otherwise
 * OnEndDrag puts it back under its old parent. When an item leaves an ItemSlot for another target,
 * that slot is told to forget the ingredient.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragDrop : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    [SerializeField] private Canvas canvas;
    [SerializeField] private Ingredient ingredient;
    [SerializeField] private Image itemImage;

    private RectTransform rectTransform;
    private CanvasGroup canvasGroup;
    private Transform parentAfterDrag;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();

        if (ingredient != null)
        {
            UpdateItemImage();
        }
    }

    public void SetCanvas(Canvas newCanvas)
    {
        canvas = newCanvas;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The old parent is remembered so a rejected drop can be undone and so OnEndDrag can find
        // the slot the item came from.
        parentAfterDrag = transform.parent;
        // Parenting to the canvas root draws the item above other UI, and it also marks the item
        // as not yet dropped for the check in OnEndDrag.
        transform.SetParent(canvas.transform);
        // Without this, the item itself would catch the raycast and the target beneath it would
        // never get OnDrop.
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0.6f;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The pointer delta is in screen pixels, and dividing by the canvas scale factor turns it
        // into canvas units. For example, 20 px at scale 2 moves the item 10 units.
        rectTransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        canvasGroup.blocksRaycasts = true;
        canvasGroup.alpha = 1f;

        // Drop handlers run before this method, so a parent that is still the canvas root means no
        // target took the item.
        if (transform.parent == canvas.transform)
        {
            Debug.Log("nicht in einem Slot landet ");
            transform.SetParent(parentAfterDrag);
        }
        else
        {
            ItemSlot itemSlot = parentAfterDrag.GetComponent<ItemSlot>();
            if (itemSlot != null)
            {
                // The item was taken out of its slot and dropped on a target, so that slot forgets it.
                itemSlot.RemoveIngredient(ingredient);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData) { }

    public void SetIngredient(Ingredient newIngredient)
    {
        ingredient = newIngredient;

        if (ingredient != null && ingredient.isFinalIngredient)
        {
            Debug.Log($"{ingredient.ingredientName} ist eine Endzutat!");
        }
        else if (ingredient != null)
        {
            Debug.Log($"{ingredient.ingredientName} ist keine Endzutat.");
        }
        UpdateItemImage();
    }

    private void UpdateItemImage()
    {
        if (itemImage != null && ingredient != null)
        {
            itemImage.sprite = ingredient.ingredientIcon;
        }
    }

    public Ingredient GetIngredient()
    {
        return ingredient;
    }
}
