/*
 * Each Entry pairs a PlayerPrefs key with the matching getter and setter, and the static fields
 * name every saved setting. Value goes straight to PlayerPrefs on every read and write, with
 * nothing cached. A key never set reads as PlayerPrefs' default: 0, 0f or an empty string.
 */
using System;
using UnityEngine;

/// <summary>
/// The saved settings and progress, each entry backed by a PlayerPrefs key.
/// </summary>
public static class GameSave
{
	public class Entry<T>
	{
		private readonly string key;
		private readonly Func<string, T> get;
		private readonly Action<string, T> set;

		public Entry(string key, Func<string, T> get, Action<string, T> set)
		{
			this.key = key;
			this.get = get;
			this.set = set;
		}

		public T Value
		{
			// Every read goes to PlayerPrefs, so a value written elsewhere under the same key
			// shows at once.
			get { return get(key); }
			set { set(key, value); }
		}

		public bool Exists
		{
			// Exists tells an unset key from one saved as zero or empty, which Value alone cannot.
			get { return PlayerPrefs.HasKey(key); }
		}
	}

	public static readonly Entry<int> Sandbox = new Entry<int>("Sandbox", PlayerPrefs.GetInt, PlayerPrefs.SetInt);
	public static readonly Entry<int> Rift = new Entry<int>("Rift", PlayerPrefs.GetInt, PlayerPrefs.SetInt);
	public static readonly Entry<int> InvertMouse = new Entry<int>("InvertMouse", PlayerPrefs.GetInt, PlayerPrefs.SetInt);
	public static readonly Entry<int> VersionMajor = new Entry<int>("VersionMajor", PlayerPrefs.GetInt, PlayerPrefs.SetInt);
	public static readonly Entry<int> VersionMinor = new Entry<int>("VersionMinor", PlayerPrefs.GetInt, PlayerPrefs.SetInt);
	public static readonly Entry<float> Music = new Entry<float>("Music", PlayerPrefs.GetFloat, PlayerPrefs.SetFloat);
	public static readonly Entry<float> Sfx = new Entry<float>("Sfx", PlayerPrefs.GetFloat, PlayerPrefs.SetFloat);
	public static readonly Entry<float> Sensitivity = new Entry<float>("Sensitivity", PlayerPrefs.GetFloat, PlayerPrefs.SetFloat);
	public static readonly Entry<string> Spawn = new Entry<string>("Spawn", PlayerPrefs.GetString, PlayerPrefs.SetString);
}
