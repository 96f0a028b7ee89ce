/// <summary>
/// Sets game defaults on top of GameSave. Init stamps the current version and fills in any setting
/// missing from the save, leaving saved choices untouched. ResetToDefault overwrites only the audio
/// and mouse settings, not the Sandbox or Rift flags.
/// </summary>
public class GameSettings
{
    public static string Version { get { return GameSave.VersionMajor.Value + "." + GameSave.VersionMinor.Value; } }

    public static void ResetToDefault()
    {
        GameSave.Music.Value = 1.0f;
        GameSave.Sfx.Value = 1.0f;
        GameSave.InvertMouse.Value = 0;
        GameSave.Sensitivity.Value = 0.5f;
    }

    public static void Init()
    {
        // The version is written on every call, so the saved value follows the running build.
        GameSave.VersionMajor.Value = 1;
        GameSave.VersionMinor.Value = 82;

        if (!GameSave.Sandbox.Exists)
            GameSave.Sandbox.Value = 0;

        if (!GameSave.Rift.Exists)
            GameSave.Rift.Value = 0;

        if (!GameSave.Music.Exists)
            GameSave.Music.Value = 1.0f;

        if (!GameSave.Sfx.Exists)
            GameSave.Sfx.Value = 1.0f;

        if (!GameSave.InvertMouse.Exists)
            GameSave.InvertMouse.Value = 0;

        if (!GameSave.Sensitivity.Exists)
            GameSave.Sensitivity.Value = 0.5f;
    }
}
