/*
 * Item bar whose child count is its item count; AddItem parents a copy without keeping its world
 * position and sets unit scale.
 */
using UnityEngine;

public class ToolbarBehaviour : MonoBehaviour
{
    [Range(3, 10)] public int Slots = 6;

    public int Items => transform.childCount;

    public void AddItem(GameObject item)
    {
        var i = Instantiate(item);
        i.transform.SetParent(transform, false);
        i.transform.localScale = Vector3.one;
    }
}
