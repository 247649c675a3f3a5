using System.Collections;
using UnityEngine;

public class SpecialInteractions : MonoBehaviour
{
    public GameLogic GameLogic;

    public Cutscene NukeCutscene;

    // Start is called before the first frame update
    void Start()
    {
        // Hidden at start so the root is only shown during the nuke sequence.
        NukeCutscene.Disable();
    }

    public void OnNukeUse()
    {
        StartCoroutine(NukeSequence());
    }

    public void OnCoffeeUse()
    {
        // No upper bound; HealthDisplay adds one heart per point.
        GameLogic.Health++;
    }

    private IEnumerator NukeSequence()
    {
        yield return GameLogic.ShowCutscene(NukeCutscene);

        Debug.Log("-- QUIT --");
        Application.Quit(404); // 404 a.k.a. Thanks for playing

        yield return new WaitWhile(() => true); // Wait for quit
    }
}
