/*
 * Places a 3D cursor every physics step and exposes it, plus the ray from the camera to it, as the
 * shared aiming point for other components. When the cursor is locked the ray comes from the child
 * named Gun; otherwise it comes from the mouse position through the view camera. The cursor sits
 * where that ray first hits geometry, or on fallback planes in front of the camera. It is scaled
 * by its depth so it keeps a steady on-screen size. Mouse inversion and sensitivity live in
 * GameSave and are only wrapped here.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour {

    #region Private

    /// <summary>
    /// Set in Awake; until then Instance falls back to a scene search.
    /// </summary>
    static MainCamera inst = null;

    #endregion

    #region Inspector

    public Transform cursor;
    public Camera view;
    public Mesh[] meshes;
    public bool vr;
    bool locked = true;
    bool show = true;
    float z = 0.575f;

    #endregion

    #region Static

    /// <summary>
    /// Before Awake has run, this finds the object named "MainCamera" and returns its component, or
    /// null if no such object exists.
    /// </summary>
    public static MainCamera Instance {
        get {
            if(inst != null) {
                return inst;
            }
            var maincameraObj = GameObject.Find("MainCamera");
            return maincameraObj != null ? maincameraObj.GetComponent<MainCamera>() : null;
        }
    }

    #endregion

    #region Properties

    public Transform Cursor {
        get {
            return cursor;
        }
    }

    public static bool InvertMouse {
        get {
            return GameSave.InvertMouse.Value == 1;
        }
        set {
            GameSave.InvertMouse.Value = value ? 1 : 0;
        }
    }

    /// <summary>
    /// The stored value is clamped to 0..1. At or below 0.5 it is returned as is; above 0.5 it
    /// grows exponentially, so 0.9 gives exp(1.0), about 2.72, and 1.0 gives exp(1.25), about 3.49.
    /// </summary>
    public static float MouseSensitivity {
        get {
            float sensitivity = GameSave.Sensitivity.Value;
            return (sensitivity > 0.5f) ? Mathf.Exp((sensitivity - 0.5f) * 2.5f) : sensitivity;
        }
        set {
            var val = Mathf.Clamp01(value);
            GameSave.Sensitivity.Value = val;
        }
    }

    public bool CanPan {
        get;
        set;
    }

    /// <summary>
    /// Also applies the lock to the system cursor; locking always clears CanPan.
    /// </summary>
    public bool LockCursor {
        get { return locked; }
        set {
            locked = value;
            Screen.lockCursor = value;
            if(locked) {
                CanPan = false;
            }
        }
    }

    public bool ShowCursor {
        get { return show; }
        set { show = value; }
    }

    public Camera View {
        get {
            return view;
        }
    }

    public bool UsingVR {
        get {
            return vr;
        }
    }

    /// <summary>
    /// Points from the view camera toward the cursor's current world position, so it lags by
    /// however recently FixedUpdate placed the cursor.
    /// </summary>
    public Ray ViewRay {
        get {
            var ray = new Ray();
            ray.origin = view.transform.position;
            ray.direction = (cursor.position - ray.origin).normalized;
            return ray;
        }
    }

    /// <summary>
    /// Size per unit of depth: 24 / Screen.height, doubled in VR. At 1080 px and depth 0.575 that
    /// is about 0.0128. The z scale stays 1.
    /// </summary>
    Vector3 Scale {
        get {
            var v = Vector3.one * 24.0f * (1.0f / Screen.height) * (vr ? 2.0f : 1.0f);
            v.z = 1.0f;
            return v;
        }
    }

    #endregion

    #region Messages

    void Awake() {
        inst = this;
    }

    void Start() {
        cursor.localScale = Scale * z;
        Screen.lockCursor = true; 
        Screen.showCursor = false;
    }

    void FixedUpdate() {
        var mousePos = GamePad.Mouse;
        // In VR the mouse x is shifted right by a quarter of the screen width before being cast.
        if(vr) {
            mousePos.x += Screen.width * 0.25f;
        }
        // Locked aiming follows the Gun child's forward axis; unlocked aiming follows the mouse
        // through the view camera.
        var ray = locked ? new Ray(transform.FindChild("Gun").position, transform.FindChild("Gun").forward) : view.ScreenPointToRay(mousePos);
        var pDist = float.PositiveInfinity;
        RaycastHit hit;
        // The depth is the first physics hit at any range; with no hit it falls back to a plane 5
        // units in front of the camera.
        if(Physics.Raycast(ray, out hit, pDist)) {
            pDist = hit.distance;
        } else {
            var plane = new Plane(view.transform.forward, view.transform.position + view.transform.forward * 5.0f);
            plane.Raycast(ray, out pDist);
        }
        // These overrides replace the hit depth: in VR with a screen open and the point farther
        // than 0.5, the cursor moves onto a plane 0.215 ahead; when paused, onto a plane 0.2
        // ahead.
        if(vr && ScreenManager.AnyActive() && pDist > 0.5f) {
            var plane = new Plane(view.transform.forward, view.transform.position + view.transform.forward * 0.215f);
            plane.Raycast(ray, out pDist);
        } else if(GameManager.Instance.Paused) {
            var plane = new Plane(view.transform.forward, view.transform.position + view.transform.forward * 0.2f);
            plane.Raycast(ray, out pDist);
        }
        cursor.position = ray.GetPoint(pDist);
        cursor.forward = view.transform.forward;
        // Locked on a flat display, the cursor is pinned at depth z along its parent's forward
        // axis, whatever the ray hit.
        if(locked && !vr) {
            cursor.localPosition = Vector3.forward * z;
        }
        // meshes needs at least three entries: 1 when locked, 2 when panning is allowed, otherwise
        // 0.
        var meshIndex = locked ? 1 : (CanPan ? 2 : 0);
        cursor.GetComponent<MeshFilter>().mesh = meshes[meshIndex];
        // Scaling by local depth keeps the cursor the same apparent size whether it is near or
        // far.
        cursor.localScale = Scale * cursor.localPosition.z;
        cursor.renderer.enabled = ShowCursor;
    }

    #endregion

}
