// Stand-in for UnityEngine.WWW (the Unity engine is not on these machines): a download to wait for in a coroutine.
// These machines have no network and the player's content is all local, so nothing is downloaded: a download is
// over at once, with the error Unity reports when it cannot reach the host, and it has no asset bundle.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public string error
        {
            get { return "Cannot connect to destination host"; }
        }

        public AssetBundle assetBundle
        {
            get { return null; }
        }
    }
}
