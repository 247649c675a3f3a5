// Stands in for Unity's engine, which can't be had here: the objects, components and frame loop
// that the game's scripts and its host program use, doing what Unity does for them. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    private static readonly List<GameObject> pendingDestroys = new List<GameObject>();

    public static T Instantiate<T>(T original) where T : Object
    {
        var copies = new Dictionary<Object, Object>();
        // Only GameObjects are cloned here; for a component the cast gives null and Clone fails,
        // whereas Unity's Instantiate clones the component's object.
        var copy = Clone(original as GameObject, copies);
        foreach (var pair in copies)
        {
            CopyFields(pair.Key, pair.Value, copies);
        }
        return copy as T;
    }

    private static GameObject Clone(GameObject original, Dictionary<Object, Object> copies)
    {
        var copy = new GameObject(original.name, original.transform.GetType());
        copy.SetActive(original.activeSelf);
        copies[original] = copy;
        copies[original.transform] = copy.transform;
        foreach (var component in original.components.Skip(1))
        {
            copies[component] = copy.Attach(component.GetType());
        }
        foreach (var child in original.transform.children)
        {
            Clone(child.gameObject, copies).transform.SetParent(copy.transform, false);
        }
        return copy;
    }

    private static void CopyFields(object original, object copy, Dictionary<Object, Object> copies)
    {
        // Only public instance fields are copied, unlike Unity, which also copies private fields
        // marked SerializeField.
        foreach (var field in original.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            field.SetValue(copy, CopyValue(field.GetValue(original), copies));
        }
    }

    private static object CopyValue(object value, Dictionary<Object, Object> copies)
    {
        if (value is Object o)
        {
            return copies.TryGetValue(o, out var copy) ? copy : o;
        }
        if (value == null || value is string || value.GetType().IsValueType || !value.GetType().IsSerializable)
        {
            return value;
        }
        var serialized = Activator.CreateInstance(value.GetType());
        CopyFields(value, serialized, copies);
        return serialized;
    }

    /// <summary>
    /// The cast throws for a component, while Unity's Destroy also removes single components.
    /// </summary>
    public static void Destroy(Object obj) => pendingDestroys.Add((GameObject) obj);

    public static void DestroyImmediate(Object obj)
    {
        var gameObject = (GameObject) obj;
        gameObject.transform.Siblings.Remove(gameObject.transform);
        // A destroyed object still compares unequal to null here, whereas Unity's overloaded ==
        // reports destroyed objects as null.
        gameObject.destroyed = true;
    }

    internal static void DestroyPending()
    {
        pendingDestroys.ForEach(DestroyImmediate);
        pendingDestroys.Clear();
    }

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() where T : Object =>
        SceneManager.roots.SelectMany(Tree).Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

    private static IEnumerable<GameObject> Tree(Transform transform) =>
        transform.children.SelectMany(Tree).Prepend(transform.gameObject);
}

public class GameObject : Object
{
    public string name;
    public string tag = "Untagged";

    internal readonly List<Component> components = new List<Component>();
    internal bool destroyed;

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        var transformType = components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
        Attach(transformType);
        SceneManager.roots.Add(transform);
        foreach (var type in components.Where(t => t != transformType))
        {
            AddComponent(type);
        }
    }

    public Transform transform => (Transform) components[0];

    public bool activeSelf { get; private set; } = true;

    public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => activeSelf = value;

    public bool CompareTag(string tag) => this.tag == tag;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public Component AddComponent(Type type)
    {
        foreach (var required in type.GetCustomAttributes<RequireComponent>())
        {
            if (!components.Any(required.Type.IsInstanceOfType))
            {
                AddComponent(required.Type);
            }
        }
        return Attach(type);
    }

    internal Component Attach(Type type)
    {
        var component = (Component) Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;
    public Quaternion localRotation;

    internal readonly List<Transform> children = new List<Transform>();

    public Transform parent { get; private set; }

    public int childCount => children.Count;

    public Vector3 position
    {
        // Parent rotation and scale are ignored here; Unity applies the parent's full transform.
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    internal List<Transform> Siblings => parent == null ? SceneManager.roots : parent.children;

    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform parent, bool worldPositionStays = true)
    {
        var worldPosition = position;
        Siblings.Remove(this);
        this.parent = parent;
        Siblings.Add(this);
        if (worldPositionStays)
        {
            position = worldPosition;
        }
    }
}

public class RectTransform : Transform
{
}

public class CircleCollider2D : Component
{
}

public class Camera : Component
{
    private const float PixelsPerUnit = 100;

    public Color backgroundColor;

    /// <summary>
    /// The first active camera is main here; Unity picks the first enabled camera tagged
    /// MainCamera.
    /// </summary>
    public static Camera main => FindObjectOfType<Camera>();

    /// <summary>
    /// A fixed 100 pixels per unit with no projection, unlike Unity's cameras.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + position / PixelsPerUnit;

    public Vector3 WorldToScreenPoint(Vector3 position) => (position - transform.position) * PixelsPerUnit;
}

public class MonoBehaviour : Component
{
    internal bool started;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Coroutine(this, routine);
        if (coroutine.Step())
        {
            Coroutine.running.Add(coroutine);
        }
        return coroutine;
    }

    internal void Send(string message)
    {
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }
}

public class Coroutine
{
    internal static readonly List<Coroutine> running = new List<Coroutine>();

    private readonly MonoBehaviour owner;
    private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
    private Func<bool> waiting;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        this.owner = owner;
        routines.Push(routine);
    }

    internal bool Step()
    {
        while (owner.gameObject.activeInHierarchy && routines.Count > 0)
        {
            if (waiting != null && waiting())
            {
                return true;
            }
            waiting = null;
            var routine = routines.Peek();
            if (!routine.MoveNext())
            {
                routines.Pop();
                continue;
            }
            switch (routine.Current)
            {
                case IEnumerator nested:
                    routines.Push(nested);
                    break;
                case YieldInstruction wait:
                    waiting = wait.KeepWaiting;
                    return true;
                // A yielded Coroutine lands here and waits one frame, whereas Unity waits for it
                // to finish.
                default:
                    return true;
            }
        }
        return false;
    }
}

public class YieldInstruction
{
    internal Func<bool> KeepWaiting;
}

public class WaitForSeconds : YieldInstruction
{
    public WaitForSeconds(float seconds)
    {
        var end = Time.time + seconds;
        KeepWaiting = () => Time.time < end;
    }
}

public class WaitWhile : YieldInstruction
{
    public WaitWhile(Func<bool> predicate)
    {
        KeepWaiting = predicate;
    }
}

public static class Time
{
    public static float fixedDeltaTime { get; set; } = 0.02f;

    public static float time { get; internal set; }
}

public static class Application
{
    private static int? quitCode;

    /// <summary>
    /// Only records the code for RunFrame to return; Unity's Quit ends the player.
    /// </summary>
    public static void Quit(int exitCode) => quitCode = exitCode;

    public static int? RunFrame()
    {
        // Each frame lasts exactly fixedDeltaTime and runs FixedUpdate once; in Unity, frames vary
        // and FixedUpdate may run zero or several times.
        Time.time += Time.fixedDeltaTime;
        while (Send("Start", false))
        {
        }
        Send("FixedUpdate", true);
        Send("Update", true);
        foreach (var coroutine in Coroutine.running.ToList())
        {
            if (!coroutine.Step())
            {
                Coroutine.running.Remove(coroutine);
            }
        }
        Object.DestroyPending();
        SceneManager.LoadPending();
        var code = quitCode;
        quitCode = null;
        return code;
    }

    private static bool Send(string message, bool started)
    {
        var sent = false;
        foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started == started))
        {
            if (behaviour.gameObject.activeInHierarchy)
            {
                sent = behaviour.started = true;
                behaviour.Send(message);
            }
        }
        return sent;
    }
}

public static class Resources
{
    private static readonly List<(string path, GameObject prefab)> prefabs = new List<(string, GameObject)>();

    public static GameObject Add(GameObject prefab, string path = null)
    {
        SceneManager.roots.Remove(prefab.transform);
        prefabs.Add((path, prefab));
        return prefab;
    }

    public static T[] LoadAll<T>(string path) where T : Object =>
        prefabs.Where(p => p.path == path).Select(p => p.prefab).OfType<T>().ToArray();
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent : Attribute
{
    public readonly Type Type;

    public RequireComponent(Type type)
    {
        Type = type;
    }
}

public class ExecuteInEditMode : Attribute
{
}

public class MinAttribute : Attribute
{
    public MinAttribute(float min)
    {
    }
}

public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max)
    {
    }
}
