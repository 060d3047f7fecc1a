using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a reset engine stand-in and fails on any error the stand-in logged, unless it
/// says it expects errors.</summary>
public abstract class GameTest : IDisposable
{
    protected bool expectErrors;

    protected GameTest()
    {
        Host.Reset();
    }

    public virtual void Dispose()
    {
        if (!expectErrors) Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }

    /// <summary>A new object, under parent when given.</summary>
    protected static GameObject Obj(string name, Transform parent = null)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    protected static bool Logged(string line) => Host.Log.Any(l => l.Contains(line));
    protected static int LoggedCount(string line) => Host.Log.Count(l => l.Contains(line));
}
