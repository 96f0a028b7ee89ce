/*
 * Two xUnit tests load level 1 through World and check AudioManager. A shot plays as an FMOD event
 * at the player with the SFX volume. A pooled 3D effect fades with distance. Out-of-range volume
 * prefs are clamped. Music starts on load, and a number key brings in a soundtrack layer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests
{
	[Fact]
	public void EffectsPlayThroughFmodAtThePlayerOrFromThePoolFadingWithDistance()
	{
		World.Load(1);
		AudioManager audio = AudioManager.Instance;
		audio.SetSfxVolumePref(0.5f);
		audio.fireGun.Play();
		FMOD_StudioSystem.PlayedEvent played = FMOD_StudioSystem.instance.Played.Last();
		Assert.Equal("event:/fireGun", played.path);
		Assert.Equal(PlayerController.Instance.transform.position, played.position);
		Assert.Equal(0.5f, played.volume);

		AudioClip clip = (AudioClip)Resources.Load("layer_a");
		Collider far = GameObject.Find("Spinner").collider;
		Vector3 player = PlayerController.Instance.transform.position;
		new AudioManager.SoundEffect { clips = new[] { clip } }.Play3d(far);
		AudioSource source = audio.GetSource();
		Assert.Same(clip, source.clip);
		// With the SFX volume at 0.5, a collider whose nearest point is 40 units away gives (1 −
		// 40/100) × 0.5 = 0.3.
		Assert.Equal((1f - Vector3.Distance(far.ClosestPointOnBounds(player), player) / 100f) * 0.5f, source.volume, 4);

		audio.SetSfxVolumePref(3f);
		audio.SetMusicVolumePref(-1f);
		Assert.Equal(1f, GameSave.Sfx.Value);
		Assert.Equal(0f, audio.audio.volume);
	}

	[Fact]
	public void MusicStartsAndNumberKeysToggleSoundtrackLayersOnTheBeat()
	{
		// Played is cleared first so the Contains check sees only events from this load.
		FMOD_StudioSystem.instance.Played.Clear();
		World.Load(1);
		Assert.Contains(FMOD_StudioSystem.instance.Played, e => e.path == "event:/music");

		World.Tap(KeyCode.Alpha1);
		World.Frames(130);
		AudioSource[] layers = GameManager.Instance.GetComponentsInChildren<AudioSource>().Where(s => s.name == "Layer" && s.clip != null).ToArray();
		Assert.Equal(new[] { "layer_a" }, layers.Select(s => s.clip.name));
	}
}
