/*
 * Stops a fast-moving rigidbody from skipping through colliders. Each Update compares its position
 * with last frame's; if the step is longer than the collider's smallest half-extent, it raycasts
 * along the step. On a non-trigger hit it snaps the body back to just short of the hit point.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RaycastCollision : MonoBehaviour
{
  const float kSkinWidth = 0.1f;

  public LayerMask layerMask;

  Vector3 mPrevPos = Vector3.zero;
  float mMinimumExtent;
  float mPartialExtent;
  float mSqrMinimumExtent;

  /// <summary>
  /// Pushes position away from the collider's nearest bounds point until it is extent away; for
  /// example, with extent 0.5 and the point 0.3 away, it moves 0.2 further out. A position inside
  /// the bounds gets itself as the closest point, so the direction is zero and nothing moves.
  /// </summary>
  public static Vector3 pushOutOfObject(Collider collider, Vector3 position, float extent)
  {
    if (collider == null)
    {
      Debug.Log("no collider attached to object");
      return position;
    }
    
    Vector3 closestPoint = collider.ClosestPointOnBounds(position);
    
    Vector3 direction = closestPoint - position;
    float distance = Vector3.Distance(closestPoint, position);
    
    float extentToOut = extent - distance;
    if (extentToOut > 0)
    {
      position -= direction.normalized * extentToOut;
    }

    return position;
  }

  void Awake()
  {
    mPrevPos = rigidbody.position;

    Vector3 extent = collider.bounds.extents;

    // Example: extents (0.5, 1, 0.25) give a minimum of 0.25, a partial extent of 0.225 (90%, from
    // kSkinWidth 0.1) and a squared minimum of 0.0625.
    mMinimumExtent = Mathf.Min(Mathf.Min(extent.x, extent.y), extent.z);
    mPartialExtent = mMinimumExtent * (1.0f - kSkinWidth);
    mSqrMinimumExtent = mMinimumExtent * mMinimumExtent;
  }

  /// <summary>
  /// Recaptures the current position and collider extents by rerunning Awake.
  /// </summary>
  public void reset()
  {
    Awake();
  }

  void Update()
  {
    Vector3 movementThisStep = rigidbody.position - mPrevPos;
    float movementSqrMagnitude = movementThisStep.sqrMagnitude;

    // Squared lengths are compared so the square root is only taken for steps long enough to need
    // a raycast.
    if (movementSqrMagnitude > mSqrMinimumExtent)
    {
      float movementMagnitude = Mathf.Sqrt(movementSqrMagnitude);
      RaycastHit hitInfo;
      // check for obstructions we might have missed
      if (Physics.Raycast(mPrevPos, movementThisStep, out hitInfo, movementMagnitude, layerMask.value))
        if (!hitInfo.collider.isTrigger)
          rigidbody.position = hitInfo.point - (movementThisStep / movementMagnitude) * mPartialExtent;
    }

    // Recorded after any correction, so the next step is measured from the corrected position.
    mPrevPos = rigidbody.position;
  }
}
