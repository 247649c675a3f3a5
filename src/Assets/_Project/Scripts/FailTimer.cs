/*
 * Counts fixed-update time once Reset starts it, up to TimeoutSeconds. It then stops itself and
 * reports a failure with the current problem's timeout cutscene. Stop halts counting.
 */
using UnityEngine;

public class FailTimer : MonoBehaviour
{
    public GameLogic GameLogic;
    [Min(1)] public int TimeoutSeconds = 4;

    private float timer = 0;
    private bool failed = true;

    /// <summary>
    /// Whole seconds left, rounded up: with 4 seconds and 1.2 elapsed, Ceil(2.8) gives 3.
    /// </summary>
    public int AvailableSeconds => (int) Mathf.Ceil(TimeoutSeconds - timer);

    public void Reset()
    {
        timer = 0;
        failed = false;
    }

    public void Stop()
    {
        failed = true;
    }

    private void FixedUpdate()
    {
        if (!failed)
        {
            timer += Time.fixedDeltaTime;

            if (timer >= TimeoutSeconds)
            {
                // Clamping keeps AvailableSeconds at 0 rather than negative.
                timer = TimeoutSeconds;

                failed = true;

                Debug.Log("Death by snu snu");
                GameLogic.Fail(GameLogic.CurrentProblem.TimeoutCutscene);
            }
        }
    }
}
