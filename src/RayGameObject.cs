// RayGameObject.cs

using UnityEngine;
using System.Collections.Generic;


/// <summary>
///   Provides basic ray based selection to objects.
/// </summary>
public class RayGameObject : MonoBehaviour
{
	private static Dictionary<uint, Collider> objects = new Dictionary<uint, Collider>();
	/// <summary>
	/// Ids start at 1 so that 0 can mean no selection.
	/// </summary>
	private static uint nextId = 1;
	private uint id;
	private bool hitThisFrame;
	private bool hitLastFrame;
	private bool isSelected;
	private static uint selectedId = 0;
	private bool paused;

	// Determines if we do any logic updates on this object. Has no bearing on the visual state as this is handled elsewhere.
	public bool Paused
	{
		get
		{
			return paused;
		}
		set
		{
			// Pausing the selected object releases the global selection.
			if ( value )
			{
				if ( selectedId == id )
					selectedId = 0;
			}

			paused = value;
		}
	}

	// Determines if the mouse has recently touched this object.
	public bool MouseOver
	{
		get
		{
			// Needs two consecutive hit frames.
			return hitThisFrame && hitLastFrame;
		}
	}

	// Generates a unique id for this object.
	private static uint GetId()
	{
		return nextId++;
	}

	// Performs a raycast and determines which game objects to input events into.
	public static void Raycast()
	{
		float minDistance = float.PositiveInfinity;
		// While something is selected, no raycast runs and only that object keeps receiving hits,
		// so drags continue off the object.
		uint closestObject = selectedId;

		Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
		if ( PlayerController.Exists )
			ray = MainCamera.Instance.ViewRay;

		// If nothing is selected, we see what should be.
		if ( selectedId == 0 )
		{
			// The NoRaycast layer is excluded from the mask.
			LayerMask mask = ~( 1 << LayerMask.NameToLayer( "NoRaycast" ) );
			RaycastHit[] hits = Physics.RaycastAll( ray, minDistance, mask );
			foreach ( RaycastHit hit in hits )
			{
				RayGameObject rgo = hit.collider.GetComponent<RayGameObject>();
				// Colliders without a RayGameObject still occlude objects behind them unless on
				// layer 8.
				bool paused = rgo != null ? rgo.Paused : hit.collider.gameObject.layer == 8;

				if ( !paused ) // If paused, we should not interact with this object.
				{
					float distance = hit.distance;
					if ( distance < minDistance )
					{
						minDistance = distance;
						closestObject = rgo != null ? rgo.id : 0;
					}
				}
			}
		}

		// Process any game objects
		foreach ( var pair in objects )
			pair.Value.GetComponent<RayGameObject>().Process( pair.Key == closestObject );
	}

	// Handlers mouse events for this game object.
	public void Process( bool wasHit )
	{
		// Values in the last frame.
		hitLastFrame = hitThisFrame;

		// Values this frame.
		hitThisFrame = wasHit;

		// Do logic for mouse over events.
		if ( hitThisFrame && !hitLastFrame ) // Is now 'mouse over', and was previously 'not mouse over'.
			OnRayMouseEnter();
		if ( hitThisFrame && hitLastFrame ) // Is now 'mouse over', and was previously 'mouse over'.
			OnRayMouseOver();
		if ( !hitThisFrame && hitLastFrame ) // Is now !'mouse over', and was previously 'mouse over'.
			OnRayMouseExit();

		// Do logic for mouse button events.
		if ( hitThisFrame && GamePad.ClickDown ) // Mouse button was pressed down on this object.
		{
			isSelected = true;
			selectedId = id;
			OnRayMouseDown();
		}

		if ( hitThisFrame && Input.GetKeyDown( KeyCode.Mouse1 ) ) // Mouse button was pressed down on this object.
		{
			OnRayAltMouseDown();
		}

		if ( hitThisFrame && GamePad.ClickHold && isSelected ) // Mouse button is being held down while the mouse is over this object.
		{
			OnRayMouseDrag();
		}

		// Releases on pointer leaving or on button up, whichever comes first.
		if ( ( !hitThisFrame || GamePad.ClickUp ) ) // Mouse button was unpressed either on or off this object.
		{
			if ( isSelected )
			{
				isSelected = false;
				selectedId = 0;
				OnRayMouseUp();
			}
		}
	}

	// When we have initialized.
	public virtual void Start()
	{
		id = GetId();
		// Derived classes overriding Start must call base.Start or they never get processed.
		objects.Add( id, collider );
	}

	// Lets us track if an object was delete while we were dragging it about. Handy for quick collector mode.
	public virtual void OnDestroy()
	{
		if ( selectedId == id )
			selectedId = 0;

		// Clears a selection held by this object so input is not stuck on a destroyed id.
		objects.Remove( id );
	}

	// Event called for the respective mouse events. User in derived classes if they wish to override Update().
	public virtual void OnRayMouseEnter()
	{
	}

	public virtual void OnRayMouseOver()
	{
	}

	public virtual void OnRayMouseExit()
	{
	}

	public virtual void OnRayMouseDown()
	{
	}

	public virtual void OnRayAltMouseDown()
	{
	}

	public virtual void OnRayMouseDrag()
	{
	}

	public virtual void OnRayMouseUp()
	{
	}
}
