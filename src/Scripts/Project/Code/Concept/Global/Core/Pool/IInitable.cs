/*
 * Init and DeInit pair for objects in the pooling namespace.
 */
namespace Brarorix.Concept.Common.Pool
{
    public interface IInitable
    {
        void Init();
        void DeInit();
    }
    
}
