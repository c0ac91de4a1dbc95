/*
 * Models a polyline as an ordered list of LineSegment components, each on a hidden child
 * GameObject, and answers length, position, closest-point and stepping queries over it. Lengths
 * use the segments' local points, while World results pass through each segment's transform. Most
 * queries assume the segments chain end to start, as AddSegment and SetSegments build them.
 * MoveAlongLine hands a caller-held current segment on to its neighbours.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SoldeNix
{
	public class Line : MonoBehaviour
	{
		/// <summary>
		/// Read only by MoveAlongLine, which wraps past either end of the line when this is set.
		/// </summary>
		public bool Loop = false;
		/// <summary>
		/// Ordered from start to end, and kept in step with the child GameObjects by AddSegment,
		/// SetSegments, RemoveSegment and ClearSegments.
		/// </summary>
		[HideInInspector] public List<LineSegment> Segments = new List<LineSegment>();

		public enum LinePosition
		{
			Start, Middle, End
		}

		public float GetLength()
		{
			float length = 0;

			for(int i = 0; i < Segments.Count; i++)
			{
				length += Segments[i].Length;
			}

			return length;
		}

		public Vector3[] GetVertices(Space space = Space.World)
		{
			// Holds one more vertex than there are segments, so an empty line gives a single
			// Vector3.zero.
			Vector3[] verts = new Vector3[Segments.Count+1]; 

			if(Segments.Count > 0)
			{
                verts[0] = (space == Space.World) ? Segments[0].StartPointWorld : Segments[0].StartPoint;
				verts[1] = (space == Space.World) ? Segments[0].EndPointWorld : Segments[0].EndPoint;

				for(int i = 1; i < Segments.Count; i++)
				{
					verts[i + 1] = (space == Space.World) ? Segments[i].EndPointWorld : Segments[i].EndPoint;
				}
			}

			return verts;
		}


		public Vector3 GetPositionAtDistance(float length, Space space = Space.World)
		{
			if(Segments.Count == 0) { return Vector3.zero; }

			// stops search from overshooting line
			length = Mathf.Clamp(length, 0, GetLength());

			// Walks forward subtracting whole segment lengths. With lengths 2 and 3 and distance
			// 4: 4 > 2, so 2 remains and i becomes 1, and the point lies 2 along segment 1. The
			// last segment is never skipped, so it takes whatever remains.
			int i = 0;

			// find segment to start at
			while(i < Segments.Count-1 && length > 0)
			{
				float l = Segments[i].Length;

				if(length > l)
				{
					length -= l;
					i++;
				}
				else
				{
					break;
				}
			}

			// find position of point given traveled distance
			LineSegment segment = Segments[i]; 
			// For world space the point goes through the segment's transform, as its world end points do.
			Vector3 point = ((segment.EndPoint - segment.StartPoint).normalized * length) + segment.StartPoint;
			return (space == Space.World) ? segment.transform.localToWorldMatrix.MultiplyPoint3x4(point) : point;
		}

		public Vector3 GetMidpoint(Space space = Space.World)
		{
			return GetPositionAtDistance(GetLength() / 2, space);
		}

		public Vector3 GetClosestPointOnLine(Vector3 point, Space space = Space.World)
		{
			// The sentinel starts far away so that a segment's point replaces it, and it is
			// returned as is when there are no segments.
			Vector3 closestPoint = new Vector3(float.MaxValue, float.MaxValue);
			Vector3 p;

			for(int i = 0; i < Segments.Count; i++)
			{
				p = Segments[i].GetClosestPointOnLine(point, space);
				
				if((p - point).sqrMagnitude < (closestPoint - point).sqrMagnitude)
				{
					closestPoint = p;
				}
			}

			return closestPoint;
		}

		public Vector3 GetClosestPointOnLine(Vector3 point, out LineSegment segment, Space space = Space.World)
		{
			Vector3 closestPoint = new Vector3(float.MaxValue, float.MaxValue);
			Vector3 p;
			int segIndex = 0;

			for(int i = 0; i < Segments.Count; i++)
			{
				p = Segments[i].GetClosestPointOnLine(point, space);
				
				if((p - point).sqrMagnitude < (closestPoint - point).sqrMagnitude)
				{
					closestPoint = p;
					segIndex = i;
				}
			}

			segment = Segments[segIndex];

			return closestPoint;
		}

		public LinePosition AtEndOfLine(Vector3 point, LineSegment currentSegment) 
		{
			// Unity's Vector3 == is approximate, so a point within a tiny distance of the first
			// segment's world start counts as Start.
			if(currentSegment == Segments[0] && point == currentSegment.StartPointWorld) 
			{
				return LinePosition.Start;
			}
			else if(currentSegment == Segments[Segments.Count-1] && point == currentSegment.EndPointWorld)
			{
				return LinePosition.End;
			}

			return LinePosition.Middle;
		}

		public Vector3 MoveAlongLine(Vector3 startingPosition, float distance, ref LineSegment currentSegment) 
		{
			// The direction comes from the segment's local points, and a negative distance moves
			// towards StartPoint.
			Vector3 offset = (currentSegment.EndPoint - currentSegment.StartPoint).normalized * distance;
			int currentIndex = Segments.IndexOf(currentSegment);

			// The current segment changes only when the step was clamped at an end. Any distance
			// beyond that end is dropped rather than carried on to the next segment.
			Vector3 newPosition;
			// isEndPoint is true when the clamped result is one of the segment's end points.
			bool isEndPoint = currentSegment.GetClosestPointOnLine(offset + startingPosition, out newPosition);

			// last or first points
			if(distance < 0 && isEndPoint)
			{
				if(currentIndex == 0 && Loop)
				{
                    // previous to last
                    currentSegment = Segments[Segments.Count - 1];
					// The wrapped point is the last segment's world end point.
					newPosition = Segments[Segments.Count-1].EndPointWorld;
				}
				else if(currentIndex > 0)
				{
					// previous on the same line
					currentSegment = Segments[currentIndex-1];
				}
			}
			else if(distance > 0 && isEndPoint)
			{
				if(currentIndex == Segments.Count-1 && Loop)
				{
					// first
					currentSegment = Segments[0];
					// On a wrap the position jumps to the line's other end instead of staying at
					// the clamped end point.
					newPosition = Segments[0].StartPointWorld;
				}
				else if(currentIndex + 1 < Segments.Count)
				{
					// next on the same line
					currentSegment = Segments[currentIndex+1];
				}
			}

			return newPosition;
		}

		public void ClearSegments()
		{
			for(int i = 0; i < Segments.Count; i++)
			{
				// Destroy is deferred to the end of the frame, while the list is emptied at once.
				Destroy(Segments[i].gameObject);
			}

			Segments.Clear();
		}

		public void SetSegments(Vector3[] points)
		{
			ClearSegments();

			// n points give n-1 chained segments, and fewer than two points leave the line empty.
			for(int i = 0; i < points.Length-1; i++)
			{
				LineSegment seg = AddSegment();
				seg.StartPoint = points[i];
				seg.EndPoint = points[i+1];
			}
		}

		public LineSegment AddSegment()
		{
			GameObject go = new GameObject();
			go.hideFlags = HideFlags.HideInHierarchy;
			go.transform.parent = this.transform;
			go.transform.localPosition = Vector3.zero;

			LineSegment segment = go.AddComponent<LineSegment>();
			if(Segments.Count == 0)
			{
				segment.StartPoint = Vector3.left * 0.5f;
				segment.EndPoint = Vector3.right * 0.5f;
			}
			else
			{
				segment.StartPoint = Segments[Segments.Count-1].EndPoint;
				// Later segments continue the last segment's direction and length, so
				// (0,0,0)->(1,0,0) is followed by (1,0,0)->(2,0,0).
				segment.EndPoint = 2 * Segments[Segments.Count-1].EndPoint - Segments[Segments.Count-1].StartPoint;
			}
			Segments.Add(segment);
			return segment;
		}

		public void RemoveSegment()
		{
            if(Segments.Count > 0)
            {
                LineSegment seg = Segments[Segments.Count - 1];
                Segments.RemoveAt(Segments.Count - 1);
                // Removes only the last segment and destroys it immediately; an empty line is left
                // unchanged.
                DestroyImmediate(seg.gameObject);
            }
		}
	}

}
