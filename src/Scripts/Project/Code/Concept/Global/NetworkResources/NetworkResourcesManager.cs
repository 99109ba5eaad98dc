/*
 * Answers download queries without any network work, and every overload ignores autoStartDownload.
 * Content bundles always report ready with progress 1. Scene bundles report ready only when Unity
 * can load a scene of that name. Objects come from Resources at the path bundle/object, and a
 * scene bundle's name is used directly as the scene name.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.NetworkResources
{
    /// <summary>
    /// This build downloads no asset bundles: a bundle's content ships in the build (its objects under
    /// Resources/[bundle]/) and a scene is ready when it is in the build.
    /// </summary>
    [Singleton]
    public class NetworkResourcesManager : MonoBehaviour, INetworkResourcesManager
    {
        public bool GetContentBundleDownloadedStatus(string bundleName, bool autoStartDownload = true)
        {
            float loadingProgress;
            return GetContentBundleDownloadedStatus(bundleName, out loadingProgress, autoStartDownload);
        }

        public bool GetContentBundleDownloadedStatus(string bundleName, out float loadingProgress, bool autoStartDownload = true)
        {
            loadingProgress = 1f;
            return true;
        }

        public bool GetSceneBundleDownloadedStatus(string sceneBundleName, bool autoStartDownload = true)
        {
            float loadingProgress;
            return GetSceneBundleDownloadedStatus(sceneBundleName, out loadingProgress, autoStartDownload);
        }

        public bool GetSceneBundleDownloadedStatus(string sceneBundleName, out float loadingProgress, bool autoStartDownload = true)
        {
            bool inBuild = Application.CanStreamedLevelBeLoaded(sceneBundleName);
            loadingProgress = inBuild ? 1f : 0f;
            return inBuild;
        }

        public T GetObjectFromBundle<T>(string bundleName, string objectName) where T : Object
        {
            // Resources.Load gives null when no asset of type T is at that path; bundle "ui" and
            // object "Menu" look up "ui/Menu".
            return Resources.Load<T>(bundleName + "/" + objectName);
        }

        public string GetSceneFromBundle(string sceneBundleName)
        {
            return sceneBundleName;
        }
    }
}
