// Stands in for Unity's 2D physics (Physics2D, Rigidbody2D, Collider2D, BoxCollider2D, PolygonCollider2D, collisions):
// plain box/polygon geometry, gravity and velocity; bodies stop on what they move into (world bounds as contact shapes).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public abstract class Collider2D : Behaviour
    {
        public float density = 1;
        public Vector2 offset;
        internal abstract Vector2[] LocalPoints();
        internal Vector2[] WorldPoints()
        {
            Vector2[] p = LocalPoints(), w = new Vector2[p.Length];
            for (int i = 0; i < p.Length; i++) w[i] = transform.TransformPoint(p[i] + offset);
            return w;
        }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public Bounds bounds
        {
            get
            {
                Vector2[] w = WorldPoints();
                float z = transform.position.z;
                if (w.Length == 0) return new Bounds(new Vector3(transform.position.x, transform.position.y, z), Vector3.zero);
                Vector2 a = w[0], b = w[0];
                foreach (Vector2 p in w) { a = new Vector2(Math.Min(a.x, p.x), Math.Min(a.y, p.y)); b = new Vector2(Math.Max(b.x, p.x), Math.Max(b.y, p.y)); }
                var r = new Bounds();
                r.SetMinMax(new Vector3(a.x, a.y, z), new Vector3(b.x, b.y, z));
                return r;
            }
        }
        public bool OverlapPoint(Vector2 point) => Physics2D.Inside(WorldPoints(), point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2[] LocalPoints()
        {
            float x = size.x / 2, y = size.y / 2;
            return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] m_points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        /// <summary>
        /// Reading points gives the stored array itself, so writing into it changes the collider,
        /// unlike Unity, whose getter returns a copy.
        /// </summary>
        public Vector2[] points { get => m_points; set => m_points = (Vector2[])value.Clone(); }
        internal override Vector2[] LocalPoints() => m_points;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, mass = 1, drag, gravityScale = 1;
        public RigidbodyType2D bodyType;
        internal Vector2 m_force;
        internal float m_torque;
        internal int m_stamp, m_head;

        public float rotation
        {
            get { Quaternion q = transform.rotation; return Mathf.Atan2(2 * (q.w * q.z + q.x * q.y), 1 - 2 * (q.y * q.y + q.z * q.z)) * Mathf.Rad2Deg; }
            set => transform.rotation = Quaternion.Euler(0, 0, value);
        }
        // centre of mass and moment of inertia, taken from the body's own collider bounds as a box
        internal Vector2 Com(out float inertia)
        {
            Collider2D c = GetComponent<Collider2D>();
            Bounds b = c != null ? c.bounds : new Bounds(transform.position, Vector3.one);
            Vector3 s = b.size;
            inertia = Math.Max(mass * (s.x * s.x + s.y * s.y) / 12f, 1e-4f);
            return b.center;
        }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / mass; else m_force += force;
        }
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
            Vector2 c = Com(out _);
            AddTorque((position.x - c.x) * force.y - (position.y - c.y) * force.x, mode);
        }
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) { Com(out float i); angularVelocity += torque / i * Mathf.Rad2Deg; } else m_torque += torque;
        }
        public void WakeUp() { } // bodies never sleep here
    }

    public struct ContactPoint2D
    {
        public Vector2 point, relativeVelocity;
    }

    public class Collision2D
    {
        public Collider2D collider, otherCollider;
        public Rigidbody2D rigidbody;
        public GameObject gameObject;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly int[] s_ignore = new int[32];
        const float Eps = 1e-3f;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { s_ignore[layer1] |= 1 << layer2; s_ignore[layer2] |= 1 << layer1; }
            else { s_ignore[layer1] &= ~(1 << layer2); s_ignore[layer2] &= ~(1 << layer1); }
        }

        static bool Live(Collider2D c, int mask) => c.enabled && c.gameObject.activeInHierarchy && (mask >> c.gameObject.layer & 1) != 0;

        internal static bool Inside(Vector2[] p, Vector2 q)
        {
            bool ins = false;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
                if ((p[i].y > q.y) != (p[j].y > q.y) && q.x < (p[j].x - p[i].x) * (q.y - p[i].y) / (p[j].y - p[i].y) + p[i].x) ins = !ins;
            return ins;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -5)
        {
            var r = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!Live(c, layerMask)) continue;
                Vector2[] p = c.WorldPoints();
                bool hit = p.Length > 0 && Inside(p, point);
                for (int i = 0, j = p.Length - 1; !hit && i < p.Length; j = i++)
                {
                    Vector2 a = p[j], d = p[i] - a;
                    float t = d.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(point - a, d) / d.sqrMagnitude) : 0;
                    hit = (a + d * t - point).sqrMagnitude <= radius * radius;
                }
                if (hit) r.Add(c);
            }
            return r.ToArray();
        }

        // the collider under the ray's x, y where the ray crosses the collider's z plane; the nearest one along the ray
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var best = new RaycastHit2D();
            float bt = float.MaxValue;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!Live(c, layerMask)) continue;
                float t = ray.direction.z != 0 ? (c.transform.position.z - ray.origin.z) / ray.direction.z : 0;
                if (t < 0 || t > distance || t >= bt) continue;
                Vector2 p = ray.GetPoint(t);
                if (!c.OverlapPoint(p)) continue;
                best = new RaycastHit2D { collider = c, point = p };
                bt = t;
            }
            return best;
        }

        sealed class PairEq : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) => ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) => RuntimeHelpers.GetHashCode(p.Item1) * 397 ^ RuntimeHelpers.GetHashCode(p.Item2);
        }

        // per-step tables: colliders with their world bounds, body and layer; bodies linked to their colliders through s_next
        static Collider2D[] s_col = new Collider2D[0];
        static Rigidbody2D[] s_cb = new Rigidbody2D[0], s_bodies = new Rigidbody2D[0];
        static float[] s_x0 = new float[0], s_y0 = new float[0], s_x1 = new float[0], s_y1 = new float[0], s_key = new float[0];
        static int[] s_next = new int[0], s_layer = new int[0];
        static int[] s_ord = new int[0];
        static float[] s_sy = new float[0], s_dev = new float[0];
        static bool[] s_isFar = new bool[0];
        static readonly List<int> s_far = new List<int>(), s_near = new List<int>();
        static float s_tau, s_H;
        static int s_n, s_stamp;
        static HashSet<(Collider2D, Collider2D)> s_touch = new HashSet<(Collider2D, Collider2D)>(new PairEq()), s_touchNew = new HashSet<(Collider2D, Collider2D)>(new PairEq());
        static readonly List<(int i, int j, float touch)> s_cand = new List<(int, int, float)>();
        static readonly List<(int i, float x0, float y0, float x1, float y1)> s_turn = new List<(int, float, float, float, float)>();
        static readonly List<Rigidbody2D> s_push = new List<Rigidbody2D>();
        static readonly List<Collision2D> s_msg = new List<Collision2D>();

        // colliders that may reach into the band ya..yb: from the table sorted by bottom at the start of the step
        // (each within s_tau of where it was), plus those that have moved further since
        static List<int> Near(float ya, float yb)
        {
            s_near.Clear();
            int a = 0, b = s_n;
            float from = ya - s_H - s_tau;
            while (a < b) { int c = (a + b) / 2; if (s_sy[c] < from) a = c + 1; else b = c; }
            for (; a < s_n && s_sy[a] <= yb + s_tau; a++) if (!s_isFar[s_ord[a]]) s_near.Add(s_ord[a]);
            s_near.AddRange(s_far);
            return s_near;
        }
        static void Grow<T>(ref T[] a, int n) { if (a.Length < n) Array.Resize(ref a, n * 2); }

        public static void Simulate(float step)
        {
            s_stamp++;
            Collider2D[] cols = Object.FindObjectsOfType<Collider2D>();
            Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D>();
            int n = cols.Length;
            Grow(ref s_col, n); Grow(ref s_cb, n); Grow(ref s_x0, n); Grow(ref s_y0, n); Grow(ref s_x1, n); Grow(ref s_y1, n);
            Grow(ref s_next, n); Grow(ref s_layer, n); Grow(ref s_bodies, bodies.Length); Grow(ref s_key, bodies.Length);
            s_n = 0;
            foreach (Collider2D c in cols)
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                Bounds b = c.bounds;
                int k = s_n++;
                s_col[k] = c; s_layer[k] = c.gameObject.layer;
                s_x0[k] = b.min.x; s_y0[k] = b.min.y; s_x1[k] = b.max.x; s_y1[k] = b.max.y;
                Rigidbody2D rb = c.attachedRigidbody;
                s_cb[k] = rb;
                s_next[k] = -1;
                if (rb is null || rb.bodyType != RigidbodyType2D.Dynamic) continue;
                if (rb.m_stamp != s_stamp) { rb.m_stamp = s_stamp; rb.m_head = -1; }
                s_next[k] = rb.m_head; rb.m_head = k;
            }
            // dynamic bodies, lowest first, so a stack falls together
            int m = 0;
            foreach (Rigidbody2D rb in bodies)
            {
                // Only dynamic bodies are moved here, so a kinematic body keeps its velocity but
                // stays where it is, unlike Unity, which moves kinematic bodies by their velocity
                // without gravity or forces.
                if (rb.bodyType != RigidbodyType2D.Dynamic) continue;
                if (rb.m_stamp != s_stamp) { rb.m_stamp = s_stamp; rb.m_head = -1; }
                float key = rb.m_head < 0 ? rb.transform.position.y : float.MaxValue;
                for (int i = rb.m_head; i >= 0; i = s_next[i]) key = Math.Min(key, s_y0[i]);
                s_bodies[m] = rb; s_key[m++] = key;
            }
            Array.Sort(s_key, s_bodies, 0, m);
            Grow(ref s_sy, s_n); Grow(ref s_ord, s_n); Grow(ref s_dev, s_n); Grow(ref s_isFar, s_n);
            s_H = 0;
            s_far.Clear();
            for (int k = 0; k < s_n; k++) { s_sy[k] = s_y0[k]; s_ord[k] = k; s_dev[k] = 0; s_isFar[k] = false; s_H = Math.Max(s_H, s_y1[k] - s_y0[k]); }
            s_tau = s_H / 4;
            Array.Sort(s_sy, s_ord, 0, s_n);
            for (int b = 0; b < m; b++) Move(s_bodies[b], step);

            (s_touch, s_touchNew) = (s_touchNew, s_touch);
            s_touchNew.Clear();
            Array.Clear(s_col, 0, s_n); Array.Clear(s_cb, 0, s_n); Array.Clear(s_bodies, 0, m);
            var msgs = s_msg.ToArray();
            s_msg.Clear();
            // Only OnCollisionEnter2D is sent, on the step a pair first touches; Unity also sends
            // OnCollisionStay2D while a pair stays in contact and OnCollisionExit2D when it parts,
            // and this stub sends neither.
            foreach (Collision2D c in msgs)
                if (c.otherCollider != null) c.otherCollider.gameObject.SendMessage("OnCollisionEnter2D", c, SendMessageOptions.DontRequireReceiver);
        }

        static void Move(Rigidbody2D rb, float dt)
        {
            Vector2 v = rb.velocity + (rb.m_force / rb.mass + gravity * rb.gravityScale) * dt;
            if (rb.m_torque != 0) { rb.Com(out float inertia); rb.angularVelocity += rb.m_torque / inertia * dt * Mathf.Rad2Deg; }
            rb.m_force = Vector2.zero; rb.m_torque = 0;
            v *= 1f / (1f + rb.drag * dt);
            // Angular drag is fixed at 0.05, Unity's default for angularDrag, and there is no
            // field to change it.
            rb.angularVelocity *= 1f / (1f + 0.05f * dt);
            float dev = rb.angularVelocity != 0 ? Turn(rb, dt) : 0;
            float dx = v.x * dt, dy = v.y * dt;
            if (rb.m_head >= 0)
            {
                // Contacts only stop or share motion along one axis at a time, and no friction,
                // bounciness or contact-driven spin is applied, whereas Unity's solver applies
                // friction by default.
                if (dx != 0) dx = Sweep(rb, s_x0, s_x1, s_y0, s_y1, dx, ref v, false);
                for (int i = rb.m_head; i >= 0; i = s_next[i]) { s_x0[i] += dx; s_x1[i] += dx; }
                if (dy != 0) dy = Sweep(rb, s_y0, s_y1, s_x0, s_x1, dy, ref v, true);
                for (int i = rb.m_head; i >= 0; i = s_next[i]) { s_y0[i] += dy; s_y1[i] += dy; }
                for (int i = rb.m_head; i >= 0; i = s_next[i])
                    if ((s_dev[i] += dev + Math.Abs(dy)) > s_tau && !s_isFar[i]) { s_isFar[i] = true; s_far.Add(i); }
            }
            rb.velocity = v;
            if (dx != 0 || dy != 0) rb.transform.position += new Vector3(dx, dy, 0);
        }

        // turns the body; a turn that would carry it into a collider it did not overlap stops its spin instead
        static float Turn(Rigidbody2D rb, float dt)
        {
            Transform t = rb.transform;
            Quaternion r0 = t.rotation;
            t.rotation = Quaternion.Euler(0, 0, rb.angularVelocity * dt) * r0;
            s_turn.Clear();
            for (int i = rb.m_head; i >= 0; i = s_next[i])
            {
                Bounds b = s_col[i].bounds;
                float x0 = b.min.x, y0 = b.min.y, x1 = b.max.x, y1 = b.max.y;
                foreach (int j in Near(y0, y1))
                    if (!ReferenceEquals(s_cb[j], rb) && (s_ignore[s_layer[i]] >> s_layer[j] & 1) == 0 && !Over(s_x0[i], s_y0[i], s_x1[i], s_y1[i], j) && Over(x0, y0, x1, y1, j))
                    { t.rotation = r0; rb.angularVelocity = 0; return 0; }
                s_turn.Add((i, x0, y0, x1, y1));
            }
            float dev = 0;
            foreach (var (i, x0, y0, x1, y1) in s_turn)
            {
                dev = Math.Max(dev, Math.Max(Math.Abs(y0 - s_y0[i]), Math.Abs(y1 - s_y1[i])));
                s_H = Math.Max(s_H, y1 - y0);
                s_x0[i] = x0; s_y0[i] = y0; s_x1[i] = x1; s_y1[i] = y1;
            }
            return dev;
        }
        static float Ax(Vector2 v, bool y) => y ? v.y : v.x;
        static Vector2 Ax(Vector2 v, bool y, float s) => y ? new Vector2(v.x, s) : new Vector2(s, v.y);
        static bool Over(float x0, float y0, float x1, float y1, int j) => Math.Min(x1, s_x1[j]) - Math.Max(x0, s_x0[j]) > Eps && Math.Min(y1, s_y1[j]) - Math.Max(y0, s_y0[j]) > Eps;

        // moves the body's colliders along one axis by d; returns d cut short at the first collider it would newly enter.
        // A static collider or kinematic body stops it (a vertical hit takes its vertical speed); dynamic bodies it runs into
        // share its speed along that axis (momentum kept).
        static float Sweep(Rigidbody2D rb, float[] lo, float[] hi, float[] olo, float[] ohi, float d, ref Vector2 v, bool vertical)
        {
            s_cand.Clear();
            float d0 = d;
            for (int i = rb.m_head; i >= 0; i = s_next[i])
            {
                float ya = vertical ? lo[i] + Math.Min(0, d0) : olo[i], yb = vertical ? hi[i] + Math.Max(0, d0) : ohi[i];
                foreach (int j in Near(ya, yb))
                {
                    if (ReferenceEquals(s_cb[j], rb) || Math.Min(ohi[i], ohi[j]) - Math.Max(olo[i], olo[j]) <= Eps) continue;
                    if (Math.Min(hi[i], hi[j]) - Math.Max(lo[i], lo[j]) > Eps || (s_ignore[s_layer[i]] >> s_layer[j] & 1) != 0) continue;
                    float touch;
                    if (d0 > 0) { if (lo[j] + hi[j] <= lo[i] + hi[i] || (touch = lo[j] - hi[i]) >= d0 - Eps) continue; }
                    else if (lo[j] + hi[j] >= lo[i] + hi[i] || (touch = hi[j] - lo[i]) <= d0 + Eps) continue;
                    s_cand.Add((i, j, touch));
                    d = d0 > 0 ? Math.Min(d, touch) : Math.Max(d, touch);
                }
            }
            bool hard = false;
            float mass = rb.mass, mom = rb.mass * Ax(v, vertical);
            s_push.Clear();
            foreach (var (i, j, touch) in s_cand)
            {
                if (Math.Abs(touch - d) > Eps) continue;
                Rigidbody2D o = s_cb[j];
                if (o is null || o.bodyType != RigidbodyType2D.Dynamic) hard = true;
                else if ((Ax(v, vertical) - Ax(o.velocity, vertical)) * d0 > 0 && !s_push.Contains(o)) { s_push.Add(o); mass += o.mass; mom += o.mass * Ax(o.velocity, vertical); }
                Collider2D a = s_col[i], b = s_col[j];
                if (!s_touchNew.Add((a, b))) continue;
                s_touchNew.Add((b, a));
                if (s_touch.Contains((a, b))) continue;
                float along = d0 > 0 ? hi[i] + d : lo[i] + d, across = (Math.Max(olo[i], olo[j]) + Math.Min(ohi[i], ohi[j])) / 2;
                Vector2 p = vertical ? new Vector2(across, along) : new Vector2(along, across);
                Vector2 rv = v - (o is null ? Vector2.zero : o.velocity);
                s_msg.Add(new Collision2D { collider = b, otherCollider = a, rigidbody = o, gameObject = b.gameObject, relativeVelocity = rv, contacts = new[] { new ContactPoint2D { point = p, relativeVelocity = rv } } });
                s_msg.Add(new Collision2D { collider = a, otherCollider = b, rigidbody = rb, gameObject = a.gameObject, relativeVelocity = -rv, contacts = new[] { new ContactPoint2D { point = p, relativeVelocity = -rv } } });
            }
            if (hard) { if (vertical) v.y = 0; }
            else if (s_push.Count > 0)
            {
                float sv = mom / mass;
                v = Ax(v, vertical, sv);
                foreach (Rigidbody2D o in s_push) o.velocity = Ax(o.velocity, vertical, sv);
            }
            return d;
        }
    }
}
