// Stand-in for Vectrosity's line-drawing example component (DrawLinesMouse): keeps the pointer's trail while enabled, draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class DrawLinesMouse : MonoBehaviour
{
    readonly List<Vector2> points = new List<Vector2>();

    /// <summary>The pointer positions of the frames the mouse button (touch 0) was held while enabled.</summary>
    public IReadOnlyList<Vector2> Points => points;

    void Update()
    {
        if (Input.GetMouseButton(0)) points.Add(Input.mousePosition);
    }

    public void Clear() => points.Clear();
}
