/*
 * Checks that the scene's InsideBean, OnSceneBean and SaBean are all injected with each other.
 * Each injected reference must equal the instance the context returns for that type, and the
 * components must be active and enabled afterwards. OnSceneBean2, which has no Singleton
 * attribute, must not be resolvable at all.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.SingletonAnnotation;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.SceneScan
{
    public class SceneScanTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "SceneScanTest";

        [UnityTest]
        public IEnumerator Inject_scanned_bean()
        {
            yield return LoadScene();

            // The cast gives access to the public injected fields and to isActiveAndEnabled, which
            // IInsideBean does not expose.
            var insideBean = (InsideBean) context.GetBean<IInsideBean>((IBean) null);
            var saBean = context.GetBean<ISaBean>((IBean) null);
            var onSceneBean = context.GetBean<OnSceneBean>((IBean) null);

            Assert.That(saBean.GetBean(), Is.Not.Null);
            Assert.That(saBean.GetBean(), Is.EqualTo(insideBean));
            
            Assert.That(insideBean.onSceneBean, Is.Not.Null);
            Assert.That(insideBean.onSceneBean, Is.EqualTo(onSceneBean));
            
            Assert.That(insideBean.saBean, Is.Not.Null);
            Assert.That(insideBean.saBean, Is.EqualTo(saBean));
            
            // The bean must still be active and enabled after injection.
            Assert.True(insideBean.isActiveAndEnabled);
            
            
            Assert.That(onSceneBean.insideBean, Is.Not.Null);
            Assert.That(onSceneBean.insideBean, Is.EqualTo(insideBean));
            
            Assert.That(onSceneBean.saBean, Is.Not.Null);
            Assert.That(onSceneBean.saBean, Is.EqualTo(saBean));
            
            Assert.True(onSceneBean.isActiveAndEnabled);
            
            yield return null;
        }
        
        [UnityTest]
        public IEnumerator Try_bean_without_singleton_attribute()
        {
            yield return LoadScene();

            // GetBean must throw NoSuchBeanException here rather than return null.
            Assert.Throws<NoSuchBeanException>(() => context.GetBean<OnSceneBean2>((IBean) null));
            
            yield return null;
        }
    }
}
