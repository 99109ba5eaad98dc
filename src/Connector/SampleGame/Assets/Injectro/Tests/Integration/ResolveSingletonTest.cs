/*
 * Each test loads the InjectroTest scene again and checks one way of resolving singletons. These
 * are lookup by concrete class, by interface, and as a collection through GetBeans. The rest are
 * field injection into SingletonBeanWithInjects of a class, an interface, an array, an
 * ICollection, and a private field declared in a base class. Results are checked through the fixed
 * strings the beans return and by comparing instances for identity.
 */
using System.Collections;
using System.Linq;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration
{
    public class ResolveSingletonTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "InjectroTest";

        [UnityTest]
        public IEnumerator By_class()
        {
            yield return LoadScene();

            // Lookup by concrete class; the null argument means no requesting bean is given.
            var testBean = context.GetBean<TestBean>((Core.IBean) null);
            
            Assert.That(testBean, Is.Not.Null);
            Assert.That(testBean.DoWork(), Is.EqualTo("DoWork"));

            yield return null;
        }
        
        [UnityTest]
        public IEnumerator By_interface()
        {
            yield return LoadScene();
            
            // Lookup by interface must find the bean that implements DoWork2.
            var iTestBean = context.GetBean<ITestBean>((Core.IBean) null);
            
            Assert.That(iTestBean, Is.Not.Null);
            Assert.That(iTestBean.DoWork2(), Is.EqualTo("DoWork2"));

            yield return null;
        }
        
        [UnityTest]
        public IEnumerator By_ICollection()
        {
            yield return LoadScene();

            // GetBeans must yield exactly two ITestBeanTwo beans; ToArray lets them be indexed.
            var testBeanCollection = context.GetBeans<ITestBeanTwo>((Core.IBean) null);
            var iTestBeanTwoList = testBeanCollection.ToArray();
            
            Assert.That(iTestBeanTwoList.Length, Is.EqualTo(2));
            Assert.That(iTestBeanTwoList[0].DoWorkForTwo(), Is.EqualTo("DoWorkForTwo"));
            Assert.That(iTestBeanTwoList[1].DoWorkForTwo(), Is.EqualTo("DoWorkForTwo"));
            // The two entries must be different objects, not one bean listed twice.
            Assert.That(iTestBeanTwoList[0], Is.Not.EqualTo(iTestBeanTwoList[1]));
            
            yield return null;
        }

        [UnityTest]
        public IEnumerator With_injects_by_class()
        {
            yield return LoadScene();
            
            // The bean's own DoWork override must be the one called, not the base class version.
            var singletonBeanWithInjects = context.GetBean<SingletonBeanWithInjects>((Core.IBean) null);

            Assert.That(singletonBeanWithInjects, Is.Not.Null);
            Assert.That(singletonBeanWithInjects.DoWork(), Is.EqualTo("singletonBeanWithInjects.DoWork"));
            
            yield return null;
        }
        
        [UnityTest]
        public IEnumerator Via_Inject_Attr()
        {
            yield return LoadScene();
            
            var singletonBeanWithInjects = context.GetBean<SingletonBeanWithInjects>((Core.IBean) null);
            var injectTestBean = singletonBeanWithInjects.TestBean;
            var testBeanByInterface = singletonBeanWithInjects.TestBeanByInterface;

            Assert.That(injectTestBean, Is.Not.Null);
            Assert.That(injectTestBean.DoWork(), Is.EqualTo("DoWork"));
            // The field injected by class and the field injected by interface must hold the same
            // singleton instance.
            Assert.That(injectTestBean, Is.EqualTo(testBeanByInterface));

            yield return null;
        }
        
        [UnityTest]
        public IEnumerator By_array_via_InjectAttr()
        {
            yield return LoadScene();
            
            var singletonBeanWithInjects = context.GetBean<SingletonBeanWithInjects>((Core.IBean) null);
            var iTestBeanTwoArray = singletonBeanWithInjects.TestBeanTwoArray;
            
            // Asserting a length above 1 first means a too-short array fails here, instead of
            // throwing on index 1.
            Assert.That(iTestBeanTwoArray, Has.Length.GreaterThan(1));
            Assert.That(iTestBeanTwoArray[0], Is.Not.Null);
            Assert.That(iTestBeanTwoArray[1], Is.Not.Null);
            Assert.That(iTestBeanTwoArray[0].DoWorkForTwo(), Is.EqualTo("DoWorkForTwo"));
            Assert.That(iTestBeanTwoArray[1].DoWorkForTwo(), Is.EqualTo("DoWorkForTwo"));
            // As with GetBeans, the two array entries must be distinct beans.
            Assert.That(iTestBeanTwoArray[0], Is.Not.EqualTo(iTestBeanTwoArray[1]));

            yield return null;
        }
        
        [UnityTest]
        public IEnumerator By_ICollection_via_Inject_Attr()
        {
            yield return LoadScene();
            
            var singletonBeanWithInjects = context.GetBean<SingletonBeanWithInjects>((Core.IBean) null);
            // The injected ICollection is copied to an array only so its entries can be indexed.
            var iTestBeanTwoArray = singletonBeanWithInjects.TestBeanTwoCollection.ToArray();
            
            Assert.That(iTestBeanTwoArray, Has.Length.GreaterThan(1));
            Assert.That(iTestBeanTwoArray[0], Is.Not.Null);
            Assert.That(iTestBeanTwoArray[1], Is.Not.Null);
            Assert.That(iTestBeanTwoArray[0].DoWorkForTwo(), Is.EqualTo("DoWorkForTwo"));
            Assert.That(iTestBeanTwoArray[1].DoWorkForTwo(), Is.EqualTo("DoWorkForTwo"));
            // Collection injection must also yield two distinct beans.
            Assert.That(iTestBeanTwoArray[0], Is.Not.EqualTo(iTestBeanTwoArray[1]));

            yield return null;
        }
        
        [UnityTest]
        public IEnumerator Within_private_field_in_base_class_via_inject()
        {
            yield return LoadScene();
            
            var inkoveOrderBean = context.GetBean<InkoveOrderBean>((Core.IBean) null);

            Assert.That(inkoveOrderBean, Is.Not.Null);
            // The private field sits in a base class, so it is only filled if injection also walks
            // the inherited fields.
            Assert.That(inkoveOrderBean.PrivateAttrBeanInject, Is.Not.Null);
            
            yield return null;
        }
    }
}
