/*
 * Runs actions on a single background thread that the first Run starts and that exits once the
 * queue is empty, to be started again by the next Run. Each queued task carries a context type.
 * When the scene-unload listener registered in PostResolved fires, queued Scene tasks are dropped,
 * Global ones are kept in order, and the sceneChanged flag is raised so the running action can
 * notice it through ExecuteInfo. Exceptions from actions or from the loop are passed to the main
 * thread executor for logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.MainThread;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.ExternalThreadExecuter
{
    [Singleton]
    public class ExternalThreadExecuter : MonoBehaviour, IExternalThreadExecuter, IPostResolved
    {
        public class ExecuteInfo
        {
            private ExternalThreadExecuter ete;

            public ExecuteInfo(ExternalThreadExecuter ete)
            {
                this.ete = ete;
            }

            public bool IsSceneChanged()
            {
                return ete.sceneChanged;
            }
        }
        
        private class RunTask
        {
            public RunTask(Action<ExecuteInfo> action, EventContextType contextType)
            {
                Action = action;
                ContextType = contextType;
            }

            public Action<ExecuteInfo> Action { get; private set; }
            public EventContextType ContextType { get; private set; }
        }

        [Inject] private IMainThreadExecutor mainThreadExecutor;
        [Inject] private ILoadSceneManager loadSceneManager;

        private Thread externalThread;
        private volatile BlockingQueue<RunTask> tasks = new BlockingQueue<RunTask>();
        private object lockObject = new object();
        private ExecuteInfo info;
        /// <summary>
        /// Set by SceneSwitch and cleared by the worker just before each action, so IsSceneChanged
        /// reports a switch that happened while the current action ran.
        /// </summary>
        private bool sceneChanged;

        public void PostResolved()
        {
            info = new ExecuteInfo(this);
            loadSceneManager.AddListener(new UnloadSceneEvent(),
                sceneEvent => SceneSwitch(), EventContextType.Global);
        }

        private void SceneSwitch()
        {
            lock (lockObject)
            {
                var cacheLocalTasks = new List<RunTask>();
                try
                {
                    // Iterating dequeues every task and ends with the exception caught below once
                    // the queue is empty, so after this block the queue holds nothing and only the
                    // Global tasks survive in the local list.
                    foreach (var runTask in tasks)
                    {
                        if (runTask.ContextType == EventContextType.Global)
                            cacheLocalTasks.Add(runTask);
                    }
                }
                catch (InvalidOperationException)
                {

                }

                tasks.Clear();
                cacheLocalTasks.ToList().ForEach(task => tasks.Enqueue(task));
                sceneChanged = true;
            }
        }

        public void Run(Action<ExecuteInfo> action, EventContextType contextType = EventContextType.Scene)
        {
            if (action == null)
            {
                Debug.LogError("ExternalThreadExecutor: cannot run null action");
                return;
            }

            lock (lockObject)
            {
                tasks.Enqueue(new RunTask(action, contextType));
                // The worker clears externalThread under the same lock before it exits, so a
                // concurrent Run is either picked up by the running worker or starts a new one.
                if (externalThread == null) StartExternalThread();
            }
        }

        public void StopAll()
        {
            // Only pending tasks are dropped; an action already running finishes, after which the
            // worker finds the queue empty and ends.
            tasks.Clear();
        }

        private void StartExternalThread()
        {
            externalThread = new Thread(() =>
            {
                try
                {
                    ExternalThreadLoop();
                }
                catch (Exception e)
                {
                    mainThreadExecutor.Run(() => { Debug.LogError(e); });
                }
            });
            externalThread.Start();
        }

        private void ExternalThreadLoop()
        {
            while (true)
            {
                Action<ExecuteInfo> action = null;
                lock (lockObject)
                {
                    try
                    {
                        // Dequeue throws on an empty queue; the catch leaves action null, which
                        // ends the thread.
                        var runTask = tasks.Dequeue();
                        action = runTask.Action;
                    }
                    catch (InvalidOperationException)
                    {

                    }

                    if (action == null)
                    {
                        externalThread = null;
                        break;
                    }
                }

                try
                {
                    sceneChanged = false;
                    action(info);
                }
                catch (Exception e)
                {
                    mainThreadExecutor.Run(() => { Debug.LogError(e); });
                }
            }
        }

        private void OnDestroy()
        {
            StopAll();
        }
    }
}
