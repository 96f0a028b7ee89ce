/*
 * Same scheme as following a full pose, but only rotation is copied from Follow, in Update and,
 * outside VR, again on the view camera's PreCull event.
 */
using UnityEngine;

public class FollowOrientation : MonoBehaviour
{
  public Transform Follow
  {
    get;
    set;
  }

  PreCull preCull;

  void Start()
  {
    if (!MainCamera.Instance.UsingVR)
    {
      preCull = MainCamera.Instance.View.GetComponent<PreCull>();
      preCull.PreCullEvt += Update;
    }
  }

  void OnDestroy()
  {
    if (preCull != null)
      preCull.PreCullEvt -= Update;
  }

  void Update()
  {
    if (Follow != null)
    {
      transform.rotation = Follow.rotation;
    }
  }
}
