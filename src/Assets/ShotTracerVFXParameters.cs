/*
 * Tracer effect parameters: position, direction and length. The type-only constructor fixes ID at
 * 0, so such uses share one instance key, and Set overwrites the fields and returns this for
 * chaining.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    public class ShotTracerVFXParameters : VFXParameters
    {
        public Vector3 position;
        public Vector3 direction;
        public float length;

        public ShotTracerVFXParameters() : base()
        {

        }

        public ShotTracerVFXParameters(string type) : base(type, 0)
        {

        }

        public ShotTracerVFXParameters Set(Vector3 position, Vector3 direction, float length)
        {
            this.position = position;
            this.direction = direction;
            this.length = length;
            return this;
        }
    }
}
