/*
 * Rotates the hand by seconds left times 360/TimeoutSeconds: 3 of 4 seconds gives 270 degrees.
 */
using UnityEngine;

public class TimerDisplay : MonoBehaviour
{
    public FailTimer FailTimer;
    public RectTransform HandTransform;

    void Update()
    {
        var angle = FailTimer.AvailableSeconds * (360f / FailTimer.TimeoutSeconds);
        HandTransform.localRotation = Quaternion.Euler(0, 0, angle);
    }
}
