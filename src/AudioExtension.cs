// AudioExtension.cs

using UnityEngine;


public static class AudioExtension
{
	private static AudioClip GetRandomClip( AudioClip[] clips )
	{
		// Empty arrays give a null clip.
		if ( clips.Length == 0 )
			return null;

		float t = Random.Range( 0.0f, 1.0f );
		// Maps 0..1 onto indices 0 to Length - 1.
		int i = Mathf.RoundToInt( t * ( clips.Length - 1 ) );
		return clips[ i ];
	}

	public static void SetRandomClip( this AudioSource audio, AudioClip[] clips )
	{
		audio.clip = GetRandomClip( clips );
	}

	public static void PlayRandomOneShot( this AudioSource audio, AudioClip[] clips, float volume )
	{
		audio.PlayOneShot( GetRandomClip( clips ), volume );
	}
}
