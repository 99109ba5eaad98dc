/*
 * Bean contract with one method that opens a crate of the given GoodsType.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Crate
{
    public interface ICrateManager : IBean
    {
        void OpenCrate(GoodsType crateType);
    }
}
