/*
 * Tests 2D segments for contact: plain intersection, signed angles between vectors, and whether
 * two segments thickened by radii touch. Line coefficients live in a Vector32 whose X and Y hold a
 * unit normal and whose Z holds an offset, so X*x+Y*y+Z is a point's signed distance from the
 * line. SweepHitFifteenth builds or reuses these coefficients, measures each endpoint against the
 * other segment's line, rejects separated pairs early, handles a true crossing directly, and
 * otherwise tests endpoints one by one through SweepCircleToPointG. A zero total radius falls back
 * to SegmentIntersectionCollinear.
 */
using UnityEngine;


public class SegmentGeometry {
    /// <summary>
    /// Fills the Vector32 that is passed in rather than returning a new one. Example: start (0,0)
    /// and end (2,0) give length 2, X=0, Y=1 and Z=0, so point (1,3) measures 3. Coincident
    /// endpoints make length zero, and the float divisions then yield NaN.
    /// </summary>
    public static void FillLineFromEndpoints(UnityEngine.Vector2 start, UnityEngine.Vector2 end, Vector32 line) {
        float length = UnityEngine.Vector2.Distance(start, end);
        line.X = (start.y - end.y) / length;
        line.Y = (end.x - start.x) / length;
        line.Z = -(line.X * start.x + line.Y * start.y);
    }
    public static Vector32 MakeLineFromEndpoints(UnityEngine.Vector2 start, UnityEngine.Vector2 end) {
        Vector32 line = new Vector32();
        FillLineFromEndpoints(start, end, line);
        return line;
    }
    private static float Abs(float value) {
        return value < 0f ? -value : value;
    }
    /// <summary>
    /// firstT and secondT are parameters along each segment, scaled by the cross product of the two
    /// directions. Example: (0,0)-(2,0) against (1,-1)-(1,1) gives denominator 4 and both
    /// numerators 2, so both parameters are 0.5 and the result is (1,0).
    /// </summary>
    public static bool SegmentIntersectionCollinear(UnityEngine.Vector2 firstStart, UnityEngine.Vector2 firstEnd, UnityEngine.Vector2 secondStart, UnityEngine.Vector2 secondEnd, ref UnityEngine.Vector2 intersection) {
        if (firstStart.x == firstEnd.x && firstStart.y == firstEnd.y || secondStart.x == secondEnd.x && secondStart.y == secondEnd.y) {
            return false;
        }
        float firstT, secondT;
        float firstDx = firstEnd.x - firstStart.x;
        float firstDy = firstEnd.y - firstStart.y;
        float secondDx = secondEnd.x - secondStart.x;
        float secondDy = secondEnd.y - secondStart.y;
        float offsetX = firstStart.x - secondStart.x;
        float offsetY = firstStart.y - secondStart.y;
        float denominator = secondDy * firstDx - secondDx * firstDy;
        firstT = secondDx * offsetY - secondDy * offsetX;
        secondT = firstDx * offsetY - firstDy * offsetX;
        // A zero denominator means the segments are parallel, and a zero numerator then means they
        // are collinear.
        if (denominator == 0f) {
            if (firstT == 0f || secondT == 0f) {
                // Collinear segments must overlap on both the x and y ranges to count as
                // intersecting.
                float firstMin, firstMax;
                if (firstStart.x < firstEnd.x) {
                    firstMin = firstStart.x;
                    firstMax = firstEnd.x;
                } else {
                    firstMin = firstEnd.x;
                    firstMax = firstStart.x;
                }
                float secondMin, secondMax;
                if (secondStart.x < secondEnd.x) {
                    secondMin = secondStart.x;
                    secondMax = secondEnd.x;
                } else {
                    secondMin = secondEnd.x;
                    secondMax = secondStart.x;
                }
                if (firstMin > secondMax || secondMin > firstMax) {
                    return false;
                }
                if (firstStart.y < firstEnd.y) {
                    firstMin = firstStart.y;
                    firstMax = firstEnd.y;
                } else {
                    firstMin = firstEnd.y;
                    firstMax = firstStart.y;
                }
                if (secondStart.y < secondEnd.y) {
                    secondMin = secondStart.y;
                    secondMax = secondEnd.y;
                } else {
                    secondMin = secondEnd.y;
                    secondMax = secondStart.y;
                }
                if (firstMin > secondMax || secondMin > firstMax) {
                    return false;
                }
                // Both numerators are zero here, so the parameters stay 0 and firstStart is
                // reported as the intersection point.
                denominator = 1f;
            } else {
                return false;
            }
        }
        firstT /= denominator;
        secondT /= denominator;
        if (firstT >= 0f && firstT <= 1f && secondT >= 0f && secondT <= 1f) {
            intersection.x = firstStart.x + firstT * (firstEnd.x - firstStart.x);
            intersection.y = firstStart.y + firstT * (firstEnd.y - firstStart.y);
            return true;
        }
        return false;
    }
    /// <summary>
    /// distance must be the point's signed distance from line. closest receives the foot of the
    /// perpendicular whenever that distance is within radius, even if the method then returns
    /// false.
    /// </summary>
    public static bool SweepCircleToPointG(float distance, float radius, Vector32 line, UnityEngine.Vector2 point, ref UnityEngine.Vector2 closest, UnityEngine.Vector2 segmentStart, UnityEngine.Vector2 segmentEnd) {
        if (Abs(distance) <= radius) {
            closest.x = point.x - distance * line.X;
            closest.y = point.y - distance * line.Y;
            // Accepts the point if the foot lies inside the segment's bounding box, or if the
            // point is within radius of either endpoint.
            return (segmentEnd.x <= closest.x && closest.x <= segmentStart.x || segmentStart.x <= closest.x && closest.x <= segmentEnd.x) && (segmentEnd.y <= closest.y && closest.y <= segmentStart.y || segmentStart.y <= closest.y && closest.y <= segmentEnd.y) || (point.x - segmentStart.x) * (point.x - segmentStart.x) + (point.y - segmentStart.y) * (point.y - segmentStart.y) <= radius * radius || (point.x - segmentEnd.x) * (point.x - segmentEnd.x) + (point.y - segmentEnd.y) * (point.y - segmentEnd.y) <= radius * radius;
        }
        return false;
    }
    public SegmentGeometry() {
    }
    public static float UnitAngleInDegrees(UnityEngine.Vector2 from, UnityEngine.Vector3 to) {
        // The multiplier is 180/π, and the z component of to is dropped.
        return UnitAngle(from, (UnityEngine.Vector2)to) * 57.29578f;
    }
    /// <summary>
    /// Returns the signed angle in radians from first to second, positive counterclockwise.
    /// Example: (1,0) to (0,1) gives cross 1 and dot 0, so the result is π/2.
    /// </summary>
    public static float UnitAngle(UnityEngine.Vector2 first, UnityEngine.Vector2 second) {
        float cross = first.x * second.y - first.y * second.x;
        float dot = first.x * second.x + first.y * second.y;
        float scale = 1f / UnityEngine.Mathf.Sqrt(cross * cross + dot * dot);
        return UnityEngine.Mathf.Atan2(cross * scale, dot * scale);
    }
    /// <summary>
    /// lineA and lineB are optional precomputed line coefficients, and null means they are computed
    /// here. On success, hitOnA and hitOnB hold matching contact points on A and B.
    /// </summary>
    public static bool SweepHitFifteenth(UnityEngine.Vector2 startA, UnityEngine.Vector2 endA, float radiusA, UnityEngine.Vector2 startB, UnityEngine.Vector2 endB, float radiusB, ref UnityEngine.Vector2 hitOnA, ref UnityEngine.Vector2 hitOnB, Vector32 lineA, Vector32 lineB) {
        UnityEngine.Vector2 pointA1 = startA;
        UnityEngine.Vector2 pointA2 = endA;
        UnityEngine.Vector2 pointB1 = startB;
        UnityEngine.Vector2 pointB2 = endB;
        float radiusSum = radiusA + radiusB;
        if (radiusSum == 0f) {
            // The arguments are passed B first, so collinear overlap reports startB.
            if (SegmentIntersectionCollinear(pointB1, pointB2, pointA1, pointA2, ref hitOnA)) {
                hitOnB = hitOnA;
                return true;
            }
            return false;
        }
        Vector32 lineOfB = lineB != null ? lineB : MakeLineFromEndpoints(startB, endB);
        float distA1 = lineOfB.X * pointA1.x + lineOfB.Y * pointA1.y + lineOfB.Z;
        float distA2 = lineOfB.X * pointA2.x + lineOfB.Y * pointA2.y + lineOfB.Z;
        // If both A endpoints lie on the same side of B's line and farther than radiusSum, contact
        // is impossible. Example: B lies on the x-axis, A's endpoints are at y=3 and y=5, and
        // radiusSum is 1, so the check rejects.
        if (0f <= distA1 * distA2 && radiusSum < Abs(distA1) && radiusSum < Abs(distA2)) {
            return false;
        }
        Vector32 lineOfA = lineA != null ? lineA : MakeLineFromEndpoints(startA, endA);
        float distB1 = lineOfA.X * pointB1.x + lineOfA.Y * pointB1.y + lineOfA.Z;
        float distB2 = lineOfA.X * pointB2.x + lineOfA.Y * pointB2.y + lineOfA.Z;
        if (0f <= distB1 * distB2 && radiusSum < Abs(distB1) && radiusSum < Abs(distB2)) {
            return false;
        }
        // When each segment's endpoints straddle the other's line, the segments cross. t
        // interpolates along B to the zero of its distance to A's line, so distB1=2 and distB2=-1
        // give t=2/3.
        if (distB1 * distB2 < 0f && distA1 * distA2 < 0f) {
            float t = distB1 / (distB1 - distB2);
            hitOnA = pointB2 - pointB1;
            hitOnA = hitOnA * t;
            hitOnA = hitOnA + pointB1;
            hitOnB = hitOnA;
            return true;
        }
        // Endpoints are tried in a fixed order, and the first hit wins. For A's endpoints, the
        // perpendicular foot lies on B.
        bool hit = SweepCircleToPointG(distA1, radiusSum, lineOfB, pointA1, ref hitOnB, pointB1, pointB2);
        if (hit) {
            hitOnA = pointA1;
            return true;
        }
        hit = SweepCircleToPointG(distA2, radiusSum, lineOfB, pointA2, ref hitOnB, pointB1, pointB2);
        if (hit) {
            hitOnA = pointA2;
            return true;
        }
        hit = SweepCircleToPointG(distB1, radiusSum, lineOfA, pointB1, ref hitOnB, pointA1, pointA2);
        if (hit) {
            // The foot was computed on A, so it moves to hitOnA and B's endpoint becomes hitOnB.
            hitOnA = hitOnB;
            hitOnB = pointB1;
            return true;
        }
        hit = SweepCircleToPointG(distB2, radiusSum, lineOfA, pointB2, ref hitOnB, pointA1, pointA2);
        if (hit) {
            hitOnA = hitOnB;
            hitOnB = pointB2;
            return true;
        }
        return false;
    }
}
