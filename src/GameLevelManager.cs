/*
 * Registers the scene's level manager and, in Awake, walks the level list once in order. It gives
 * each selectable level a level-select id and links each level's exit portal to the next level's
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLevelManager : MonoBehaviour
{
	void Awake()
	{
		// A second manager logs an error but still runs the linking below on its own levels.
		if (Instance != null)
			Debug.LogError("Cannot have more than one level manager in the scene!!");
		else
			Instance = this;

		// Hook up the levels.
		for (int i = 0; i < levels.Count; ++i)
		{
			var level = levels[i];
			level.Id = -1;

			if (level.showInLevelSelect)
			{
				// Ids count only selectable levels: with A shown, B hidden and C shown, the ids
				// are 0, -1 and 1.
				level.Id = selectLevels.Count;
				selectLevels.Add(level);
			}

			// The last level has no successor, so its exit stays unlinked.
			if (level.connectToNextLevel && i < levels.Count - 1)
			{
				var nextLevel = levels[i + 1];
				level.Exit.Other = nextLevel.Enter;
			}
		}
	}

	public static GameLevelManager Instance { get; private set; }
	/// <summary>
	/// Reads through Instance, so a manager's Awake must have run first.
	/// </summary>
	public static List<GameLevel> SelectLevels { get { return Instance.selectLevels; } }

	public List<GameLevel> levels = new List<GameLevel>();
	List<GameLevel> selectLevels = new List<GameLevel>();
}
