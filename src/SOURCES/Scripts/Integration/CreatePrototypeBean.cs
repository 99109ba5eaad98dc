/*
 * Integration tests on the "InjectroTest" scene for CreatePrototype and CreatePrototypeFromPrefab.
 * They request a prototype by interface, by concrete class or by abstract base, create a slave
 * under a parent transform, and build beans from prefabs loaded from Resources. Each test loads
 * the scene, usually fetches TestBean or TestBeanTwo to pass as the first argument, and checks
 * DoWork strings or injected fields.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.TestTools;
using NUnit.Framework;


namespace Brarorix.Injectro.Test.Integration
{
	public class CreatePrototypeBean : BaseLoadSceneForTest
	{

		protected override string SceneName {
			get { return "InjectroTest"; }
		}

		[UnityTest]
		public IEnumerator By_interface()
		{
			yield return LoadScene();
			var testBean = context.GetBean<TestBean>();
			// The prototype is requested by interface, yet DoWork must still report PrototypeBean,
			// which shows which class was created.
			var protoOne = context.CreatePrototype<IProtoOne>(testBean);
			Assert.That(protoOne, Is.Not.Null);
			Assert.That(protoOne.DoWork(), Is.EqualTo("PrototypeBean.DoWork"));
			yield return null;
		}
		

		[UnityTest]
		public IEnumerator By_class_with_injected_bean_from_hierarchy()
		{
			yield return LoadScene();
			var testBean = context.GetBean<TestBean>();
			var protoOne = context.CreatePrototype<PrototypeBean>(testBean);
			Assert.That(protoOne, Is.Not.Null);
			Assert.That(protoOne.DoWork(), Is.EqualTo("PrototypeBean.DoWork"));
			Assert.That(protoOne.HierarchyBean, Is.Not.Null);
			Assert.That(protoOne.HierarchyBean.DoWork(), Is.EqualTo("HierarchyBean.DoWork"));
			yield return null;
		}


		[UnityTest]
		public IEnumerator By_base_abstract_class()
		{
			yield return LoadScene();
			var testBean = context.GetBean<TestBean>();
			// Requesting the abstract base type must also yield a PrototypeBean, judged by its
			// DoWork string.
			var protoOne = context.CreatePrototype<AbstractPrototypeBean>(testBean);
			Assert.That(protoOne, Is.Not.Null);
			Assert.That(protoOne.DoWork(), Is.EqualTo("PrototypeBean.DoWork"));
			yield return null;
		}
		

		[UnityTest]
		public IEnumerator Slave_and_check_transform_parent()
		{
			yield return LoadScene();
			var testBean = context.GetBean<TestBean>();
			var protoOne = context.CreatePrototype<PrototypeBean>(testBean);
			// The second argument is protoOne.transform, and the test checks that it becomes the
			// slave's transform parent.
			var slaveBean = context.CreatePrototype<SlaveBean>(protoOne, protoOne.transform);
			Assert.That(slaveBean, Is.Not.Null);
			Assert.That(slaveBean.DoWork(), Is.EqualTo("SlaveBean.DoWork"));
			Assert.That(slaveBean.transform.parent, Is.EqualTo(protoOne.transform));
			yield return null;
		}
		[UnityTest]
		public IEnumerator From_unregistred_prefab()
		{
			yield return LoadScene();
			GameObject prefab = Resources.Load("InjectroTest/ProtoSlave3", typeof(GameObject)) as GameObject;
			// The test expects that creating a bean from a prefab loaded at run time succeeds and
			// returns a working SlaveBean3.
			var unregisterBean = context.CreatePrototypeFromPrefab<SlaveBean3>(prefab, null);
			Assert.That(unregisterBean, Is.Not.Null);
			Assert.That(unregisterBean.DoWork(), Is.EqualTo("SlaveBean3.DoWork"));
			yield return null;
		}

		[UnityTest]
		public IEnumerator Which_has_duplicate_but_resolve_by_specific_prefab()
		{
			yield return LoadScene();
			var testBeanTwo = context.GetBean<TestBeanTwo>();

			GameObject prefab = Resources.Load("InjectroTest/ProtoSlave3", typeof(GameObject)) as GameObject;
			var unregisterBean1 = context.CreatePrototypeFromPrefab<SlaveBean3>(prefab, null);
			// Two SlaveBean3 instances come from different prefabs, the one in Resources and the
			// one TestBeanTwo exposes; the second must be a distinct object.
			var unregisterBean2 = context.CreatePrototypeFromPrefab<SlaveBean3>(testBeanTwo.PrefabWithSlaveBean3, null);

			Assert.That(unregisterBean2, Is.Not.Null);
			Assert.That(unregisterBean2, Is.Not.EqualTo(unregisterBean1));

			yield return null;
		}
	}
}
