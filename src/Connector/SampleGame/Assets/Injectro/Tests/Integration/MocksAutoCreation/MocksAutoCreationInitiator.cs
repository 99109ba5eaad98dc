/*
 * Test bean that pulls named objects from an injected pool manager and tracks each distinct one.
 * UndoAll hands all of them back to the pool. PostResolved must run before CreateObject or
 * UndoAll, because it creates the tracking list.
 */
using System.Collections.Generic;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Example;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration.MocksAutoCreationTest
{
    [PostResolveDependency()]
    public class MocksAutoCreationInitiator : MonoBehaviour, ITestMocksCreationInitiator, IPostResolved
    {
        [Inject]
        IPoolManager poolManager;
        [Inject]
        IMockCalculator calculator;
        
        /// <summary>
        /// Null until PostResolved runs; CreateObject or UndoAll would throw on it before then.
        /// </summary>
        List<GameObject> createdObjects;
        
        public IMockCalculator Calculator => calculator;

        public void PostResolved()
        {
            createdObjects = new List<GameObject>();
        }

        public void CreateObject(string name)
        {
            Debug.LogFormat("Trying to pull ({0}) object", name);
            var pulled = this.poolManager.GetFromPool(name);
            // The Contains check keeps duplicates out, so UndoAll returns each object only once; a
            // null pull is stored once as well.
            if (!createdObjects.Contains(pulled))
            {
                createdObjects.Add(pulled);
            }
       
            // Falls back to the requested name when the pool returned null.
            Debug.LogFormat("Object ({0}) pulled successfully", (pulled != null ? pulled.name : name));
            Debug.LogFormat("All pulled objects ({0}):", createdObjects.Count);
            foreach (var go in createdObjects)
            {
                Debug.LogFormat("{0}", (go != null ? go.name : "null"));    
            }
        }

        public void UndoAll()
        {
            Debug.LogFormat("Trying to undo changes");
            // Every tracked entry goes back to the pool, including a stored null.
            foreach (var go in createdObjects)
            {
                poolManager.ReturnToPool(go);
            }
            // Clearing keeps a second UndoAll from returning the same objects again, so the logged
            // count is always 0.
            createdObjects.Clear();
            Debug.LogFormat("Pulled objects cleared ({0})", createdObjects.Count);
        }
    }
}
