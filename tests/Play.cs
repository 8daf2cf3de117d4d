using System;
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
