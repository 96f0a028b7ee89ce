// RayGameObjectManager.cs

using UnityEngine;


/// <summary>
///   Manages ray based game objects.
/// </summary>
public class RayGameObjectManager : MonoBehaviour
{
	// Per-frame logic updates.
	private void Update()
	{
		// While paused, hover and click state stays frozen.
		if ( !GameManager.Instance.Paused )
		{
			RayGameObject.Raycast();
		}
	}
}
