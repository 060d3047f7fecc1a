// Stand-in for the engine's camera and physics (UnityEngine): Camera with a real perspective or orthographic
// projection; colliders hit by Raycast/RaycastAll in their transform's space; Rigidbody integration under
// gravity and forces; OnCollisionEnter/OnTriggerEnter (and Exit/Stay) sent when collider bounds begin to
// overlap. No collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>
        /// This is read-only here and always equals the screen's ratio, whereas Unity's
        /// Camera.aspect can be set.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main => Host.AllComponents(false).OfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        // Camera space: x right, y up, z forward, scaled so that a screen point maps to (sx * z, sy * z, z).
        Vector3 ViewDir(Vector2 screen)
        {
            float nx = 2f * screen.x / Screen.width - 1f, ny = 2f * screen.y / Screen.height - 1f;
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * t * aspect, ny * t, 1f);
        }
        Vector3 OrthoOffset(Vector2 screen)
        {
            float nx = 2f * screen.x / Screen.width - 1f, ny = 2f * screen.y / Screen.height - 1f;
            return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            var tr = transform;
            if (orthographic) return new Ray(tr.position + tr.rotation * (OrthoOffset(p) + Vector3.forward * nearClipPlane), tr.forward);
            var d = ViewDir(p);
            return new Ray(tr.position + tr.rotation * (d * nearClipPlane), tr.rotation * d);
        }
        /// <summary>p.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var tr = transform;
            if (orthographic) return tr.position + tr.rotation * (OrthoOffset(p) + Vector3.forward * p.z);
            return tr.position + tr.rotation * (ViewDir(p) * p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var tr = transform;
            var l = Quaternion.Inverse(tr.rotation) * (w - tr.position);
            float nx, ny;
            if (orthographic) { nx = l.x / (orthographicSize * aspect); ny = l.y / orthographicSize; }
            else
            {
                float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
                nx = l.x / (z * t * aspect); ny = l.y / (z * t);
            }
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, l.z);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Component
    {
        bool on = true;
        public bool enabled { get => on; set => on = value; }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>The collider's box in its transform's space.</summary>
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one);
        internal virtual bool LocalSphere(out Vector3 c, out float r) { c = default; r = 0; return false; }
        public Bounds bounds
        {
            get
            {
                var m = transform.localToWorldMatrix; var b = LocalBox;
                var res = new Bounds(m.MultiplyPoint3x4(b.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    res.Encapsulate(m.MultiplyPoint3x4(b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return res;
            }
        }
        public Vector3 ClosestPoint(Vector3 p) { var b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, p)); }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBox => new Bounds(center, Vector3.one * radius * 2);
        internal override bool LocalSphere(out Vector3 c, out float r) { c = center; r = radius; return true; }
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Rays and overlap tests see only the mesh's bounding box, whereas Unity tests against the
        /// mesh's triangles.
        /// </summary>
        internal override Bounds LocalBox => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(Vector3 f, ForceMode m)
        {
            if (isKinematic) return;
            switch (m)
            {
                case ForceMode.Force: velocity += f * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += f * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }

        internal void Integrate(float dt)
        {
            if (isKinematic || !gameObject.activeInHierarchy) return;
            if (useGravity) velocity += Physics.gravity * dt;
            if (drag > 0) velocity *= 1f / (1f + drag * dt);
            var v = velocity;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            velocity = v;
            transform.position += v * dt;
            // Any one frozen rotation axis stops all rotation here, whereas Unity freezes only the
            // axes named in the constraints.
            if (!freezeRotation && (constraints & RigidbodyConstraints.FreezeRotation) == 0 && angularVelocity.sqrMagnitude > 0)
            {
                if (angularDrag > 0) angularVelocity *= 1f / (1f + angularDrag * dt);
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;
        public static bool queriesHitTriggers = true;
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { gravity = new Vector3(0, -9.81f, 0); ignored.Clear(); touching.Clear(); queriesHitTriggers = true; }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); } else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        static IEnumerable<Collider> Colliders() => Host.AllComponents(false).OfType<Collider>().Where(c => c.enabled);

        internal static bool Hit(Collider c, Ray ray, float max, out RaycastHit hit)
        {
            hit = default;
            var inv = c.transform.worldToLocalMatrix;
            var o = inv.MultiplyPoint3x4(ray.origin);
            var d = inv.MultiplyVector(ray.direction);
            float t;
            if (c.LocalSphere(out var sc, out var r))
            {
                var oc = o - sc;
                float a = Vector3.Dot(d, d), b = 2 * Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r;
                float disc = b * b - 4 * a * cc;
                if (disc < 0) return false;
                float sq = Mathf.Sqrt(disc);
                t = (-b - sq) / (2 * a);
                if (t < 0) t = (-b + sq) / (2 * a);
                if (t < 0) return false;
            }
            else
            {
                var box = c.LocalBox;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float mn = box.min[i], mx = box.max[i];
                    if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < mn || o[i] > mx) return false; continue; }
                    float t1 = (mn - o[i]) / d[i], t2 = (mx - o[i]) / d[i];
                    if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                    tmin = Mathf.Max(tmin, t1); tmax = Mathf.Min(tmax, t2);
                    if (tmin > tmax) return false;
                }
                if (tmax < 0) return false;
                t = tmin >= 0 ? tmin : tmax;
            }
            var local = o + d * t;
            var world = c.transform.localToWorldMatrix.MultiplyPoint3x4(local);
            float dist = Vector3.Distance(ray.origin, world);
            if (dist > max) return false;
            // The normal is the reversed ray direction, whereas Unity gives the surface normal at
            // the hit point.
            hit = new RaycastHit { collider = c, point = world, distance = dist, normal = -ray.direction };
            return true;
        }

        /// <summary>
        /// The layer mask is ignored and hits come back sorted by distance. Unity filters by layer
        /// and returns RaycastAll hits in no guaranteed order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float max = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
                if ((queriesHitTriggers || !c.isTrigger) && Hit(c, ray, max, out var h)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }
        /// <summary>
        /// The query option q is ignored, so queriesHitTriggers alone decides whether triggers are
        /// hit. Unity honours Ignore and Collide.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float max = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(ray, max, layerMask);
            hit = all.FirstOrDefault();
            return all.Length > 0;
        }

        /// <summary>After each fixed step: integrates bodies and sends the enter, stay and exit messages of the pairs
        /// (one side with a Rigidbody) whose bounds overlap.</summary>
        internal static void Step()
        {
            var bodies = Host.AllComponents(false).OfType<Rigidbody>().ToList();
            foreach (var b in bodies) b.Integrate(Time.fixedDeltaTime);
            var cols = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || ignored.Contains((a, b))) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var p in now)
            {
                bool trigger = p.Item1.isTrigger || p.Item2.isTrigger;
                // Only triggers get a stay message, so OnCollisionStay is never sent here. Unity
                // sends it for as long as the contact lasts.
                if (!touching.Contains(p)) Send(p, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger);
                else if (trigger) Send(p, "OnTriggerStay", true);
            }
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList())
                if (p.Item1 && p.Item2) Send(p, p.Item1.isTrigger || p.Item2.isTrigger ? "OnTriggerExit" : "OnCollisionExit", p.Item1.isTrigger || p.Item2.isTrigger);
            touching = now;
        }

        static void Send((Collider a, Collider b) p, string message, bool trigger)
        {
            Deliver(p.a, p.b, message, trigger);
            if (p.a && p.b) Deliver(p.b, p.a, message, trigger);
        }
        static void Deliver(Collider self, Collider other, string message, bool trigger)
        {
            object arg = other;
            if (!trigger)
            {
                var va = self.attachedRigidbody?.velocity ?? Vector3.zero; var vb = other.attachedRigidbody?.velocity ?? Vector3.zero;
                var point = other.ClosestPoint(self.bounds.center);
                arg = new Collision { collider = other, relativeVelocity = vb - va, contacts = new[] { new ContactPoint { point = point, normal = (self.bounds.center - point).normalized, thisCollider = self, otherCollider = other } } };
            }
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var g in targets) if (g.activeInHierarchy) Messages.Send(g, message, arg);
        }
    }
}
