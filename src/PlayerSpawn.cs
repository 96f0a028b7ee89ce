using UnityEngine;

public class PlayerSpawn : MonoBehaviour
{
    public Transform playerPrefab;
    public Transform cameraPrefab;
    public Transform altCamPrefab;

	/// <summary>
	/// The placeholder camera is replaced by the prefab chosen by the Rift setting, and the player
	/// is created above this marker.
	/// </summary>
	public void Spawn()
    {
        //Get main camera transform
        Transform cameraTransform = GameObject.Find("MainCamera").transform;

        //Get the correct prefab
        Transform pref = (GameSave.Rift.Value == 0) ? cameraPrefab : altCamPrefab;

        //Instantiate and set transform
        Transform cam = Instantiate(pref, cameraTransform.position, cameraTransform.rotation) as Transform;

        //Set name for consistency
        cam.name = "MainCamera";

        //Add cull 
        MainCamera.Instance.View.gameObject.AddComponent<PreCull>();

        //Destroy the temp camera
        Object.Destroy(cameraTransform.gameObject);

        //Same thing above, but for the player
        Transform player = Instantiate(playerPrefab, transform.position + Vector3.up * 0.48F, Quaternion.identity) as Transform;
        // Portals only react to a collider named "Player".
        player.name = "Player";

        //Follow objects
        cam.GetComponent<FollowObject>().Follow = player.FindChild("UpperBody/Head");

        FollowOrientation orientation = cam.GetComponentInChildren<FollowOrientation>();
        // Only the alternate camera prefab may have a body-orientation follower.
        if(orientation != null)
        {
            orientation.Follow = player.FindChild("UpperBody");
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0.0F, 0.749F, 1.0F, 0.5F);
        Gizmos.DrawWireCube(transform.position, transform.localScale);
    }
}
