/*
 * Camera effects valued 0, 100 and 200.
 */
namespace Brarorix.Concept.Round.Camera
{
	public enum CameraEffect
	{
		None = 000,
		Hit = 100,
        Run = 200
    }
}
