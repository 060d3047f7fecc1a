/*
 * Holds one mesh vertex's position, UV, node index array and normal; the four-argument constructor
 * chains to the three-argument one, so vertices built without a normal keep a zero normal.
 */
using UnityEngine;

namespace Assets.WrappingRope.Scripts
{
    public struct Vertex
    {
        public Vertex(Vector3 position, int[] nodeIndex, Vector2 uv)
            : this()
        {
            Position = position;
            NodeIndex = nodeIndex;
            Uv = uv;
        }

        public Vertex(Vector3 position, int[] nodeIndex, Vector2 uv, Vector3 normal)
            : this(position, nodeIndex, uv)
        {
            Normal = normal;
        }

        public Vector3 Position { get; set; }
        public Vector2 Uv { get; set; }
        public Vector3 Normal { get; set; }
        public int[] NodeIndex { get; set; }
    }
}
