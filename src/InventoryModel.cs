/*
 * Builds and runs an in-world two-level menu: category entries that hold node entries, each node
 * entry holding a prefab. Init (assets under Resources/Functions) or Load (a given NodeImpl array)
 * feeds AddNode, which makes an entry and files it under a category found or created by its
 * upper-cased name. The Items setter switches which list is shown; Back returns to the category
 * list. Update animates and handles the back arrow, closes the screen on movement or escape keys,
 * and moves a d-pad highlight, handing focus to IDE.CurrentScreen on left. OnRayMouseOver handles
 * mouse highlight and wheel scroll, and InventoryView reads Selection to lay entries out.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

// Class for physically interacting with the inventory system in game.
public class InventoryModel : RayGameObject
{
	/// <summary>
	/// Left-pointing triangle quad built in Awake; it is shown in submenus and returns to the
	/// category list when clicked.
	/// </summary>
	private Transform back;
	/// <summary>
	/// True while the d-pad has moved focus onto the back arrow instead of a list entry.
	/// </summary>
	private bool backSelected;

	/// <summary>
	/// Scroll offset kept in 0..Count-1 by Scroll and read by InventoryView through Selection; it
	/// is separate from selected.
	/// </summary>
	public int selection;
	/// <summary>
	/// Index of the entry highlighted by d-pad or mouse; it is reset to the middle whenever Items
	/// is assigned.
	/// </summary>
	private int selected;
	public List<Transform> categories = new List<Transform>();
	public List<Transform> GUIItems = new List<Transform>();
	/// <summary>
	/// Scale given to buttons made by CreateButton; their text child inverts it so the glyphs are
	/// not stretched.
	/// </summary>
	static private Vector3 initialButtonScale = new Vector3(11.625f, 0.5f, 1f);
	/// <summary>
	/// Resting scale of the back arrow; hover grows it toward 1.1 times this, and clicks snap it
	/// back.
	/// </summary>
	static private Vector3 initialBackScale = Vector3.one * 0.75f;
	public List<Transform> Items
	{
		get { return GUIItems; }
		set
		{
			// Hides the entries of the list being left, then centres and activates the new ones
			// and highlights the middle one, e.g. 5 entries give selected = 2; the zeroed
			// positions let InventoryView spread them out from the centre.
			foreach (var item in GUIItems)
				item.gameObject.SetActive(false);

			foreach (var item in value)
			{
				item.localPosition = Vector3.zero;
				item.gameObject.SetActive(true);
			}
			selected = value.Count / 2;
			GUIItems = value;
		}
	}
	public bool HasSelection { get; set; }
	/// <summary>
	/// Scroll(0) re-wraps selection to the current entry count before returning it; if the count
	/// shrank, e.g. selection 4 with 3 entries becomes 1, the scroll sound plays.
	/// </summary>
	public int Selection { get { return Scroll(0); } }
	public IDEModel IDE { get; private set; }

	public void Back()
	{
		// Compares list references, so assigning categories again is skipped when the top level is
		// already shown.
		if (Items != categories)
			Items = categories;
	}
	public void Clear()
	{
		// Destroys the categories through InventoryCategory and empties both lists; selected and
		// backSelected keep their values.
		selection = 0;
		foreach (var category in categories)
			category.GetComponent<InventoryCategory>().Destroy();

		categories.Clear();
		GUIItems.Clear();
	}
	// Create a button/item and connect it to this model
	static Transform CreateItem(Transform parent)
	{
		// The cube serves as a hidden trigger hit-box carrying a highlight material, with a
		// right-anchored TextMesh label child; the object starts inactive until the Items setter
		// shows it.
		GameObject o = GameObject.CreatePrimitive(PrimitiveType.Cube);
		var Item = o.transform;
		Item.name = "Item";
		Item.parent = parent;
		Item.localPosition = Vector3.zero;
		Item.localRotation = Quaternion.identity;
		Item.localScale = new Vector3(4, 1, 1);

		Item.collider.isTrigger = true;
		Item.renderer.material = Resources.Load("inv_highlight_mat") as Material;
		Item.renderer.enabled = false;

		var text = new GameObject();
		text.name = "Text";
		text.transform.parent = Item;
		text.transform.localPosition = new Vector3(0.485f, 0.45f, 0);
		text.transform.localRotation = Quaternion.identity;
		text.transform.localScale = new Vector3(0.25f, 1, 1);
		text.AddComponent<MeshRenderer>();
		text.renderer.material = Resources.Load("inv_font_mat") as Material;
		NodeUtils.SetNodeMaterial(text.renderer, Item, 2);
		TextMesh tm = text.AddComponent<TextMesh>();
		tm.richText = true;
		tm.characterSize = 0.1f;
		tm.anchor = TextAnchor.UpperRight;
		tm.alignment = TextAlignment.Right;
		tm.fontSize = 36;
		tm.font = Resources.Load("helvetica_reg") as Font;

		o.SetActive(false);

		return Item;
	}

	// Create a category and connect it to this model
	static Transform CreateButton(Transform parent)
	{
		// Unlike CreateItem, the button stays active and gets an InventoryItem component, while
		// its renderer is still hidden.
		GameObject o = GameObject.CreatePrimitive(PrimitiveType.Cube);
		var Item = o.transform;
		Item.name = "Button";
		Item.parent = parent;
		Item.localPosition = Vector3.zero;
		Item.localRotation = Quaternion.identity;
		Item.localScale = initialButtonScale;

		Item.collider.isTrigger = true;
		Item.renderer.material = Resources.Load("inv_node_mat") as Material;
		Item.renderer.enabled = false;
		Item.gameObject.AddComponent<InventoryItem>();

		var text = new GameObject();
		text.name = "Text";
		text.transform.parent = Item;
		text.transform.localPosition = new Vector3(-0.4875f, 0.3f, 0);
		text.transform.localRotation = Quaternion.identity;
		// Inverts the parent scale so the text keeps its proportions: 11.625 by 0.5 gives 1/11.625
		// by 2.
		text.transform.localScale = new Vector3(1 / Item.localScale.x, 1 / Item.localScale.y, 1);
		text.AddComponent<MeshRenderer>();
		text.renderer.material = Resources.Load("inv_font_mat") as Material;
		NodeUtils.SetNodeMaterial(text.renderer, Item, 2);
		TextMesh tm = text.AddComponent<TextMesh>();
		tm.richText = true;
		tm.characterSize = 0.1f;
		tm.anchor = TextAnchor.UpperLeft;
		tm.alignment = TextAlignment.Right;
		tm.fontSize = 36;
		tm.font = Resources.Load("helvetica_reg") as Font;

		return Item;
	}

	// Display a certain category
	private Transform GetCategory(string category)
	{
		// Labels are stored upper-cased and the lookup upper-cases its argument, so names match
		// regardless of case; a miss creates and appends a new category entry.
		foreach (Transform o in categories)
		{
			string t = o.FindChild("Text").GetComponent<TextMesh>().text;
			if (t == category.ToUpper())
				return o;
		}

		Transform item = CreateItem(transform);
		item.FindChild("Text").GetComponent<TextMesh>().text = category.ToUpper();
		item.gameObject.AddComponent<InventoryCategory>();
		categories.Add(item);
		return item;
	}
	public void AddNode(Transform prefab)
	{
		Transform item = CreateItem(transform);
		item.FindChild("Text").GetComponent<TextMesh>().text = prefab.name.Substring(4).ToUpper();
		var comp = item.gameObject.AddComponent<InventoryNode>();
		comp.Prefab = prefab;
		// The entry is filed under the upper-cased name of the prefab's NodeImpl display category,
		// and that category is created on first use.
		string displayCategory = prefab.GetComponent<NodeImpl>().display.category.ToString().ToUpper();
		Transform category = GetCategory(displayCategory);
		category.GetComponent<InventoryCategory>().Items.Add(item);
	}
	private void Awake()
	{
		// IDEModel comes from the parent object; Update uses it to pass d-pad focus to its current
		// screen.
		IDE = transform.parent.SafeGetComponent<IDEModel>();
		Mesh tri = new Mesh();
		// Triangle with its tip at the origin and its flat side at x = 0.5, so it points left; the
		// same mesh feeds the renderer and the MeshCollider, so hover tests match the visible
		// shape.
		tri.vertices = new Vector3[]{new Vector3(0.5f, -0.5f, 0), 
			new Vector3(0.5f, 0.5f, 0),
      		new Vector3(0, 0, 0)};
		tri.triangles = new int[]{0, 2, 1};
		tri.normals = new Vector3[]{ Vector3.forward, Vector3.forward, Vector3.forward };
		tri.uv = new Vector2[]{ Vector2.zero, Vector2.zero, Vector2.zero };
		back = GameObject.CreatePrimitive(PrimitiveType.Quad).transform;
		back.name = "Back";
		back.parent = transform;
		back.localScale = initialBackScale;
		// Placed 2.6 units left of the list and kept hidden until a submenu is shown.
		back.localPosition = Vector3.zero - new Vector3(2.6f, 0f, 0f);
		back.localRotation = Quaternion.identity;

		back.collider.isTrigger = true;
		back.renderer.material = Resources.Load("inv_node_mat") as Material;
		back.GetComponent<MeshFilter>().mesh = tri;
		back.GetComponent<MeshCollider>().sharedMesh = tri;
		back.gameObject.SetActive(false);
	}

	public void Init()
	{
		// Each object loaded from Resources/Functions is treated as a node prefab and added.
		UnityEngine.Object[] fnObj = Resources.LoadAll("Functions");
		foreach(UnityEngine.Object f in fnObj)
		{
			GameObject go = f as GameObject;
			AddNode(go.transform);
		}
		// Starts on the top level, with the list holding focus and the back arrow unfocused.
		Items = categories;
		back.gameObject.SetActive(false);
		HasSelection = true;
		backSelected = false;
	}
	public void Load(NodeImpl[] nodes)
	{
		if (nodes.Length > 0)
		{
			foreach (NodeImpl node in nodes)
				AddNode(node.transform);
		}
		else
			GetCategory("EMPTY");

		Items = categories;
		HasSelection = true;
		backSelected = false;
	}
	/// <summary>
	/// Leaving the screen returns to the category list, so the menu reopens at the top level.
	/// </summary>
	private void OnDisable() { Back(); }
	private void Update()
	{
		Func<Collider, bool> viewRayHits = target =>
		{
			RaycastHit HitInfo;
			// Tests one collider against the camera view ray, up to 20 units away.
			return target.Raycast(MainCamera.Instance.ViewRay, out HitInfo, 20f);
		};
		if (MainCamera.Instance != null && !GameManager.Instance.Paused)
		{
			// Hover on back
			bool mouseHovering = viewRayHits(back.collider) || (backSelected && HasSelection);
			// Hover or d-pad focus grows the arrow toward 1.1 times its rest scale, easing at a
			// rate of 8 per second of frame time.
			var desired = mouseHovering ? initialBackScale * 1.1f : initialBackScale;
			back.SetLocalScale((Vector3.Lerp(back.localScale, desired, Time.deltaTime * 8)));

			if (mouseHovering && GamePad.ClickDown)
			{
				// Snaps back to rest size so the arrow does not stay enlarged after the menu
				// switches.
				back.localScale = initialBackScale;
				AudioManager.Instance.interfaceClick.Play();
				Back();
			}

			// Back to main
			if (Input.anyKeyDown)
			{
				bool closeKeyDown = false;
				// Escape, W, A, S, D and Space close the whole inventory screen via ScreenManager.
				foreach (KeyCode keyCode in new KeyCode[] { KeyCode.Escape, KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D, KeyCode.Space })
				{
					if (Input.GetKeyDown(keyCode))
						closeKeyDown = true;
				}
				if (closeKeyDown)
				{
					back.localScale = initialBackScale;
					ScreenManager.MakeInactive();
				}
			}


			// DPAD navigation
			if (HasSelection && !GamePad.UsingMouse)
			{
				if (GamePad.DpadAxis.x < 0)
				{
					// A first left press moves focus onto the visible back arrow; a second press,
					// or a press with no arrow shown, hands selection to the IDE's current screen
					// when that screen reports it can be selected.
					if (back.gameObject.activeInHierarchy && !backSelected)
						backSelected = true;
					else if (IDE.CurrentScreen.CanBeSelected)
					{
						HasSelection = false;
						IDE.CurrentScreen.HasSelection = true;
					}
				}
				else if (!back.gameObject.activeInHierarchy || GamePad.DpadAxis.x > 0)
					backSelected = false;

				if (!backSelected)
				{
					// move up or down
					selected = selected + ((GamePad.DpadAxis.y > 0) ? 1 : 0) + ((GamePad.DpadAxis.y < 0) ? -1 : 0);

					// Adding Count before the modulo wraps a step below zero, e.g. -1 with 3
					// entries becomes 2; a step past the last entry wraps to 0 the same way.
					selected = Mathf.Max((selected + GUIItems.Count) % GUIItems.Count, 0);
					Items[selected].GetComponent<InventoryItem>().OnMouse();
				}
			}

			// Only show back button in submenus
			back.gameObject.SetActive(Items != categories);
		}
	}

	public override void OnRayMouseOver()
	{
		if (GamePad.UsingMouse)
		{

			collider.enabled = false;
			Ray viewRay = MainCamera.Instance.ViewRay;
			// The first entry in list order whose collider the view ray hits becomes highlighted
			// and selected.
			for (int i = 0; i < Items.Count; i++)
			{
				var item = Items[i];
				RaycastHit info;
				if (item.collider.Raycast(viewRay, out info, 20.0f))
				{
					item.GetComponent<InventoryItem>().OnMouse();
					selected = i;
					break;
				}
			}
			collider.enabled = true;
		}
		// Wheel input is truncated to an int, so a fractional value such as 0.5 scrolls nothing;
		// it is applied whether or not the mouse is in use.
		Scroll((int)GamePad.Scroll);
	}

	public Transform[] GetItems()
	{
		return Items.ToArray();
	}
	public int Scroll(int dir)
	{
		int old = selection;
		// Wraps within the entry count, e.g. selection 0, dir -1 and count 4 give 3; an empty list
		// pins it to 0.
		selection = (GUIItems.Count != 0) ? (selection + dir + GUIItems.Count) % GUIItems.Count : 0;
		// The scroll sound plays on a real change, so Scroll(0) from Selection is silent unless
		// the count changed.
		if (old != selection)
			AudioManager.Instance.interfaceScroll.Play();
		return selection;
	}
}
