// Stand-in for the Oculus SDK (OVRCameraRig, OVRManager, OVREye): a rig component and a headset whose
// eye pose has the identity orientation.
using UnityEngine;

public class OVRCameraRig : MonoBehaviour { }

public enum OVREye { Left, Right }

public struct OVRPose
{
	public Vector3 position;
	public Quaternion orientation;
}

public class OVRDisplay
{
	public OVRPose GetEyePose(OVREye eye)
	{
		return new OVRPose { position = Vector3.zero, orientation = Quaternion.identity };
	}
}

public static class OVRManager
{
	public static OVRDisplay display { get; } = new OVRDisplay();
}
