// Stand-in for Unity's physics (not the engine): every collider is an axis-aligned box (centre and
// size, scaled by the transform, rotation ignored). A non-kinematic Rigidbody of mass 1 falls, takes
// forces, moves by its velocity and is pushed out of the solid colliders that physics does not move.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's four force modes, kept at Unity's numeric values.
    /// </summary>
    public enum ForceMode { Force = 0, VelocityChange = 2 }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    /// <summary>
    /// Carries no contact points, impulse or other collider here, all of which Unity's Collision
    /// holds.
    /// </summary>
    public class Collision
    {
    }

    public class PhysicMaterial
    {
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public PhysicMaterial material;

        internal Vector3 min => Corner(-0.5f);
        internal Vector3 max => Corner(0.5f);

        Vector3 Corner(float side)
        {
            Vector3 scale = transform.lossyScale;
            return transform.position + Vector3.Scale(center, scale) + Vector3.Scale(size, new(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z))) * side;
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 a = min, b = max;
            return new(Mathf.Clamp(position.x, a.x, b.x), Mathf.Clamp(position.y, a.y, b.y), Mathf.Clamp(position.z, a.z, b.z));
        }

        internal Rigidbody body
        {
            get
            {
                for (var t = transform; t is not null; t = t.parent)
                {
                    if (t.GetComponent<Rigidbody>() is Rigidbody found)
                    {
                        return found;
                    }
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float drag;

        public Vector3 position
        {
            get => transform.position;
            // Moves the transform at once; in Unity this setter moves the body, and the transform
            // follows after the next physics step.
            set => transform.position = value;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                velocity += mode == ForceMode.Force ? force * Time.fixedDeltaTime : force;
            }
        }

        public void MoveRotation(Quaternion rot)
        {
            // Turns the transform at once, where Unity applies MoveRotation in the next physics
            // step.
            transform.rotation = rot;
        }
    }

    public class Joint : Component
    {
        Rigidbody connected;
        Vector3 anchor;
        public bool enableCollision;

        public Rigidbody connectedBody
        {
            get => connected;
            set
            {
                connected = value;
                if (value)
                {
                    anchor = Quaternion.Inverse(transform.rotation) * (value.position - transform.position);
                }
            }
        }

        // Holds the connected body where it was against this object when joined.
        internal void Hold()
        {
            connected.position = transform.position + transform.rotation * anchor;
            connected.velocity = Vector3.zero;
        }
    }

    public class CharacterJoint : Joint
    {
    }

    // Holds nothing here: the scripts only remove it.
    public class HingeJoint : Joint
    {
    }

    public static class Physics
    {
        public static Vector3 gravity = new(0, -9.81f, 0);
        internal static HashSet<(Collider, Collider)> triggers = new(), contacts = new();

        static List<Collider> Colliders(int layerMask) =>
            Host.objects.Where(g => g.activeInHierarchy && (layerMask >> g.layer & 1) == 1).SelectMany(g => g.GetComponents<Collider>()).ToList();

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            OverlapSphere(position, radius, layerMask).Any(c => !c.isTrigger || queryTriggerInteraction != QueryTriggerInteraction.Ignore);

        /// <summary>
        /// Hits the nearest collider on every layer but Ignore Raycast; one that the ray starts in is
        /// not hit, as in Unity.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float nearest = maxDistance;
            foreach (var c in Colliders(~(1 << 2)))
            {
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int k = 0; k < 3; k++)
                {
                    if (Math.Abs(d[k]) < 1e-9f)
                    {
                        if (origin[k] < c.min[k] || origin[k] > c.max[k])
                        {
                            exit = float.NegativeInfinity;
                        }
                        continue;
                    }
                    float a = (c.min[k] - origin[k]) / d[k], b = (c.max[k] - origin[k]) / d[k];
                    enter = Math.Max(enter, Math.Min(a, b));
                    exit = Math.Min(exit, Math.Max(a, b));
                }
                if (enter > 0 && enter <= exit && enter < nearest)
                {
                    nearest = enter;
                    hitInfo.point = origin + d * enter;
                }
            }
            return nearest < maxDistance;
        }

        /// <summary>
        /// One physics step: bodies fall and move, joints hold, bodies leave solid colliders, then
        /// OnCollisionEnter and OnTriggerEnter go to what touches anew.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var all = Colliders(~0);
            var bodies = all.ToDictionary(c => c, c => c.body);
            var active = Host.Objects;
            var moving = active.SelectMany(g => g.GetComponents<Rigidbody>()).Where(r => !r.isKinematic).ToList();
            foreach (var r in moving)
            {
                r.velocity = (r.velocity + gravity * dt) * Mathf.Clamp01(1 - r.drag * dt);
                r.position += r.velocity * dt;
            }
            foreach (var joint in active.SelectMany(g => g.GetComponents<CharacterJoint>()).Where(j => j.connectedBody))
            {
                joint.Hold();
            }

            var touching = new HashSet<(Collider, Collider)>();
            // Only a moving body against a collider with no body or a kinematic one is pushed
            // apart and reported; two non-kinematic bodies pass through each other and get no
            // OnCollisionEnter, unlike Unity, and the layer collision matrix is not consulted.
            foreach (var a in all.Where(c => !c.isTrigger && bodies[c] is { isKinematic: false }))
            {
                foreach (var b in all.Where(c => !c.isTrigger && (bodies[c] is null || bodies[c].isKinematic) && Overlap(a, c)))
                {
                    touching.Add((a, b));
                    Vector3 push = Push(a, b);
                    Rigidbody r = bodies[a];
                    r.position += push;
                    if (Vector3.Dot(r.velocity, push) < 0)
                    {
                        r.velocity -= push.normalized * Vector3.Dot(r.velocity, push.normalized);
                    }
                }
            }
            foreach (var (a, b) in touching.Except(contacts))
            {
                Host.SendAll(a.gameObject, "OnCollisionEnter", new Collision());
                Host.SendAll(b.gameObject, "OnCollisionEnter", new Collision());
            }
            contacts = touching;

            var overlapping = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    if ((all[i].isTrigger || all[j].isTrigger) && bodies[all[i]] != bodies[all[j]] && Overlap(all[i], all[j]))
                    {
                        overlapping.Add((all[i], all[j]));
                    }
                }
            }
            foreach (var (a, b) in overlapping.Except(triggers))
            {
                Enter(a, b, bodies[a]);
                Enter(b, a, bodies[b]);
            }
            triggers = overlapping;
        }

        static void Enter(Collider collider, Collider other, Rigidbody body)
        {
            Host.SendAll(collider.gameObject, "OnTriggerEnter", other);
            if (body && body.gameObject != collider.gameObject)
            {
                Host.SendAll(body.gameObject, "OnTriggerEnter", other);
            }
        }

        // The shortest way out of b along one axis.
        static Vector3 Push(Collider a, Collider b)
        {
            Vector3 push = Vector3.zero;
            float best = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                float down = a.max[k] - b.min[k], up = b.max[k] - a.min[k];
                if (Math.Min(down, up) < best)
                {
                    best = Math.Min(down, up);
                    push = new Vector3(k == 0 ? 1 : 0, k == 1 ? 1 : 0, k == 2 ? 1 : 0) * (down < up ? -down : up);
                }
            }
            return push;
        }
    }
}
