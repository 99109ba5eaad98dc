using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleToAttribute("Injectro.Test")] 
namespace Brarorix.Injectro.Core
{
    /// <summary>
    /// This contact says that bean can be "broken". For example, if one of beans was off, we have to
    /// warn another beans about it. And they should rebuild their bonds.
    /// </summary>
	public interface IKnowALoss : IBean
    {
        /// <summary>
        /// Receives the lost GameObject and the lost bean. lossBean may be null, since
        /// MakeBeanKnowALoss defaults it to null.
        /// </summary>
        void KnowALoss(GameObject lossGameObject, IBean lossBean);
    }

    /// <summary>
    /// This contact says that bean should do something before it will be put into pool (or destroyed).
    /// For example, if bean connected with some events, it should to unsubscribe from them.
    /// </summary>
    public interface IPreReturned : IBean
    {
        void PreReturned();
    }

    /// <summary>
    /// This contact says that bean should do something after all beans have loaded and filled.
    /// For example, there could be beans which requered some link to another beans, which could be not
    /// initialized and not found before. In this case they will have to find them after all context would be initialized.
    /// </summary>
    public interface IPostResolved : IBean
    {
        void PostResolved();
    }

	/// <summary>
	/// Bean container and itself an IBean. It resolves beans by type relative to a bean or
	/// GameObject, creates prototypes from types or prefabs, and takes them back through
	/// ReturnBean.
	/// </summary>
	public interface InjectroContext : IBean
    {
        /// <summary>
        /// The generic constraint requires the notified bean to implement IKnowALoss.
        /// </summary>
        void MakeBeanKnowALoss<T>(T bean, IBean lossingBean) where T : IBean, IKnowALoss;

        void MakeBeanKnowALoss<T>(T bean, GameObject lossingObject, IBean lossingBean = null)
            where T : IBean, IKnowALoss;

        /// <summary>
        /// closestMasterBean defaults to null, so the lookup can run without a master bean.
        /// </summary>
        T FarBean<T>(IBean closestMasterBean = null) where T : IBean;

        ICollection<T> FarBeans<T>(IBean closestMasterBean = null) where T : IBean;

        T GetBean<T>(IBean contextBean) where T : IBean;

        /// <summary>
        /// ownBeanGameObject defaults to null, so a call with no argument needs no owning object.
        /// </summary>
        T GetBean<T>(GameObject ownBeanGameObject = null) where T : IBean;

        ICollection<T> GetBeans<T>(IBean contextBean) where T : IBean;

        ICollection<T> GetBeans<T>(GameObject ownBeanGameObject = null) where T : IBean;

        GameObject GetOwnGameObject(IBean contextBean);

        T CreatePrototype<T>(IBean masterBean, Transform parent = null) where T : IBean;

        T CreatePrototype<T>(Vector3 position, Quaternion rotation, IBean masterBean, Transform parent = null)
            where T : IBean;

        T CreatePrototype<T>(Transform parent = null, GameObject masterGameObject = null) where T : IBean;

        T CreatePrototypeFromPrefab<T>(GameObject prefab, Transform parent = null, GameObject masterGameObject = null)
            where T : IBean;

        T CreatePrototypeFromPrefab<T>(GameObject prefab, Transform parent, IBean masterBean) where T : IBean;

        T CreatePrototypeFromPrefab<T>(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null,
            GameObject masterGameObject = null) where T : IBean;

        T CreatePrototypeFromPrefab<T>(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent,
            IBean masterBean = null) where T : IBean;

        /// <summary>
        /// Passing the PoolConfig from InitPoolingPrefab here ties the new instance to that pool.
        /// </summary>
        T CreatePrototype<T>(Vector3 position, Quaternion rotation, Transform parent = null,
            GameObject masterGameObject = null,
            BaseInjectroContext.PoolConfig poolConfig = null) where T : IBean;

        /// <summary>
        /// initialCount defaults to 2. The returned PoolConfig is what CreatePrototype accepts.
        /// </summary>
        BaseInjectroContext.PoolConfig InitPoolingPrefab(GameObject prefab, int initialCount = 2);

        /// <summary>
        /// Both overloads report through the bool whether the event was registered.
        /// </summary>
        bool AddBeforeReturnEvent(IBean bean, ContextEventProcessor.ContextEvent contextEvent);

        bool AddBeforeReturnEvent(GameObject ownGameObject, ContextEventProcessor.ContextEvent contextEvent,
            IBean bean = null);

        /// <summary>
        /// Both ReturnBean overloads report success as a bool.
        /// </summary>
        bool ReturnBean(GameObject beanObject);

        bool ReturnBean(IBean bean);

        bool ReturnBeanWithDelay(IBean bean, float timeDelay);

        bool ReturnBeanWithDelay(GameObject o, float timeDelay);

        /// <summary>
        /// Maps a pooled instance back to its prefab.
        /// </summary>
        GameObject PrefabOf(GameObject pooledObject);

        bool IsTest();
    }
}
