using Brarorix.Concept.Common.BaseUIClasses;

namespace Brarorix.Concept.Menu.FeaturedWeapon
{
    public interface IFeaturedWeaponView : IView
    {
        
    }
}
