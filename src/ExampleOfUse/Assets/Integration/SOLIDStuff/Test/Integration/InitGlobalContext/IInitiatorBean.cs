/*
 * Declares a bean that reports through ReadyToWork whether it can work.
 */
namespace Brarorix.Injectro.Test.Integration.InitGlobalContext
{
    public interface IInitiatorBean : Injectro.Core.IBean
    {
        bool ReadyToWork();
    }
}
