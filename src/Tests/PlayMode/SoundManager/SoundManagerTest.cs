/*
 * Play-mode tests for the sound manager in a test scene. The pool is mocked so each pooled source
 * is a fresh clone and returning it destroys the clone. Finding a clone by name therefore shows a
 * playback is alive, and its absence shows Destroy ran. The tests cover placement, pitch,
 * stopping, following a transform, expiry, saved volumes and per-entry source overrides.
 */
using System.Collections;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Sound;
using NSubstitute;
using UnityEngine;
using UnityEngine.TestTools;
using Assert = NUnit.Framework.Assert;
using Is = NUnit.Framework.Is;
using Brarorix.Injectro.Test.Integration;
using ISoundManager = Brarorix.Concept.Global.Sound.ISoundManager;

namespace Brarorix.Concept.Global.Sound.Test
{
	public class SoundManagerTest : BaseLoadSceneForTest
	{
		protected override string SceneName => "SoundManagerTestScene";

		private void MockPoolManager()
		{
			IPoolManager poolManager = TestUtils.Mock<IPoolManager>();
			// Each clone takes the prefab's name plus "(Clone)", which the tests then look up with
			// GameObject.Find.
			poolManager.GetFromPool(Arg.Any<AudioSource>()).Returns(info => Object.Instantiate(info.Arg<AudioSource>()));
			poolManager.When(pool => pool.ReturnToPool(Arg.Any<AudioSource>())).Do(info =>
			{
				Object.Destroy(info.Arg<AudioSource>().gameObject);
			});
		}

		[UnityTest]
		public IEnumerator Play_at_zero_position_works()
		{
			MockPoolManager();
			yield return LoadScene();

			ISoundManager soundManager = context.GetBean<Sound.SoundManager>();
			int playbackId = soundManager.Play("Hit/BulletHit");
			GameObject playbackObject = GameObject.Find("TestSoundPrefabHit(Clone)");

			Assert.That(playbackObject, Is.Not.Null);
			Assert.That(playbackObject.transform.position, Is.EqualTo(Vector3.zero));
			AudioSource audioSource = playbackObject.GetComponent<AudioSource>();
			Assert.That(audioSource, Is.Not.Null);
			Assert.That(audioSource.isPlaying, Is.True);
			// The pitch starts at the prefab's value, expected to be 1.
			Assert.That(audioSource.pitch, Is.EqualTo(1));

			soundManager.SetPitch(playbackId, 0.5f);
			Assert.That(audioSource.pitch, Is.EqualTo(0.5f));

			// Stop only marks the id, so the wait lets Update reach the playback and destroy the
			// clone before the lookup.
			soundManager.Stop(playbackId);
			yield return new WaitForSeconds(0.1f);
			playbackObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(playbackObject, Is.Null);

			// With the mock this is a new clone, so the pitch of 1 checked below comes from the
			// prefab and not from a reset.
			playbackId = soundManager.Play("Hit/BulletHit");
			playbackObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(playbackObject, Is.Not.Null);
			audioSource = playbackObject.GetComponent<AudioSource>();
			Assert.That(audioSource, Is.Not.Null);
			Assert.That(audioSource.isPlaying, Is.True);
			Assert.That(audioSource.pitch, Is.EqualTo(1));
			soundManager.Stop(playbackId);

			yield return new WaitForSeconds(0.1f);
			playbackObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(playbackObject, Is.Null);
		}

		[UnityTest]
		public IEnumerator Play_at_position_works()
		{
			MockPoolManager();
			yield return LoadScene();
			Vector3 testPosition = Vector3.one;

			ISoundManager soundManager = context.GetBean<Sound.SoundManager>();
			int playbackId = soundManager.Play("Hit/BulletHit", testPosition);
			GameObject playbackObject = GameObject.Find("TestSoundPrefabHit(Clone)");

			Assert.That(playbackObject, Is.Not.Null);
			Assert.That(playbackObject.transform.position, Is.EqualTo(testPosition));

			soundManager.Stop(playbackId);
			yield return new WaitForSeconds(0.1f);
			playbackObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(playbackObject, Is.Null);
		}

		[UnityTest]
		public IEnumerator Play_at_transform_works()
		{
			MockPoolManager();
			yield return LoadScene();

			GameObject movingObject = new GameObject("MovingObject");
			movingObject.transform.position = Vector3.zero;

			ISoundManager soundManager = context.GetBean<Sound.SoundManager>();
			int playbackId = soundManager.Play("Hit/BulletHit", movingObject.transform);
			GameObject playbackObject = GameObject.Find("TestSoundPrefabHit(Clone)");

			Assert.That(playbackObject, Is.Not.Null);
			// The source is placed at the target at start, and PerformUpdate keeps moving it with
			// the target during the waits.
			Assert.That(playbackObject.transform.position, Is.EqualTo(movingObject.transform.position));

			movingObject.transform.position = Vector3.one;
			yield return new WaitForSeconds(0.1f);
			Assert.That(playbackObject.transform.position, Is.EqualTo(movingObject.transform.position));

			movingObject.transform.position = Vector3.zero;
			// A deactivated target still passes Unity's null check, so the source keeps following
			// it back to the origin.
			movingObject.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			Assert.That(playbackObject.transform.position, Is.EqualTo(movingObject.transform.position));

			soundManager.Stop(playbackId);
			yield return new WaitForSeconds(0.1f);
			playbackObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(playbackObject, Is.Null);
		}

		[UnityTest]
		public IEnumerator Auto_delete_sound_object_works()
		{
			MockPoolManager();
			yield return LoadScene();

			ISoundManager soundManager = context.GetBean<Sound.SoundManager>();
			int playbackId = soundManager.Play("Hit/BulletHit");
			GameObject playbackObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(playbackObject, Is.Not.Null);

			AudioSource audioSource = playbackObject.GetComponent<AudioSource>();
			Assert.That(audioSource, Is.Not.Null);

			// Waiting the clip length plus a margin lets IsExpired turn true and Update destroy
			// the clone; this relies on the source not looping.
			yield return new WaitForSeconds(audioSource.clip.length + 0.1f);
			playbackObject = GameObject.Find("TestSoundPrefabHit(Clone)");
			Assert.That(playbackObject, Is.Null);
			// Stopping an id that was already removed does nothing, because Stop ignores ids that
			// are absent from the map.
			soundManager.Stop(playbackId);
		}

		[UnityTest]
		public IEnumerator Save_volume_works()
		{
			MockPoolManager();
			yield return LoadScene();
			ISoundManager soundManager = context.GetBean<Sound.SoundManager>();

			soundManager.SetMusicVolume(1f);
			soundManager.SetSoundVolume(0f);

			yield return LoadScene();

			// After the reload the values read back must match what was set: 1 for music and 0 for
			// sound, which reaches the mixer as -80 dB.
			Assert.That(soundManager.GetMusicVolume(), Is.EqualTo(1f));
			Assert.That(soundManager.GetSoundVolume(), Is.EqualTo(0f));

			// Puts back the 0.5 values, since the setters save what they are given to preferences.
			soundManager.SetMusicVolume(0.5f);
			soundManager.SetSoundVolume(0.5f);
		}

		[UnityTest]
		public IEnumerator Override_source_works()
		{
			MockPoolManager();
			yield return LoadScene();

			ISoundManager soundManager = context.GetBean<Sound.SoundManager>();
			// UI/ButtonClick is expected to use its group's source prefab, a looping source that
			// never expires and has to be stopped.
			int playbackId = soundManager.Play("UI/ButtonClick");
			GameObject playbackObject = GameObject.Find("TestSoundPrefabMusic(Clone)");
			Assert.That(playbackObject, Is.Not.Null);

			AudioSource audioSource = playbackObject.GetComponent<AudioSource>();
			Assert.That(audioSource, Is.Not.Null);
			Assert.That(audioSource.isPlaying, Is.True);
			Assert.That(audioSource.loop, Is.True);

			soundManager.Stop(playbackId);
			yield return new WaitForSeconds(0.1f);
			playbackObject = GameObject.Find("TestSoundPrefabMusic(Clone)");
			Assert.That(playbackObject, Is.Null);

			// Music/MenuMusic is expected to use its entry's override prefab, a non-looping
			// source.
			playbackId = soundManager.Play("Music/MenuMusic");
			playbackObject = GameObject.Find("TestSoundPrefabOverride(Clone)");
			Assert.That(playbackObject, Is.Not.Null);

			audioSource = playbackObject.GetComponent<AudioSource>();
			Assert.That(audioSource, Is.Not.Null);
			Assert.That(audioSource.isPlaying, Is.True);
			Assert.That(audioSource.loop, Is.False);
			soundManager.Stop(playbackId);

			yield return new WaitForSeconds(0.1f);
			playbackObject = GameObject.Find("TestSoundPrefabOverride(Clone)");
			Assert.That(playbackObject, Is.Null);
		}
	}
}
