/*
 * Animates a spawned object's scale and applies its programmed state. Awake hooks PostExecution
 * into ProgrammableValues. On each execution that callback eases the scale toward the target,
 * copies the trigger flag, applies any queued impulse, sets kinematic mode and fades alpha. Grow
 * changes only TargetScale in timed steps, and Shrink also sets the scale itself. Finish starts a
 * 10 s countdown that shrinks and destroys the object, first setting deleting so that
 * PostExecution stops acting.
 */
using UnityEngine;
using System.Collections;

public class ProgrammableBullet : MonoBehaviour 
{
    /// <summary>
    /// Floor for the scale PostExecution applies: 0.05 while growing or shrinking, and 1 on every
    /// axis once grown.
    /// </summary>
    private Vector3 minScale = Vector3.one * 0.05F;
    private ProgrammableValues values;
    private bool deleting = false;
    private const float scaleInterval = 1.0F / 6.0F;

    private void Awake()
    {
        values = GetComponent<ProgrammableValues>();

        //Lack of ProgrammableValues on this is fine, but we do need this script, so add it here
        if (values == null)
        {
            values = gameObject.AddComponent<ProgrammableValues>();
        }
        values.SetPostExecutionDelegate(PostExecution);

        StartCoroutine(Grow());
    }

    private IEnumerator Grow()
    {
        // Starts at 0.05, then over three steps of 1/6 s lets x, z and y reach InitialScale one
        // axis at a time. The visible growth comes from PostExecution easing toward the target.
        values.TargetScale = minScale;
        transform.localScale = values.TargetScale;

        //X
        values.TargetScale = values.TargetScale.SetX(Mathf.Max(values.InitialScale.x, values.TargetScale.x));
        yield return new WaitForSeconds(scaleInterval);

        //Z
        values.TargetScale = values.TargetScale.SetZ(Mathf.Max(values.InitialScale.z, values.TargetScale.z));

        yield return new WaitForSeconds(scaleInterval);

        //Y
        values.TargetScale = values.TargetScale.SetY(Mathf.Max(values.InitialScale.y, values.TargetScale.y));

        yield return new WaitForSeconds(scaleInterval);

        //Only things allowed to touch min scale
        minScale = Vector3.one;
    }

    private IEnumerator Shrink()
    {
        minScale = Vector3.one * 0.05F;

        //Y
        values.TargetScale = values.TargetScale.SetY(minScale.y);
        yield return StartCoroutine(Scale(values.TargetScale, scaleInterval));

        //Z
        values.TargetScale = values.TargetScale.SetZ(minScale.z);
        yield return StartCoroutine(Scale(values.TargetScale, scaleInterval));

        //X
        values.TargetScale = values.TargetScale.SetX(minScale.x);
        yield return StartCoroutine(Scale(values.TargetScale, scaleInterval));

        //Kill time
        yield return StartCoroutine(Scale(values.TargetScale, 0.2F));

    }

    private IEnumerator Scale(Vector3 vec, float t)
    {
        float time = Time.time;

        while (Time.time - time < t)
        {
            // Closes 20% of the remaining gap each physics step, so about a third remains after 5
            // steps. The loop ends by elapsed time, not on reaching vec.
            transform.localScale = Vector3.Lerp(transform.localScale, vec, 0.2F);
            yield return new WaitForFixedUpdate();
        }
    }

    public void Finish()
    {
        StartCoroutine(Deleting());
    }

    private IEnumerator Deleting()
    {
        yield return new WaitForSeconds(10.0F);

        // Set before shrinking so PostExecution stops easing the scale back toward TargetScale.
        // RaycastCollision is removed first.
        deleting = true;
        RaycastCollision collision = GetComponent<RaycastCollision>();

        if (collision != null)
        {
            Object.Destroy(collision);
        }

        yield return StartCoroutine(Shrink());

        Object.Destroy(rigidbody);
        Object.Destroy(gameObject);
    }

    private void PostExecution()
    {
        if (!deleting)
        {
            GetComponent<OnCollisionInfo>().Reset();
            // With minScale at 1, a target of (0.5, 2, 2) is eased toward (1, 2, 2).
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.Max(minScale, values.TargetScale), 0.2F);
            collider.isTrigger = values.TargetTrigger;

            if (values.HitByRaycast)
            {
                values.HitByRaycast = false;
            }

            if (values.TargetForce.magnitude > 0.0F)
            {
                Vector3 force = values.TargetForce;
                values.TargetForce = Vector3.zero;
                rigidbody.AddForce(force, ForceMode.Impulse);
            }

            rigidbody.isKinematic = !values.UsePhysics;

            Color color = renderer.material.color;
            // Alpha eases 20% per execution toward 0.25 for a trigger and toward 1 otherwise. The
            // material color is written only when it changes.
            color.a = Mathf.Lerp(color.a, collider.isTrigger ? 0.25F : 1.0F, 0.2F);

            if (renderer.material.color != color)
            {
                renderer.material.color = color;
            }
        }
    }
}
