/*
 * Gives access to a level's entry and exit portals, which are found by child name on first use and
 * then cached. Also holds two flags that the level manager reads when it numbers and links levels.
 */
using UnityEngine;

public class GameLevel : MonoBehaviour
{
	public int Id { get; set; }

	public Portal Enter
	{
		get
		{
			if (enter == null)
			{
				var enterTrans = transform.FindChild("Entry0");
				if (enterTrans == null)
				{
					// Nothing is cached on failure, so every later access searches again and logs
					// the warning again.
					Debug.LogWarning("WARNING: Could not find enter portal!", this);
					return null;
				}
				enter = enterTrans.GetComponent<Portal>();
			}
			return enter;
		}
	}
	Portal enter;

	public Portal Exit
	{
		get
		{
			if (exit == null)
			{
				var exitTrans = transform.FindChild("Exit0");
				if (exitTrans == null)
				{
					Debug.LogWarning("WARNING: Could not find exit portal!", this);
					return null;
				}
				exit = exitTrans.GetComponent<Portal>();
			}
			return exit;
		}
	}
	Portal exit;
	
	public bool connectToNextLevel = true;
	public bool showInLevelSelect = true;
}
