/*
 * Contract for a polygon editing view: it raises mouse, regularize and insert/delete toggle
 * events, and exposes its size, zoom, polygon points and symbols.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.WrappingRope.Contracts.Events;

namespace Assets.WrappingRope.Contracts
{
    public interface IPolygonView
    {
        event Mouse MouseDown;
        event Mouse MouseUp;
        event Mouse MouseMove;
        event Action MakeRegular;
        event Action<bool> InsertPointChanged;
        event Action<bool> DeletePointChanged;

        float Width { get; }
        float Height { get; }
        float Zoom { get; }
        List<Vector2> Polygon { get; }        
        List<Symbol> Symbols { get; }        
    }
    public enum SymbolType
    {
        Dot,
        Cross
    }
}
