using FMODUnity;
using SoldeNix;
using UnityEngine;

/// <summary>
/// Handles certain needs for the cursor when we're in the station.
/// When the cursor type changes, we will also reconstruct the cursor's needs.
/// For example, we also care about releasing audio until the point that the proper audio event has started, so that it can be destroyed without issue.
/// </summary>
public class StationCursor : MonoBehaviour
{
	/// <summary>
	/// The purpose of these buttons are to inform the cursor of how it should behave.
	/// These are mostly names representing what the player should pseudo-physically accomplish as the cursor.
	/// </summary>
	public enum StationButtonType
	{
		None = 0,
		Sponge = 1,
		Razor = 2,
		Glue = 3,
		CottonBall = 4,
		Thread = 5,
		Lotion = 6,
		Scalpel = 7,
		Tubing = 8,
		Cannula = 9,
		Eyecap = 10,
		Trocar = 11,
		EmbalmingMachine = 12,
		Forceps = 13
	}

	public float Radius = 0.1f;
	public StationButtonType CurrentCursorType { get; private set;}

	private Rigidbody2D m_rigidbody;
	private CircleCollider2D m_collider;
	private bool m_hasUseSound;
	private bool m_useSoundLoops;
	private bool m_colliderAllowed = true;

	private FMOD.Studio.EventInstance m_lastAudioInstance;
	private FMOD.ATTRIBUTES_3D m_audioInstanceAttributes = new FMOD.ATTRIBUTES_3D();

	public void Initialize()
	{
		gameObject.layer = LayerMask.NameToLayer( "Cursor" );

		// The cursor gets a kinematic body with continuous detection so fast drags still hit the
		// small trace point triggers.
		m_rigidbody = gameObject.AddComponent<Rigidbody2D>();
		m_rigidbody.bodyType = RigidbodyType2D.Kinematic;
		m_rigidbody.gravityScale = 0;
		m_rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

		m_collider = gameObject.AddComponent<CircleCollider2D>();
		m_collider.radius = Radius;
		m_collider.enabled = false;

		ManagerLocator.Overlay.Cursor.StationCursorUpEvent += HandleClickUp;
		ManagerLocator.Overlay.Cursor.StationCursorHoldEvent += HandleClickHold;
		ManagerLocator.Overlay.Cursor.StationCursorDownEvent += HandleClickDown;
	}

	private void OnDestroy()
	{
		ManagerLocator.Overlay.Cursor.StationCursorUpEvent -= HandleClickUp;
		ManagerLocator.Overlay.Cursor.StationCursorHoldEvent -= HandleClickHold;
		ManagerLocator.Overlay.Cursor.StationCursorDownEvent -= HandleClickDown;

		// Clearing the tool also lets go of its use sound and restores the default cursor image.
		ChangeCursorType( StationButtonType.None, null, Vector2.zero, null, false );
	}

	private void Update()
	{
		if( ManagerLocator.Overlay.IsPaused )
		{
			return;
		}

		// The cursor body follows the pointer every frame even when the button is up; only the
		// collider gates interaction.
		m_rigidbody.MovePosition( Singleton<StationController>.Instance.Camera.ScreenToWorldPoint( ManagerLocator.Overlay.Cursor.Position ) );

		// The use sound follows the cursor so its 3D position matches the tool.
		if ( null != m_lastAudioInstance )
		{
			m_audioInstanceAttributes.position = RuntimeUtils.ToFMODVector( m_rigidbody.position );
			m_lastAudioInstance.set3DAttributes( m_audioInstanceAttributes );
		}
	}

	private void HandleClickDown( Vector2 cursorPosition )
	{
		if( ManagerLocator.Overlay.IsPaused )
		{
			return;
		}

		// The collider only turns on while pressed and only if EnableCollider has not blocked it.
		m_collider.enabled = m_colliderAllowed;
		if( m_hasUseSound )
		{
			m_lastAudioInstance.start();
		}

		m_rigidbody.MovePosition( Singleton<StationController>.Instance.Camera.ScreenToWorldPoint( cursorPosition ) );
	}

	private void HandleClickHold( Vector2 cursorPosition )
	{
		if( ManagerLocator.Overlay.IsPaused )
		{
			return;
		}

		m_rigidbody.MovePosition( Singleton<StationController>.Instance.Camera.ScreenToWorldPoint( cursorPosition ) );
	}

	private void HandleClickUp( Vector2 cursorPosition )
	{
		if( ManagerLocator.Overlay.IsPaused )
		{
			return;
		}

		m_collider.enabled = false;
		// Only looping sounds are stopped on release; one-shot sounds play to their end.
		if( m_hasUseSound && m_useSoundLoops )
		{
			m_lastAudioInstance.stop( FMOD.Studio.STOP_MODE.ALLOWFADEOUT );
		}
	}

	/// <summary>
	/// Deletes any audio we may have from using the cursor.
	/// Pushes the cursor graphic to the ManagerLocator Overlay Cursor so that it can be rendered where the true cursor is.
	/// </summary>
	public void ChangeCursorType( StationButtonType type, Texture2D image, Vector2 offset, string useSoundFmodEventPath, bool useSoundLoops )
	{
		CurrentCursorType = type;
		// The old instance is stopped if it loops and always released before a new one is made, so
		// switching tools does not leak FMOD instances.
		if ( m_hasUseSound )
		{
			if ( m_useSoundLoops )
			{
				m_lastAudioInstance.stop( FMOD.Studio.STOP_MODE.ALLOWFADEOUT );
			}

			m_lastAudioInstance.release();
			m_lastAudioInstance = null;
		}

		// A null or empty path means the tool has no sound, and m_lastAudioInstance stays null.
		m_hasUseSound = string.IsNullOrEmpty( useSoundFmodEventPath ) == false;
		m_useSoundLoops = useSoundLoops;
		if( m_hasUseSound )
		{
			m_lastAudioInstance = RuntimeManager.CreateInstance( useSoundFmodEventPath );
			// The new sound takes the current cursor position right away, so its first start is
			// not at the origin.
			m_audioInstanceAttributes.position = RuntimeUtils.ToFMODVector( m_rigidbody.position );
			m_lastAudioInstance.set3DAttributes( m_audioInstanceAttributes );
		}

		ManagerLocator.Overlay.Cursor.SetCursorImage( image, offset );
	}

	public void EnableCollider( bool value )
	{
		m_colliderAllowed = value;
	}
}
