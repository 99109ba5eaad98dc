/*
 * Debug component that adds configurable gold and gem amounts to the goods manager resolved from
 * the scene context in Start.
 */
using Brarorix.Concept.Global.Goods;
using UnityEngine;
using Brarorix.Injectro.Core;

public class SimpleCheats : MonoBehaviour
{
    [SerializeField]
    private int goldToAdd = 100000;
    [SerializeField]
    private int gemsToAdd = 10000;

    private IGoodsManager manager;

    /// <summary>
    /// Does nothing until Start has resolved a manager.
    /// </summary>
    public void AddGold()
    {
        if (manager != null)
            manager.Money += goldToAdd;
    }

    public void AddGems()
    {
        if (manager != null)
            manager.Crystalls += gemsToAdd;
    }

    void Start()
    {
        manager = SceneContext.Instance.GetBean<IGoodsManager>();
    }
}
