/*
 * Empty MonoBehaviour that only implements IInitiatorLocalBean.
 */
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration.InitGlobalContext
{
	public class InitiatorLocalBean : MonoBehaviour, IInitiatorLocalBean
	{
	}
}
