/*
 * Effect parameters with a position and a direction; the type-only constructor fixes ID at 0, so
 * such uses share one instance key, and Set returns this for chaining.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    public class SimpleDirectedVFXParameters : VFXParameters
    {
        public Vector3 Position;
        public Vector3 Direction;

        public SimpleDirectedVFXParameters() : base()
        {

        }

        public SimpleDirectedVFXParameters(string type) : base(type, 0)
        {

        }

        public SimpleDirectedVFXParameters Set(Vector3 position, Vector3 direction)
        {
            Position = position;
            Direction = direction;
            return this;
        }
    }
}
