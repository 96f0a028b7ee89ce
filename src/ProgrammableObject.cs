using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ProgrammableObject is any spawnable
/// object from the application
/// </summary>
public class ProgrammableObject : RayGameObject
{
    /// <summary>
    /// This is built once from the first awakened object's mesh and then assigned to every
    /// ProgrammableObject.
    /// </summary>
    public static Mesh ObjectMesh { get; private set; } /// the shared non-indexed mesh used by every object

	public string scriptName = string.Empty;	/// the object layed out datum
	public NodeImpl[] inventory = new NodeImpl[0];	/// allow for full inventory
	public bool fullInventory = false;	/// is this object allowed to have completely random scripts
    public bool resetPosition = true;   /// reset the original position on new script
    public bool lockScale = false;


    private NodeContext screen; /// the object can have certain behaviours

    /// so we dont do obscene amounts work
    private static List<ProgrammableObject> Objects = new List<ProgrammableObject>();
    private bool canPlayScaleSfx = true;

    public bool Active { get; private set; } /// give us the ability to scale and change what other objects see

    /// expose the class to aassociated clases
    /// for touch gun use
    public NodeContext Screen
    {
        get { return screen; }
    }

    /// allows the class to the easily exposed from GUI
    public string Program { get; private set; }

	public void ApplyProgram(string name, NodeImpl[] functions)
	{
        /// prevent the instance where the sctipt data has not yet been loaded or restored ( on save data restore)
        if (name == string.Empty) return;

        Program = name;
		ScreenManager.Instance.Remove(transform);
		screen = ScreenManager.CreateScreen(transform, Program, functions);
        Active = true;
	}

    public void RemoveProgram()
    {
        Program = string.Empty;

        if (Active)
        {
            ScreenManager.Instance.Remove(transform);
            if (resetPosition)
            {
                values.TargetPosition = values.InitialPosition;   /// return to the original position
            }
            values.TargetScale = values.InitialScale;               /// return to the original scale
            values.TargetTrigger = values.InitiallyATrigger;        /// return to the original trigger state

            Active = false;
        }
    }

    void Awake()
    {
        // Every object awakened before a Start is collected, so that Start can swap all their
        // meshes in one pass.
        Objects.Add(this);

        /// load the glitch effect materials
        if (mats == null)
        {
            mats = new Material[] {
                Resources.Load("glitch_mat") as Material,
                Resources.Load("glitch_alpha_mat") as Material,
            };
        }

        if (ObjectMesh == null)
        {
            List<Vector3> vertexes = new List<Vector3>();
            List<Vector2> data = new List<Vector2>();
            List<Vector2> normals = new List<Vector2>();
            List<int> indices = new List<int>();

            // The source mesh must have a uv2 entry for every vertex its triangles use.
            Mesh mesh = GetComponent<MeshFilter>().mesh;

            /// go through every triangle
            for (int i = 0; i < mesh.triangles.Length; i += 3)
            {
                /// extract the original indices
                int a = mesh.triangles[i];
                int b = mesh.triangles[i + 1];
                int c = mesh.triangles[i + 2];

                /// add the triangles
                vertexes.Add(mesh.vertices[a]);
                vertexes.Add(mesh.vertices[b]);
                vertexes.Add(mesh.vertices[c]);

                float rand = Random.value;
                /// add the unique index and arbitrary  value
                data.Add(new Vector2(vertexes.Count - 3, rand));
                data.Add(new Vector2(vertexes.Count - 2, rand));
                data.Add(new Vector2(vertexes.Count - 1, rand));

                /// add the normals
                normals.Add(mesh.uv2[a]);
                normals.Add(mesh.uv2[b]);
                normals.Add(mesh.uv2[c]);

                /// fill a linear index array
                indices.Add(vertexes.Count - 3);
                indices.Add(vertexes.Count - 2);
                indices.Add(vertexes.Count - 1);
            }

            ObjectMesh = new Mesh();
            ObjectMesh.name = "CubeNoIndex";
            ObjectMesh.vertices = vertexes.ToArray();
            ObjectMesh.uv = data.ToArray();
            ObjectMesh.uv2 = normals.ToArray();
            ObjectMesh.triangles = indices.ToArray();
            // The vertices are unshared, so the recalculated normals are flat per face.
            ObjectMesh.RecalculateNormals();
        }

        /// set the values property
        this.values = GetComponent<ProgrammableValues>();
        if (this.values == null)
        {
            this.values = gameObject.AddComponent<ProgrammableValues>();
        }
    }

    /// the unique glitch effect per object
    private float noiseOffset;

    /// the shared glitch materials
    private int matId;
    private static Material[] mats = null;

    /// store the color for resets
    Color originalColor = Color.red;

    public override void Start()
    {
        base.Start();

        // This is a per-object offset into the Perlin noise, so objects glitch out of step with
        // each other.
        noiseOffset = Random.Range(-1f, 1f);

        // The first Start gives the shared mesh to every object collected so far and empties the
        // list. Objects awakened later are handled by the next Start.
        if (Objects.Count > 0)
        {
            /// reset every objects mesh and all materials
            foreach (ProgrammableObject obj in Objects)
            {
                obj.GetComponent<MeshFilter>().mesh = ObjectMesh;
            }

            /// clear the old list
            Objects.Clear();
        }

        /// Load the script on start, so we an unload scripts if we wish
        Program = scriptName;

        /// store for applyScript
        originalColor = Color.Lerp(GameColors.Red, GameColors.Pink, Random.value * 0.25f);
        originalColor.a = 1f;

        Active = Program != string.Empty;

        renderer.material.color = Active ? originalColor : GameColors.White;

        /// Create screen associated with inventory ( no inventory == all inventory )
        if (Active) screen = ScreenManager.CreateScreen(transform, scriptName, fullInventory ? null : inventory);

        // PostExecution then runs after each ScreenManager execution. Movement, scale and trigger
        // changes happen only there.
        values.SetPostExecutionDelegate(PostExecution);
    }

    void Update()
    {
        Paused = ScreenManager.AnyActive();
    }

    /// determines the state of being visible
    /// weither via render view or via portal
    bool visibleLastFrame = false;

    /// affects the running state of the object ( also whether it can be covertly touched/moved )
    bool inRange = false;

    void LateUpdate()
    {
        if (PlayerController.Exists)
        {
            /// determines whether it has an effect in the regular game
            bool visibleFromRegularView = MainCamera.Instance != null ? renderer.IsWithinFrustrum(MainCamera.Instance.View) : false;

            /// determines whether it has appeared in the portal area
            bool visibleFromPortal = Portal.ActiveView != null ? renderer.IsWithinFrustrum(Portal.ActiveView.camera) : false;

            /// so get some distance checks
            Vector3 PlayerPoint = PlayerController.Instance.transform.position;
            Vector3 MyPoint = collider.ClosestPointOnBounds(PlayerPoint);
            float distance = Vector3.Distance(MyPoint, PlayerPoint);

            /// so if we are out of range or inactive disable thevisual draw states
            if (distance > 100 || !Active)
            {
                visibleFromRegularView = false;
                visibleFromPortal = false;
            }

            /// so we are visible lets render the effect
            if (visibleFromRegularView || visibleFromPortal)
            {
                /// run a seperatefucntion for the glitch
                Glitch();
                visibleLastFrame = true;
            }
            else if (visibleLastFrame)
            {
                /// so we are not draqing we should disable the glitch state one frame before hiding
                renderer.material.SetVector("_Scale", Vector4.zero);
                visibleLastFrame = false;
            }

            /// determine the state via appication rules
            inRange = distance < 100;
            // The program runs while the player is within 100 units, or while its screen is open
            // for editing.
            screen.Running = inRange || ScreenManager.IsActive(screen);
        }
    }

    /// recieve this info from the Position values
    /// script ran after each level execution
    void PostExecution()
    {
        /// rests the values allowing them to change via on collision
        GetComponent<OnCollisionInfo>().Reset();

        /// the object will appear when scale is gained or lost
        Vector3 scale = Vector3.Lerp(
            transform.localScale,
            Vector3.Max(Vector3.one, values.TargetScale),
            lockScale ? 0f : 0.2f
        );

        /// attempting to limit the number of sounds

        if (transform.localScale != scale)
        {
            /// play the sounds
            if (canPlayScaleSfx)
            {
                // Growing or shrinking is decided by comparing magnitudes, not by axis.
                if (transform.localScale.magnitude < scale.magnitude)
                {
                    AudioManager.Instance.scaleUp.Play3d(collider);
                }
                else
                {
                    AudioManager.Instance.scaleDown.Play3d(collider);
                }

                canPlayScaleSfx = false;
            }
        }
        else
        {
            canPlayScaleSfx = true;
        }

        transform.SetLocalScale(scale);

        /// lerp the position
        transform.SetPosition(Vector3.Lerp(transform.position, values.TargetPosition, 0.2f));

        /// lerp the rotations
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(values.TargetRotation), 0.2f);

        /// if the state changes play a sound
        if (!collider.isTrigger && values.TargetTrigger)
        {
            AudioManager.Instance.disableCollisions.Play3d(collider);
        }

        if (collider.isTrigger && !values.TargetTrigger)
        {
            AudioManager.Instance.enableCollisions.Play3d(collider);
        }

        collider.isTrigger = values.TargetTrigger;

        /// rest values that need be
        if (values.HitByRaycast)
        {
            values.HitByRaycast = false;

            // A raycast hit kicks the glitch offset to 0.25. It then decays 20% per execution:
            // 0.25, 0.2, 0.16...
            magnitudeOffset = 0.25f;
        }

        /// will always revert the glicth events to be 0
        magnitudeOffset = Mathf.Lerp(magnitudeOffset, 0f, 0.2f);

        /// possibly allow for another glow
        Color al = renderer.material.color;
        float a = al.a;
        Color ca = Active ? originalColor : GameColors.White;
        al = Color.Lerp(al, ca, 0.2f);
        // Alpha heads toward 0.25 for triggers and 1 for solid objects, independent of the color
        // lerp.
        al.a = Mathf.Lerp(a, collider.isTrigger ? 0.25f : 1f, 0.2f);

        /// materials swap by substantial alpha differenec
        /// so we get one only when we need it
        int id = al.a < 0.95f ? 1 : 0;
        if (matId != id)
        {
            matId = id;
            renderer.material = mats[id];
        }

        renderer.SetMaterialColor(al);
	}

	float magnitudeOfGlitch;
	float magnitudeOffset;
    private ProgrammableValues values;

    /// do the glitcha part with shader values
        void Glitch()
    {
        // Noise below 0.75 is zeroed, so glitches come in short bursts rather than constantly.
        float rand1 = Mathf.PerlinNoise(noiseOffset * 10f, Time.time *6f);
        float rand2 = rand1 < 0.75f ? 0f : rand1;

        // No new glitch starts while any screen is open. The existing magnitude halves each frame
        // toward 0.
        float glitchDefinition = ScreenManager.AnyActive() ? 0f : Mathf.Max(0f, rand2);
        magnitudeOfGlitch = Mathf.Lerp(magnitudeOfGlitch, glitchDefinition, 0.5f);
        // For example, a magnitude of 0.8 with no offset gives 0.1. A localScale of (2,2,2) then
        // sends (0.2,0.2,0.2).
        float glitchScale = magnitudeOfGlitch * 0.125f + magnitudeOffset;

        /// reate the scale array
        Vector4 noise = Vector4.zero;
        noise.x = transform.localScale.x * glitchScale;
        noise.y = transform.localScale.y * glitchScale;
        noise.z = transform.localScale.z * glitchScale;

        /// send the scale array
        renderer.material.SetVector("_Scale", noise);

        renderer.material.SetFloat("_Noise", rand2);
    }

    public override void OnRayMouseOver()
    {
        // Alt-click opens the editor only for an object with a program whose screen is currently
        // running.
        if (Active && GamePad.AltClickKey && screen.Running)
        {
            ScreenManager.MakeActive(screen);
        }
    }
}
