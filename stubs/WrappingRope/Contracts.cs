// Stand-in for the WrappingRope package's types named by its contracts in src/Assets/WrappingRope (Rope, Symbol, ObjectWrapEventArgs): types only.
using System;
using UnityEngine;

/// <summary>The rope component, sender of ObjectWrapEventHandler.</summary>
public class Rope : MonoBehaviour
{
}

namespace Assets.WrappingRope.Contracts
{
    /// <summary>A mark drawn by an IPolygonView.</summary>
    public class Symbol
    {
    }
}

namespace Assets.WrappingRope.Contracts.Events
{
    /// <summary>What an ObjectWrapEventHandler reports.</summary>
    public class ObjectWrapEventArgs : EventArgs
    {
    }
}
