/*
 * Exception whose message names the effect type that received parameters of the wrong type.
 */
using System;

namespace Brarorix.Concept.Common.VisualEffects
{
    public class WrongVFXParametersException : Exception
    {
        public WrongVFXParametersException(Type effectType)
            : base(string.Format("{0} was given parameters of a wrong type", effectType.Name))
        {
        }
    }
}
