/*
 * Checks that GameSave values written to a temporary prefs file survive GameSettings.Init. It also
 * checks that ResetToDefault restores settings such as Sensitivity and InvertMouse while keeping
 * progress such as Sandbox and Rift.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void SettingsAndProgressOutliveAReloadOfThePrefsFile()
	{
		string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		PlayerPrefs.FilePath = file;
		Assert.False(GameSave.Music.Exists);

		GameSettings.Init();
		GameSave.Sensitivity.Value = 0.9f;
		GameSave.Sandbox.Value = 1;
		GameSave.Rift.Value = 1;
		GameSave.Spawn.Value = "Level1_Entry0";
		// FilePath is set again after each Init and ResetToDefault so reads come from the same
		// file. Music reads its default of 1 without ever having been written.
		GameSettings.Init();
		PlayerPrefs.FilePath = file;

		Assert.Equal("1.82", GameSettings.Version);
		Assert.Equal(0.9f, GameSave.Sensitivity.Value);
		Assert.Equal(1f, GameSave.Music.Value);
		Assert.Equal("Level1_Entry0", GameSave.Spawn.Value);

		GameSettings.ResetToDefault();
		PlayerPrefs.FilePath = file;

		Assert.Equal(0.5f, GameSave.Sensitivity.Value);
		Assert.Equal(0, GameSave.InvertMouse.Value);
		Assert.Equal(1, GameSave.Sandbox.Value);
		Assert.Equal(1, GameSave.Rift.Value);
	}
}
