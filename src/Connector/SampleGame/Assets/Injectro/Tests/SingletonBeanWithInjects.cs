/*
 * Target for ResolveSingletonTest's injection checks. It receives one bean by class and one by
 * interface, which must be the same instance, plus every ITestBeanTwo as an array and as an
 * ICollection.
 */
using System.Collections.Generic;
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public class SingletonBeanWithInjects : SingletonBeanWithInjectsBase, IBean
    {
        [Inject] public TestBean TestBean;
        [Inject] public ITestBean TestBeanByInterface;
        [Inject] public ITestBeanTwo[] TestBeanTwoArray;
        [Inject] public ICollection<ITestBeanTwo> TestBeanTwoCollection;

        public string DoWork2()
        {
            return "DoWork2";
        }

        /// <summary>
        /// Overrides the base class DoWork; the tests expect exactly this string.
        /// </summary>
        public override string DoWork()
        {
            return "singletonBeanWithInjects.DoWork";
        }
    }
}
