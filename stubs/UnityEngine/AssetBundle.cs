// Stand-in for UnityEngine.AssetBundle (the Unity engine is not on these machines): a bundle of downloaded assets.
// Nothing is downloaded here (see WWW), so a bundle holds no scenes.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public string[] GetAllScenePaths()
        {
            return new string[0];
        }
    }
}
