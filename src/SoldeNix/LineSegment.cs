using UnityEngine;

namespace SoldeNix
{
	/// <summary>
	/// End points are stored in the local space of this transform. The World properties map them
	/// through localToWorldMatrix.
	/// </summary>
	public class LineSegment : MonoBehaviour
	{
		public Vector3 StartPoint;
		public Vector3 EndPoint;

		public Vector3 StartPointWorld
		{
			get
			{
				return this.transform.localToWorldMatrix.MultiplyPoint3x4(StartPoint);
			}
		}

		public Vector3 EndPointWorld
		{
			get
			{
				return this.transform.localToWorldMatrix.MultiplyPoint3x4(EndPoint);
			}
		}

		/// <summary>
		/// Measured in local units, so transform scale does not change it.
		/// </summary>
		public float Length
		{
			get
			{
				return (EndPoint-StartPoint).magnitude;
			}
		}

		public Vector3 Midpoint 
		{
			get
			{
				return (EndPoint + StartPoint) / 2.0f;
			}
		}

		/// <summary>
		/// The dot product equals t*|AB|^2. It lies in [0, |AB|^2] only when the perpendicular foot
		/// is between the ends. Example: A=(0,0,0), B=(2,0,0), P=(3,1,0) gives 6 &gt; 4, so the
		/// result is false with zero.
		/// </summary>
		public bool GetClosestPointPerpendicularOnLine(Vector3 point, out Vector3 result, Space space = Space.World)
		{
			Vector3 localPoint = this.transform.worldToLocalMatrix.MultiplyPoint3x4(point);

			float magnitude = Vector3.Dot(EndPoint - StartPoint, localPoint - StartPoint);

			if (magnitude < 0 || magnitude > (EndPoint - StartPoint).sqrMagnitude) 
			{
				result = Vector3.zero;
				return false;
			}

			result = Vector3.Project(localPoint - StartPoint, EndPoint - StartPoint) + StartPoint;

			if(space == Space.World)
			{
				result = this.transform.localToWorldMatrix.MultiplyPoint3x4(result);
			}

			return true;
		}

		/// <summary>
		/// Same projection, but out-of-range points clamp to the nearest end point instead of
		/// failing.
		/// </summary>
		public Vector3 GetClosestPointOnLine(Vector3 point, Space space = Space.World)
		{
			Vector3 closestPoint = Vector2.zero;

			// local space the line
			Vector3 localPoint = this.transform.worldToLocalMatrix.MultiplyPoint3x4(point);

			// project the point on to the line, clamped to the end points
			// and compute the linear interpolation coordinate between the two end points
			float magnitude = Vector3.Dot(EndPoint - StartPoint, localPoint - StartPoint);
			if ( magnitude < 0 ) 
			{
				closestPoint = StartPoint;
			}
			else if (magnitude > (EndPoint - StartPoint).sqrMagnitude) 
			{
				closestPoint = EndPoint;
			}
			else 
			{
				closestPoint = Vector3.Project(localPoint - StartPoint, EndPoint - StartPoint) + StartPoint;              
			}

			return (space == Space.World) ? this.transform.localToWorldMatrix.MultiplyPoint3x4(closestPoint) : closestPoint;
		}

		/// <summary>
		/// Return true if closest point is one of this lines end points
		/// </summary>
		public bool GetClosestPointOnLine(Vector3 point, out Vector3 result, Space space = Space.World)
		{
			// A point exactly perpendicular to an end gives a dot of 0 or |AB|^2. That is not
			// outside the range, so it reports false.
			bool isEndPoint = false;

			// local space the line
			Vector3 localPoint = this.transform.worldToLocalMatrix.MultiplyPoint3x4(point);

			// project the point on to the line, clamped to the end points
			// and compute the linear interpolation coordinate between the two end points
			float magnitude = Vector3.Dot(EndPoint - StartPoint, localPoint - StartPoint);

			if ( magnitude < 0 ) 
			{
				result = StartPoint;
				isEndPoint = true;
			}
			else if (magnitude > (EndPoint - StartPoint).sqrMagnitude) 
			{
				result = EndPoint;
				isEndPoint = true;
			}
			else 
			{
				result = Vector3.Project(localPoint - StartPoint, EndPoint - StartPoint) + StartPoint;              
			}

			result = (space == Space.World) ? this.transform.localToWorldMatrix.MultiplyPoint3x4(result) : result;

			return isEndPoint;
		}

		/// <summary>
		/// True when the projection falls within the segment, ends included.
		/// </summary>
		public bool IsClosestPointVectorPerpendicularToLineSegment(Vector3 point, Space space = Space.World)
		{
			bool isPerpendicular = true;

			// local space the line
			Vector3 localPoint = this.transform.worldToLocalMatrix.MultiplyPoint3x4(point);

			// project the point on to the line
			float magnitude = Vector3.Dot(EndPoint - StartPoint, localPoint - StartPoint);

			if ( magnitude < 0 ) 
			{
				isPerpendicular = false;
			}
			else if (magnitude > (EndPoint - StartPoint).sqrMagnitude) 
			{
				isPerpendicular = false;
			}
			return isPerpendicular;    
		}
	}
}
