using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the host on a fresh data folder, as a new user, and reads what it printed.
// A test fails when a script threw along its run (the engine stand-in logs it and goes on, as Unity does).
public abstract class HostTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "zombie-test-" + Guid.NewGuid().ToString("N"));

    protected void Start(string scene)
    {
        Engine.Log = s => Log.Add(s);
        Host.Start(DataDir, scene);
    }

    protected void Run(params string[] lines) { foreach (string l in lines) Host.Execute(l); }

    protected static GameObject Find(string spec) { return Host.Find(spec); }

    // Waits (up to 10 s) until a zombie walks into the weapon's range
    protected void WaitTarget() { for (int i = 0; i < 600 && PlayerFire.Instance.TargetEnemy == null; i++) Run("frames 1"); }

    // Host.Find's NAME#k for that object
    protected static string Ref(GameObject go) { return go.name + "#" + Engine.AllObjects.Where(o => o.name == go.name).ToList().IndexOf(go); }

    public void Dispose() { Assert.DoesNotContain(Log, l => l.Contains("Exception:")); }
}
