// OnCollisionInfo.cs

using UnityEngine;


/// <summary>
/// Tracks contact with objects carrying ProgrammableValues. It records the last such object touched
/// or overlapped, the impact force, an axis-snapped contact normal and a contact count. Has and the
/// stored force stay alive for 0.125 seconds after contact. Reset decays them by one fixed timestep
/// per call and clears the object, normal and count.
/// </summary>
public class OnCollisionInfo : MonoBehaviour
{
	private const float time = 0.125f;
	private Transform otherObject;
	private float has;
	private float force;

	public Transform What { get { return otherObject; } }
	public int Count { get; private set; }
	public bool Has { get { return has > 0.0f; } }
	public float Force { get; private set; }
	public Vector3 Normal { get; private set; }

	public void Reset()
	{
		has -= Time.fixedDeltaTime;
		has = Mathf.Clamp01( has );
		force -= Time.fixedDeltaTime;
		force = Mathf.Clamp01( force );
		otherObject = null;
		Count = 0;

		// Force is held until 0.125 s after the last impact, then cleared.
		if ( force == 0.0f )
			Force = 0.0f;

		Normal = Vector3.zero;
	}

	private float GetForce( Collision other )
	{
		Vector3 velocity = other.relativeVelocity;
		Vector3 normal = other.contacts[ 0 ].normal;
		// Only the approach speed along the first contact normal counts; separating contacts give
		// 0.
		return Mathf.Max( Vector3.Dot( velocity, normal ), 0 );
	}

	private Vector3 GetNormal( Collision other )
	{
		Vector3 normal = other.contacts[ 0 ].normal;

		// Snaps the normal to its largest axis, so (0.2, -0.9, 0.3) becomes (0, -1, 0).
		int maxi = 0;
		for ( int i = 1; i < 3; i++ )
			if ( Mathf.Abs( normal[ i ] ) > Mathf.Abs( normal[ maxi ] ) )
				maxi = i;

		Vector3 result = Vector3.zero;
		result[ maxi ] = 1.0f * Mathf.Sign( normal[ maxi ] );

		return result;
	}

	private void SetOther( Collider collider )
	{
		ProgrammableValues values = collider.GetComponent<ProgrammableValues>();

		if ( values != null )
		{
			otherObject = collider.transform;
			has = time;
		}
	}

	private void OnTriggerEnter( Collider collider )
	{
		SetOther( collider );
	}

	private void OnTriggerStay( Collider collider )
	{
		SetOther( collider );
	}

	private void OnCollisionEnter( Collision other )
	{
		SetOther( other.collider );
		Force = GetForce( other );
		force = time;
		Normal = GetNormal( other );
		has = time;
		// Count totals collision callbacks since the last Reset.
		Count++;
	}

	private void OnCollisionStay( Collision other )
	{
		SetOther( other.collider );
		Count++;
	}
}
