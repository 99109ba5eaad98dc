/*
 * ICollectionInject component marking an ICollectionInject array and a CollectionInjectProto field
 * for injection.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration
{
	public class CollectionInjectProto : MonoBehaviour, ICollectionInject
	{
		[Inject]
		public ICollectionInject[] arrayBeans;
		[Inject]
		public CollectionInjectProto self;
	}
}
