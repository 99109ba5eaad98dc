/*
 * Integration tests on the "InjectroTest" scene covering far-bean lookup, injection of the context
 * itself, injection into a bean on an inactive GameObject, and collection injection. Each test
 * first yields LoadScene so that context is set. It then builds a chain of prototypes, each
 * created with the previous bean as its first argument, and asserts on what the context returned
 * or injected.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.TestTools;
using NUnit.Framework;

namespace Brarorix.Injectro.Test.Integration
{
	public class CommonResolveTests : BaseLoadSceneForTest
	{

		protected override string SceneName {
			get { return "InjectroTest"; }
		}

		[UnityTest]
		public IEnumerator Rresolve_far_bean()
		{
			yield return LoadScene();
			var testBean = context.GetBean<TestBean>();
			var protoOne = context.CreatePrototype<PrototypeBean>(testBean);
			var slaveBean = context.CreatePrototype<SlaveBean>(protoOne, protoOne.transform);
			var slaveBean2 = context.CreatePrototype<SlaveBean2>(protoOne);
			// FarBean is called with protoOne, and the test accepts either of the two created
			// slaves as its result; FarBeans with a null argument must still yield more than one
			// ISlaveBean here.
			var farResolve = context.FarBean<SlaveBean2>(protoOne);
			var slaveBeans = context.FarBeans<ISlaveBean>(null);
			Assert.That(slaveBean, Is.Not.Null);
			Assert.That(slaveBean2, Is.Not.Null);
			Assert.That(slaveBean2.DoWork(), Is.EqualTo("SlaveBean2.DoWork"));
			Assert.That(farResolve, Is.EqualTo(slaveBean).Or.EqualTo(slaveBean2));
			Assert.That(slaveBeans, Has.Count.GreaterThan(1));
			yield return null;
		}

		[UnityTest]
		public IEnumerator Far_resolve_null_or_empty_beans_without_exceptions()
		{
			yield return LoadScene();
			// Unlike the previous test, no slaves are created first, so a null argument must give
			// null and an empty collection without throwing.
			var farResolve = context.FarBean<SlaveBean2>(null);
			var slaveBeans = context.FarBeans<ISlaveBean>(null);
			Assert.That(farResolve, Is.Null);
			Assert.That(slaveBeans, Is.Empty);
			yield return null;
		}

		[UnityTest]
		public IEnumerator Inejct_SceneContext_into_bean()
		{
			yield return LoadScene();
			var testBean = context.GetBean<TestBean>();
			var protoOne = context.CreatePrototype<PrototypeBean>(testBean);
			var slaveBean = context.CreatePrototype<SlaveBean>(protoOne);
			Assert.That(slaveBean, Is.Not.Null);
			Assert.That(slaveBean.DoWork(), Is.EqualTo("SlaveBean.DoWork"));
			// The slave's injected context field must equal the SceneContext that the base class
			// stored after loading.
			Assert.That(slaveBean.context, Is.EqualTo(context));
			yield return null;
		}

		[UnityTest]
		public IEnumerator Inejct_inactive_bean()
		{
			yield return LoadScene();
			// ProtoMaster is loaded from Resources and instantiated through the context with a
			// null second argument; the test passes only if the field for a bean on an inactive
			// GameObject was filled.
			GameObject prefab = Resources.Load("InjectroTest/ProtoMaster", typeof(GameObject)) as GameObject;
			var protoOne = context.CreatePrototypeFromPrefab<PrototypeBean>(prefab, null);
			Assert.That(protoOne, Is.Not.Null);
			Assert.That(protoOne.beanOnInactiveGameObject, Is.Not.Null);
			yield return null;
		}

		[UnityTest]
		public IEnumerator Inejct_growing_collection()
		{
			yield return LoadScene();
			var singletonBean = context.GetBean<CollectionInjectBean>();
			var protoBean = context.CreatePrototype<CollectionInjectProto>(singletonBean);
			var slaveBean = context.CreatePrototype<CollectionInjectSlave>(protoBean);

			// at singleton we should be only CollectionInjectBean
			Assert.That(singletonBean.arrayBeans, Is.EquivalentTo(new ICollectionInject[] { singletonBean }));
		
			// at proto we should be CollectionInjectBean and CollectionInjectProto
			Assert.That(protoBean.arrayBeans, Is.EquivalentTo(new ICollectionInject[] { singletonBean, protoBean }));

			// at proto slave we should be CollectionInjectBean, CollectionInjectProto and CollectionInjectSlave
			Assert.That(slaveBean.arrayBeans, Is.EquivalentTo(new ICollectionInject[] { singletonBean, protoBean, slaveBean }));

			// Each bean's self field must be the very same instance, which SameAs checks by
			// reference.
			Assert.That(singletonBean.self, Is.SameAs(singletonBean));
			Assert.That(protoBean.self, Is.SameAs(protoBean));
			Assert.That(slaveBean.self, Is.SameAs(slaveBean));
			yield return null;
		}
	}
}
