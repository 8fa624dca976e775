using System;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The host's part for the tests: a clean engine for each test and scene objects built in code.</summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest() { StandIn.Reset(); }

    public virtual void Dispose() { StandIn.Reset(); }

    /// <summary>A scene object under parent, with a component of type T whose serialized fields are set
    /// before it wakes: the object is built inactive, then switched on.</summary>
    protected static T Make<T>(Transform parent = null, params object[] fields) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        Set(c, fields);
        go.SetActive(true);
        return c;
    }

    protected static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        bool active = go.activeSelf;
        go.SetActive(false);
        T c = go.AddComponent<T>();
        Set(c, fields);
        go.SetActive(active);
        return c;
    }

    protected static void Set(object target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2) StandIn.SetField(target, (string)fields[i], fields[i + 1]);
    }

    protected static GameObject Child(Transform parent, string name = "child")
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    protected static void Run(float seconds, float step = 0.05f)
    {
        for (float t = 0; t < seconds - 1e-4f; t += step) StandIn.Step(step);
    }
}
