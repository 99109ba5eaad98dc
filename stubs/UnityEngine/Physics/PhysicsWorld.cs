// Stand-in for the simulation step of Unity's physics engine (the Unity engine is not on these machines). Not a
// Unity API. On each physics step (EngineLoop.PhysicsStep, after the scripts' FixedUpdate) the rigidbodies move,
// then every pair of colliders of which one is a trigger and one has a Rigidbody (and not both the same one) is
// tested for overlap, and the behaviours of both objects (and of a rigidbody's object when it is another one) get
// OnTriggerExit, OnTriggerEnter, then OnTriggerStay with the other collider, disabled behaviours included, as Unity
// sends them. A pair whose collider left the world (disabled, deactivated, destroyed) is forgotten without
// OnTriggerExit, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        private static Dictionary<Tuple<int, int>, Collider[]> touching = new Dictionary<Tuple<int, int>, Collider[]>();

        static PhysicsWorld()
        {
            EngineLoop.PhysicsStep += Step;
        }

        /// <summary>Makes sure the step is hooked to the engine loop (the static constructor does it).</summary>
        internal static void Hook()
        {
        }

        internal static IEnumerable<Collider> Colliders()
        {
            return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(collider => collider.IsInWorld);
        }

        /// <summary>The hits of the ray on the colliders that pass the filter, nearest first.</summary>
        internal static List<RaycastHit> RaycastAll(Ray ray, float maxDistance, Func<Collider, bool> filter)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in Colliders())
            {
                if (!filter(collider))
                    continue;
                float distance;
                if (collider.Raycast(ray, maxDistance, out distance))
                    hits.Add(new RaycastHit(ray.GetPoint(distance), distance, collider));
            }
            return hits.OrderBy(hit => hit.distance).ToList();
        }

        /// <summary>The nearest solid collider on the path of a moving body, leaving out the body's own.</summary>
        internal static bool RaycastSolid(Ray ray, float maxDistance, Rigidbody body, out RaycastHit hit)
        {
            List<RaycastHit> hits = RaycastAll(ray, maxDistance, collider => !collider.isTrigger && collider.AttachedRigidbody != body);
            hit = hits.FirstOrDefault();
            return hits.Count > 0;
        }

        private static void Step()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>().ToArray())
                if (body.IsInWorld)
                    body.Step(Time.fixedDeltaTime);

            Collider[] colliders = Colliders().ToArray();
            Rigidbody[] bodies = colliders.Select(collider => collider.AttachedRigidbody).ToArray();
            Vector3[] lows = new Vector3[colliders.Length];
            Vector3[] highs = new Vector3[colliders.Length];
            bool[] measured = new bool[colliders.Length];
            Dictionary<Tuple<int, int>, Collider[]> now = new Dictionary<Tuple<int, int>, Collider[]>();
            for (int i = 0; i < colliders.Length; i++)
            {
                if (!colliders[i].isTrigger)
                    continue;
                for (int j = 0; j < colliders.Length; j++)
                {
                    if (j == i || (j < i && colliders[j].isTrigger))
                        continue;
                    if (ReferenceEquals(bodies[i], null) ? ReferenceEquals(bodies[j], null) : ReferenceEquals(bodies[i], bodies[j]))
                        continue;
                    Measure(colliders, i, measured, lows, highs);
                    Measure(colliders, j, measured, lows, highs);
                    if (lows[i].x > highs[j].x || lows[j].x > highs[i].x || lows[i].y > highs[j].y || lows[j].y > highs[i].y
                        || lows[i].z > highs[j].z || lows[j].z > highs[i].z || !colliders[i].Overlaps(colliders[j]))
                        continue;
                    now[Key(colliders[i], colliders[j])] = new[] { colliders[i], colliders[j] };
                }
            }

            HashSet<Collider> inWorld = new HashSet<Collider>(colliders);
            Dictionary<Tuple<int, int>, Collider[]> before = touching;
            touching = now;
            foreach (KeyValuePair<Tuple<int, int>, Collider[]> pair in before)
                if (!now.ContainsKey(pair.Key) && inWorld.Contains(pair.Value[0]) && inWorld.Contains(pair.Value[1]))
                    Send("OnTriggerExit", pair.Value);
            foreach (KeyValuePair<Tuple<int, int>, Collider[]> pair in now)
                if (!before.ContainsKey(pair.Key))
                    Send("OnTriggerEnter", pair.Value);
            foreach (KeyValuePair<Tuple<int, int>, Collider[]> pair in now)
                if (before.ContainsKey(pair.Key))
                    Send("OnTriggerStay", pair.Value);
        }

        /// <summary>The world box of a collider, taken once a step and only for the colliders that need it.</summary>
        private static void Measure(Collider[] colliders, int index, bool[] measured, Vector3[] lows, Vector3[] highs)
        {
            if (measured[index])
                return;
            Bounds box = colliders[index].WorldBounds;
            lows[index] = box.min;
            highs[index] = box.max;
            measured[index] = true;
        }

        private static Tuple<int, int> Key(Collider a, Collider b)
        {
            int first = a.GetInstanceID();
            int second = b.GetInstanceID();
            return first < second ? Tuple.Create(first, second) : Tuple.Create(second, first);
        }

        private static void Send(string message, Collider[] pair)
        {
            Deliver(message, pair[0], pair[1]);
            Deliver(message, pair[1], pair[0]);
        }

        private static void Deliver(string message, Collider receiver, Collider other)
        {
            if (!receiver || !other)
                return;
            Rigidbody body = receiver.AttachedRigidbody;
            DeliverTo(receiver.gameObject, message, other);
            if (body != null && body.gameObject != receiver.gameObject)
                DeliverTo(body.gameObject, message, other);
        }

        private static void DeliverTo(GameObject target, string message, Collider other)
        {
            if (!target || !target.activeInHierarchy)
                return;
            foreach (Behaviour behaviour in target.GetComponents<Behaviour>())
                if (behaviour)
                    behaviour.Message(message, other);
        }
    }
}
