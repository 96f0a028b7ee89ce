/*
 * Links pairs of portals. Each portal has a child View camera that is placed at its partner to
 * mirror the main camera, and it teleports the player who walks through its trigger. Portals
 * register in a static dictionary keyed by an id built from their hierarchy, and the save and
 * respawn code use that id to find the last used portal. LateUpdate swaps the near or far
 * material, repositions the partner's view and calls Cull, which also runs each physics step and
 * turns a view on only while a portal linking to it is close and visible. A static delay shared by
 * all portals blocks a second teleport right after one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Portal : MonoBehaviour
{
	public Portal other;
    public float activationDistance = 50.0F;
    public bool isSavePoint = true;

    private bool isActive = false;
    private Transform otherView;
    private int matId;
    /// <summary>
    /// Portals whose other is this one. This portal's View is needed only while one of them is
    /// active.
    /// </summary>
    private List<Portal> ins = new List<Portal>();
    private string thisId = string.Empty;

    public List<Portal> Ins
    {
        get { return ins; }
    }

    public Transform View { get; set; }

    public Portal Other
    {
        // Leaves the old partner's Ins list before linking, so the old partner stops counting this
        // portal.
        set
        {
            if (otherView != null)
            {
                other.Ins.Remove(this);
            }

            other = value;
            otherView = other.View;
            other.Ins.Add(this);
        }
    }

    public static Transform LastUsedPortal { get; private set; }

    public static Transform ActiveView
    {
        get
        {
            //Search for the active portal
            foreach (var kv in portals)
            {
                if (kv.Value.Active)
                {
                    return kv.Value.View;
                }
            }
            return null;
        }
    }

    public bool Active
    {
        get { return isActive; }
        set { isActive = value; }
    }

    public string Id
    {
        get { return thisId; }
    }

    private string GetId()
    {
        string id = string.Empty;

        // Walking up to the root, each name is prepended unless it contains "Part" or is "Levels".
        // Levels/Level1/Part2/Entry0 gives "_Level1_Entry0", and cutting the first character
        // leaves "Level1_Entry0".
        for (Transform trans = transform; trans != null; trans = trans.parent)
        {
            if (!trans.name.Contains("Part") && trans.name != "Levels")
            {
                id = id.Insert(0, "_" + trans.name);
            }
        }

        return id.Substring(1); //Getting rid of the annoying underscore at the beginning
    }

    private static bool loaded = false;
    private static Dictionary<string, Portal> portals = new Dictionary<string, Portal>();
    private static Texture2D[] imgs = null;
    private static Material[] mats = null;
    /// <summary>
    /// Teleport cooldown shared by every portal. A teleport sets it to 1, LateUpdate lowers it, and
    /// OnTriggerEnter acts only when it is exactly 0.
    /// </summary>
    private static float delay = 0.0F;

    /// <summary>
    /// Returns false and leaves LastUsedPortal unchanged for an id that no portal registered.
    /// </summary>
    public static bool SetLastUsedPortal(string id)
    {
        if (portals.ContainsKey(id))
        {
            LastUsedPortal = portals[id].transform;
            return true;
        }

        else
        {
            Debug.Log("invalid portal: " + id);
            return false;
        }
    }

    /// <summary>
    /// Subscribed to GameManager.ExitLevel by the first portal to start. Clearing loaded and the
    /// registry lets the next level's portals register and subscribe again.
    /// </summary>
    private void ExitLevel()
    {
        loaded = false;
        portals.Clear();
    }

    private void Awake()
    {
        gameObject.AddComponent<AudioSource>();

        // The view camera and both eye anchors render the skybox. The view stays off until Cull
        // turns it on.
        View = transform.FindChild("View");
        View.gameObject.AddComponent<RenderSkybox>();
        View.FindChild("LeftEyeAnchor").gameObject.AddComponent<RenderSkybox>();
        View.FindChild("RightEyeAnchor").gameObject.AddComponent<RenderSkybox>();
        View.gameObject.SetActive(false);

        //Load the glitch images
        if (imgs == null)
        {
            // Loaded once for all portals: images glitch_img00 to glitch_img14, then the near and
            // far materials indexed by matId.
            imgs = new Texture2D[15];

            for (int i = 0; i < imgs.Length; ++i)
            {
                string name = (i < 10) ? "0" + i : i.ToString();
                imgs[i] = Resources.Load("glitch_img" + name) as Texture2D;
            }

            mats = new Material[2];
            mats[0] = Resources.Load("portal_mat") as Material;
            mats[1] = Resources.Load("portal_off_mat") as Material;
        }

        //Assign an id to this portal for saving progress
        if (name.Contains("Entry") || name.Contains("Exit"))
        {
            //Name's good, so create the id
            thisId = GetId();

            //Make sure it's unique
            if (portals.ContainsKey(thisId))
            {
                // A duplicate id is logged and not registered, so lookups by that id find the
                // portal that registered first.
                Debug.LogError("Scene cannot contain two portals with the same id: " + thisId, transform.parent);
            }

            else
            {
                portals.Add(thisId, this);
            }
        }

        else
        {
            Debug.LogError("Portal names must be in the format \"Entry/Exit + uint\"", transform);
        }
    }

	private void Start()
	{
        //Tell the game manager to setup the portals on exit
        if (!loaded)
        {
            GameManager.Instance.ExitLevel += ExitLevel;
            loaded = true;
        }

		if (other == null)
		{
			Debug.LogError("Portal: " + name + " is not connected to another portal", transform);
		}
		if (otherView == null)
		{
            // Links to the partner set in the inspector, unless the Other setter already made the
            // link.
            otherView = other.View;
            other.Ins.Add(this);
		}

		StartCoroutine(Glitch());
	}

	private IEnumerator Glitch()
	{
		while (true) 
		{
			yield return new WaitForSeconds(0.06F);
			if (matId == 0)
			{
				// Runs every 0.06 s but changes the material only while the near material is
				// shown. The texture index advances every 0.08 s and wraps over the 15 images;
				// Time.time 1.0 gives index 12.
				renderer.material.SetFloat("_CutOff", Random.Range(0.5F, 1.0F));
				float rate = 0.08F;
				int id = (int)(Time.time / rate) % imgs.Length;
				renderer.material.mainTexture = imgs[id];
			}
		}
	}

	private void LateUpdate()
	{
        //Fade out
        delay -= Time.deltaTime * 8.0F;
        // Clamping holds delay at exactly 0 once it has run down, which is the value
        // OnTriggerEnter checks for.
        delay = Mathf.Clamp01(delay);

        if (PlayerController.Exists)
        {
            bool vrOn = MainCamera.Instance.UsingVR;

            //Enable and disable based on VR settings
            View.camera.enabled = !vrOn;
            // With VR, the eye anchors render instead of the single view camera.
            View.GetComponent<OVRCameraRig>().enabled = vrOn;
            View.FindChild("LeftEyeAnchor").gameObject.SetActive(vrOn);
            View.FindChild("RightEyeAnchor").gameObject.SetActive(vrOn);
        }

		//Fade controll
		float dist = PlayerController.Exists ? 
            Vector3.Distance(transform.position, PlayerController.Instance.transform.position) : 
            Mathf.Infinity;

        // Material 0 is used within activationDistance, material 1 beyond it or when there is no
        // player. It is reassigned only when it changes.
        int id = (dist < activationDistance) ? 0 : 1;

        if (matId != id)
        {
            matId = id;
            renderer.material = mats[id];
        }

        AdjustView();
        Cull();
	}

    private void AdjustView()
    {
        if (Active)
        {
            // Puts the partner's view camera where the main camera would be if it stood at the
            // partner. With VR, only the main camera's yaw is used.
            otherView.position = GetPortalPosition(MainCamera.Instance.View.transform.position);
            otherView.rotation = GetPortalRotation(
                MainCamera.Instance.UsingVR ?
                Quaternion.Euler(new Vector3(0.0F, MainCamera.Instance.transform.rotation.eulerAngles.y, 0.0F)) : 
                MainCamera.Instance.View.transform.rotation);
        }
    }

	private Vector3 GetPortalPosition(Vector3 position)
	{
		// Position the sky camera 
		// First flip it 180 degrees
        Quaternion rotation = Quaternion.AngleAxis(180, Vector3.up);
        // Net effect: the offset from this portal is turned 180 degrees about up and applied at
        // the partner. A point 1 unit along this portal's forward lands 1 unit against the
        // partner's forward.
        Matrix4x4 matrixA = Matrix4x4.TRS(transform.position, transform.rotation * rotation, Vector3.one).inverse;
        Matrix4x4 matrixB = Matrix4x4.TRS(other.transform.position, other.transform.rotation * rotation, Vector3.one);
        Vector3 inversePos = matrixA.MultiplyPoint3x4(position);

        // Position the sky camera based on the inverse pos 
        // Transform inversePos into the space of B, then turn it around
		Vector3 transformed = matrixB.MultiplyPoint3x4(new Vector3(-inversePos.x, inversePos.y, -inversePos.z));
        
        return transformed;
	}
	
	private Quaternion ToOtherRotation()
	{
		// Yaw only: the turn from this forward to the partner's forward, plus a half turn. Two
		// portals facing the same way give 180.
		Quaternion rot = Quaternion.FromToRotation(transform.forward, other.transform.forward) * Quaternion.AngleAxis(180.0F, Vector3.up);

		return Quaternion.Euler(0.0F, rot.eulerAngles.y, 0.0F);
	}

	private Quaternion GetPortalRotation(Quaternion rotation)
	{
		return ToOtherRotation() * rotation;
	}

	private Vector3 GetPortalDirection(Vector3 direction)
	{
		return ToOtherRotation() * direction;
	}

	private void FixedUpdate()
	{
		Cull();
	}

    public void Cull(bool calledFromOther = false)
    {
        if (PlayerController.Exists)
        {
            float distance = Vector3.Distance(transform.position, PlayerController.Instance.transform.position);
            bool inFrustrum = renderer.IsWithinFrustrum(MainCamera.Instance.View);

            // Active needs the player within activationDistance and this renderer inside the main
            // camera's frustum.
            Active = distance < activationDistance && inFrustrum;
        }
        else
        {
            Active = false;
        }

        if (Active && other != this && !calledFromOther)
        {
            // An active portal refreshes its partner in the same call. calledFromOther stops the
            // partner from calling back.
            other.Cull(true);
        }

        bool active = false;

        // This View is what portals linked here look through, so it is on only while one of them
        // is active.
        foreach (Portal p in Ins)
        {
            if (p.Active)
            {
                active = true;
                break;
            }
        }

        GameObject g = View.gameObject;

        if (g.activeSelf != active)
        {
            g.SetActive(active);
        }
    }

	private void OnTriggerEnter(Collider col)
	{
		if (col.name == "Player" && delay == 0.0F)
		{
            // moveDir is negative when the velocity points along this portal's forward, and only
            // that direction teleports.
            float moveDir = Vector3.Dot(-transform.forward, col.rigidbody.velocity.normalized);

            //Transport if the player is moving into the portal
            if (moveDir < 0)
            {
                col.transform.position = GetPortalPosition(col.transform.position);
                col.transform.rotation = GetPortalRotation(col.transform.rotation);
                // Position, rotation and velocity are all mapped into the partner's frame, and
                // raycast collision is reset after the move.
                col.rigidbody.velocity = GetPortalDirection(col.rigidbody.velocity);
                col.GetComponent<RaycastCollision>().reset();
                LastUsedPortal = other.transform;

                if (other.isSavePoint)
                {
                    GameSave.Spawn.Value = other.Id;
                }

                // The cooldown stops the destination's trigger from sending the player straight
                // back.
                delay = 1.0F;
                AudioManager.Instance.walkThroughPortal.Play();
            }
		}
	}

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0.0F, 0.749F, 1.0F, 0.2F);
        Gizmos.DrawWireSphere(transform.position, activationDistance);
    }
}
