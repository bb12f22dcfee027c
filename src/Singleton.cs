using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Keeps one component per type name, each on its own GameObject (named after the type) that
/// survives scene loads. The type is the game's own MonoBehaviour of that name.
/// </summary>
public class Singleton
{
    private static Singleton _content;

    private Dictionary<string, Component> instanceDict = new Dictionary<string, Component>();

    public static Singleton Content
    {
        get
        {
            if (_content == null)
            {
                _content = new Singleton();
            }
            return _content;
        }
    }

    /// <summary>
    /// Creates the instance on first use. The object is built inactive and registered before it is
    /// activated, so a getInstance call made from the component's own Awake finds it instead of
    /// creating a second one.
    /// </summary>
    public static Component getInstance(string name)
    {
        Component instance;
        if (Content.instanceDict.TryGetValue(name, out instance) && instance)
        {
            return instance;
        }
        Type type = typeof(Singleton).Assembly.GetType(name);
        if (type == null || !typeof(Component).IsAssignableFrom(type))
        {
            Debug.LogError("Singleton: no component type named " + name);
            return null;
        }
        GameObject go = new GameObject(name);
        go.SetActive(false);
        Object.DontDestroyOnLoad(go);
        instance = go.AddComponent(type);
        Content.instanceDict[name] = instance;
        go.SetActive(true);
        return instance;
    }

    /// <summary>
    /// True while an instance of that name exists and has not been destroyed.
    /// </summary>
    public static bool IsCreatedInstance(string name)
    {
        Component instance;
        return Content.instanceDict.TryGetValue(name, out instance) && instance;
    }

    /// <summary>
    /// Destroys the instance's object and forgets it, so the next getInstance builds a new one.
    /// </summary>
    public void RemoveInstance(string name)
    {
        Component instance;
        if (instanceDict.TryGetValue(name, out instance))
        {
            instanceDict.Remove(name);
            if (instance)
            {
                Object.Destroy(instance.gameObject);
            }
        }
    }

    public void ClearAllInstance()
    {
        foreach (Component instance in instanceDict.Values)
        {
            if (instance)
            {
                Object.Destroy(instance.gameObject);
            }
        }
        instanceDict.Clear();
    }
}
