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
		// Splits 0..1 into Length equal parts, one for each index; t = 1 falls in the last.
		int i = Mathf.Min( ( int )( t * clips.Length ), clips.Length - 1 );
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
