/*
 * Serializable records that describe downloadable asset bundles, and an exception type that
 * carries a download error text.
 */
using UnityEngine;
using System;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Global.NetworkResources
{
    [System.Serializable]
    public class ContentBundle
    {
        public string BundleName;
        public string BundleURL;

        [HideInInspector]
        public AssetBundle LoadedBundle;

        /// <summary>
        /// Starts as null; it holds a WWW request object for this bundle.
        /// </summary>
        public WWW DownloadingProcess = null;
    }

    [System.Serializable]
    public class SceneBundle : ContentBundle
    {
        /// <summary>
        /// Names of the content bundles that this scene bundle lists.
        /// </summary>
        public string[] ContentBundlesNames;
    }

    public class DownloadErrorException : Exception
    {
        /// <summary>
        /// The text is kept only in this field; the base Exception gets no message, so Message
        /// returns its default text.
        /// </summary>
        public string DownloadErrorMessage;

        public DownloadErrorException(string message)
        {
            DownloadErrorMessage = message;
        }
    }
}
