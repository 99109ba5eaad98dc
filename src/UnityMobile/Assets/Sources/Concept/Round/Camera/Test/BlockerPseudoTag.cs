/*
 * Empty marker component; CameraTestHelper records trigger contacts with objects carrying it as
 * blocker hits.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Test
{
    public class BlockerPseudoTag : MonoBehaviour
    {
    }
}
