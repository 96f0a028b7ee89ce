using UnityEngine;

/// <summary>
/// Rotate object is appliend to many world particle systems
/// creating a certain kind of effect
/// </summary>
public class RotateObject : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        // The angle advances 20 degrees per second and wraps at 360. The yaw is applied on top of
        // a pitch of the same angle.
        float time = Mathf.Repeat(Time.time * 20f, 360f);
        transform.rotation = Quaternion.Euler(0, time, 0) * Quaternion.Euler(time, 0, 0);
    }
}
