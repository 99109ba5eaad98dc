/*
 * Boots the game and checks the sound manager. Music and sound volumes set by click lines are kept
 * across a restart and written to the mixer's musicVol and soundVol parameters, and pausing swaps
 * the mixer snapshot. A played sound holds a pooled AudioSource only while its clip plays, and the
 * menu music keeps playing past its clip's length.
 */
using System.Linq;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Sound;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.Audio;

namespace Brarorix.Tests.Global
{
    public class SoundTests : GameTest
    {
        [Test]
        public void Music_and_sound_volumes_are_set_on_the_mixer_kept_across_a_restart_and_pause_switches_the_snapshot()
        {
            Boot();
            Do("click SoundManager.SetMusicVolume 0.1");
            Do("click SoundManager.SetSoundVolume 0");

            Restart();

            ISoundManager sound = Bean<ISoundManager>();
            // The mixer is read directly, so the test checks what reached the mixer and not only
            // the manager's stored volumes.
            AudioMixer mixer = Object.FindObjectOfType<SoundManager>().Mixer;
            float music, effects;
            mixer.GetFloat("musicVol", out music);
            mixer.GetFloat("soundVol", out effects);
            Assert.That(sound.GetMusicVolume(), Is.EqualTo(0.1f));
            Assert.That(sound.GetSoundVolume(), Is.EqualTo(0f));
            // A volume of 0.1 is expected to reach the mixer as -20, with a small tolerance for
            // float error, and 0 as -80.
            Assert.That(music, Is.EqualTo(-20f).Within(0.001f));
            Assert.That(effects, Is.EqualTo(-80f), "silence");

            Do("click SoundManager.SetPause true");
            Assert.That(mixer.CurrentSnapshot.name, Is.EqualTo("Paused"));
            Do("click SoundManager.SetPause false");
            Assert.That(mixer.CurrentSnapshot.name, Is.EqualTo("Normal"));
        }

        [Test]
        public void A_sound_played_takes_a_source_from_the_pool_until_its_clip_ends()
        {
            Boot();
            ISoundManager sound = Bean<ISoundManager>();

            sound.Play("UI/ButtonClick");
            // The test expects the source taken for this sound to be the only active AudioSource
            // the search finds.
            AudioSource playing = Object.FindObjectOfType<AudioSource>();
            Assert.That(playing.isPlaying, Is.True);
            Assert.That(playing.clip.name, Is.EqualTo("ButtonClick"));
            Do("wait 1");

            // FindObjectOfType skips inactive objects, so null means the source went back to the
            // pool once its clip ended.
            Assert.That(Object.FindObjectOfType<AudioSource>(), Is.Null, "back in the pool's inactive storage");
        }

        [Test]
        public void The_menu_music_plays_on_past_the_end_of_its_clip()
        {
            Boot();
            // Marking the tutorial passed and accepting the privacy policy are the steps this test
            // takes before the menu music starts.
            Bean<IPreferenceManager>().SaveValue("TutorialPassed", true);
            Do("click PrivacyPolicyView.AcceptButtonClicked");

            // Three seconds are well past the clip's length, so the music is still playing only if
            // it goes on past its end.
            Do("wait 3");

            AudioSource music = Object.FindObjectsOfType<AudioSource>().Single(source => source.clip.name == "MenuMusic");
            Assert.That(music.isPlaying, Is.True, "its clip lasts a second");
        }
    }
}
