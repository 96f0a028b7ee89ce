// Stand-in for the FMOD Studio Unity integration (FMOD_StudioSystem, FMODAsset, namespaces FMOD and
// FMOD.Studio). Nothing is heard: the events the game plays are recorded (path, position, volume) for
// the host to print, and event instances keep their state.
using System.Collections.Generic;
using UnityEngine;

public class FMODAsset : ScriptableObject
{
	public string path;
}

public class FMOD_StudioSystem
{
	public class PlayedEvent
	{
		public string path;
		public Vector3 position;
		public float volume;
	}

	static FMOD_StudioSystem system;

	public static FMOD_StudioSystem instance
	{
		get { return system ?? (system = new FMOD_StudioSystem()); }
	}

	// Every event played since the host last cleared the list.
	public readonly List<PlayedEvent> Played = new List<PlayedEvent>();

	public FMOD.Studio.System System { get; } = new FMOD.Studio.System();

	public void PlayOneShot(FMODAsset asset, Vector3 position, float volume)
	{
		Played.Add(new PlayedEvent { path = asset.path, position = position, volume = volume });
	}

	public FMOD.Studio.EventInstance GetEvent(FMODAsset asset)
	{
		return asset != null ? new FMOD.Studio.EventInstance(asset.path) : null;
	}
}

namespace FMOD
{
	public struct GUID
	{
		public int Data1;
	}

	public class System
	{
		public void get3DSettings(ref float dopplerscale, ref float distancefactor, ref float rolloffscale)
		{
			dopplerscale = distancefactor = rolloffscale = 1f;
		}
	}
}

namespace FMOD.Studio
{
	public enum STOP_MODE { ALLOW_FADEOUT, IMMEDIATE }
	public enum LOADING_MODE { BEGIN_NOW }

	public class System
	{
		readonly FMOD.System lowLevel = new FMOD.System();

		public void getLowLevelSystem(out FMOD.System system) { system = lowLevel; }

		/// <summary>
		/// The id here is the path's hash code, so any path gets one, whereas FMOD looks the path
		/// up in the loaded banks.
		/// </summary>
		public void lookupID(string path, ref GUID id) { id.Data1 = path.GetHashCode(); }

		public void getMixerStrip(GUID id, LOADING_MODE mode, ref MixerStrip strip) { strip = new MixerStrip(); }
	}

	public class MixerStrip
	{
		public void stopAllEvents(STOP_MODE mode)
		{
			// This stops every unreleased instance, whatever strip was asked for, whereas FMOD
			// stops only the events routed through that bus.
			foreach (EventInstance e in EventInstance.live.ToArray())
				e.stop(mode);
		}
	}

	public class EventInstance
	{
		internal static readonly global::System.Collections.Generic.List<EventInstance> live = new global::System.Collections.Generic.List<EventInstance>();

		public EventInstance(string path)
		{
			Path = path;
			live.Add(this);
		}

		public string Path { get; private set; }
		public bool Playing { get; private set; }
		public float Volume { get; private set; } = 1f;

		public void start()
		{
			Playing = true;
			FMOD_StudioSystem.instance.Played.Add(new FMOD_StudioSystem.PlayedEvent { path = Path, volume = Volume });
		}

		public void stop(STOP_MODE mode) { Playing = false; }
		public void release() { live.Remove(this); }
		public void setVolume(float volume) { Volume = volume; }
	}
}
