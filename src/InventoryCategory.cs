/*
 * Groups inventory entries under one category; clicking it makes those entries the inventory's
 * displayed items, unless the list is empty. Destroy destroys every listed item's GameObject and
 * then the category's own.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryCategory : InventoryItem {
	private List<Transform> items = new List<Transform>();
	
	public List<Transform> Items {
		get {
			return items;
		}
	}
	
	public void Destroy() {
		foreach(Transform t in items) {
			// Calls with a GameObject argument go to Unity's static Object.Destroy, not back to
			// this method.
			Destroy(t.gameObject);
		}
		
		Destroy(gameObject);
	}
	
	public override void OnClick() {
		if(items.Count > 0) {
			Inventory.Items = items;
		}
	}
}
