// ProjectPrefs.cs

using UnityEngine;


/// <summary>
/// Loads the ProjectPrefs asset from Resources on first use and caches it. It exposes the stored
/// next id. When the asset is absent, GetOrCreateAsset returns null.
/// </summary>
[System.Serializable]
public class ProjectPrefs : ScriptableObject
{
	const string file = "ProjectPrefs";
	const string path = "Assets/Resources/" + file + ".asset";

	// Non-editor variables.
	[SerializeField, HideInInspector]
	private int nextId;

	// Local access.
	private static ProjectPrefs inst = null;
	public static ProjectPrefs GetOrCreateAsset()
	{
		if ( inst == null )
			inst = Resources.Load( file ) as ProjectPrefs;

		return inst;
	}

	public static int GetLastUniqueId()
	{
		ProjectPrefs asset = GetOrCreateAsset();
		return asset.nextId;
	}
}
