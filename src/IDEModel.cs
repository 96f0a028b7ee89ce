/*
 * Holds the editor state as a single instance: which node screen has the mouse, and the inventory
 * panel shown alongside it. Assigning a screen marks it as having the mouse, fills the inventory
 * from the screen's saved inventory or from defaults, and shows the panel. Assigning null releases
 * the screen and hides the panel. Awake publishes Instance and finds the Pivot transform, falling
 * back to the main camera's view.
 */
using UnityEngine;

public class IDEModel : MonoBehaviour {
	public Transform activeInventory;
	
	private NodeContext activeScreen = null;
	private bool isActive = false;
	
	public bool Active  {
		get {
			return isActive;
		}
		
		set {
			isActive = value;
			// The inventory GameObject's active flag always follows Active.
			activeInventory.gameObject.SetActive(isActive);
		}
	}
	
	public Transform Pivot { get; private set; }
	
	public NodeContext CurrentScreen {
		get {
			return activeScreen;
		}
		
		set {
			// While a screen is already active, assigning another non-null screen is ignored, so
			// null must be assigned before switching.
			if(isActive == false && value != null) {
				activeScreen = value;
				activeScreen.HasMouse = true;
				activeScreen.HasSelection = false;
				
				SetInventory();
				Active = true;
			} else if(value == null) {
				activeScreen.HasMouse = false;
				activeScreen.HasSelection = false;
				activeScreen = null;
				
				Active = false;
			}
		}
	}
	
	public static IDEModel Instance { get; private set; }
	
	public void ReloadProgram() {
		if(activeScreen != null) {
			activeScreen.Load(activeScreen.Program);
		}
	}
	
	private void SetInventory() {
		InventoryModel items = activeInventory.GetComponent<InventoryModel>();
		items.Clear();
		
		// A screen with no stored inventory gets the default items from Init; otherwise its saved
		// items are loaded after the Clear.
		bool firstLoad = activeScreen.Inventory == null;
		
		if(firstLoad) {
			items.Init();
		} else {
			items.Load(activeScreen.Inventory);
		}
	}

	private void Awake() {
		Instance = this;
		Pivot = transform.FindChild("Pivot");
		
		if(Pivot == null) {
			// When this object has no "Pivot" child, the pivot is taken from the main camera's
			// view.
			Pivot = MainCamera.Instance.View.transform.FindChild("Pivot");
		}
	}

	private void Start () {
		activeInventory.GetComponent<InventoryModel>().Init();
	}
	
	private void Update() {
	}
}
