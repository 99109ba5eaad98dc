// Stand-in for UnityEngine.Playables.DirectorUpdateMode (the Unity engine is not on these machines): the clock the
// game gives its directors.
namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode
    {
        GameTime = 1
    }
}
