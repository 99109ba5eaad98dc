/*
 * Sound contract. Each Play overload returns an int playback ID that Stop and SetPitch take later.
 * Music and sound volumes are read and set separately, and SetPause takes a flag.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Sound
{
    public interface ISoundManager: IPostResolved, IBean
    {
        /// <summary>
        /// volumeScale defaults to 1 in all three overloads; the others add a Vector3 position or a
        /// Transform.
        /// </summary>
        int Play(string type, float volumeScale = 1);

        int Play(string type, Vector3 position, float volumeScale = 1f);

        int Play(string type, Transform targetTransform, float volumeScale = 1);
        
        void Stop(int playbackId);
        
        void SetPitch(int playbackId, float pitch);

        float GetMusicVolume();
        
        float GetSoundVolume();
        
        void SetMusicVolume(float volume);
        
        void SetSoundVolume(float volume);

        void SetPause(bool isPaused);
    }
    
}
