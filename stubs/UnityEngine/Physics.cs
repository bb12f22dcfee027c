// Stand-in for the physics that the race needs: colliders with world bounds, trigger contacts raised from
// overlapping bounds (OnTriggerEnter/Stay/Exit, when one side moves with a CharacterController: its own collider or
// one under it), and CharacterController.Move, which moves the transform and is stopped by the solid colliders it
// runs into (OnControllerColliderHit, CollisionFlags.Sides); the ground is the motor's business.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Below = 4 }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

        /// <summary>
        /// Rotation is ignored: the box is the local size scaled by lossyScale and centred on the
        /// transformed centre. Unity's bounds instead enclose the rotated collider.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale);
                return new Bounds(transform.TransformPoint(LocalCenter), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalSize { get { return size; } }
        internal override Vector3 LocalCenter { get { return center; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        /// <summary>
        /// Each axis here is scaled separately by lossyScale, so a non-uniform scale gives an
        /// ellipsoid-shaped box. Unity sizes a sphere by its largest scale axis.
        /// </summary>
        internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
        internal override Vector3 LocalCenter { get { return center; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Vector3 LocalSize
        {
            get
            {
                Vector3 s = Vector3.one * radius * 2f;
                s[direction] = Mathf.Max(height, radius * 2f);
                return s;
            }
        }

        internal override Vector3 LocalCenter { get { return center; } }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public CollisionFlags collisionFlags { get; private set; }

        internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }
        internal override Vector3 LocalCenter { get { return center; } }

        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            collisionFlags = CollisionFlags.None;
            // A disabled controller has already been moved by the full motion, with no collision
            // check. Unity's Move on a disabled controller does not move it.
            if (!enabled) return collisionFlags;
            Bounds mb = bounds;
            foreach (Collider other in Physics.Solids(this))
            {
                Bounds ob = other.bounds;
                if (!mb.Intersects(ob)) continue;
                // blocked: the move goes no further ahead, and the hit is reported where the bodies touch
                transform.position -= new Vector3(motion.x, 0f, motion.z);
                motion = new Vector3(0f, motion.y, 0f);
                collisionFlags |= CollisionFlags.Sides;
                Vector3 c = mb.center;
                Vector3 point = new Vector3(Mathf.Clamp(c.x, ob.min.x, ob.max.x), Mathf.Clamp(c.y, ob.min.y, ob.max.y), Mathf.Clamp(c.z, ob.min.z, ob.max.z));
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { controller = this, collider = other, point = point }, SendMessageOptions.DontRequireReceiver);
                mb = bounds;
            }
            return collisionFlags;
        }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public struct RaycastHit
    {
    }

    public static class Physics
    {
        private static readonly HashSet<long> ignored = new HashSet<long>();
        private static HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            long key = Math.Min(layer1, layer2) * 64L + Math.Max(layer1, layer2);
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        private static bool Ignored(int a, int b) { return ignored.Contains(Math.Min(a, b) * 64L + Math.Max(a, b)); }

        /// <summary>
        /// This always misses and leaves hitInfo empty, whereas Unity casts the ray against the
        /// scene's colliders.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        private static List<Collider> Live()
        {
            List<Collider> live = new List<Collider>();
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider && ((Collider)c).enabled) live.Add((Collider)c);
            return live;
        }

        // the CharacterController a collider moves with (its own or its parent's), or null
        private static CharacterController Carrier(Collider c)
        {
            return c as CharacterController ?? c.gameObject.GetComponentInParent<CharacterController>();
        }

        // the solid colliders a controller can run into: not its own, not triggers, not of an ignored layer pair
        internal static IEnumerable<Collider> Solids(CharacterController cc)
        {
            return Live().Where(o => !o.isTrigger && !(o is CharacterController) && Carrier(o) != cc && !Ignored(o.gameObject.layer, cc.gameObject.layer)).ToList();
        }

        internal static void Step()
        {
            List<Collider> live = Live();
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider mover in live.Where(c => Carrier(c) != null))
            {
                Bounds mb = mover.bounds;
                CharacterController carrier = Carrier(mover);
                foreach (Collider other in live)
                {
                    if (Carrier(other) == carrier || !(other.isTrigger || mover.isTrigger)) continue;
                    if (Ignored(other.gameObject.layer, mover.gameObject.layer) || !mb.Intersects(other.bounds)) continue;
                    if (now.Contains(new KeyValuePair<Collider, Collider>(other, mover))) continue;
                    now.Add(new KeyValuePair<Collider, Collider>(mover, other));
                }
            }
            foreach (KeyValuePair<Collider, Collider> p in now)
                Notify(p, contacts.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (KeyValuePair<Collider, Collider> p in contacts)
                if (!now.Contains(p) && p.Key && p.Value) Notify(p, "OnTriggerExit");
            contacts = now;
        }

        private static void Notify(KeyValuePair<Collider, Collider> p, string message)
        {
            if (p.Key && p.Key.gameObject.activeInHierarchy) p.Key.gameObject.SendMessage(message, p.Value, SendMessageOptions.DontRequireReceiver);
            if (p.Value && p.Value.gameObject.activeInHierarchy) p.Value.gameObject.SendMessage(message, p.Key, SendMessageOptions.DontRequireReceiver);
        }
    }
}
