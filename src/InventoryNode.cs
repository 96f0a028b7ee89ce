/*
 * Spawns a copy of Prefab on the active screen at this inventory entry's position, flattened to
 * local z of zero. CurrentScreen must be set when it is clicked.
 */
using UnityEngine;

public class InventoryNode : InventoryItem {
	
	public Transform Prefab { get; set; }
	
	public override void OnClick() {
		Transform instance = IDEModel.Instance.CurrentScreen.CreateNewInstance(this.Prefab);
		instance.position = transform.position;
		// World position is copied first, then local z is zeroed so the new node lies in its
		// parent's plane.
		instance.localPosition = new Vector3(instance.localPosition.x, instance.localPosition.y, 0);
	}
}
