/*
 * Drives a physics-based player body. Other code feeds it input through Movement, Jump and
 * MouseUpdate, and FixedUpdate turns that stored input into velocity changes, jumps, gravity and
 * queued pushes from the ProgrammableValues component added in Awake. Collision callbacks set
 * onGround, Parent and the last safe standing pose, which the next FixedUpdate reads before it
 * clears the per-step flags. Respawns happen in two phases: a coroutine plays a glitch or fade
 * effect and parks a Spawn in spawnData, and ApplySpawnData at the top of the next FixedUpdate
 * moves the body and resets its raycast collision. Start uses the same spawnData path to load the
 * saved portal.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Pending teleport target, where null means none. Start or the Respawning coroutine set it,
    /// and ApplySpawnData consumes it and sets it back to null.
    /// </summary>
    private Spawn spawnData = null;

    /// <summary>
    /// Target horizontal speed. mAcceleration caps the velocity change per world axis in each
    /// physics step, so going from rest to full speed on one axis takes 10 steps.
    /// </summary>
    private float mSpeed = 10.0f;
    private float mAcceleration = 1.0f;
    /// <summary>
    /// Upward speed added to the current velocity on a grounded jump, not an absolute velocity.
    /// </summary>
    private float jump = 20.0f;

    /// <summary>
    /// Set by OnCollisionEnter/Stay when a contact faces straight up and cleared at the end of
    /// FixedUpdate. isGrounded falls back to it when its rays miss.
    /// </summary>
    private bool onGround = false;
    private bool jumpButton = false;
    /// <summary>
    /// Guards Respawning, so a second respawn request made while the effect is playing does
    /// nothing.
    /// </summary>
    private bool respawning = false;

    private Transform headTransform;
    private Transform bodyTransform;

    private Transform parent;
    private Vector3 mMovement = Vector3.zero;
    private Vector3 lastGroundedPosition = Vector3.zero;
    private Vector3 lastGroundedRotation = Vector3.zero;
    private Vector3 lastGroundedForward = Vector3.zero;
    /// <summary>
    /// Position at the start of the current physics step, taken before ApplyParentTransform carries
    /// the player. OnCollisionStay stores it as the safe respawn point.
    /// </summary>
    private Vector3 lastFramePosition = Vector3.zero;
    private Vector3 lastParentPosition = Vector3.zero;
    private Vector3 lastParentScale = Vector3.one;
    private Vector3 groundedForce = Vector3.zero;

    private ProgrammableValues values;

    public Transform Head
    {
        get { return headTransform; }
    }

    public Transform Body
    {
        get { return bodyTransform; }
    }

    private Transform Parent
    {
        get { return parent; }
        // The parent's position and scale are re-recorded only when the parent changes, so
        // ApplyParentTransform measures motion from the moment the player landed on it.
        set
        {
            if (parent != value)
            {
                parent = value;
                lastParentPosition = (value != null) ? parent.position : Vector3.zero;
                lastParentScale = (value != null) ? parent.lossyScale : Vector3.one;
            }
        }
    }

    private void Awake()
    {
        headTransform = transform.FindChild("UpperBody/Head");
        bodyTransform = transform.FindChild("UpperBody");
        values = gameObject.AddComponent<ProgrammableValues>();
    }

    private void Start()
    {
        // Unity gravity starts off. FixedUpdate turns it on only while airborne and uses
        // groundedForce, a tenth of gravity, to press the body down while standing.
        rigidbody.useGravity = false;
        groundedForce = Physics.gravity * 0.1F;

        //Get spawn data if it exists
        if (GameSave.Spawn.Exists && GameSave.Spawn.Value != string.Empty)
        {
            // A saved id that matches a registered portal sets Portal.LastUsedPortal, so
            // GetSavedData places the player at that portal instead of at the level spawn.
            if (Portal.SetLastUsedPortal(GameSave.Spawn.Value))
            {
                spawnData = Spawn.GetSavedData();
                ApplySpawnData();
            }

            else
            {
                // With an unknown id, the level anchor, if found, gives a spawn raised 0.48.
                // Without an anchor, the default spawn from GetSavedData is used.
                GameObject levelAnchor = GameObject.Find("Levels/Level?/Anchor");
                if (levelAnchor == null)
                {
                    spawnData = Spawn.GetSavedData();
                }

                else
                {
                    Transform tempLevelAnchor = levelAnchor.transform;
                    spawnData = new Spawn(tempLevelAnchor.position + Vector3.up * 0.48F, tempLevelAnchor.forward, Vector3.zero);
                }
                ApplySpawnData();
            }
        }
    }

    public void MouseUpdate(Vector2 delta)
    {
        Vector2 mDelta = delta;

        //Mouse inversion check
        if (MainCamera.InvertMouse)
        {
            mDelta.y = -mDelta.y;
        }

        //Set sensitivity
        float sensitivity = 20.0f + 260.0f * MainCamera.MouseSensitivity;

        //Move up and down
        float yRot = mDelta.y * 0.02f * sensitivity;
        // Sensitivity maps MouseSensitivity 0..1 to 20..280. At 0.5 the factor is 150, so a delta
        // of 1 turns 0.02 * 150 = 3 degrees.
        float xRot = mDelta.x * 0.02f * sensitivity;

        //Move left and right
        bodyTransform.rotation = Quaternion.AngleAxis(xRot, bodyTransform.up) * bodyTransform.rotation;
        // Yaw turns the body about its own up axis. Pitch turns only the head, about the body's
        // right axis, so pitch never tilts the body basis that FixedUpdate uses for movement.
        headTransform.rotation = Quaternion.AngleAxis(yRot, bodyTransform.right) * headTransform.rotation;

        // localEulerAngles.x comes back in 0..360, so one pitch direction reads 0..85 and the
        // other 360 down to 275. Anything in between is pulled to the nearer limit: 100 becomes 85
        // and 250 becomes 275.
        float clampedAngle = headTransform.localEulerAngles.x;

        if (clampedAngle > 85.0f && clampedAngle < 180.0f)
        {
            clampedAngle = 85.0f;
        }
        else if(clampedAngle < 275.0f && clampedAngle > 180.0f)
        {
            clampedAngle = 275.0f;
        }

        // Zeroing local y and z leaves the head turned only about its own x axis relative to the
        // body.
        headTransform.localEulerAngles = new Vector3(clampedAngle, 0.0f, 0.0f);
    }

    //Move the player the same as the parent body
    public void ApplyParentTransform()
    {
        if (Parent != null)
        {
            //Get the change in transform
            Vector3 parentChangePos = Parent.position - lastParentPosition;
            //Increase y pos by half the change in scale
            parentChangePos.y += (Parent.lossyScale.y - lastParentScale.y) * 0.5F;
            
            // Example: the parent rises 0.2 and its world y scale grows from 1 to 3, so the player
            // moves up 0.2 + 1 = 1.2. The reference values refresh only when something changed,
            // and RaycastCollision is reset because the player was moved outside physics.
            if (parentChangePos.magnitude > 0.0f)
            {
                //Apply change in transform to player transform
                transform.position += parentChangePos;
                lastParentPosition = Parent.position;
                lastParentScale = Parent.lossyScale;
                
                //Reset raycasts
                GetComponent<RaycastCollision>().reset();
            }
        }
    }

    private void ApplySpawnData()
    {
        if (spawnData != null)
        {
            transform.position = spawnData.position;
            bodyTransform.forward = spawnData.forward;
            headTransform.localEulerAngles = spawnData.rotation;

            // Ray state and velocity are cleared so nothing from before the jump carries over.
            // Gravity is switched on and the trigger flag cleared so the programmed values return
            // to normal walking.
            GetComponent<RaycastCollision>().reset();
            rigidbody.velocity = Vector3.zero;
            values.UseGravity = true;
            values.TargetTrigger = false;

            spawnData = null;
        }
    }

    private void FixedUpdate()
    {
        // Runs first so that a spawn queued since the last step is applied before movement and
        // grounding are measured.
        ApplySpawnData();

        //Move the player by that change
        lastFramePosition = transform.position;
        ApplyParentTransform();

        bool grounded = isGrounded();

        // mMovement is in body-local axes. With VR, the heading is instead the left-eye yaw plus
        // the body yaw, with pitch dropped, so walking follows where the head faces.
        Vector3 moveDirection = bodyTransform.TransformDirection(mMovement);

        if (MainCamera.Instance.UsingVR)
        {
            float xRot = 0.0F;
            Quaternion heading = Quaternion.Euler(xRot, OVRManager.display.GetEyePose(OVREye.Left).orientation.eulerAngles.y + bodyTransform.rotation.eulerAngles.y, 0.0F);
            Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, heading, Vector3.one);
            moveDirection = matrix.MultiplyPoint3x4(mMovement);
        }
        moveDirection *= mSpeed;

        // Only the difference from the current velocity is applied, clamped per world axis to plus
        // or minus mAcceleration. At rest with a target of 10 on x, each step adds 1. y is zeroed
        // so walking never cancels falling or jumping.
        Vector3 vel = moveDirection - rigidbody.velocity;
		vel.x = Mathf.Clamp(vel.x, -mAcceleration, mAcceleration);
		vel.z = Mathf.Clamp(vel.z, -mAcceleration, mAcceleration);
        vel.y = 0.0f;

        rigidbody.AddForce(vel, ForceMode.VelocityChange);

		if (grounded) 
		{
            // A jump needs both a ground hit and programmed gravity. It adds jump along the
            // player's up to the existing velocity.
            if (jumpButton && values.UseGravity)
			{
                Vector3 velocity = rigidbody.velocity;
				velocity += transform.up * jump;
                rigidbody.velocity = velocity;
			}
		}

		else
		{
			//Check if we've fallen off the map
			bool fallingToOblivion = true;

			// The player counts as falling off the map when no non-trigger collider within 100
			// units has its pivot below the player. This is checked only while not grounded.
			// Repeated calls during the effect are absorbed by the respawning guard.
			Collider[] colliders = Physics.OverlapSphere(transform.position, 100.0f);

			foreach (Collider collider in colliders)
			{
				if (!collider.isTrigger)
				{
					if (collider.transform.position.y < transform.position.y)
					{
						fallingToOblivion = false;
					}
				}

				if (!fallingToOblivion)
				{
					break;
				}
			}

			if (fallingToOblivion)
			{
				RespawnAtSafe();
			}
		}

        //Manually apply gravity to the player
        if (values.UseGravity)
        {
            // While grounded, Unity gravity is off and groundedForce presses down instead. The
            // flag is written only when it changes.
            if (rigidbody.useGravity == grounded)
            {
                rigidbody.useGravity = !grounded;
            }

            if (!rigidbody.useGravity)
            {
                rigidbody.AddForce(groundedForce, ForceMode.Acceleration);
            }
        }

        else
        {
            // When programmed gravity is switched off, vertical speed is zeroed once at the
            // switch, so the player stops falling.
            if (rigidbody.useGravity)
            {
                rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0.0f, rigidbody.velocity.z);
                rigidbody.useGravity = false;
            }
        }

        // A queued push is used once: it is cleared, then applied as an impulse. Volume is
        // magnitude * 0.002 clamped to 1, and pitch rises as the push weakens. A magnitude of 250
        // gives volume 0.5 and pitch 2; 500 or more gives volume 1 and pitch 1.
        if (values.TargetForce.magnitude > 0.0F)
        {
            Vector3 force = values.TargetForce;
            values.TargetForce = Vector3.zero;
            rigidbody.AddForce(force, ForceMode.Impulse);
            AudioManager.Instance.forceJump.Play(Mathf.Clamp01(force.magnitude * 0.002F), 1.0F + (1.0F - Mathf.Clamp01(force.magnitude * 0.002F)) * 2.0F);
        }

        // In trigger mode the player passes through solids, so raycast collision is turned off as
        // well.
        collider.isTrigger = values.TargetTrigger;
        GetComponent<RaycastCollision>().enabled = !values.TargetTrigger;

        // Per-step input is cleared so a jump press fires once, and onGround reflects only
        // contacts reported after this step.
        jumpButton = false;
        onGround = false;
    }

    public bool isMoving()
    {
        return mMovement.magnitude > 0;
    }

    /// <summary>
    /// Five rays start 0.975 below the pivot: the center and 0.5 toward front, back, right and
    /// left. Each reaches 0.05 down, so ground up to 1.025 below the pivot is found. Any
    /// non-trigger hit counts. If all rays miss, the collision-based onGround decides.
    /// </summary>
    public bool isGrounded()
	{
		float rayLength = 0.025F;
		float rayLengthPadding = rayLength * 2.0F;

		//Cube points
		Vector3 origin = transform.position - (transform.up * (1.0F - rayLength));

		Vector3[] points = new Vector3[]
		{
			//center
			origin,

			//Front
			origin + transform.forward * 0.5F,

			//Back
			origin - transform.forward * 0.5F,

			//Right
			origin + transform.right * 0.5F,

			//Left
			origin - transform.right* 0.5F
		};

		//Ray cast check for each point
		for (int i = 0; i < points.Length; ++i)
		{
			RaycastHit hit;

			//Is there a hit?
			if (Physics.Raycast(points[i], -transform.up, out hit, rayLengthPadding))
			{
				//Make sure it isn't a trigger before bailing
				if (!hit.collider.isTrigger)
				{
					return true;
				}
			}
		}

		return onGround;
	}

	private void OnCollisionEnter(Collision collision)
	{
        //Player is on top of something
        if (Mathf.Approximately(collision.contacts[0].normal.y, 1.0F))
        {
            Parent = collision.transform;
            onGround = true;
        }
	}

    private void OnCollisionStay(Collision collision)
    {
        //Player is on top of something
        if (Mathf.Approximately(collision.contacts[0].normal.y, 1.0F))
        {
            Parent = collision.transform;
            onGround = true;

            // A safe point is only saved when standing on something without ProgrammableValues,
            // which leaves out spawned, changeable objects.
            if (collision.contacts.Length > 0)
            {
                // The stored pose is what RespawnAtSafe restores: the position from the start of
                // the step, the head pitch and the body facing.
                if (Parent.GetComponent<ProgrammableValues>() == null)
                {
                    lastGroundedPosition = lastFramePosition;
                    lastGroundedRotation = headTransform.localEulerAngles;
                    lastGroundedForward = bodyTransform.forward;
                }
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.contacts.Length == 0)
        {
            return; //For some reason this happens where there are no contacts for a frame (coming out of a portal, etc)
        }

        //Player is on top of something
        if (Mathf.Approximately(collision.contacts[0].normal.y, 1.0F))
        {
            // Leaving a surface through an upward-facing contact drops the parent, so its later
            // motion no longer moves the player.
            Parent = null;
        }
    }

	/// <summary>
	/// These setters only store input. The next FixedUpdate reads it, and the jump flag is cleared
	/// there.
	/// </summary>
	public void Movement(Vector3 move)
    {
        mMovement = move;
	}

	public void Jump(bool jump)
	{
		jumpButton = jump;
	}

	//Respawn logic
	private class Spawn
	{
		/// <summary>
		/// Pose applied on respawn: world position, body forward, and head local Euler angles.
		/// </summary>
		public Vector3 position;
		public Vector3 forward;
		public Vector3 rotation;

		public Spawn(Vector3 pos, Vector3 fwd, Vector3 rot)
		{
			position = pos;
			forward = fwd;
			rotation = rot;
		}

		public static Spawn GetSavedData()
		{
            Vector3 pos = GameManager.Instance.Spawn.transform.position + Vector3.up * 0.48F;
            Vector3 fwd = GameManager.Instance.Spawn.transform.forward;

            // The level spawn is raised 0.48. After a portal has been used, the player is placed 2
            // units against the portal's forward and 1.48 lower, facing opposite the portal's
            // forward.
            if (Portal.LastUsedPortal != null)
            {
                pos = Portal.LastUsedPortal.position - Portal.LastUsedPortal.forward * 2.0F - Vector3.up * (0.5F + 0.98F);
                fwd = Portal.LastUsedPortal.forward * -1.0F;
            }

			return new Spawn(pos, fwd, Vector3.zero);
		}
	}
	
    /// <summary>
    /// Plays the screen effect in two halves of 0.25 s each: without VR a glitch effect, with VR
    /// both views fade. spawnData is set between the halves, so the move happens at the next
    /// FixedUpdate while the screen is hidden.
    /// </summary>
    private IEnumerator Respawning(Spawn data)
	{
		if (!respawning)
		{
			respawning = true;
			float time = 0.25F;
			AudioManager.Instance.respawn.Play();

			if (!MainCamera.Instance.UsingVR)
			{
				GlitchEffect glitch = MainCamera.Instance.View.GetComponent<GlitchEffect>();
				glitch.enabled = true;
				glitch.intensity = 1.0F;
                yield return new WaitForSeconds(time);
			}
			else
			{
                FadeOut[] fade = new FadeOut[2];

                fade[0] = MainCamera.Instance.View.GetComponent<FadeOut>();
                fade[1] = MainCamera.Instance.transform.FindChild("OVRCameraRig/LeftEyeAnchor").GetComponent<FadeOut>();

                foreach (FadeOut f in fade)
                {
                    f.enabled = true;
                }

				float t = 0;

				while(t < time)
				{
                    t += Time.deltaTime;

                    foreach (FadeOut f in fade)
                    {
                        // Fade falls at 5 per second, a change of 1.25 over the full 0.25 s.
                        f.Fade -= Time.deltaTime * (1.0F / time) * 1.25F;
                    }
					yield return new WaitForEndOfFrame();
				}
			}

			spawnData = data;

			if (!MainCamera.Instance.UsingVR)
			{
				yield return new WaitForSeconds(time);
				GlitchEffect glitch = MainCamera.Instance.View.GetComponent<GlitchEffect>();
				glitch.intensity = 0.0F;
				glitch.enabled = false;
			}

			else
			{
                FadeOut[] fade = new FadeOut[2];
                
                fade[0] = MainCamera.Instance.View.GetComponent<FadeOut>();
                fade[1] = MainCamera.Instance.transform.FindChild("OVRCameraRig/LeftEyeAnchor").GetComponent<FadeOut>();

				float t = 0;
				
				while(t < time)
				{
					t += Time.deltaTime;

                    foreach (FadeOut f in fade)
                    {
                        f.Fade += Time.deltaTime * (1.0F / time) * 1.25F;
                    }

					yield return new WaitForEndOfFrame();
				}

                // Fade is forced back to 1 and the components are disabled, so frame timing leaves
                // no partial fade.
                foreach (FadeOut f in fade)
                {
                    f.Fade = 1.0F;
                    f.enabled = false;
                }
			}

			respawning = false;
		}
	}

	/// <summary>
	/// Each public entry point builds a Spawn and runs the effect. A call made while an effect is
	/// running does nothing.
	/// </summary>
	public void RespawnAtSave()
	{
		StartCoroutine(Respawning(Spawn.GetSavedData()));
	}

	public void RespawnAt(Vector3 pos, Vector3 fwd)
	{
		StartCoroutine(Respawning(new Spawn(pos, fwd, Vector3.zero)));
	}
	
	public void RespawnAtSafe()
	{
		// Restores the pose last recorded by OnCollisionStay.
		Spawn spawn = new Spawn(lastGroundedPosition, lastGroundedForward, lastGroundedRotation);
        StartCoroutine(Respawning(spawn));
	}
}
