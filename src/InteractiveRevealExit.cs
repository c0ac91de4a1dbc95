using UnityEngine;

/// <summary>
/// Enables the actual exit to the staird/elevator while making the player travel to the destination;
/// this prevents the players from seeing an empty staircase/elevator they aren't able to travel yet.
/// </summary>
public class InteractiveRevealExit : InteractiveDestination
{
	public GameObject ExitObject;
	public float FadeTime = 1.0f;

	#region InteractiveDestination

	public override void OnPlayerArrival()
	{
		StartCoroutine( EnableAndFadeIn( ExitObject ) );
	}

	#endregion

	#region Class Methods

	private System.Collections.IEnumerator EnableAndFadeIn( GameObject exitObject )
	{
		// The alpha is zeroed before the object is activated, so it is never drawn at full opacity
		// for a frame.
		var renderer = exitObject.GetComponentInChildren<Renderer>();
		renderer.material.SetFloat( "_Alpha", 0 );
		exitObject.SetActive( true );

		var timer = 0.0f;
		while( timer < FadeTime )
		{
			// Clamping makes the final step land exactly on FadeTime, so the last frame sets alpha
			// to 1 and the loop ends on the next pass.
			timer = Mathf.Clamp( timer + Time.deltaTime, 0, FadeTime );

			renderer.material.SetFloat( "_Alpha", timer / FadeTime );
			yield return null;
		}
	}

	#endregion
}
