using System;
using ObriTro;
using UnityEngine;
using UnityEngine.UI;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The host's part for the tests: a clean engine for each test and scene objects built in code.</summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest() { StandIn.Reset(); }

    /// <summary>Drops the scene, and the game's static handlers that a test set itself.</summary>
    public void Dispose()
    {
        StandIn.Reset();
        IAPService.OnPurchaseFailed = null;
        VNIAPLoadingScript.OnPurchaseEnd = null;
    }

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

    /// <summary>A serialized or private field's value, as the host's inspector shows it.</summary>
    protected static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
    }

    protected static GameObject Child(Transform parent, string name = "child")
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>The confirmation popup's prefab, as the host ships it.</summary>
    protected static void ConfirmationPrefab(string name = "ConfirmationCanvas")
    {
        GameObject prefab = StandIn.Prefab("Popups/" + name);
        Text question = Make<Text>(prefab.transform), yes = Make<Text>(prefab.transform), no = Make<Text>(prefab.transform);
        yes.gameObject.name = "Yes";
        no.gameObject.name = "No";
        Add<VNConfirmationScript>(prefab, "m_questionText", question.gameObject, "m_ButtonTextYes", yes, "m_ButtonTextNo", no);
    }

    protected static VNConfirmationScript Popup(string name = "ConfirmationCanvas")
    {
        GameObject popup = GameObject.Find(name + "(Clone)");
        return popup == null ? null : popup.GetComponent<VNConfirmationScript>();
    }

    /// <summary>The game server's stand-in on a free loopback port, set as the game's server address, or
    /// on the given port, the address set before.</summary>
    protected static GameServer StartServer(bool acceptReceipts, int port = 0)
    {
        GameServer server = new GameServer(port == 0 ? SetFreeServerPort() : port, acceptReceipts);
        server.Start();
        return server;
    }

    protected static int SetFreeServerPort()
    {
        System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        GameData.Settings.serverUrl = "http://127.0.0.1:" + port + "/";
        return port;
    }

    /// <summary>Runs frames until done, as the server answers in its own time.</summary>
    protected static void RunUntil(Func<bool> done)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > 15) throw new TimeoutException();
            StandIn.Step(0.02f);
            System.Threading.Thread.Sleep(2);
        }
    }

    /// <summary>The purchase popups' prefabs: IAP loading (with its Waiting view), notification,
    /// confirmation and download.</summary>
    protected static void PurchasePrefabs()
    {
        GameObject loading = StandIn.Prefab("Popups/IAPLoadingCanvas");
        Child(loading.transform, "Waiting");
        Add<VNIAPLoadingScript>(loading);
        ConfirmationPrefab();
        ConfirmationPrefab("NotificationCanvas");
        Add<VNDLCDownloadScript>(StandIn.Prefab("Popups/DLCDownloadCanvas"));
    }

    protected static string Message(string popup)
    {
        VNConfirmationScript p = Popup(popup);
        return p == null ? null : p.GetComponentInChildren<Text>().text;
    }

    protected static void Run(float seconds, float step = 0.05f)
    {
        for (float t = 0; t < seconds - 1e-4f; t += step) StandIn.Step(step);
    }
}
