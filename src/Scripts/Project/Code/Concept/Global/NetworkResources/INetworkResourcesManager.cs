/*
 * Bundle contract: status checks for content and scene bundles, each with an out-progress
 * overload, plus getters for objects and scene names.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.NetworkResources
{
    public interface INetworkResourcesManager: IBean
    {
        /// <summary>
        /// autoStartDownload defaults to true, so a plain status check may also start a download.
        /// </summary>
        bool GetContentBundleDownloadedStatus(string bundleName, bool autoStartDownload = true);
        
        bool GetContentBundleDownloadedStatus(string bundleName,
            out float loadingProgress, bool autoStartDownload = true);

        bool GetSceneBundleDownloadedStatus(string sceneBundleName, bool autoStartDownload = true);
        
        bool GetSceneBundleDownloadedStatus(string sceneBundleName,
            out float loadingProgress, bool autoStartDownload = true);
        
        /// <summary>
        /// Object here is UnityEngine.Object, because the file imports UnityEngine and not System.
        /// </summary>
        T GetObjectFromBundle<T>(string bundleName, string objectName)
            where T : Object;

        string GetSceneFromBundle(string sceneBundleName);
    }
}
