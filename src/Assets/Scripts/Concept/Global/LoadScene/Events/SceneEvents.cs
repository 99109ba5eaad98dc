/*
 * Event types raised when a scene loads or unloads; each carries the Scene, and the load event
 * also carries the LoadSceneMode it used.
 */
using UnityEngine.SceneManagement;
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Global.LoadScene
{
	public abstract class SceneEvent : BaseEvent
	{
		public Scene Scene;

		protected SceneEvent()
		{
		}
	}

	public class LoadSceneEvent : SceneEvent
	{
		public LoadSceneMode Mode;

		public LoadSceneEvent()
		{
		}
	}

	public class UnloadSceneEvent : SceneEvent
	{
		public UnloadSceneEvent()
		{
		}
	}
}
