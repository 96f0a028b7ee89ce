using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An id given to an object in the scene, so programs can find it. A copy made while playing gets a
/// new id past the last one the editor handed out.
/// </summary>
public class StaticId : MonoBehaviour
{
	[SerializeField]
	private int id;

	private bool claimed = false;
	private static int nextRuntimeId = 0;
	private static Dictionary<int, StaticId> owners = new Dictionary<int, StaticId>();

	public int Id
	{
		get { return id; }
		set { id = value; }
	}

	/// <summary>
	/// Public and safe to call twice, since ProgrammableValues needs the id before Unity's own Awake
	/// may have run.
	/// </summary>
	public void Awake()
	{
		if (claimed)
			return;

		StaticId owner;
		if (owners.TryGetValue(id, out owner) && owner != null && owner != this)
		{
			// A copy of a scene object: its id is taken, so it gets a fresh one.
			nextRuntimeId = Mathf.Max(nextRuntimeId, ProjectPrefs.GetLastUniqueId() + 1);
			id = nextRuntimeId++;
		}

		owners[id] = this;
		claimed = true;
	}
}
