/*
 * ICollectionInject component marking an ICollectionInject array and a CollectionInjectBean field
 * for injection.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration
{
	public class CollectionInjectBean : MonoBehaviour, ICollectionInject
	{
		[Inject]
		public ICollectionInject[] arrayBeans;
		[Inject]
		public CollectionInjectBean self;
	}
}
