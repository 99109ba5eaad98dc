using Brarorix.Injectro.Core;
using Brarorix.Concept.Common.EffectSystem;
using UnityEngine;

namespace Brarorix.Concept.Global.Achivements
{
    public class AchivementsManager : MonoBehaviour, IAchivementsManager
    {
    }
}
