/*
 * On Start, replaces ProblemPrefabs with every GameObject under the Resources folder Problems.
 */
using UnityEngine;

public class ProblemProvider : MonoBehaviour
{
    public GameObject[] ProblemPrefabs;
    
    public void Start()
    {
        ProblemPrefabs = Resources.LoadAll<GameObject>("Problems");
    }
}
