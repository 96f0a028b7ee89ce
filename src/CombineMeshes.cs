// CombineMeshes.cs

using UnityEngine;


public class CombineMeshes : MonoBehaviour
{
	private void Awake()
	{
		// Includes inactive-free children only; each gets hidden after copying so nothing draws
		// twice.
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];

		for ( int i = 0; i < meshFilters.Length; i++ )
		{
			combine[i].mesh = meshFilters[i].sharedMesh;
			// World matrices, so combined vertices end up in world space.
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			meshFilters[i].gameObject.SetActive( false );
		}

		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes( combine );
		// The loop above hid this object too, as its own MeshFilter is among the children's.
		gameObject.SetActive( true );
	}
}
