// Stand-in for the engine's camera and physics (UnityEngine): Camera with a real perspective or orthographic
// projection; colliders hit by Raycast/RaycastAll in their transform's space; Rigidbody integration under
// gravity and forces; OnCollisionEnter/OnTriggerEnter (and Exit/Stay) sent when collider bounds begin to
// overlap. No collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = Color.black;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main => Host.AllComponents(false).OfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public static Camera[] allCameras => Host.AllComponents(false).OfType<Camera>().Where(c => c.enabled).ToArray();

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
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
        public Vector3 WorldToViewportPoint(Vector3 w) { var s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        public Ray ViewportPointToRay(Vector3 v) => ScreenPointToRay(new Vector3(v.x * Screen.width, v.y * Screen.height, 0));
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int GetMask(params string[] names) => -1;
        public static int NameToLayer(string n) => 0;
    }

    public class PhysicMaterial : Object { public float bounciness { get; set; } public float dynamicFriction { get; set; } }

    public class Collider : Component
    {
        bool on = true;
        public bool enabled { get => on; set => on = value; }
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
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
        public bool Raycast(Ray ray, out RaycastHit hit, float max) => Physics.Hit(this, ray, max, out hit);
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
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        internal override Bounds LocalBox => new Bounds(center, new Vector3(radius * 2, height, radius * 2));
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override Bounds LocalBox => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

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
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 centerOfMass { get; set; }
        public float maxAngularVelocity { get; set; } = 7;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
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
        public void AddRelativeForce(Vector3 f, ForceMode m = ForceMode.Force) => AddForce(transform.TransformDirection(f), m);
        public void AddTorque(Vector3 t, ForceMode m = ForceMode.Force) { if (!isKinematic) angularVelocity += m == ForceMode.Impulse ? t / mass : t * (Time.fixedDeltaTime / mass); }
        public void AddTorque(float x, float y, float z) => AddTorque(new Vector3(x, y, z));
        public void AddExplosionForce(float force, Vector3 pos, float radius) { var d = transform.position - pos; if (d.magnitude < radius) AddForce(d.normalized * force * (1 - d.magnitude / radius), ForceMode.Impulse); }
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion q) => transform.rotation = q;
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { }
        public bool IsSleeping() => velocity == Vector3.zero;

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
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
        public ContactPoint GetContact(int i) => contacts[i];
        public int contactCount => contacts.Length;
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static bool queriesHitTriggers = true;
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { gravity = new Vector3(0, -9.81f, 0); ignored.Clear(); touching.Clear(); queriesHitTriggers = true; }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); } else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }
        public static bool GetIgnoreCollision(Collider a, Collider b) => ignored.Contains((a, b));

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
            hit = new RaycastHit { collider = c, point = world, distance = dist, normal = -ray.direction };
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float max = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
                if ((queriesHitTriggers || !c.isTrigger) && Hit(c, ray, max, out var h)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 dir, float max = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => RaycastAll(new Ray(origin, dir), max, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hit, float max = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(ray, max, layerMask);
            hit = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Ray ray, float max = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, max, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float max = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, dir), out hit, max, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 dir, float max = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, dir), out _, max, layerMask);
        public static Collider[] OverlapSphere(Vector3 p, float r, int layerMask = AllLayers) =>
            Colliders().Where(c => { var q = c.ClosestPoint(p); return (q - p).sqrMagnitude <= r * r; }).ToArray();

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
