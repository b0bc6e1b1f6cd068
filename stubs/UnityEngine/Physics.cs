// plain stand-in for Unity's engine, written from the scripts' calls: colliders, trigger messages and raycasts on boxes
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true, isTrigger;

        internal abstract Vector3 extents { get; } //half size before scaling

        internal Vector3 half => Vector3.Scale(extents, transform.lossyScale);

        internal bool live => enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 extents => size * 0.5f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 extents => Vector3.one * radius;
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2;

        internal override Vector3 extents => new Vector3(radius, height / 2, radius);

        /// <summary>
        /// The whole motion is applied, through walls too, whereas Unity's Move stops at colliders
        /// and slides along them.
        /// </summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>(); //pairs now overlapping

        static IEnumerable<Collider> Colliders() => Engine.objects.SelectMany(o => o.components.OfType<Collider>());

        internal static void Simulate() //trigger messages for pairs that start or stop overlapping
        {
            var all = Colliders().ToList();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    var (a, b) = (all[i], all[j]);
                    // Any pair with a trigger gets messages here, whereas Unity also needs a
                    // rigidbody or character controller on one side.
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }
                    bool touching = a.live && b.live && Overlap(a, b); //checked now, so a collider disabled by a message counts
                    if (touching != contacts.Contains((a, b)))
                    {
                        string message = touching ? "OnTriggerEnter" : "OnTriggerExit";
                        if (touching)
                        {
                            contacts.Add((a, b));
                        }
                        else
                        {
                            contacts.Remove((a, b));
                        }
                        a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Engine.Send(m, message, b));
                        b.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Engine.Send(m, message, a));
                    }
                }
            }
        }

        /// <summary>
        /// Every shape, spheres included, is tested as a box on the world axes whatever its
        /// rotation, whereas Unity tests the real shapes.
        /// </summary>
        static bool Overlap(Collider a, Collider b) //boxes that only touch at a face don't
        {
            Vector3 d = a.transform.position - b.transform.position, h = a.half + b.half;
            return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            foreach (var collider in Colliders().Where(c => c.live && (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float distance = Enter(collider, origin, direction);
                if (distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider;
        }

        static float Enter(Collider collider, Vector3 origin, Vector3 direction) //distance where the ray enters the box, -1 if it doesn't
        {
            Vector3 low = collider.transform.position - collider.half, high = collider.transform.position + collider.half;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (direction[axis] == 0)
                {
                    if (origin[axis] <= low[axis] || origin[axis] >= high[axis])
                    {
                        return -1;
                    }
                    continue;
                }
                float t1 = (low[axis] - origin[axis]) / direction[axis], t2 = (high[axis] - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }
    }
}
