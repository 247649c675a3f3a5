/*
 * Drag-and-drop toolbar item that follows the pointer while dragged and always snaps back to its
 * start position when the drag ends. Transform replaces it with another prefab in the same place.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(Image))]
public class ItemBehaviour : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private Vector3 positionBeforeDrag;
    private Vector3 pointerOffset;

    public ItemProperty properties;

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("OnBeginDrag");
        positionBeforeDrag = transform.position;
        // Keeping the offset between item and pointer stops the item from jumping to centre on the
        // cursor.
        pointerOffset = positionBeforeDrag - Camera.main.ScreenToWorldPoint(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log("OnDrag");
        var newPosition = Camera.main.ScreenToWorldPoint(eventData.position) + pointerOffset;
        // Keeps the original z so the item stays at its depth.
        transform.position = new Vector3(newPosition.x, newPosition.y, positionBeforeDrag.z);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("OnEndDrag");
        transform.position = positionBeforeDrag;
    }

    public void Transform(GameObject transformation)
    {
        if (transformation != null)
        {
            var i = Instantiate(transformation);
            var item = i.GetComponent<ItemBehaviour>();
            item.positionBeforeDrag = positionBeforeDrag;
            item.pointerOffset = pointerOffset;
            // Copies the saved drag state and snaps the new item to it before its parent and local
            // position are set from this one.
            item.OnEndDrag(null);
            i.transform.SetParent(this.transform.parent);
            i.transform.localPosition = this.transform.localPosition;
            i.transform.localScale = this.transform.localScale;
        }

        // Immediate destruction lowers the toolbar's child count at once.
        DestroyImmediate(this.gameObject);
    }
}
