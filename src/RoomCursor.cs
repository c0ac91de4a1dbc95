using SoldeNix;
using UnityEngine;

/// <summary>
/// Receives cursor clicks for when the player isn't at the station, being able to walk around and interact with the environment.
/// There is also a ring in the background that follows the cursor that isn't handled here.
/// </summary>
public class RoomCursor : MonoBehaviour
{
	public bool CanControlCharacter = true;

	private bool m_isInteracting;
	private InteractiveDestination m_currentInteractor;

	private int m_currentMask;
	private Camera m_camera;

	#region Public Methods

	/// <summary>
	/// Changes the masks to accept viewing room elements.
	/// </summary>
	public void ChangeMaskToViewingRoom()
	{
		m_currentMask = LayerMask.GetMask( "ViewingRoomInteractive" );
	}

	/// <summary>
	/// Changes the masks to accept prep room elements.
	/// </summary>
	public void ChangeMaskToPrepRoom()
	{
		m_currentMask = LayerMask.GetMask( "PrepRoomInteractive" );
	}

	#endregion

	#region Class Methods

	public void Initialize( Camera camera )
	{
		m_camera = camera;
		ChangeMaskToPrepRoom();
		// The click handler is removed in OnDestroy, so Initialize should run once per instance.
		ManagerLocator.Overlay.Cursor.StationCursorDownEvent += HandleClick;
	}

	/// <summary>
	/// When the cursor is being handled by the room, tell whatever object we're hovering over about when the cursor entered and exited.
	/// Otherwise, handle clicks that occur.
	/// </summary>
	private void Update()
	{
		// Hover tracking is frozen while paused or while control is locked, such as during a
		// dialog.
		if( ManagerLocator.Overlay.IsPaused ||  !CanControlCharacter )
		{
			return;
		}

		RaycastHit hit;
		if( PhysicsUtils.CastFromOrthographicCamera( m_camera, ManagerLocator.Overlay.Cursor.Position, out hit, m_currentMask ) )
		{
			// Only InteractiveDestination gets enter and exit calls; other interactables are hit
			// but keep the current hover state.
			var interact = hit.transform.GetComponentInParent<IInteractable>();
			// For any object that's reacts to cursor moving on it and off it
			if( interact != null )
			{
				InteractiveDestination dest = interact as InteractiveDestination;
				if( dest != null )
				{
					// Switching straight from one destination to another sends exit to the old one
					// before enter to the new one.
					if( m_isInteracting )
					{
						if( m_currentInteractor != dest )
						{
							m_currentInteractor.OnCursorExitCollider();
							m_currentInteractor = dest;
							m_currentInteractor.OnCursorEnterCollider();
						}
					}
					else
					{
						m_isInteracting = true;
						m_currentInteractor = dest;
						m_currentInteractor.OnCursorEnterCollider();
					}
				}
			}
			else if( m_isInteracting )
			{
				m_isInteracting = false;
				m_currentInteractor.OnCursorExitCollider();
				m_currentInteractor = null;
			}
		}
		else if( m_isInteracting )
		{
			m_isInteracting = false;
			m_currentInteractor.OnCursorExitCollider();
			m_currentInteractor = null;
		}
	}

	private void OnDestroy()
	{
		ManagerLocator.Overlay.Cursor.StationCursorDownEvent -= HandleClick;
	}

	/// <summary>
	/// Handles mouse clicks that occur.
	/// First checks whether we click an interactable element in the room. If so we have the player move to it, before performing its instructions.
	/// Failing that, perform a raycast from the cursor to the scene and attempt to move the player to that spot.
	/// This uses NavMesh so that it will attempt to walk around any objects with colliders.
	/// </summary>
	private void HandleClick( Vector2 cursorPosition )
	{
		if( !CanControlCharacter || ManagerLocator.Overlay.IsPaused )
		{
			return;
		}

		// Clicks are ignored while an arrival animation has locked the agent.
		if( Singleton<RoomController>.Instance.Player.AgentController.CanControl == false )
		{
			return;
		}

		RaycastHit hit;
		if( PhysicsUtils.CastFromOrthographicCamera( m_camera, cursorPosition, out hit, m_currentMask ) )
		{
			var interact = hit.transform.GetComponentInParent<IInteractable>();

			if( interact == null )
			{
				// The pulse marker only shows when the agent accepts the destination.
				if( Singleton<RoomController>.Instance.Player.AgentController.SetAgentDestination( hit.point ) )
				{
					Singleton<RoomController>.Instance.MoveProjector.Pulse( hit.point );
				}
			}
			else
			{
				if( interact is InteractiveDestination )
				{
					Singleton<RoomController>.Instance.MoveProjector.Pulse( ( interact as InteractiveDestination ).TargetPoint.position );
				}

				// The pulse goes to the destination's TargetPoint, not to the clicked point,
				// because the player walks there.
				interact.OnObjectInteracted();
			}
		}
	}

	#endregion
}
