// Stand-in for EasyTouch's gesture record (HedgehogTeam.EasyTouch.Gesture): what the recogniser saw this frame.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public EasyTouch.EvtType type = EasyTouch.EvtType.None;
        /// <summary>The finger id (for two-finger gestures, the first finger's).</summary>
        public int fingerIndex;
        /// <summary>Fingers on the screen this frame (a finger lifting this frame counts); 1 for a simple tap.</summary>
        public int touchCount;
        /// <summary>Where the touch began; for two-finger gestures the fingers' midpoint now.</summary>
        public Vector2 startPosition;
        /// <summary>Where the finger is; for two-finger gestures the fingers' midpoint.</summary>
        public Vector2 position;
        public Vector2 deltaPosition;
        /// <summary>Seconds since the touch began.</summary>
        public float actionTime;
        public float deltaTime;
        /// <summary>The object under the finger when the touch began (for a drag, the dragged object; for two
        /// fingers, the object under their midpoint now).</summary>
        public GameObject pickedObject;
        /// <summary>How much the distance between the two fingers changed this frame, in pixels (pinch only).</summary>
        public float deltaPinch;
        public float twoFingerDistance;

        /// <summary>The world point under the finger at the camera depth of the given world position.</summary>
        public Vector3 GetTouchToWorldPoint(Vector3 worldPosition)
        {
            var cam = Camera.main;
            if (cam == null) return Vector3.zero;
            float depth = Vector3.Dot(worldPosition - cam.transform.position, cam.transform.forward);
            return GetTouchToWorldPoint(depth);
        }

        /// <summary>The world point under the finger at this distance in front of Camera.main.</summary>
        public Vector3 GetTouchToWorldPoint(float z)
        {
            var cam = Camera.main;
            if (cam == null) return Vector3.zero;
            return cam.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
        }
    }
}
