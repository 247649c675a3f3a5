/*
 * Hosts the game without Unity's player. A static constructor registers item, thing and problem
 * prefabs and the builders for the three scenes. Main then turns console lines into pointer
 * gestures and frames. Start queues the title scene and runs one frame to build it, Run interprets
 * one command and always ends with one more frame, and Status reads the live scene back as one
 * line. Drag calls Hold and then the drop and end-drag handlers in the order a real pointer would.
 * All calls act on the engine's static scene roots, prefab list and clock, so they share one
 * process-wide game.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Program
{
    /// <summary>
    /// The cup is registered under no path, so loading the "Items" prefabs leaves it out; within
    /// this class it is used only as the item transformation of the coffee rule in BuildGame.
    /// </summary>
    private static readonly GameObject cup = Item("Cup", ItemProperty.Container, null);
    /// <summary>
    /// Resources.Add takes smoke and the heart out of the scene roots, so FindObjectsOfType never
    /// reaches them; smoke serves as the software rule's interactable transformation and the heart
    /// as HealthDisplay's heart object.
    /// </summary>
    private static readonly GameObject smoke = Resources.Add(Thing("Smoke", InteractableProperty.Burning, 0, 2));
    private static readonly GameObject heart = Resources.Add(new GameObject("Heart"));

    /// <summary>
    /// The field initialisers above run first, then this body fills the prefab list and scene table
    /// before Main or any test uses Program. Each Thing starts as a live root and is moved under
    /// its problem, which Resources.Add then takes out of the scene, so the things leave the scene
    /// with it.
    /// </summary>
    static Program()
    {
        Item("Water", ItemProperty.Fluid | ItemProperty.Extinguishing);
        Item("Coffee", ItemProperty.Fluid | ItemProperty.Food | ItemProperty.LifeGiving);
        Item("Dynamite", ItemProperty.Explosive);
        Item("Nuke", ItemProperty.Nuke | ItemProperty.RadioActive);
        Item("Wrench", ItemProperty.Tool);
        // The third argument sets IntroCutscene.IsEnabled: the fire problem has no intro and the
        // office has one, which is why the tests wait 3.1 seconds before playing the office.
        Problem("Fire", new Color(0.9f, 0.5f, 0.2f), false,
            Thing("Campfire", InteractableProperty.Burning | InteractableProperty.Hot, 0, 1));
        Problem("Office", new Color(0.6f, 0.7f, 0.9f), true,
            Thing("Computer", InteractableProperty.Software, -2, 1), Thing("Worker", InteractableProperty.Person, 2, 1));
        // These actions run when a queued LoadScene is applied at the end of a frame; the title
        // and game-over scenes are one object each.
        SceneManager.Scenes["Title"] = () => new GameObject("Title", typeof(TitleBehaviour));
        SceneManager.Scenes["GameOver"] = () => new GameObject("GameOver", typeof(GameOverBehaviour));
        SceneManager.Scenes["Game"] = BuildGame;
    }

    /// <summary>
    /// The first argument, if any, is the random seed, otherwise the tick count makes each run
    /// differ; a non-numeric seed throws from int.Parse. Input ends with exit code 0 at end of
    /// stream, or at the first frame that returns a quit code, which also becomes the process exit
    /// code.
    /// </summary>
    public static int Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
        Console.WriteLine(Status());
        for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            var code = Run(line);
            if (code != null)
            {
                Console.WriteLine($"Quit with {code}");
                return code.Value;
            }
            Console.WriteLine(Status());
        }
        return 0;
    }

    /// <summary>
    /// LoadScene only queues the title, so the frame is needed to destroy whatever scene was live
    /// and build the title. The seed is set after that frame, and behaviours get Start on the frame
    /// after they are created, so anything the title does with Random from Start on draws from the
    /// new seed.
    /// </summary>
    public static void Start(int seed)
    {
        SceneManager.LoadScene("Title", LoadSceneMode.Single);
        Application.RunFrame();
        Random.InitState(seed);
    }

    /// <summary>
    /// Returns the quit code of the first frame that yields one, else null. Every command, known or
    /// not, ends with one more frame, so "wait 0" runs exactly one frame and "wait 1.5" runs
    /// round(1.5 / 0.02) = 75 frames plus that one, 76 in all. An empty line gives null from
    /// FirstOrDefault and falls to the default case.
    /// </summary>
    public static int? Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            // Click acts on whichever of the two menu behaviours is live; in the game scene both
            // lookups give null and nothing is called.
            case "click":
                Object.FindObjectOfType<TitleBehaviour>()?.OnStart();
                Object.FindObjectOfType<GameOverBehaviour>()?.OnBackToTitle();
                break;
            // A drag with any other word count, or a wait whose number does not parse, falls
            // through to the unknown-command case.
            case "drag" when words.Length == 3:
                Drag(words[1], words[2]);
                break;
            case "wait" when words.Length == 2 && float.TryParse(words[1], out var seconds):
                for (var frames = (int) Math.Round(seconds / Time.fixedDeltaTime); frames > 0; frames--)
                {
                    var code = Application.RunFrame();
                    if (code != null)
                    {
                        return code;
                    }
                }
                break;
            default:
                Console.WriteLine("Unknown command");
                break;
        }
        return Application.RunFrame();
    }

    /// <summary>
    /// The pointer starts at the item's own screen position for OnBeginDrag and then moves to the
    /// target's screen position for OnDrag. The returned event data is left for the caller to drop
    /// and end the drag with.
    /// </summary>
    public static PointerEventData Hold(ItemBehaviour item, Vector3 point)
    {
        var pointer = new PointerEventData { pointerDrag = item.gameObject, position = Camera.main.WorldToScreenPoint(item.transform.position) };
        item.OnBeginDrag(pointer);
        pointer.position = Camera.main.WorldToScreenPoint(point);
        item.OnDrag(pointer);
        return pointer;
    }

    /// <summary>
    /// Gives the first active component of type T whose object has the given name, or null.
    /// Inactive objects and prefabs are never found, and with duplicate names the earliest in scene
    /// order wins.
    /// </summary>
    public static T Find<T>(string name) where T : Component =>
        Object.FindObjectsOfType<T>().FirstOrDefault(o => o.gameObject.name == name);

    /// <summary>
    /// When both names are missing, only the item is reported.
    /// </summary>
    private static void Drag(string itemName, string thingName)
    {
        var item = Find<ItemBehaviour>(itemName);
        var thing = Find<InteractableBehaviour>(thingName);
        if (item == null || thing == null)
        {
            Console.WriteLine($"There is no {(item == null ? itemName : thingName)} here");
            return;
        }
        var pointer = Hold(item, thing.transform.position);
        Console.WriteLine($"{itemName} held at {item.transform.position}");
        thing.OnDrop(pointer);
        // The drop may change the item, so OnEndDrag is only sent while the item's object is still
        // active in the hierarchy.
        if (item.gameObject.activeInHierarchy)
        {
            item.OnEndDrag(pointer);
        }
    }

    /// <summary>
    /// Outside a round only the scene name is returned. The things part lists every active
    /// interactable in the scene, not just the current problem's. The toolbar counts as hidden only
    /// when its own active flag is off.
    /// </summary>
    public static string Status()
    {
        var scene = SceneManager.GetActiveScene().name;
        var logic = Object.FindObjectOfType<GameLogic>();
        if (logic == null || logic.CurrentProblem == null)
        {
            return scene;
        }
        var things = Object.FindObjectsOfType<InteractableBehaviour>().Select(o => o.gameObject.name + (o.IsSolved ? "*" : ""));
        var toolbar = logic.Toolbar.transform;
        var items = Enumerable.Range(0, toolbar.childCount).Select(i => toolbar.GetChild(i).gameObject.name);
        // Only active objects are searched, so cutscene roots that are still hidden drop out and
        // the playing part is left off.
        var cutscene = Object.FindObjectsOfType<Transform>().Select(o => o.gameObject.name).FirstOrDefault(n => n.EndsWith("Cutscene"));
        return $"{scene} | {logic.CurrentProblem.gameObject.name}: {string.Join(" ", things)}"
            + $" | toolbar: {(toolbar.gameObject.activeSelf ? string.Join(" ", items) : "hidden")}"
            + $" | hearts: {Object.FindObjectOfType<HealthDisplay>().transform.childCount}"
            + $" | score: {Object.FindObjectOfType<ScoreDisplay>().Text.text}"
            + $" | hand: {logic.TimerDisplay.HandTransform.localRotation.eulerAngles.z}"
            + $" | background: {Camera.main.backgroundColor}"
            + (cutscene == null ? "" : $" | playing: {cutscene}");
    }

    /// <summary>
    /// Creates the game scene's objects and links them in code: GameLogic gets its scene root,
    /// toolbar, timer and clock face, and the timer, clock face and displays each get a reference
    /// back to what they read.
    /// </summary>
    private static void BuildGame()
    {
        new GameObject("Main Camera", typeof(Camera));
        var clock = new GameObject("Clock", typeof(FailTimer), typeof(TimerDisplay));
        var hand = new GameObject("Hand", typeof(RectTransform));
        hand.transform.SetParent(clock.transform);
        var toolbar = new GameObject("Toolbar", typeof(ToolbarBehaviour));
        toolbar.transform.position = new Vector3(0, -4, 0);
        var logic = new GameObject("GameLogic", typeof(GameLogic)).GetComponent<GameLogic>();
        var special = new GameObject("SpecialInteractions", typeof(SpecialInteractions)).GetComponent<SpecialInteractions>();
        special.GameLogic = logic;
        special.NukeCutscene = new Cutscene { RootObject = new GameObject("NukeCutscene") };
        logic.SceneObject = new GameObject("Scene");
        logic.Toolbar = toolbar.GetComponent<ToolbarBehaviour>();
        logic.FailTimer = clock.GetComponent<FailTimer>();
        logic.FailTimer.GameLogic = logic;
        logic.TimerDisplay = clock.GetComponent<TimerDisplay>();
        logic.TimerDisplay.FailTimer = logic.FailTimer;
        logic.TimerDisplay.HandTransform = (RectTransform) hand.transform;
        // A thing flag value of 0 sets no condition on the target, which is how the coffee rule
        // reaches the campfire in CoffeeGivesAHeart.
        logic.Rules = new[]
        {
            Rule(ItemProperty.Extinguishing, InteractableProperty.Burning) with { IsSolved = true, HasItemTransformation = true },
            Rule(ItemProperty.Explosive, InteractableProperty.Burning) with { IsFailed = true, HasItemTransformation = true },
            Rule(ItemProperty.Tool, InteractableProperty.Software) with
            {
                HasInteractableTransformation = true, InteractableTransformation = smoke
            },
            Rule(ItemProperty.LifeGiving, 0, special.OnCoffeeUse) with { HasItemTransformation = true, ItemTransformation = cup },
            Rule(ItemProperty.Food, InteractableProperty.Person) with { IsSolved = true },
            Rule(ItemProperty.Nuke, 0, special.OnNukeUse)
        };
        var health = new GameObject("Hearts", typeof(HealthDisplay)).GetComponent<HealthDisplay>();
        health.GameLogic = logic;
        health.HeartObject = heart;
        var score = new GameObject("Score", typeof(ScoreDisplay), typeof(Text));
        score.GetComponent<ScoreDisplay>().Text = score.GetComponent<Text>();
    }

    /// <summary>
    /// Each rule gets its own UnityEvent; a null action adds no listener, so invoking that rule's
    /// event does nothing.
    /// </summary>
    private static InteractionResolver.Rule Rule(ItemProperty item, InteractableProperty thing, UnityAction action = null)
    {
        var rule = new InteractionResolver.Rule { ItemProperties = item, InteractableProperties = thing, SpecialAction = new UnityEvent() };
        rule.SpecialAction.AddListener(action);
        return rule;
    }

    /// <summary>
    /// Items are tagged "Item" and registered as prefabs under the given path, which also takes
    /// them out of the scene roots.
    /// </summary>
    private static GameObject Item(string name, ItemProperty properties, string path = "Items")
    {
        var item = new GameObject(name, typeof(ItemBehaviour)) { tag = "Item" };
        item.GetComponent<ItemBehaviour>().properties = properties;
        return Resources.Add(item, path);
    }

    /// <summary>
    /// Things are left in the scene roots; the caller either parents them under a problem or
    /// registers them itself.
    /// </summary>
    private static GameObject Thing(string name, InteractableProperty properties, float x, float y)
    {
        var thing = new GameObject(name, typeof(InteractableBehaviour));
        thing.GetComponent<InteractableBehaviour>().Properties = properties;
        thing.transform.position = new Vector3(x, y, 0);
        return thing;
    }

    /// <summary>
    /// Things are parented with their world positions kept, and these equal their local positions
    /// because the problem sits at the origin.
    /// </summary>
    private static void Problem(string name, Color background, bool intro, params GameObject[] things)
    {
        var problem = new GameObject(name, typeof(ProblemBehaviour));
        var behaviour = problem.GetComponent<ProblemBehaviour>();
        behaviour.BackgroundColor = background;
        behaviour.IntroCutscene = HiddenCutscene(problem, "IntroCutscene");
        behaviour.IntroCutscene.IsEnabled = intro;
        behaviour.TimeoutCutscene = HiddenCutscene(problem, "TimeoutCutscene");
        behaviour.GenericWinCutscene = HiddenCutscene(problem, "WinCutscene");
        foreach (var thing in things)
        {
            thing.transform.SetParent(problem.transform);
        }
        Resources.Add(problem, "Problems");
    }

    /// <summary>
    /// The root is made inactive before parenting, so FindObjectsOfType and Status skip it until
    /// something activates it. Because it is a child, it is cloned along with its problem.
    /// </summary>
    private static Cutscene HiddenCutscene(GameObject problem, string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        root.transform.SetParent(problem.transform);
        return new Cutscene { RootObject = root };
    }
}
