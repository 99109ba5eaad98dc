/*
 * Extends Injectro.Core.IBean by its full name and declares no members.
 */
namespace Brarorix.Injectro.Test.Integration.InitGlobalContext
{
    public interface IInitableGlobalBean : Injectro.Core.IBean
    {
    }
}
