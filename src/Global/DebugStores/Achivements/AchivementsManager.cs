/*
 * Declares an achievements manager MonoBehaviour for IAchivementsManager with no members of its
 * own.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Achivements
{
    public class AchivementsManager : MonoBehaviour, IAchivementsManager
    {
    }
}
