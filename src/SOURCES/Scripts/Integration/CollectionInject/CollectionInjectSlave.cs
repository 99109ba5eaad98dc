/*
 * ICollectionInject component marking an ICollectionInject array and a CollectionInjectSlave field
 * for injection.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration
{
	public class CollectionInjectSlave : MonoBehaviour, ICollectionInject
	{
		[Inject]
		public ICollectionInject[] arrayBeans;
		[Inject]
		public CollectionInjectSlave self;
	}
}
