using UnityEngine;

/// <summary>
/// Programmable Gun is fired with the primary button
/// and runs its program on the object it hits
/// </summary>
public class ProgrammableGun : MonoBehaviour
{
    /// <summary>
    /// Awake replaces this with every layer except "Triggers", so the shot passes through trigger
    /// volumes.
    /// </summary>
    public LayerMask mask = 0;  /// the programs layermask
    private Transform gun;      /// the gun transform the ray is cast from
    private bool shootButton;   /// is updates from the GUI
    private bool openButton;    /// is updated from the GUI
    private NodeContext screen; /// the screen

    public bool WasFired()
    {
        return shootButton;
    }

    public bool WasAltFired()
    {
        return false;
    }

    //used by the HUD
    public string Program { get; private set; }

    public bool IsInEdit
    {
        /// IsActive checks whether this gun has a script applied
        /// screen State determines whether it is hving directly being edited
        get { return IsActive && ScreenManager.IsActive(screen); }
    }

    public bool IsActive { get; private set; }

    public void ApplyProgram(string name, NodeImpl[] functions)
    {
        /// prevent the instance where the sctipt data has not yet been loaded or restored ( on save data restore)
        if (name == string.Empty) return;

        /// play the charge animation
        MainCamera.Instance.transform.FindChild("GunAvatar").GetComponent<GunAvatar>().PlayRippAnimation();

        Program = name;
        // The old screen on the gun transform is removed first, so the gun only ever holds one
        // screen.
        ScreenManager.Instance.Remove(gun);
        screen = ScreenManager.CreateScreen(gun, Program, functions);
        IsActive = true;
    }

    public void RemoveProgram()
    {
        if (Program != string.Empty && IsActive)
        {
            /// play the charge animation
            MainCamera.Instance.transform.FindChild("GunAvatar").GetComponent<GunAvatar>().PlayRippAnimation();

            ScreenManager.Instance.Remove(gun);
            Program = string.Empty;
            IsActive = false;
        }
    }

    void Awake()
    {
        Program = string.Empty;
        IsActive = false;
        renderer.material.color = GameColors.White;
        mask = ~(1 << LayerMask.NameToLayer("Triggers"));
    }

    void Start()
    {
        Transform camera = MainCamera.Instance.transform;
        gun = camera.FindChild("Gun");
    }

    void Update()
    {
        /// a requested screen if overrided by other states
        if (!ScreenManager.AnyActive() && openButton && IsActive)
        {
            ScreenManager.MakeActive(screen);
        }

        // openButton is a one-frame request. It is cleared whether or not it was used.
        openButton = false;
    }

    void FixedUpdate()
    {
        Color color = renderer.material.color;
        // The color moves 20% of the remaining distance each fixed step. Going from white to red,
        // it is about 89% there after 10 steps.
        color = Color.Lerp(color, IsActive ? GameColors.Red : GameColors.White, 0.2f);
        renderer.material.color = color;

        if (shootButton && IsActive)
        {
            AudioManager.Instance.fireGun.Play();
            float maxDistance = 100f;

            /// the raycast priority goes by what is closest
            RaycastHit hit;
            if (Physics.Raycast(gun.position, gun.forward, out hit, maxDistance, mask))
            {
                // Hit is set only while screen.Run executes, so the program sees the object hit.
                // It must be set before Run and cleared after.
                HitObjectImpl.Hit = hit.collider.transform;
                screen.Run();
                HitObjectImpl.Hit = null;
            }
        }
        
        // FirePrimary sets this flag and it is consumed here. One press gives at most one shot,
        // however many fixed steps run.
        shootButton = false;
    }

    public void FirePrimary()
    {
        /// animate the trigger pull
        if (IsActive)
        {
            MainCamera.Instance.transform.FindChild("GunAvatar").GetComponent<GunAvatar>().PlayFireAnimation();
            shootButton = true;
        }
    }

    public void OpenProgram()
    {
        openButton = true;
    }
}
