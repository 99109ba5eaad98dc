/*
 * Energy bean that raises EnergyChangeEvent, changes energy by an int amount, restores it, raises
 * the cap and reports count and fullness.
 */
using Brarorix.Injectro.Core;
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Menu.Energy
{
    public interface IEnergyManager : IBean, IEventController<EnergyChangeEvent>
    {
        void IncreaseMaxEnergy();

        void ChangeEnergy(int amount);

        int GetEnergyCount();

        void RestoreEnergy();

        bool EnergyIsFull();
    }
}
