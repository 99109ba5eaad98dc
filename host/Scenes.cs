using Brarorix.Injectro.Core;
using UnityEngine.SceneManagement;

namespace Brarorix.Host
{
    /// <summary>
    /// The game's scenes, in place of Unity's scene files: each is a method that makes the scene's root objects with
    /// the project's own components.
    /// </summary>
    public static class Scenes
    {
        public static void RegisterAll()
        {
            SceneManager.Register(GameHost.FirstScene, BuildInitScene);
            RoundScene.Register();
        }

        /// <summary>InitScene: the GlobalContext with the global managers and views, which live across scene loads.</summary>
        private static void BuildInitScene()
        {
            GlobalContext context = SceneBuilder.Context<GlobalContext>();
            SceneBuilder.Singletons("Brarorix.Concept.Global", "Brarorix.Concept.Common");
            SceneBuilder.Views(context, "Brarorix.Concept.Global", "Brarorix.Concept.Menu.PrivacyPolicy");
        }
    }
}
