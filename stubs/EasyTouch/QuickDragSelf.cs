// Stand-in for EasyTouch's QuickDragSelf component (HedgehogTeam.EasyTouch.QuickDragSelf): a touch that begins on its object drags it.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>While enabled, a touch that begins on this object (or a child) and moves is a drag: the
    /// recogniser raises EasyTouch.On_DragStart/On_Drag/On_DragEnd with pickedObject = this object, and the
    /// object follows the finger at the camera depth it has at each move, keeping the offset it had from the finger
    /// where the touch began.</summary>
    public class QuickDragSelf : MonoBehaviour
    {
        Vector3 offset;

        internal void Begin(Gesture g)
        {
            var cam = Camera.main;
            if (cam == null) return;
            float depth = Vector3.Dot(transform.position - cam.transform.position, cam.transform.forward);
            offset = transform.position - cam.ScreenToWorldPoint(new Vector3(g.startPosition.x, g.startPosition.y, depth));
        }

        internal void Follow(Gesture g)
        {
            var cam = Camera.main;
            if (cam == null || !isActiveAndEnabled) return;
            float depth = Vector3.Dot(transform.position - offset - cam.transform.position, cam.transform.forward);
            transform.position = cam.ScreenToWorldPoint(new Vector3(g.position.x, g.position.y, depth)) + offset;
        }
    }
}
