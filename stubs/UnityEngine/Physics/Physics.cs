// Stand-in for UnityEngine.Physics (the Unity engine is not on these machines): the queries that the game makes,
// against the plain shapes of the colliders in the physics world (enabled, on active objects of loaded scenes).
// Rays hit the nearest collider that they enter (not one they start inside); the layer mask and whether triggers
// are seen are honoured as in Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        internal const int IgnoreRaycastLayer = 1 << 2;
        internal const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        internal const int AllLayers = ~0;

        /// <summary>Unity's "Queries Hit Triggers" setting, which is on unless a project turns it off.</summary>
        internal const bool QueriesHitTriggers = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hitInfo;
            return Raycast(origin, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            if (direction.sqrMagnitude < Vector3.kEpsilonNormalSqrt || maxDistance < 0f)
                return false;
            List<RaycastHit> hits = PhysicsWorld.RaycastAll(new Ray(origin, direction), maxDistance,
                collider => Passes(collider, layerMask, queryTriggerInteraction));
            if (hits.Count == 0)
                return false;
            hitInfo = hits[0];
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>The colliders that touch or are inside the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return PhysicsWorld.Colliders()
                .Where(collider => Passes(collider, layerMask, queryTriggerInteraction) && collider.OverlapsSphere(position, radius))
                .ToArray();
        }

        private static bool Passes(Collider collider, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                return false;
            if (!collider.isTrigger)
                return true;
            return queryTriggerInteraction == QueryTriggerInteraction.Collide
                || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && QueriesHitTriggers);
        }
    }
}
