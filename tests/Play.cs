using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in's world is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts scenes as the example builds them and plays frames.</summary>
public static class Play
{
    public static Level Level()
    {
        Engine.Reset();
        Scenes.Install();
        SceneManager.LoadScene(4);
        return Scenes.Level;
    }

    /// <summary>Starts scene 0 against the server; a fresh start has no saved values and no cache.</summary>
    public static Loader Loader(ApiServer server, bool fresh = true)
    {
        Engine.Reset();
        if (fresh)
        {
            PlayerPrefs.DeleteAll();
            Engine.DataPath = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Engine.Language = null;
        }
        Scenes.ApiUrl = server.Url;
        Scenes.Install();
        SceneManager.LoadScene(0);
        return Scenes.Loader;
    }

    /// <summary>The server stand-in's status reply with one field changed.</summary>
    public static string Status(string field, string value)
    {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "server", "status")).Replace(field, value);
    }

    /// <summary>The events that reached the server, each as its type and parameters.</summary>
    public static List<string> Events(ApiServer server)
    {
        return server.Requests.Where(r => r.StartsWith("event?")).Select(r => Regex.Replace(r.Substring(6), "&(p\\d=)?(?=&|$)|&device=.*", "")).ToList();
    }

    /// <summary>What the program writes to the log while the action runs.</summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>Frames, the head on the target, until the condition holds; false when time runs out.</summary>
    public static bool Until(Func<bool> condition, float seconds, GameObject target = null)
    {
        float end = Time.time + seconds;
        while (Time.time < end)
        {
            if (target != null) Scenes.Level.Head.transform.LookAt(target.transform);
            Engine.Frame();
            if (condition()) return true;
        }
        return false;
    }

    public static void Run(float seconds, GameObject target = null) { Until(() => false, seconds, target); }

    public static bool Dead(GameObject target) { return !target.GetComponent<Collider>().enabled; }
}
