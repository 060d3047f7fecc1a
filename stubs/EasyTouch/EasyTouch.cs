// Stand-in for the EasyTouch gesture library (HedgehogTeam.EasyTouch.EasyTouch): recognises one gesture a frame from the engine stand-in's touches.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>
    /// Runs in each frame after Input and before the scripts' Update, and leaves in <see cref="current"/> the
    /// most specific gesture of the frame (type None when nothing happened). Priority, highest first:
    /// On_OverUIElement (a finger began over UI), On_DoubleTap (a finger began as the second tap),
    /// On_PinchIn/On_PinchOut, On_TouchUp2Fingers, On_TouchDown2Fingers, On_DragStart/On_SwipeStart,
    /// On_Drag/On_Swipe (frames the finger moved), On_TouchUp, On_TouchStart, On_TouchDown; On_SimpleTap comes
    /// alone on a frame with no touch, On_MouseOff on the first frame without touches after some. The frame a finger lifts is On_TouchUp even after a drag or swipe
    /// (On_DragEnd is raised as an event only).
    /// </summary>
    public class EasyTouch
    {
        public enum EvtType
        {
            None, On_TouchStart, On_TouchDown, On_TouchUp, On_SimpleTap, On_DoubleTap, On_LongTapStart, On_LongTap,
            On_LongTapEnd, On_DragStart, On_Drag, On_DragEnd, On_SwipeStart, On_Swipe, On_SwipeEnd,
            On_TouchStart2Fingers, On_TouchDown2Fingers, On_TouchUp2Fingers, On_SimpleTap2Fingers, On_DoubleTap2Fingers,
            On_PinchIn, On_PinchOut, On_PinchEnd, On_Pinch, On_OverUIElement, On_UIElementTouchUp, On_MouseWheel, On_MouseOff
        }

        /// <summary>Moves past this many pixels from its start make a touch a swipe or a drag (not a tap).</summary>
        public static float moveThreshold = 10f;
        /// <summary>A tap lasts at most this long, in seconds.</summary>
        public static float maxTapTime = 0.5f;
        /// <summary>Seconds after a tap's release in which a second tap makes a double tap; the simple tap is
        /// raised once it has passed.</summary>
        public static float doubleTapTime = 0.3f;
        /// <summary>A second tap this near the first (pixels) makes a double tap.</summary>
        public static float doubleTapDistance = 100f;

        /// <summary>The gesture of this frame; never null.</summary>
        public static Gesture current { get; private set; } = new Gesture();

        public static event Action<Gesture> On_DragStart, On_Drag, On_DragEnd;

        class Track
        {
            public int id; public Vector2 start, pos, delta; public float startTime;
            public GameObject picked; public QuickDragSelf drag;
            public bool moved, multi, secondTap;
        }
        static readonly Dictionary<int, Track> tracks = new Dictionary<int, Track>();
        static Track pendingTap; static float pendingUntil;
        static int pairA = -1, pairB = -1; static float pairDist;
        static int lastCount;

#pragma warning disable CA2255 // hooked as soon as the stand-in assembly loads
        [System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            Host.InputUpdate += Frame;
            Host.Resetting += Clear;
        }

        static void Clear()
        {
            tracks.Clear(); pendingTap = null; pairA = pairB = -1; lastCount = 0;
            On_DragStart = On_Drag = On_DragEnd = null;
            current = new Gesture();
        }

        /// <summary>The object whose collider is under this screen point, seen through Camera.main; null when none.</summary>
        public static GameObject GetGameObjectAt(Vector2 pos)
        {
            var cam = Camera.main;
            if (cam == null) return null;
            return Physics.Raycast(cam.ScreenPointToRay(pos), out var hit) ? hit.collider.gameObject : null;
        }

        static Gesture best;
        static void Offer(EvtType type, Gesture g)
        {
            g.type = type;
            if (best == null || Rank(type) > Rank(best.type)) best = g;
        }
        static int Rank(EvtType t)
        {
            switch (t)
            {
                case EvtType.On_OverUIElement: return 12;
                case EvtType.On_DoubleTap: return 11;
                case EvtType.On_PinchIn: case EvtType.On_PinchOut: return 10;
                case EvtType.On_TouchUp2Fingers: return 9;
                case EvtType.On_TouchDown2Fingers: return 8;
                case EvtType.On_DragStart: case EvtType.On_SwipeStart: return 7;
                case EvtType.On_Drag: case EvtType.On_Swipe: return 6;
                case EvtType.On_TouchUp: return 5;
                case EvtType.On_TouchStart: return 4;
                case EvtType.On_TouchDown: return 3;
                case EvtType.On_SimpleTap: return 2;
                default: return 0;
            }
        }

        static Gesture Make(Track t, int count) => new Gesture
        {
            fingerIndex = t.id, touchCount = count, startPosition = t.start, position = t.pos, deltaPosition = t.delta,
            actionTime = Time.time - t.startTime, deltaTime = Time.deltaTime, pickedObject = t.picked
        };

        static void Raise(Action<Gesture> e, Gesture g)
        {
            if (e == null) return;
            foreach (Action<Gesture> h in e.GetInvocationList()) Host.Guard(() => h(g), h.Target);
        }

        static void Frame()
        {
            best = null;
            var touches = Input.touches;
            int count = touches.Length;

            if (pendingTap != null && count == 0 && Time.time >= pendingUntil - 1e-5f)
            {
                Offer(EvtType.On_SimpleTap, Make(pendingTap, 1));
                pendingTap = null;
            }

            // Input released: the first frame without touches after some.
            if (count == 0 && lastCount > 0) Offer(EvtType.On_MouseOff, new Gesture());
            lastCount = count;

            foreach (var t in touches)
            {
                if (t.phase == TouchPhase.Began)
                {
                    var tr = new Track { id = t.fingerId, multi = count > 1, start = t.position, pos = t.position, startTime = Time.time, picked = GetGameObjectAt(t.position) };
                    tracks[t.fingerId] = tr;
                    var qd = tr.picked != null ? tr.picked.GetComponentInParent<QuickDragSelf>() : null;
                    if (qd != null && qd.isActiveAndEnabled) tr.drag = qd;
                    bool overUI = UnityEngine.EventSystems.EventSystem.current?.IsPointerOverGameObject(t.fingerId) == true;
                    if (overUI) Offer(EvtType.On_OverUIElement, Make(tr, count));
                    if (pendingTap != null && count == 1 && Vector2.Distance(pendingTap.pos, t.position) <= doubleTapDistance)
                    {
                        tr.secondTap = true;
                        Offer(EvtType.On_DoubleTap, Make(tr, count));
                    }
                    pendingTap = null;
                    Offer(EvtType.On_TouchStart, Make(tr, count));
                    continue;
                }
                if (!tracks.TryGetValue(t.fingerId, out var k)) continue;
                k.pos = t.position; k.delta = t.deltaPosition;
                if (count > 1 && !k.multi)
                {
                    k.multi = true;
                    if (k.moved && k.drag != null) { var end = Make(k, count); end.pickedObject = k.drag.gameObject; end.type = EvtType.On_DragEnd; Raise(On_DragEnd, end); }
                }
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    tracks.Remove(t.fingerId);
                    var g = Make(k, count);
                    if (k.drag != null && k.moved && !k.multi) { g.pickedObject = k.drag.gameObject; g.type = EvtType.On_DragEnd; Raise(On_DragEnd, g); g = Make(k, count); }
                    if (!k.multi && !k.moved && !k.secondTap && Time.time - k.startTime <= maxTapTime)
                    { pendingTap = k; pendingUntil = Time.time + doubleTapTime; }
                    Offer(EvtType.On_TouchUp, g);
                    continue;
                }
                if (k.multi) { Offer(EvtType.On_TouchDown, Make(k, count)); continue; }
                if (!k.moved && Vector2.Distance(k.pos, k.start) > moveThreshold)
                {
                    k.moved = true;
                    var g = Make(k, count);
                    if (k.drag != null)
                    {
                        g.pickedObject = k.drag.gameObject;
                        Offer(EvtType.On_DragStart, g);
                        Raise(On_DragStart, g);
                        if (k.drag) k.drag.Begin(g);
                    }
                    else Offer(EvtType.On_SwipeStart, g);
                }
                else if (k.moved && t.phase == TouchPhase.Moved)
                {
                    var g = Make(k, count);
                    if (k.drag != null)
                    {
                        g.pickedObject = k.drag.gameObject;
                        Offer(EvtType.On_Drag, g);
                        if (k.drag) k.drag.Follow(g);
                        Raise(On_Drag, g);
                    }
                    else Offer(EvtType.On_Swipe, g);
                }
                else Offer(EvtType.On_TouchDown, Make(k, count));
            }

            TwoFingers(touches);
            current = best ?? new Gesture();
        }

        static void TwoFingers(Touch[] touches)
        {
            if (touches.Length < 2) { pairA = pairB = -1; return; }
            Touch a = touches[0], b = touches[1];
            var g = new Gesture
            {
                touchCount = touches.Length, fingerIndex = a.fingerId, position = (a.position + b.position) * 0.5f,
                deltaPosition = (a.deltaPosition + b.deltaPosition) * 0.5f, deltaTime = Time.deltaTime
            };
            g.startPosition = g.position;
            g.pickedObject = GetGameObjectAt(g.position);
            float d = Vector2.Distance(a.position, b.position);
            g.twoFingerDistance = d;
            if (a.phase == TouchPhase.Ended || b.phase == TouchPhase.Ended || a.phase == TouchPhase.Canceled || b.phase == TouchPhase.Canceled)
            {
                Offer(EvtType.On_TouchUp2Fingers, g);
                pairA = pairB = -1;
                return;
            }
            bool same = pairA == a.fingerId && pairB == b.fingerId;
            if (same && Mathf.Abs(d - pairDist) > 0.01f)
            {
                g.deltaPinch = Mathf.Abs(d - pairDist);
                Offer(d < pairDist ? EvtType.On_PinchIn : EvtType.On_PinchOut, g);
            }
            else Offer(EvtType.On_TouchDown2Fingers, g);
            pairA = a.fingerId; pairB = b.fingerId; pairDist = d;
        }
    }
}
