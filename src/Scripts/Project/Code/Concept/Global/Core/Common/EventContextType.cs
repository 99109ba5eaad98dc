/*
 * Scene is 0, so it is the default and the default argument of the listener and executor methods.
 */
namespace Brarorix.Concept.Common
{
    public enum EventContextType
    {
        Scene,
        Global,
    }
    
}
