/*
 * Reads input each frame and routes it to PlayerMovement and the gun on UpperBody/Head/Gun. It
 * switches between MOVEMENT and GUISCREEN depending on pause and whether any screen is open. While
 * unpaused, Update derives the state from ScreenManager every frame and locks or unlocks the
 * camera cursor to match. Look, edit, fire, jump and respawn run only in MOVEMENT, and FixedUpdate
 * passes a zero direction in GUISCREEN.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(PlayerMovement))]
public class PlayerController: MonoBehaviour {

	#region Nested Type

	enum PlayerInputState {
		MOVEMENT,
		GUISCREEN
	}

	#endregion

	#region Static
	
	/// <summary>
	/// Only the first instance to wake claims this; later ones keep their own references but are
	/// not reachable statically.
	/// </summary>
	static PlayerController inst = null;

	#endregion

	#region Static

	public static PlayerController Instance {
		get {
			return inst;
		}
	}

	public static bool Exists {
		get {
			return inst != null;
		}
	}

	/// <summary>
	/// Throws NullReferenceException if no controller has woken yet; check Exists first.
	/// </summary>
	public static PlayerMovement Movement {
		get {
			return inst.playerMovement;
		}
	}

	#endregion

    #region Private

    PlayerInputState playerState;
    PlayerMovement playerMovement;
    ProgrammableGun programmableGun;
    bool ideIsOpen = false;

    #endregion

	public ProgrammableGun GetGun() {
		return programmableGun;
	}

	/// <summary>
	/// Unpausing does not change playerState here; the next unpaused Update sets it back from
	/// ScreenManager.
	/// </summary>
	public void InvokePause() {
		if(GameManager.Instance.Paused) {
            GameManager.Instance.ExitPause();
		} else {
            GameManager.Instance.Pause();
			playerState = PlayerInputState.GUISCREEN;
            MainCamera.Instance.LockCursor = false;
		}
	}

    #region Messages

    void Awake() {
        if (inst == null)
        {
            inst = this;
        }
        playerMovement = GetComponent<PlayerMovement>();
        programmableGun = transform.Find("UpperBody/Head/Gun").GetComponent<ProgrammableGun>();
    }

	void Start () {
        IDEModel.Instance.Active = false;
	}
	
	void Update () {
        // Escape-style pausing is ignored while any screen is open.
        if (GamePad.ExitKey && !ScreenManager.AnyActive())
		{
            InvokePause();
		}

        if (!GameManager.Instance.Paused)
        {
            // Flips only on a change, so GunAvatar.Active is written once when a screen opens or
            // closes, hiding the gun avatar while a screen is open.
            if (ideIsOpen != ScreenManager.AnyActive())
            {
                ideIsOpen = !ideIsOpen;
                MainCamera.Instance.transform.FindChild("GunAvatar").GetComponent<GunAvatar>().Active = !ideIsOpen;
            }

            if (MainCamera.Instance != null)
            {
                // Reapplied every unpaused frame: an open screen means GUI input with a free
                // cursor, otherwise movement with a locked cursor.
                playerState = ideIsOpen ? PlayerInputState.GUISCREEN : PlayerInputState.MOVEMENT;
                MainCamera.Instance.LockCursor = !ideIsOpen;
                MainCamera.Instance.ShowCursor = true;
            }
        }
		
		if(playerState == PlayerInputState.MOVEMENT) {
			playerMovement.MouseUpdate(GamePad.RotationAxis);
			if(GamePad.EditKey) {
				programmableGun.OpenProgram();
			}
			if(GamePad.FireKey) {
				programmableGun.FirePrimary();
			}
			if(GamePad.JumpKey) {
			    playerMovement.Jump(true);
			}
            // Releasing Return respawns at the last save point.
            if (Input.GetKeyUp(KeyCode.Return))
            {
                playerMovement.RespawnAtSave();
            }
		}
	}

	void FixedUpdate() {
		var movementAxis = GamePad.MovementAxis;
		// The 2D movement axis maps onto the ground plane, with y becoming z.
		var dir = playerState == PlayerInputState.MOVEMENT ? new Vector3(movementAxis.x, 0.0f, movementAxis.y) : Vector3.zero;
		playerMovement.Movement(dir);
	}

    #endregion

}
