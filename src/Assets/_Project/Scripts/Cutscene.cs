/*
 * Holds a cutscene's root object and display time; Enable and Disable toggle that object and do
 * nothing when none is assigned.
 */
using UnityEngine;

[System.Serializable]
public class Cutscene
{
    public bool IsEnabled = true;

    public GameObject RootObject;

    [Min(3)] public float Duration = 3;

    public void Enable()
    {
        if (RootObject != null)
        {
            RootObject.SetActive(true);
        }
    }

    public void Disable()
    {
        if (RootObject != null)
        {
            RootObject.SetActive(false);
        }
    }
}
