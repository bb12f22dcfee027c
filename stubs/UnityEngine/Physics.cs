// Stand-in for the physics that the race needs: colliders with world bounds, trigger contacts raised from
// overlapping bounds (OnTriggerEnter/Stay/Exit, when one side moves by a CharacterController), and
// CharacterController.Move, which moves the transform (there is no other collision geometry).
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

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        internal static void Step()
        {
            List<Collider> live = new List<Collider>();
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider && ((Collider)c).enabled) live.Add((Collider)c);
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider mover in live.Where(c => c is CharacterController))
            {
                Bounds mb = mover.bounds;
                foreach (Collider other in live)
                {
                    if (other == mover || other.gameObject == mover.gameObject || !(other.isTrigger || mover.isTrigger)) continue;
                    if (Ignored(other.gameObject.layer, mover.gameObject.layer) || !mb.Intersects(other.bounds)) continue;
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
