// Stand-in for the engine (Unity): 2D colliders and the overlap check that raises trigger and collision
// messages; nothing is pushed apart. Written from what the scripts rely on, not from the engine's source.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] private bool trigger;
        [SerializeField] private Vector2 offsetValue;

        public bool isTrigger
        {
            get => trigger;
            set => trigger = value;
        }

        public Vector2 offset
        {
            get => offsetValue;
            set => offsetValue = value;
        }

        internal Vector2 Center => transform.TransformPoint(offsetValue);

        internal virtual Vector2 HalfExtents => Vector2.zero;
        internal virtual float Radius => -1f;
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 sizeValue = new Vector2(1f, 1f);

        public Vector2 size
        {
            get => sizeValue;
            set => sizeValue = value;
        }

        /// <summary>
        /// Half the box that bounds the scaled, turned rectangle.
        /// </summary>
        internal override Vector2 HalfExtents
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float hx = Math.Abs(sizeValue.x * scale.x) / 2f;
                float hy = Math.Abs(sizeValue.y * scale.y) / 2f;
                float angle = transform.eulerAngles.z * Mathf.Deg2Rad;
                float c = Math.Abs(Mathf.Cos(angle));
                float s = Math.Abs(Mathf.Sin(angle));
                return new Vector2(c * hx + s * hy, s * hx + c * hy);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float radiusValue = 0.5f;

        public float radius
        {
            get => radiusValue;
            set => radiusValue = value;
        }

        internal override float Radius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radiusValue * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            }
        }
    }

    public class Rigidbody2D : Component
    {
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// After a fixed step, a pair that starts to overlap gets OnTriggerEnter2D on both sides when
        /// either is a trigger, else OnCollisionEnter2D when one side has a Rigidbody2D.
        /// </summary>
        internal static void Check()
        {
            List<Collider2D> colliders = Engine.Live<Collider2D>().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b));
                }
            }
            // The set is kept only to find pairs that have just begun to overlap, so no Stay or
            // Exit messages are ever sent, unlike Unity.
            touching = now;

            foreach (var (a, b) in entered)
            {
                // Unity sends trigger messages only when one side has a Rigidbody2D, while this
                // stub sends them without one.
                if (a.isTrigger || b.isTrigger)
                {
                    SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    SendAll(b.gameObject, "OnTriggerEnter2D", a);
                }
                else if (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null)
                {
                    SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                    SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }

        private static void SendAll(GameObject go, string message, object argument)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
            {
                // Unity also delivers these messages to disabled MonoBehaviours, while this stub
                // skips any behaviour that is not active and enabled.
                if (c is MonoBehaviour m && m.isActiveAndEnabled) Engine.Send(c, message, argument);
            }
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.Radius >= 0f && b.Radius >= 0f)
            {
                return (a.Center - b.Center).magnitude < a.Radius + b.Radius;
            }
            if (a.Radius >= 0f || b.Radius >= 0f)
            {
                Collider2D circle = a.Radius >= 0f ? a : b;
                Collider2D box = circle == a ? b : a;
                Vector2 c = circle.Center;
                Vector2 min = box.Center - box.HalfExtents;
                Vector2 max = box.Center + box.HalfExtents;
                var closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
                return (c - closest).magnitude < circle.Radius;
            }
            // Boxes are compared by their axis-aligned bounds, so turned boxes can overlap here
            // where Unity, which tests the turned shapes, reports no contact.
            Vector2 d = a.Center - b.Center;
            Vector2 reach = a.HalfExtents + b.HalfExtents;
            return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y;
        }

        internal static void Reset() => touching.Clear();
    }
}
