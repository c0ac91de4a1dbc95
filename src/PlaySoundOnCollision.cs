/*
 * Plays the CollisionAudio event once at the other body's position on each 2D collision.
 */
using FMODUnity;
using UnityEngine;

public class PlaySoundOnCollision : MonoBehaviour
{
	[EventRef]
	public string CollisionAudio;

	private void OnCollisionEnter2D( Collision2D collision )
	{
		RuntimeManager.PlayOneShot( CollisionAudio, collision.transform.position );
	}
}
