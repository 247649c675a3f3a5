/*
 * Plays the game end to end through Program's commands, checking scene changes, round setup,
 * dragging, rule outcomes, health, score, the clock and the quit code. Play starts a fresh title
 * with a fixed seed and clicks into the game, so each test begins in a live round; the tests rely
 * on seed 1 opening with the fire problem and seed 2 with the office. Parallel runs are turned off
 * because every test shares the engine's static roots, prefabs, coroutines and clock.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private const int FireSeed = 1;
    private const int OfficeSeed = 2;

    /// <summary>
    /// Program.Start destroys the previous test's scene, but Time.time goes on from where it was.
    /// The office waits 3.1 s, which is 155 frames plus Run's closing frame, so its enabled intro
    /// is out of the way; the fire has no intro, so one frame is enough.
    /// </summary>
    internal static GameLogic Play(int seed)
    {
        Program.Start(seed);
        Program.Run("click");
        Program.Run(seed == OfficeSeed ? "wait 3.1" : "wait 0");
        return Object.FindObjectOfType<GameLogic>();
    }

    [Fact]
    public void TitleStartsTheGame()
    {
        Program.Start(FireSeed);
        Program.Run("click");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RoundIsSetUpBehindItsIntro()
    {
        Program.Start(OfficeSeed);
        Program.Run("click");
        Program.Run("wait 0");
        var logic = Object.FindObjectOfType<GameLogic>();
        // The problem is a copy placed under GameLogic's scene object, and the camera takes the
        // office's background colour.
        Assert.Same(logic.SceneObject.transform, logic.CurrentProblem.transform.parent);
        Assert.Equal(new Color(0.6f, 0.7f, 0.9f), Camera.main.backgroundColor);
        Assert.True(logic.CurrentProblem.IntroCutscene.RootObject.activeInHierarchy);
        Assert.False(logic.Toolbar.gameObject.activeInHierarchy || logic.TimerDisplay.gameObject.activeInHierarchy);
        Program.Run("wait 4.5");
        Assert.False(logic.CurrentProblem.IntroCutscene.RootObject.activeInHierarchy);
        Assert.Equal(6, logic.Toolbar.Items);
        Assert.Equal(3, logic.FailTimer.AvailableSeconds);
    }

    [Fact]
    public void DraggedItemFollowsThePointerAndGoesBack()
    {
        Play(FireSeed);
        var water = Program.Find<ItemBehaviour>("Water");
        var place = water.transform.position;
        // With the camera at the origin, the stub's screen point is the world point times 100, so
        // (1, 2, 0) becomes (100, 200) on the pointer.
        var pointer = Program.Hold(water, new Vector3(1, 2, 0));
        Assert.Equal(new Vector3(1, 2, 0), water.transform.position);
        water.OnEndDrag(pointer);
        Assert.Equal(place, water.transform.position);
    }

    [Fact]
    public void DropTransformsTheThingOrTheItemOrNothing()
    {
        // The wrench turns the computer into a smoke copy under the office, and coffee on smoke
        // swaps the coffee for a cup in the toolbar. The wrench is a Tool and the worker is not
        // Software, so no rule matches that drop and the status line stays the same.
        var logic = Play(OfficeSeed);
        Program.Run("drag Wrench Computer");
        Assert.Null(Program.Find<InteractableBehaviour>("Computer"));
        Assert.Same(logic.CurrentProblem.transform, Program.Find<InteractableBehaviour>("Smoke").transform.parent);
        Program.Run("drag Coffee Smoke");
        Assert.Same(logic.Toolbar.transform, Program.Find<ItemBehaviour>("Cup").transform.parent);
        var status = Program.Status();
        Program.Run("drag Wrench Worker");
        Assert.Equal(status, Program.Status());
    }

    [Fact]
    public void SolvingTheLastThingWinsTheProblem()
    {
        var logic = Play(OfficeSeed);
        var office = logic.CurrentProblem;
        // Solving the worker alone leaves the score at 0 while the computer is unsolved; the score
        // rises only when the smoke is put out.
        Program.Run("drag Coffee Worker");
        Assert.Equal(0, logic.Score);
        Program.Run("drag Wrench Computer");
        Program.Run("drag Water Smoke");
        Assert.Equal(1, logic.Score);
        Assert.True(office.GenericWinCutscene.RootObject.activeInHierarchy);
        Program.Run("wait 3");
        Assert.NotSame(office, logic.CurrentProblem);
    }

    [Fact]
    public void SolvingAThingThatTransformsWins()
    {
        var logic = Play(FireSeed);
        // Rule 0 now also replaces the campfire with rule 2's smoke, so the win has to count even
        // though the solved thing is replaced.
        logic.Rules[0] = logic.Rules[0] with { HasInteractableTransformation = true, InteractableTransformation = logic.Rules[2].InteractableTransformation };
        Program.Run("drag Water Campfire");
        Assert.Equal(1, logic.Score);
    }

    [Fact]
    public void WrongDropCostsAHeart()
    {
        var logic = Play(FireSeed);
        var fire = logic.CurrentProblem;
        // Dynamite on the campfire matches the failing rule, which costs one of the three starting
        // hearts and moves on to another problem.
        Program.Run("drag Dynamite Campfire");
        Assert.Equal(2, logic.Health);
        Assert.NotSame(fire, logic.CurrentProblem);
    }

    [Fact]
    public void TimeoutCostsAHeart()
    {
        var logic = Play(FireSeed);
        Program.Run("wait 4.5");
        Assert.Equal(2, logic.Health);
        Assert.True(logic.CurrentProblem.TimeoutCutscene.RootObject.activeInHierarchy);
    }

    [Fact]
    public void ClockHandShowsTheSecondsLeft()
    {
        var logic = Play(FireSeed);
        Program.Run("wait 1.5");
        Assert.Equal(270, logic.TimerDisplay.HandTransform.localRotation.eulerAngles.z);
    }

    [Fact]
    public void HeartsFollowHealth()
    {
        var logic = Play(FireSeed);
        var hearts = Object.FindObjectOfType<HealthDisplay>().transform;
        // Health is set directly, and the hearts display catches up on the next frame.
        logic.Health = 5;
        Program.Run("wait 0");
        Assert.Equal(5, hearts.childCount);
        logic.Health = 1;
        Program.Run("wait 0");
        Assert.Equal(1, hearts.childCount);
    }

    [Fact]
    public void ScoreShowsTheWins()
    {
        Play(FireSeed);
        Program.Run("drag Water Campfire");
        Assert.Equal("001", Object.FindObjectOfType<ScoreDisplay>().Text.text);
    }

    [Fact]
    public void CoffeeGivesAHeart()
    {
        var logic = Play(FireSeed);
        Program.Run("drag Coffee Campfire");
        Assert.Equal(4, logic.Health);
    }

    [Fact]
    public void NukeQuitsAfterItsCutscene()
    {
        Play(FireSeed);
        // The drag's own frame gives no quit code; 404 comes back only from a frame during the
        // following 3 s.
        Assert.Null(Program.Run("drag Nuke Campfire"));
        Assert.True(Program.Find<Transform>("NukeCutscene").gameObject.activeInHierarchy);
        Assert.Equal(404, Program.Run("wait 3"));
    }

    [Fact]
    public void NoHeartsLeadToGameOverAndBackToTitle()
    {
        var logic = Play(FireSeed);
        // With one heart left, a failing drop ends the game, and a click on the game-over scene
        // returns to the title.
        logic.Health = 1;
        Program.Run("drag Dynamite Campfire");
        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
        Program.Run("click");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }
}
