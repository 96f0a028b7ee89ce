/*
 * Plays a layered soundtrack in time with a fixed tempo. Awake loads five single-clip layers and
 * starts a coroutine that, once per measure, lets every layer decide whether to start a clip.
 * Number keys switch layers on and off. A layer plays only while it is enabled and after its
 * previous clip has run out, counted in whole measures. Bpm is static, so MeasureLength is shared
 * by the nested layer class.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DynamicSoundtrack : MonoBehaviour
{
	public static int Bpm { get; private set; }
	/// <summary>
	/// A measure is four beats of 60/Bpm seconds each; at the 100 Bpm set in Awake, a measure lasts
	/// 2.4 seconds.
	/// </summary>
	public static float MeasureLength { get { return 240.0f / Bpm; } }

	void Awake()
	{
		Bpm = 100;

		// Create the layers.
		{
			var paths = new[] { "base_track",
									"layer_a",
									"layer_b",
									"layer_c",
									"layer_d" };

			layers = new TrackLayer[paths.Length];
			for (var i = 0; i < layers.Length; ++i)
			{
				var layer = new[] { paths[i] };
				layers[i] = new TrackLayer(layer, 0);
			}
		}

		StartCoroutine(UpdateLayers());
	}

	void Update()
	{
		for (int i = 0; i < layers.Length; ++i)
		{
			// Key "0" toggles the base track and keys "1" to "4" toggle the other layers; every
			// layer starts disabled.
			if (Input.GetKeyDown(i.ToString()))
				layers[i].Enabled = !layers[i].Enabled;
		}
	}

	IEnumerator UpdateLayers()
	{
		while (true)
		{
			foreach (var layer in layers)
				layer.Update();

			yield return new WaitForSeconds(MeasureLength);
		}
	}

	TrackLayer[] layers;

	class TrackLayer
	{
		public TrackLayer(string[] names, int playbackProbability)
		{
			Enabled = false;
			// A layer plays only when Random.Range(0, probability) returns 0, so a value of 4
			// gives a one-in-four chance per due measure. With 0, as Awake passes, Range(0, 0)
			// returns 0, so the layer plays whenever it is due.
			probability = Mathf.Max(0, playbackProbability);

			clips = new AudioClip[names.Length];
			for (var i = 0; i < clips.Length; ++i)
				clips[i] = Resources.Load(names[i]) as AudioClip;

			// Each layer gets two sources parented under the game manager's object; GetSource
			// hands out the first one that is not playing.
			for (int i = 0; i < sources.Length; ++i)
			{
				var source = new GameObject().AddComponent<AudioSource>();
				source.name = "Layer";
				source.transform.parent = GameManager.Instance.transform;
				sources[i] = source;
			}
		}

		public bool Enabled { get; set; }

		AudioSource GetSource()
		{
			for (var i = 0; i < sources.Length; ++i)
			{
				var source = sources[i];
				if (!source.isPlaying)
					return source;
			}

			return null;
		}

		public void Update()
		{
			// Counts down one step per measure and is held at zero.
			measuresTilUpdate--;
			measuresTilUpdate = Mathf.Max(0, measuresTilUpdate);

			if (measuresTilUpdate == 0 && Enabled && Random.Range(0, probability) == 0)
			{
				var source = GetSource();
				source.SetRandomClip(clips);
				source.Play();

				// Blocks the layer for the clip length rounded up to whole measures. For example,
				// a 5 s clip at 2.4 s per measure gives 3, so the layer can play again on the
				// third tick after this one.
				measuresTilUpdate = (int)Mathf.Ceil(source.clip.length / MeasureLength);
			}
		}

		AudioSource[] sources = new AudioSource[2];
		AudioClip[] clips;
		int measuresTilUpdate;
		int probability;
	}
}
