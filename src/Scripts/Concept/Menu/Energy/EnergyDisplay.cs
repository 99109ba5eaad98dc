/*
 * Shows energy as a row of images. It paints once from the manager's current count after
 * injection, then again on every energy change event.
 */
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Energy
{
    public class EnergyDisplay : MonoBehaviour, IPostResolved
    {
        public Image[] EnergyFields;
        [Inject] private IEnergyManager energyManager;
        
        public void PostResolved()
        {
            RepaintEnergy(energyManager.GetEnergyCount());
            energyManager.AddListener(new EnergyChangeEvent(), energyEvent => RepaintEnergy(energyEvent.EnergyCount));
        }

        private void RepaintEnergy(int energyCount)
        {
            for (int i = 0; i < EnergyFields.Length; i++)
            {
                var energyField = EnergyFields[i];
                // Example: a count of 3 with ten fields turns on fields 0 to 2; a count above the
                // array length just shows all of them.
                energyField.gameObject.SetActive(energyCount > i);
            }
        }
    }
}
