// ExtGameObject.cs

using UnityEngine;


/// <summary>
/// Component lookups for a GameObject or a Transform's GameObject. When the component is missing,
/// they log an error with the object as context and still return null.
/// </summary>
public static class ExtGameObject
{
	public static T SafeGetComponent<T>( this Transform obj ) where T : MonoBehaviour
	{
		return obj.gameObject.SafeGetComponent<T>();
	}

	public static T SafeGetComponent<T>( this GameObject obj ) where T : MonoBehaviour
	{
		T component = obj.GetComponent<T>();

		if ( component == null )
			Debug.LogError( "No component found of type " + typeof( T ), obj );

		return component;
	}
}
