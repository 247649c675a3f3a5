/*
 * Drives the round loop. Start spawns a random problem, and its intro cutscene plays before items
 * are drawn into the toolbar and the fail timer restarts. Drops call CheckSolution or Fail; both
 * stop the timer and play an outro cutscene. After that the next problem spawns, or the GameOver
 * scene loads once Health reaches zero. Cutscenes pause play by hiding the timer display and the
 * toolbar for their duration.
 */
using LanguageExt;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(ItemProvider))]
[RequireComponent(typeof(ProblemProvider))]
public class GameLogic : MonoBehaviour
{
    [Min(0)] public int Health = 3;

    /// <summary>
    /// Rule table that InteractionResolver reads through its GameLogic reference.
    /// </summary>
    public InteractionResolver.Rule[] Rules;

    public InteractionResolver InteractionResolver { get; }

    public GameObject SceneObject;

    public FailTimer FailTimer;
    public ToolbarBehaviour Toolbar;
    public TimerDisplay TimerDisplay;

    public Cutscene OverrideFailCutscene { get; set; }

    public int Score { get; private set; } = 0;

    public ProblemBehaviour CurrentProblem { get; private set; }

    private ItemProvider itemProvider;
    private ProblemProvider problemProvider;

    public GameLogic()
    {
        InteractionResolver = new InteractionResolver(this);
    }

    public void CheckSolution()
    {
        // Wins only when every InteractableBehaviour in the scene is marked solved; otherwise the
        // round goes on.
        if (FindObjectsOfType<InteractableBehaviour>().ForAll(o => o.IsSolved))
        {
            Win(CurrentProblem.GenericWinCutscene);
        }
    }

    public void Fail()
    {
        // OverrideFailCutscene may be unset; the outro skips a null cutscene.
        Fail(OverrideFailCutscene);
    }

    public void Fail(Cutscene failCutscene)
    {
        Debug.Log("Fail");

        Health--;

        StartCoroutine(ShowOutroCutscene(failCutscene));
    }

    private IEnumerator ShowOutroCutscene(Cutscene outroCutscene)
    {
        // Stopping the timer first keeps it from reporting another failure while the cutscene
        // runs.
        FailTimer.Stop();

        if (outroCutscene != null)
        {
            yield return ShowCutscene(outroCutscene);
        }

        // Health is checked after the cutscene, so the last fail still shows its outro before
        // GameOver.
        if (Health <= 0)
        {
            GameOver();
        }
        else
        {
            ProvideNewProblem();
        }
    }

    private void Win(Cutscene winCutscene)
    {
        Debug.Log("Win");
        Score++;

        StartCoroutine(ShowOutroCutscene(winCutscene));
    }

    private void GameOver()
    {
        Debug.Log("GameOver");

        SceneManager.LoadScene("GameOver", LoadSceneMode.Single);
    }

    private void ProvideNewProblem()
    {
        Debug.Log("ProvideNewProblem");

        // Destroy is deferred to the end of the frame, so childCount stays fixed and indexing by i
        // reaches every old child.
        for (int i = 0; i < SceneObject.transform.childCount; i++)
        {
            Destroy(SceneObject.transform.GetChild(i).gameObject);
        }

        var problem = Instantiate(problemProvider.ProblemPrefabs.GetRandom());
        problem.transform.SetParent(SceneObject.transform);
        CurrentProblem = problem.GetComponent<ProblemBehaviour>();

        Camera.main.backgroundColor = CurrentProblem.BackgroundColor;

        StartCoroutine(ShowIntroCutscene(CurrentProblem.IntroCutscene));
    }

    private IEnumerator ShowIntroCutscene(Cutscene introCutscene)
    {
        // Unlike the outro, the intro also honours IsEnabled.
        if (introCutscene != null && introCutscene.IsEnabled)
        {
            yield return ShowCutscene(introCutscene);
        }
        // Items are drawn and the timer restarted only after the intro has finished.
        DrawItems();

        FailTimer.Reset();
    }

    public IEnumerator ShowCutscene(Cutscene cutscene)
    {
        Debug.Log("ShowCutscene");

        Pause();
        cutscene.Enable();
        yield return new WaitForSeconds(cutscene.Duration);
        cutscene.Disable();
        Resume();
    }

    public void Pause()
    {
        Debug.Log("Pause");
        TimerDisplay.gameObject.SetActive(false);
        Toolbar.gameObject.SetActive(false);
    }

    public void Resume()
    {
        Debug.Log("Resume");
        TimerDisplay.gameObject.SetActive(true);
        Toolbar.gameObject.SetActive(true);
    }

    private void DrawItems()
    {
        Debug.Log("DrawItems");

        // Fills only free slots: with 6 slots and 4 items, 2 are drawn. Over-picking allows
        // repeats when free slots outnumber item prefabs.
        int emptySlots = Toolbar.Slots - Toolbar.Items;
        if (emptySlots <= 0)
            return;

        var itemsToDraw = itemProvider.ItemPrefabs.GetRandom(emptySlots, true);
        foreach (var item in itemsToDraw)
        {
            Toolbar.AddItem(item);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        itemProvider = GetComponent<ItemProvider>();
        problemProvider = GetComponent<ProblemProvider>();

        ProvideNewProblem();
    }
}
