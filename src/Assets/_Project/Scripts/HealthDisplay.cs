/*
 * Each frame, also in the editor, keeps one heart child per point of GameLogic.Health by adding
 * copies or removing the last children.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HealthDisplay : MonoBehaviour
{
    public GameObject HeartObject;

    public GameLogic GameLogic;

    void Update()
    {
        // With Health 1 and 3 hearts the difference is -2, so the last two children go;
        // DestroyImmediate updates childCount at once.
        var healthDiff = GameLogic.Health - transform.childCount;

        if (healthDiff > 0)
        {
            for (int i = 0; i < healthDiff; i++)
            {
                var heart = Instantiate(HeartObject);
                heart.transform.SetParent(transform);
                heart.transform.localScale = Vector3.one;
            }
        }
        else if (healthDiff < 0)
        {
            for (int i = 0; i < -healthDiff; i++)
            {
                DestroyImmediate(transform.GetChild(transform.childCount - 1).gameObject);
            }
        }
    }
}
