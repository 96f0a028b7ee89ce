/*
 * Lays the model's shown entries out as a vertical column starting from model.Selection, 1.1 units
 * apart and eased halfway toward place each frame; disabling snaps them back to the centre.
 */
using UnityEngine;

public class InventoryView : MonoBehaviour
{
	const float separation = 1.1f;

	InventoryModel model;

	void OnDisable()
	{
		if (model.GetItems() != null)
		{
			foreach (var item in model.GetItems())
				item.localPosition = Vector3.zero;
		}
	}

	void Awake()
	{
		model = GetComponent<InventoryModel>();
	}

	void Update()
	{
		var items = model.GetItems();
		if (items.Length > 0)
		{
			int offset = model.Selection;
			int count = items.Length;

			for (int i = offset, j = 0; i < offset + count; i++, j++)
			{
				int k = i % count;
				// With 5 entries and Selection 2, entry 2 sits at -2.2 and entry 1 at +2.2.
				var position = (j - count / 2) * separation;

				items[k].localPosition = Vector3.Lerp(items[k].localPosition, new Vector3(0, position, 0), 0.5f);
			}
		}
	}
}
