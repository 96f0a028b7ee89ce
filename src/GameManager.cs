using UnityEngine;

/// <summary>
/// Runs the level: spawns the player when it starts, holds the pause state, and raises ExitLevel when
/// the level ends, so that the static registries are cleared.
/// </summary>
public class GameManager : MonoBehaviour
{
	public PlayerSpawn Spawn;

	public static GameManager Instance { get; private set; }

	public event System.Action ExitLevel;

	public bool Paused { get; private set; }

	public void Pause()
	{
		Paused = true;
	}

	public void ExitPause()
	{
		Paused = false;
	}

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		Spawn.Spawn();
	}

	// Loading another level destroys this object too.
	void OnDestroy()
	{
		if (ExitLevel != null)
			ExitLevel();
	}
}
