using UnityEngine;

public class FollowObject : MonoBehaviour
{
  public Transform Follow
  {
    get;
    set;
  }

  void Start()
  {
    if (!MainCamera.Instance.UsingVR)
      MainCamera.Instance.View.GetComponent<PreCull>().PreCullEvt += Update;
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
