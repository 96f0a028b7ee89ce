/*
 * Drives a menu cursor that follows the mouse on a plane a fixed distance in front of the view
 * camera. It keeps a singleton and exposes the same cursor, ray and mouse-setting accessors as the
 * in-game camera. The cursor starts unlocked, and there is no physics raycast or mesh switching.
 * As with the in-game camera, the cursor is rescaled each physics step by its depth, so its
 * on-screen size stays steady.
 */
using UnityEngine;

public class MenuCamera : MonoBehaviour {

    #region Private

    static MenuCamera inst = null;

    #endregion

    #region Inspector

    public Transform cursor;
    public Camera view;
    public Mesh[] meshes;
    public bool vr;
    bool locked = true;
    bool show = true;
    float z = 0.575f;
    /// <summary>
    /// Distance in front of the camera of the plane the cursor slides on.
    /// </summary>
    public float cursorDist = 0.5f;


    #endregion

    #region Static

    /// <summary>
    /// The fallback search uses the object name "MainCamera", the same name the in-game camera
    /// looks for, and returns this component from it.
    /// </summary>
    public static MenuCamera Instance {
        get {
            if(inst != null) {
                return inst;
            }
            var maincameraObj = GameObject.Find("MainCamera");
            return maincameraObj != null ? maincameraObj.GetComponent<MenuCamera>() : null;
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

    public Ray ViewRay {
        get {
            var ray = new Ray();
            ray.origin = view.transform.position;
            ray.direction = (cursor.position - ray.origin).normalized;
            return ray;
        }
    }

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
        // Goes through the LockCursor setter, so the system cursor is unlocked as well; the local
        // field starts true and would otherwise pin the cursor.
        LockCursor = false;
        Screen.showCursor = false;
    }

    void FixedUpdate() {
        var mousePos = GamePad.Mouse;
        var ray = view.ScreenPointToRay(mousePos);
        var pDist = float.PositiveInfinity;
        // The cursor is placed where the mouse ray crosses a plane cursorDist ahead of the camera,
        // facing the camera's forward.
        var plane = new Plane(view.transform.forward, view.transform.position + view.transform.forward * cursorDist);
        plane.Raycast(ray, out pDist);
        cursor.position = ray.GetPoint(pDist);
        cursor.forward = view.transform.forward;
        // Only matters if something locks the cursor later; it is then pinned at depth z in front
        // of its parent.
        if(locked && !vr) {
            cursor.localPosition = Vector3.forward * z;
        }
        // The same depth-based scaling as the in-game camera, giving a constant apparent cursor
        // size.
        cursor.localScale = Scale * cursor.localPosition.z;
        cursor.renderer.enabled = ShowCursor;
    }

    #endregion

}
