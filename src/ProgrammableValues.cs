using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ProgrammableValues holds the target and initial transform values
/// of an object that its program changes, and hands them back
/// after each program execution
/// </summary>
public class ProgrammableValues : MonoBehaviour
{
    public StaticId Id { get; private set; }

    public Vector3 TargetScale { get; set; }
    public Vector3 TargetPosition { get; set; }
    public Vector3 TargetRotation { get; set; }
    public Vector3 TargetForce { get; set; }
    public bool TargetTrigger { get; set; }

    public Vector3 InitialPosition { get; private set; }
    public Vector3 InitialRotation { get; private set; }
    public Vector3 InitialScale { get; private set; }
    public bool InitiallyATrigger { get; private set; }

    public bool HitByRaycast { get; set; }
    public bool UseGravity { get; set; }
    public bool UsePhysics { get; set; }

    private static bool loaded = false;
    private static Dictionary<int, ProgrammableValues> instances = new Dictionary<int, ProgrammableValues>();
    /// <summary>
    /// An id that was never registered returns null.
    /// </summary>
    public static ProgrammableValues FindInstance(int id)
    {
        return instances.ContainsKey(id) ? instances[id] : null;
    }

    void Awake()
    {
        this.Id = GetComponent<StaticId>();
        if (this.Id != null)
        {
            // StaticId's Awake is called directly because Unity does not order Awake between
            // components on one object. Id must be ready before it is used as a key.
            this.Id.Awake();
            // Add throws if two objects share the same Id.
            ProgrammableValues.instances.Add(this.Id.Id, this);
        }

        // Targets and initials come from the same snapshot. Until a program changes them,
        // PostExecution holds the object where it started.
        TargetScale = transform.localScale;
        TargetPosition = transform.position;
        TargetRotation = transform.eulerAngles;
        TargetForce = Vector3.zero;
        TargetTrigger = collider != null ? collider.isTrigger : false;

        InitialPosition = transform.position;
        InitialRotation = transform.eulerAngles;
        InitialScale = transform.localScale;
        InitiallyATrigger = collider != null ? collider.isTrigger : false;
        HitByRaycast = false;
        UseGravity = true;
        // With no rigidbody, UsePhysics is false.
        UsePhysics = rigidbody != null ? !rigidbody.isKinematic : false;
    }

    void ExitLevel()
    {
        // The registry is emptied on level exit. loaded is reset so the next level's first Start
        // subscribes again.
        loaded = false;
        ProgrammableValues.instances.Clear();
    }

    void Start()
    {
        if (!ProgrammableValues.loaded)
        {
            GameManager.Instance.ExitLevel += ExitLevel;
            ProgrammableValues.loaded = true;
        }
    }

    /// the object may be frequently removed from the game
    /// we want to stop values after the script has executed
    /// but before post execution values are sent back in
    /// so when there is no point to recieving post executed
    /// do not apply a remove from ScreenManager
    void OnDestroy()
    {
        // Unsubscribing keeps ScreenManager from calling into a destroyed object.
        if (PostExecutionDelegate != null)
        {
            ScreenManager.Instance.PostExecution -= PostExecutionDelegate;
        }
    }

    private System.Action PostExecutionDelegate;

    /// <summary>
    /// At most one delegate per component is subscribed. Repeated calls replace it instead of
    /// stacking.
    /// </summary>
    public void SetPostExecutionDelegate(System.Action del)
    {
        /// remove the previous and add the newest delegate
        if (PostExecutionDelegate != null)
        {
            ScreenManager.Instance.PostExecution -= PostExecutionDelegate;
        }
        ScreenManager.Instance.PostExecution += del;

        PostExecutionDelegate = del;
    }
}
