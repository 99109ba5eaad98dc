// Stand-in for UnityEngine.Sprite and UnityEngine.Font (the Unity engine is not on these machines): blank placeholders
// with a name; Resources.Load makes one named after its path.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }
    }

    public sealed class Font : Object
    {
    }
}
