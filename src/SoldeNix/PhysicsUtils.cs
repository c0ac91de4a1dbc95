/*
 * Static helpers for raycasts from an orthographic camera, an upright capsule sweep, the closest
 * point on a segment and a point-in-circle test.
 */
using UnityEngine;
using System;

namespace SoldeNix
{
    public static class PhysicsUtils
    {
        /// <summary>
        /// Raycast from the camera, bending the ray to match the rotation of the camera.
        /// </summary>
        public static bool CastFromOrthographicCamera(Camera camera, Vector3 screenPoint, out RaycastHit hit)
        {
            // An orthographic camera's rays all run parallel to its forward, so only the origin
            // depends on the screen point. ScreenToWorldPoint reads screenPoint.z as the distance
            // from the camera.
            Vector3 direction = camera.transform.forward;
            Vector3 origin = camera.ScreenToWorldPoint(screenPoint); 

            // Draws a 20 unit line in the Scene view for one frame to show the cast.
            Debug.DrawRay(origin, direction * 20);
            
            Ray ray = new Ray(origin, direction);
            return Physics.Raycast(ray, out hit);
        }

        public static bool CastFromOrthographicCamera(Camera camera, Vector3 screenPoint, out RaycastHit hit, int mask)
        {
            Vector3 direction = camera.transform.forward;
            Vector3 origin = camera.ScreenToWorldPoint(screenPoint);

            Debug.DrawRay(origin, direction * 20);
            
            Ray ray = new Ray(origin, direction);
            // The cast has no distance limit, and only layers in mask are hit.
            return Physics.Raycast(ray, out hit, float.MaxValue, mask);
        }
        
        public static bool CastFromPerspectiveCamera(Camera camera,  Vector3 screenPoint,  out RaycastHit hit)
        {
            throw new NotImplementedException("Perspective camera raycast helper not yes implemented in PhysicsUtils");
        }

        public static int SweepCapsule(  Vector3              floorPosition
                                       , CapsuleCollider      collider
                                       , Vector3              direction
                                       , RaycastHit[]         hitBuffer)
        {
            // The sphere centres sit radius and height minus radius above the floor, so radius 0.5
            // and height 2 give 0.5 and 1.5. The capsule is upright along world Y, and the method
            // returns the number of hits written to hitBuffer.
            return Physics.CapsuleCastNonAlloc( floorPosition + Vector3.up * collider.radius
                                              , floorPosition + Vector3.up * (collider.height - collider.radius)
                                              , collider.radius
                                              , direction
                                              , hitBuffer);
        }

        public static Vector3 GetClosestPointOnLine(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
        {
            Vector3 closestPoint = Vector2.zero;

            // The dot divided by the squared length is the fraction along the segment: a negative
            // value lies before the start and a value above 1 lies past the end. For (0,0,0) to
            // (2,0,0) and point (3,1,0), 6 > 4, so the end is returned.
            float magnitude = Vector3.Dot(lineEnd - lineStart, point - lineStart);

            if (magnitude < 0)
            {
                closestPoint = lineStart;
            }
            else if (magnitude > (lineEnd - lineStart).sqrMagnitude)
            {
                closestPoint = lineEnd;
            }
            else
            {
                closestPoint = Vector3.Project(point - lineStart, lineEnd - lineStart) + lineStart;
            }

            return closestPoint;
        }

        public static bool IsPointInCircle(Vector2 centre, float radius, Vector2 point)
        {
            // Comparing squared values avoids a square root, and points exactly on the edge count
            // as outside.
            return (point - centre).sqrMagnitude < radius * radius; 
        }
    }
}
