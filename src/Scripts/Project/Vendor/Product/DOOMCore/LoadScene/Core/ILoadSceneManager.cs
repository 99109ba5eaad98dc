/*
 * Scene loading contract: asynchronous and try-style loads that default to Single mode without
 * activation, readiness checks whose autoStartDownload defaults to true, and SceneEvent listeners.
 * Implementations must also provide IPostResolved.
 */
using System;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global;
using Brarorix.Injectro.Core;
using UnityEngine.SceneManagement;

namespace Brarorix.Concept.Global.LoadScene
{
    public interface ILoadSceneManager: IPostResolved, IEventController<SceneEvent>, IBean
    {
        void LoadSceneAsync(string sceneName, LoadSceneMode loadSceneMode = LoadSceneMode.Single, bool activateAfterLoad = false);
        void TryLoadScene(string sceneName, LoadSceneMode loadSceneMode = LoadSceneMode.Single, bool activateAfterLoad = false);

        bool SceneIsReady(string sceneName, bool autoStartDownload = true);
        bool SceneIsReady(string sceneName, out float downloadingProgress, bool autoStartDownload = true);
    }
}
