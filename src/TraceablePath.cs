using System.Collections.Generic;
using UnityEngine;
using SoldeNix;

/// <summary>
/// Used to make paths that the player must drag their cursor along. Using the line component from this project, places
/// small points between their start and endpoints. Once a path is "touched", it removes those points and draws a line along instead.
/// Should the path be touched out of order, you need to restart the path.
///
/// A lot of cleanup could be done with this script, but would be a lot of work for something that will not be reused.
/// Not only so, but would not have the time for it.
/// </summary>
[RequireComponent( typeof( Line ) )]
[RequireComponent( typeof( LineRenderer ) )]
public class TraceablePath : MonoBehaviour
{
	private enum TraceDirection
	{
		Forward,
		Backward
	}

	public delegate void OnPathBroken();

	public delegate void OnPathComplete();

	public event OnPathComplete PathCompleteEvent;

	public bool OverrideColliderSize;

	public int PathResolution = 2;
	public float AccuracySize = 1.0f;

	public Color TouchedColour = Color.white;
	public Color UntouchedColour = Color.white / 2.0f;

	public Sprite UntouchedPoint;
	public Sprite TouchedPoint;

	public Material LineMaterial;
	public StationCursor.StationButtonType RequireCursor;

	private Line m_line;
	private List<Vector3> m_points = new List<Vector3>();
	private List<SpriteRenderer> m_pointRenderers;

	private LineRenderer m_lineRenderer;

	private int m_lastTouchedIndex = -1;
	private TraceDirection m_traceDirection;

	#region Unity Callbacks

	/// <summary>
	/// Sets up the point for interaction and manages it.
	/// </summary>
	public void Start()
	{
		m_line = GetComponent<Line>();

		// A line with no segments gets no points or colliders, so the path can never be traced.
		if( m_line.Segments.Count < 1 ) return;

		// At least two points are needed so that the start and the end are separate indices.
		if( PathResolution < 2 )
		{
			PathResolution = 2;
		}

		var lineLength = m_line.GetLength();

		// Points are evenly spaced along the line, ends included. Example: length 10 with
		// resolution 3 gives spacing 5, at 0, 5 and 10.
		var pathSeparation = lineLength / ( PathResolution - 1 );

		if( null != UntouchedPoint )
		{
			m_pointRenderers = new List<SpriteRenderer>();
		}

		var pos = m_line.GetPositionAtDistance( 0 );

		m_points.Add( pos );

		CreatePointAtPosition( 0, pos );

		for( var i = 1; i < PathResolution; ++i )
		{
			var point = m_line.GetPositionAtDistance( i * pathSeparation );

			CreatePointAtPosition( i, point );
			m_points.Add( point );
		}

		// The line is rebuilt from the sampled points, so later segments match the touch points
		// one to one.
		m_line.SetSegments( m_points.ToArray() );

		UpdateLineRenderer();
	}

	/// <summary>
	/// Creates a collider and graphic at the given point. The collider sits on the child of the path and begins listening to trigger events.
	/// When touched, the touched method is called for the index position.
	/// </summary>
	private void CreatePointAtPosition( int index, Vector3 position )
	{
		var go = new GameObject();
		go.transform.SetParent( transform );
		go.transform.position = position;

		var col = go.AddComponent<CircleCollider2D>();
		// With a sprite the radius is half the sprite's world height, for example 64 px at 100 px
		// per unit gives 0.32. Otherwise it is half of AccuracySize.
		col.radius = null != UntouchedPoint && !OverrideColliderSize ? UntouchedPoint.rect.height / ( UntouchedPoint.pixelsPerUnit * 2.0f ) : AccuracySize / 2.0f;
		col.isTrigger = true;

		if( null != UntouchedPoint )
		{
			var renderer = go.AddComponent<SpriteRenderer>();
			renderer.sprite = UntouchedPoint;
			// Renderers are added in index order, so m_pointRenderers[i] matches point i.
			m_pointRenderers.Add( renderer );
		}

		var trigger = go.AddComponent<SubscribableTrigger2D>();
		// The index is captured per point; touches only count while the mouse is held, so hovering
		// does not trace.
		trigger.TriggerEnterEvent += ( Collider2D pointCollider, Collider2D otherCollider ) =>
		{
			if( ManagerLocator.Overlay.Cursor.IsMouseDown )
			{
				OnTouchPointTriggered( index );
			}
		};
	}

	/// <summary>
	/// Updates the line renderer to draw the line between each point that we removed during initialzation.
	/// A small point size can be inferred from the untouched point (because file size would be an issue for very short lines that add sprite renderer).
	/// </summary>
	private void UpdateLineRenderer()
	{
		if( null == m_lineRenderer )
		{
			m_lineRenderer = GetComponent<LineRenderer>();
		}

		if( null != LineMaterial )
		{
			m_lineRenderer.material = LineMaterial;
		}

		// The line width is a third of the point size, for example 0.64 world units gives 0.213.
		var pointSize = null != UntouchedPoint ? UntouchedPoint.rect.height / UntouchedPoint.pixelsPerUnit : AccuracySize / 2.0f;
		m_lineRenderer.startWidth = pointSize / 3.0f;
		m_lineRenderer.endWidth = pointSize / 3.0f;

		m_lineRenderer.numPositions = m_points.Count;
		for( var i = 0; i < m_points.Count; ++i )
		{
			m_lineRenderer.SetPosition( i, m_points[i] );
		}

		for( var i = 0; i < m_points.Count; ++i )
		{
			m_lineRenderer.SetPosition( i, m_points[i] );
		}
	}

	/// <summary>
	/// When a point is touched, attempt to mirror the move it in the given direction, failing upon an incorrect move.
	/// </summary>
	/// <param name="index">Index of the point that is triggered</param>
	private void OnTouchPointTriggered( int index )
	{
		if( RequireCursor != Singleton<StationController>.Instance.StationCursor.CurrentCursorType )
		{
			return;
		}

		// A trace can only start at either end, and the first end touched sets the direction.
		if( m_lastTouchedIndex == -1 )
		{
			if( index == 0 )
			{
				m_lastTouchedIndex = index;
				m_traceDirection = TraceDirection.Forward;
				UpdatePoints();
			}
			else if( PathResolution - 1 == index )
			{
				m_lastTouchedIndex = index;
				m_traceDirection = TraceDirection.Backward;
				UpdatePoints();
			}
		}
		else
		{
			switch( m_traceDirection )
			{
				case TraceDirection.Forward:
					// Only the next point in order moves progress forward; skipped or repeated
					// points are ignored, with no reset.
					if( index == m_lastTouchedIndex + 1 )
					{
						m_lastTouchedIndex = index;
						UpdatePoints();

						if( m_lastTouchedIndex == PathResolution - 1 )
						{
							PathComplete();
						}
					}

					break;
				case TraceDirection.Backward:
					if( index == m_lastTouchedIndex - 1 )
					{
						m_lastTouchedIndex = index;
						UpdatePoints();

						if( m_lastTouchedIndex == 0 )
						{
							PathComplete();
						}
					}

					break;
			}
		}
	}

	public void Update()
	{
	}

	/// <summary>
	/// Uses the sprite renderers list to update their state to the new last touched index.
	/// </summary>
	private void UpdatePoints()
	{
		// Point sprites only change when both sprites are set; otherwise m_pointRenderers may be
		// null.
		if ( null != UntouchedPoint & null != TouchedPoint )
		{
			switch ( m_traceDirection )
			{
				case TraceDirection.Forward:
					for( var i = 0; i <= m_lastTouchedIndex; ++i )
					{
						m_pointRenderers[i].sprite = TouchedPoint;
						m_pointRenderers[i].color = TouchedColour;
					}

					for ( var i = m_lastTouchedIndex + 1; i < PathResolution; ++i )
					{
						m_pointRenderers[i].sprite = UntouchedPoint;
						m_pointRenderers[i].color = UntouchedColour;
					}

					break;
				case TraceDirection.Backward:
					// Going backward, everything from the end down to the last touched index shows
					// as touched.
					for ( var i = PathResolution - 1; i >= m_lastTouchedIndex; --i )
					{
						m_pointRenderers[i].sprite = TouchedPoint;
						m_pointRenderers[i].color = TouchedColour;
					}

					for ( var i = m_lastTouchedIndex - 1; i > -1; --i )
					{
						m_pointRenderers[i].sprite = UntouchedPoint;
						m_pointRenderers[i].color = UntouchedColour;
					}

					break;
			}
		}
	}


	private void PathComplete()
	{
		if( PathCompleteEvent != null )
		{
			PathCompleteEvent();
		}

		// Progress resets after completion, so the same path can be traced again from either end.
		m_lastTouchedIndex = -1;
	}

	#endregion
}
