/*
 * Holds the scenario roots that the scenario manager tests pick by index.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Test
{
    public class ScenarioManagerTestStuff : MonoBehaviour
    {
        public Transform[] Scenarios;
    }
}
