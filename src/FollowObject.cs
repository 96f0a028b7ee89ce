/*
 * Copies the Follow transform's position and rotation every Update. Outside VR it also runs Update
 * from the view camera's PreCull event, so the copy is refreshed again right before that camera
 * renders.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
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
    // In VR preCull is never assigned, so there is nothing to detach.
    if (preCull != null)
      preCull.PreCullEvt -= Update;
  }

  void Update()
  {
    if (Follow != null)
    {
      transform.rotation = Follow.rotation;
      transform.position = Follow.position;
    }
  }
}
