/*
 * Empty component that only marks itself as an IMenuContext implementation.
 */
using UnityEngine;

namespace Brarorix.Concept.Menu
{
    public class BaseMenuContext : MonoBehaviour, IMenuContext
    {

    }
}
