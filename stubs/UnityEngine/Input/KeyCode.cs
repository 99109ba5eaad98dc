// Stand-in for UnityEngine.KeyCode (the Unity engine is not on these machines): the keys the game asks about, with
// Unity's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270
    }
}
