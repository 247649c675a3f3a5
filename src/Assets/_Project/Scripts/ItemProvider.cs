/*
 * On Start, replaces ItemPrefabs with every GameObject under the Resources folder Items.
 */
using UnityEngine;

public class ItemProvider : MonoBehaviour
{
    public GameObject[] ItemPrefabs;

    public void Start()
    {
        ItemPrefabs = Resources.LoadAll<GameObject>("Items");
    }
}
