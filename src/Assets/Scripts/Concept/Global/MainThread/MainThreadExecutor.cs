/*
 * Queues actions from any thread and runs them inside Update on Unity's main thread, at most
 * RunsPerFrame per frame. Run adds to a scene queue or a global queue under one shared lock.
 * Update empties the scene queue first and takes global actions only once it is empty.
 * PostResolved must run before Run or Update, since it creates both queues. It also registers a
 * scene-unload handler that clears only the scene queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.MainThread
{
    [Singleton]
    public class MainThreadExecutor: MonoBehaviour, IMainThreadExecutor, IPostResolved
    {
        [Inject]
        private ILoadSceneManager loadSceneManager = null;

        public int RunsPerFrame = 5;

        private Queue<Action> globalRunnables = null;
        private Queue<Action> sceneRunnables = null;
        private readonly object runnablesLock = new object();

        /// <summary>
        /// A contextType other than Scene or Global matches no case, so the action is dropped.
        /// </summary>
        public void Run(Action runnable, EventContextType contextType = EventContextType.Scene)
        {
            lock (runnablesLock)
            {
                switch (contextType)
                {
                    case EventContextType.Scene:
                        sceneRunnables.Enqueue(runnable);
                        break;
                    case EventContextType.Global:
                        globalRunnables.Enqueue(runnable);
                        break;
                }
            }
        }

        public void PostResolved()
        {
            globalRunnables = new Queue<Action>();
            sceneRunnables = new Queue<Action>();
            loadSceneManager.AddListener(new UnloadSceneEvent(), OnSceneUnload, EventContextType.Global);
        }

        void Update()
        {
            // Example: with RunsPerFrame 5 and 3 scene plus 4 global actions queued, this frame
            // runs the 3 scene and 2 global actions, and the last 2 global run next frame. A value
            // of zero or less runs nothing.
            for (int i = 0; i < RunsPerFrame; i++)
            {
                Action runnable = null;
                lock (runnablesLock)
                {
                    if (sceneRunnables.Count > 0)
                    {
                        runnable = sceneRunnables.Dequeue();
                    }
                    else if (globalRunnables.Count > 0)
                    {
                        runnable = globalRunnables.Dequeue();
                    }
                }
                if (runnable == null)
                {
                    break;
                }
                // Called after the lock is released, so other threads can keep queueing while the
                // action runs.
                runnable();
            }
        }

        private void OnSceneUnload(SceneEvent sceneEvent)
        {
            lock (runnablesLock)
            {
                sceneRunnables.Clear();
            }
        }
    }
}
