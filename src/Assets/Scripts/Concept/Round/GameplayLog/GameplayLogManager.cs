/*
 * Shows floating gameplay log popups at world positions. After injection it indexes the data asset
 * into one container and one clip list per log type. Each request wraps the text in the type's
 * prefix and suffix and takes a pooled instance of the type's prefab. It may swap in a random
 * clip, then places the popup at the screen point of the world position and returns it to the pool
 * once the animation ends.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.GameplayLog
{
    [Singleton]
    public class GameplayLogManager : MonoBehaviour, IGameplayLogManager, IPostResolved
    {
        [Inject] private IGameUIController gameUiController;
        [Inject] private ICameraManager cameraManager;
        [Inject] private IPoolManager poolManager;

        [SerializeField] private GameplayLogDataBase dataBase;

        private Dictionary<GameplayLogType, GameplayLogMessageContainer> messageContainersByType;
        private Dictionary<GameplayLogType,List<AnimationClip>> animationClips;

        public void PostResolved()
        {
            InitMessageObjectsByType();
            InitAnmationClips();
        }
        
        public void ShowLogMassage(GameplayLogType type, string message, Vector3 worldPos)
        {
            // Types without a container are ignored without any log.
            if (!messageContainersByType.TryGetValue(type, out GameplayLogMessageContainer messageStore))
            {
                return;
            }
            
            string result = messageStore.PreString + message + messageStore.PostString;
            
            var logMessageObj = poolManager.GetFromPool(messageStore.Prefab);
            logMessageObj.SetMessageText(result);
            
            if(animationClips.ContainsKey(type))
            {
                // Swapping the clip also updates the object's stored length, so it has to run
                // before that length is read for the pool delay below.
                logMessageObj.ReplaceAnimation(animationClips[type][Random.Range(0,animationClips[type].Count)]);
            }
                   
            gameUiController.ShowGameplayLog(logMessageObj, cameraManager.GetMainCamera().WorldToScreenPoint(worldPos));
            // The delay is the current clip's length, or the prefab's configured length when the
            // type has no clip list; the object keeps the length of the last clip swapped into it.
            poolManager.ReturnToPoolWithDelay(logMessageObj, logMessageObj.GetAnimationLength());
        }
        
        
        public void ShowLogMassage(GameplayLogType type, int message, Vector3 worldPos)
        {
            // Formats the number with ToString and goes through the string overload.
            ShowLogMassage(type, message.ToString(), worldPos);
        }
        
        private void InitAnmationClips()
        {
            animationClips = new Dictionary<GameplayLogType, List<AnimationClip>>();
            
            foreach (var animations in dataBase.AnmationForLogMessages)
            {
                foreach (var type in animations.Types)
                {
                    // A type named in several entries gets one merged list, and a clip already in
                    // a type's list is not added again.
                    if (!animationClips.ContainsKey(type))
                    {
                        animationClips.Add(type, new List<AnimationClip>());
                    }
                    
                    foreach (var animation in animations.AnimationClips)
                    {
                        if (!animationClips[type].Contains(animation))
                        {
                            animationClips[type].Add(animation);
                        }
                    }
                }
            }
        }

        private void InitMessageObjectsByType()
        {
            if (dataBase == null)
            {
                Debug.LogError("GameplayLogDataBase not set");
                return;
            }
            
            messageContainersByType = new Dictionary<GameplayLogType, GameplayLogMessageContainer>();

            foreach (var logMessageStore in dataBase.GameplayLogMessageContainers)
            {
                // For duplicate types the first entry wins and later ones are only logged.
                if (!messageContainersByType.ContainsKey(logMessageStore.Type))
                {
                    messageContainersByType.Add(logMessageStore.Type, logMessageStore);
                }
                else
                {
                    Debug.LogError("MessageObjectsByType ContainsKey: " + logMessageStore.Type);
                }
            }
        }
    }
}
