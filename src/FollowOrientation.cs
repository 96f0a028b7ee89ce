using UnityEngine;

public class FollowOrientation : MonoBehaviour
{
  public Transform Follow
  {
    get;
    set;
  }

  void Start()
  {
    // Outside VR rotation is also copied just before culling, so it matches a camera that moved
    // after Update.
    if (!MainCamera.Instance.UsingVR)
      MainCamera.Instance.View.GetComponent<PreCull>().PreCullEvt += Update;
  }

  void Update()
  {
    if (Follow != null)
    {
      transform.rotation = Follow.rotation;
    }
  }
}
