// Stand-in for Unity: objects, components, messages, coroutines and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;

    public virtual string name { get; set; }

    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        // Only a prefab built with the recipe constructor can be copied here; a scene object has a
        // null recipe, so the call throws, where Unity clones any object.
        GameObject copy = original.recipe();
        copy.transform.SetParent(parent, false);
        Engine.Wake();
        return copy;
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = original.recipe();
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        Engine.Wake();
        return copy;
    }

    // Takes a game object and its children out at the end of the frame.
    public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

    /// <summary>
    /// Only components of active objects are searched, so T = GameObject gives an empty array here,
    /// unlike Unity.
    /// </summary>
    public static T[] FindObjectsByType<T>() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

    public static T FindAnyObjectByType<T>() => FindObjectsByType<T>().FirstOrDefault();

    // As in Unity, a destroyed object equals null.
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);

    public static bool operator !=(Object a, Object b) => !(a == b);
}

public class ScriptableObject : Object
{
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    internal readonly Func<GameObject> recipe;
    public string tag = "Untagged";
    public int layer;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    // A prefab, out of the world: each Instantiate builds a copy with the recipe.
    public GameObject(string name, Func<GameObject> recipe)
    {
        // A prefab here has no Transform and no components, so its transform is null and
        // GetComponent finds nothing, unlike a Unity prefab.
        this.name = name;
        this.recipe = recipe;
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only the flag changes here; no OnEnable or OnDisable is sent, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    // Like Unity's serializer, makes the UnityEvent fields left null.
    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        for (Type type = typeof(T); type != null; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(Engine.Declared))
            {
                if (field.FieldType.IsSubclassOf(typeof(Events.UnityEventBase)) && field.GetValue(component) == null)
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
            }
        }
        components.Add(component);
        // Awake and OnEnable wait for the next Wake, at Instantiate or the next Tick, where Unity
        // runs them inside AddComponent.
        Engine.pending.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public override string name { get => gameObject.name; set => gameObject.name = value; }

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

    /// <summary>
    /// Inactive children are included here, while Unity's default call leaves them out.
    /// </summary>
    public T[] GetComponentsInChildren<T>() => transform.Hierarchy().SelectMany(t => t.gameObject.components).OfType<T>().ToArray();
}

// A child's position follows its parent's.
public class Transform : Component
{
    readonly List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent { get; private set; }

    public Vector3 position
    {
        // Parent rotation and scale are ignored here, and rotation never follows the parent,
        // unlike Unity.
        get => parent is null ? localPosition : parent.position + localPosition;
        set => localPosition = parent is null ? value : value - parent.position;
    }

    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
        Vector3 world = position;
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
        if (worldPositionStays)
            position = world;
    }

    /// <summary>
    /// Only a direct child's name is matched; a path such as "a/b" is not walked, unlike Unity.
    /// </summary>
    public Transform Find(string name) => children.FirstOrDefault(child => child.name == name);

    internal IEnumerable<Transform> Hierarchy() => children.ToArray().SelectMany(child => child.Hierarchy()).Prepend(this);
}

public class Behaviour : Component
{
    bool isEnabled = true;
    internal bool awake, started;

    // Set back to true, calls OnEnable.
    public bool enabled
    {
        get => isEnabled;
        set
        {
            // Disabling sends no OnDisable, and OnEnable is sent even on an inactive object,
            // unlike Unity.
            bool wake = value && !isEnabled && awake;
            isEnabled = value;
            if (wake)
                Engine.Send(this, "OnEnable");
        }
    }
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        Coroutine coroutine = new Coroutine(this, routine);
        if (coroutine.Step())
            Engine.coroutines.Add(coroutine);
        return coroutine;
    }

    public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Send(this, methodName));

    public Coroutine StartCoroutine(string methodName, object value) => StartCoroutine((IEnumerator)Engine.Send(this, methodName, value));
}

// null and WaitForEndOfFrame wait a frame, WaitForSeconds game time; ends with its object.
public class Coroutine
{
    readonly MonoBehaviour owner;
    readonly IEnumerator routine;
    int frame;
    float time;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        this.owner = owner;
        this.routine = routine;
    }

    internal bool Due => Time.frameCount >= frame && Time.time >= time;

    internal bool Step()
    {
        if (owner.destroyed || !routine.MoveNext())
            return false;
        frame = Time.frameCount + 1;
        // Any other yielded value, a nested Coroutine included, waits one frame here, where Unity
        // waits for a nested coroutine to finish.
        time = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        return true;
    }
}

// Stand-in for the player loop: the start builds a scene, then calls Tick once a frame.
public static class Engine
{
    internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    internal static readonly List<GameObject> objects = new(), doomed = new();
    internal static readonly List<Component> pending = new();
    internal static readonly List<Coroutine> coroutines = new();
    static readonly Dictionary<(Type, string), MethodInfo> messages = new();

    // Unloads the scene and starts time again.
    public static void Clear()
    {
        doomed.AddRange(objects);
        Sweep();
        pending.Clear();
        coroutines.Clear();
        Time.time = 0f;
        Time.timeScale = 1f;
    }

    public static void Tick(float deltaTime)
    {
        Time.frameCount++;
        Time.deltaTime = deltaTime * Time.timeScale;
        Time.time += Time.deltaTime;
        Wake();
        foreach (MonoBehaviour behaviour in Enabled().Where(b => !b.started))
        {
            behaviour.started = true;
            Send(behaviour, "Start");
        }
        // Tick sends only Start and Update; LateUpdate and FixedUpdate are never sent, unlike
        // Unity.
        foreach (MonoBehaviour behaviour in Enabled().Where(b => b.started))
        {
            if (behaviour.enabled)
                Send(behaviour, "Update");
        }
        foreach (Coroutine coroutine in coroutines.ToArray())
        {
            if (coroutine.Due && !coroutine.Step())
                coroutines.Remove(coroutine);
        }
        Sweep();
    }

    // Takes the doomed objects and their children out of the world.
    static void Sweep()
    {
        // Swept objects get no OnDisable or OnDestroy here, unlike Unity.
        foreach (GameObject gone in doomed)
        {
            gone.transform.SetParent(null);
            foreach (Transform t in gone.transform.Hierarchy())
            {
                objects.Remove(t.gameObject);
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
            }
        }
        doomed.Clear();
    }

    static MonoBehaviour[] Enabled() => Object.FindObjectsByType<MonoBehaviour>().Where(b => b.enabled).ToArray();

    // Awake, then OnEnable, once the new objects' fields are set.
    internal static void Wake()
    {
        Component[] woken = pending.ToArray();
        pending.Clear();
        foreach (MonoBehaviour behaviour in woken.OfType<MonoBehaviour>())
        {
            Send(behaviour, "Awake");
            behaviour.awake = true;
            if (behaviour.enabled)
                Send(behaviour, "OnEnable");
        }
    }

    // Finds a message by name on the class or its bases, private ones too.
    internal static object Send(Component target, string message, params object[] args)
    {
        Type type = target.GetType();
        if (!messages.TryGetValue((type, message), out MethodInfo method))
        {
            for (Type t = type; method == null && t != null; t = t.BaseType)
                method = t.GetMethod(message, Declared);
            messages[(type, message)] = method;
        }
        return method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
    }
}
