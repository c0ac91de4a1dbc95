/*
 * Checks Line, LineSegment and PhysicsUtils on fixed shapes. NewLine builds a line from three
 * points, one segment 2 long along x and one 3 long up y, placed at a given world position. The
 * tests sample distances, find closest points, move along the line across segments with and
 * without Loop, and check that scale and segment transforms carry through to world space.
 */
using SoldeNix;
using UnityEngine;
using Xunit;

/// <summary>
/// Geometry: Line, LineSegment and PhysicsUtils through their public calls.
/// </summary>
public class GeometryTests
{
    private static Line NewLine(Vector3 position)
    {
        // The three points give two segments of lengths 2 and 3, 5 in all.
        Host.Reset();
        Line line = new GameObject("Line").AddComponent<Line>();
        line.transform.position = position;
        line.SetSegments(new[] { Vector3.zero, new Vector3(2f, 0f, 0f), new Vector3(2f, 3f, 0f) });
        return line;
    }

    [Fact]
    public void ALineMeasuresAndPlacesDistancesAcrossItsSegments()
    {
        Line line = NewLine(new Vector3(1f, 0f, 0f));

        Assert.Equal(2, line.Segments.Count);
        Assert.Equal(5f, line.GetLength());
        // Worked example: distance 4 uses up the first segment's 2 and leaves 2 on the vertical
        // one, giving (2, 2, 0); adding the position (1, 0, 0) gives (3, 2, 0). A distance of -1
        // clamps to the start, and 9 clamps to the end (2, 3, 0) + (1, 0, 0).
        Assert.Equal(new Vector3(3f, 2f, 0f), line.GetPositionAtDistance(4f));
        Assert.Equal(new Vector3(1f, 0f, 0f), line.GetPositionAtDistance(-1f));
        Assert.Equal(new Vector3(3f, 3f, 0f), line.GetPositionAtDistance(9f));

        // New points replace the old segments rather than adding to them.
        line.SetSegments(new[] { Vector3.zero, Vector3.right });
        Assert.Single(line.Segments);
        Assert.Equal(1f, line.GetLength());
    }

    [Fact]
    public void TheClosestPointOnALineIsClampedToItsEnds()
    {
        Line line = NewLine(new Vector3(1f, 0f, 0f));
        LineSegment segment;

        // The point (10, 5, 0) lies past the end, so the end (3, 3, 0) comes back. The point (-5,
        // -1, 0) clamps to the start on the first segment, and (5, 2, 0) projects to height 2 on
        // the vertical segment, which is the segment reported.
        Assert.Equal(new Vector3(3f, 3f, 0f), line.GetClosestPointOnLine(new Vector3(10f, 5f, 0f)));
        Assert.Equal(new Vector3(1f, 0f, 0f), line.GetClosestPointOnLine(new Vector3(-5f, -1f, 0f), out segment));
        Assert.Same(line.Segments[0], segment);
        Assert.Equal(new Vector3(3f, 2f, 0f), line.GetClosestPointOnLine(new Vector3(5f, 2f, 0f), out segment));
        Assert.Same(line.Segments[1], segment);
    }

    [Fact]
    public void MovingAlongALineChangesSegmentStopsAtTheEndAndWrapsWhenLooped()
    {
        Line line = NewLine(Vector3.zero);
        LineSegment segment = line.Segments[0];

        // MoveAlongLine updates the segment passed by ref. Moving 5 from x = 1 stops at the corner
        // (2, 0, 0) and switches to the second segment, without carrying the leftover 4 on.
        Assert.Equal(new Vector3(1f, 0f, 0f), line.MoveAlongLine(Vector3.zero, 1f, ref segment));
        Assert.Equal(new Vector3(2f, 0f, 0f), line.MoveAlongLine(new Vector3(1f, 0f, 0f), 5f, ref segment));
        Assert.Same(line.Segments[1], segment);
        // Checked against the first segment, the corner counts as Middle.
        Assert.Equal(Line.LinePosition.Middle, line.AtEndOfLine(new Vector3(2f, 0f, 0f), line.Segments[0]));
        // Moving 10 up the second segment clamps at its end (2, 3, 0), reported as End. Moving -5
        // from (2, 1, 0) stops at the corner and steps back to the first segment, and -5 from (1,
        // 0, 0) clamps at the start.
        Vector3 end = line.MoveAlongLine(new Vector3(2f, 0f, 0f), 10f, ref segment);
        Assert.Equal(new Vector3(2f, 3f, 0f), end);
        Assert.Same(line.Segments[1], segment);
        Assert.Equal(Line.LinePosition.End, line.AtEndOfLine(end, segment));
        Assert.Equal(new Vector3(2f, 0f, 0f), line.MoveAlongLine(new Vector3(2f, 1f, 0f), -5f, ref segment));
        Assert.Same(line.Segments[0], segment);
        Vector3 start = line.MoveAlongLine(new Vector3(1f, 0f, 0f), -5f, ref segment);
        Assert.Equal(Vector3.zero, start);
        Assert.Same(line.Segments[0], segment);
        Assert.Equal(Line.LinePosition.Start, line.AtEndOfLine(start, segment));

        // With Loop on, the ends join. Moving 1 back from the start lands exactly on the end and
        // on the last segment, and moving 1 forward from the end lands exactly on the start,
        // rather than 1 unit past the joined point.
        line.Loop = true;
        Assert.Equal(end, line.MoveAlongLine(start, -1f, ref segment));
        Assert.Same(line.Segments[1], segment);
        Assert.Equal(start, line.MoveAlongLine(end, 1f, ref segment));
        Assert.Same(line.Segments[0], segment);
    }

    [Fact]
    public void AScaledLinePlacesAndWrapsInWorldSpaceAndClearingDropsTheOldSegments()
    {
        Line line = NewLine(new Vector3(1f, 0f, 0f));
        line.transform.localScale = new Vector3(2f, 2f, 2f);
        LineSegment segment = line.Segments[0];

        // Worked example with scale 2: distance 4 is taken in unscaled points, giving (2, 2, 0)
        // locally. Scaling gives (4, 4, 0), and moving by (1, 0, 0) gives (5, 4, 0); a distance in
        // world units would have stopped at the corner (5, 0, 0).
        Assert.Equal(new Vector3(5f, 4f, 0f), line.GetPositionAtDistance(4f));
        line.Loop = true;
        // Looped, moving 1 back from the start wraps to the end, (2, 3, 0) locally, which is (5,
        // 6, 0) in world space.
        Assert.Equal(new Vector3(5f, 6f, 0f), line.MoveAlongLine(new Vector3(1f, 0f, 0f), -1f, ref segment));

        line.SetSegments(new[] { Vector3.zero, Vector3.right });
        Host.Step();
        // After one host step the line has a single child, so the earlier segment children are
        // gone and only the new segment is left.
        Assert.Equal(1, line.transform.childCount);
    }

    [Fact]
    public void ASegmentsEndsGoThroughItsMovedRotatedScaledTransform()
    {
        Host.Reset();
        LineSegment segment = new GameObject("Segment").AddComponent<LineSegment>();
        segment.transform.position = new Vector3(1f, 2f, 3f);
        segment.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        segment.transform.localScale = new Vector3(2f, 2f, 2f);
        // EndPoint is local: (1, 0, 0) rotated 90 degrees about z is (0, 1, 0), which the scale
        // doubles to (0, 2, 0) and the position moves to (1, 4, 3). The start is the local origin,
        // so StartPointWorld equals the position.
        segment.EndPoint = Vector3.right;
        Vector3 result;

        Assert.Equal(new Vector3(1f, 2f, 3f), segment.StartPointWorld);
        Assert.Equal(new Vector3(1f, 4f, 3f), segment.EndPointWorld);
        // Length is 1, the local length, not the world length of 2.
        Assert.Equal(1f, segment.Length);
        // The point (5, 3, 3) projects halfway along, to local (0.5, 0, 0) or world (1, 3, 3). The
        // out form returns true with the end (1, 4, 3) for (1, 10, 3), which lies beyond the end,
        // and returns false for (5, 3, 3), which projects inside.
        Assert.Equal(new Vector3(1f, 3f, 3f), segment.GetClosestPointOnLine(new Vector3(5f, 3f, 3f)));
        Assert.Equal(new Vector3(0.5f, 0f, 0f), segment.GetClosestPointOnLine(new Vector3(5f, 3f, 3f), Space.Self));
        Assert.True(segment.GetClosestPointOnLine(new Vector3(1f, 10f, 3f), out result));
        Assert.Equal(new Vector3(1f, 4f, 3f), result);
        Assert.False(segment.GetClosestPointOnLine(new Vector3(5f, 3f, 3f), out result));
    }

    [Fact]
    public void PhysicsUtilsClampsToTheSegmentAndCirclesExcludeTheirEdge()
    {
        Vector3 end = new Vector3(4f, 0f, 0f);

        // The projection is clamped to the segment: (-3, 1, 0) falls before the start, (9, 1, 0)
        // falls past the end, and (1, 5, 0) lands inside at x = 1.
        Assert.Equal(Vector3.zero, PhysicsUtils.GetClosestPointOnLine(Vector3.zero, end, new Vector3(-3f, 1f, 0f)));
        Assert.Equal(end, PhysicsUtils.GetClosestPointOnLine(Vector3.zero, end, new Vector3(9f, 1f, 0f)));
        Assert.Equal(new Vector3(1f, 0f, 0f), PhysicsUtils.GetClosestPointOnLine(Vector3.zero, end, new Vector3(1f, 5f, 0f)));
        // A point exactly on the radius counts as outside, while 1.9 counts as inside.
        Assert.False(PhysicsUtils.IsPointInCircle(Vector2.zero, 2f, new Vector2(2f, 0f)));
        Assert.True(PhysicsUtils.IsPointInCircle(Vector2.zero, 2f, new Vector2(1.9f, 0f)));
    }
}
