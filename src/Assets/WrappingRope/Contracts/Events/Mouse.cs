/*
 * Declares a mouse event callback that receives a Vector2 position.
 */
using UnityEngine;

namespace Assets.WrappingRope.Contracts.Events
{
    public delegate void Mouse(Vector2 position);   
}
