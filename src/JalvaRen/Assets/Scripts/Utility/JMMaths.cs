/*
 * Static 2D geometry helpers: points on a circle, a facing rotation, perpendiculars, a centroid,
 * the nearest point and a clockwise angle. The ReorderPointsAccordingToAngle overloads use that
 * clockwise angle as a sort key, which orders points, vectors or objects by their sweep around an
 * origin.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public static class JMMaths
{
    public const float quarterPi = .7853982f;
    public const float halfPi = 1.5707964f;
    public const float twoPi = 6.2831855f;

    public static Vector3 GetCoordinateOnCircle(Vector2 origin, float radius, float angle)
    {
        // The angle is in radians, counter-clockwise from +x, and z is always 0; radius 2 at
        // halfPi gives the origin plus about (0, 2).
        return new Vector3(origin.x + radius * Mathf.Cos(angle), origin.y + radius * Mathf.Sin(angle));
    }

    public static Quaternion GetOrientationInDirectionOfMovement(Vector2 velocity)
    {
        // This is a rotation about z that points local +x along the velocity; a zero velocity
        // gives 0 degrees.
        float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
        return Quaternion.Euler(0, 0, angle);
    }

    public static Vector2 GetClockwisePerpendicular(Vector2 v)
    {
        // (x, y) becomes (y, -x), so up (0, 1) turns into right (1, 0).
        return new Vector2(v.y, v.x * -1);
    }

    public static Vector2 GetCentroid(Vector2[] vectors)
    {
        Vector2 sum = Vector2.zero;
        
        foreach(Vector2 vector in vectors)
        {
            sum += vector;
        }

        // An empty array divides zero by zero and yields NaN components.
        return sum / vectors.Length;
    }

    public static Vector2 GetClosestPosition(Vector2 originPos, Vector2[] positions)
    {
        float minSqrMagnitude = float.MaxValue;
        // This sentinel is returned unchanged when positions is empty; the strict comparison keeps
        // the first of several equally close points.
        Vector2 returnVector = new Vector2(float.MaxValue, float.MaxValue);
        foreach(Vector2 pos in positions)
        {
            float sqrMagnitude = (pos - originPos).sqrMagnitude;
            if(sqrMagnitude < minSqrMagnitude)
            {
                minSqrMagnitude = sqrMagnitude;
                returnVector = pos;
            }
        }
        return returnVector;
    }

    /// <summary>
    /// Returns the clockwise angle in degrees from one vector to another, in the range [0, 360)
    /// E.g. Vector2.right to Vector2.down is 90, Vector2.right to Vector2.up is 270
    /// </summary>
    public static float Angle(Vector2 from, Vector2 to)
    {
        Vector3 cross = Vector3.Cross(from, to);
        // A positive cross z means to lies counter-clockwise of from, so the unsigned angle is
        // subtracted from 360; collinear vectors give 0 or 180.
        return cross.z > 0 ? 360 - Vector2.Angle(from, to) : Vector2.Angle(from, to);
    }

    public static List<Vector3> ReorderPointsAccordingToAngle(List<Vector3> originalList, Vector3 origin, Vector3 startAngle)
    {
        // Each original index is paired with its clockwise angle from startAngle around origin,
        // measured on x and y only. Sorting the pairs and reading back by index orders the points
        // from startAngle clockwise. Points at equal angles may change places, because List.Sort
        // is not stable.
        List<KeyValuePair<int , float>> list = new List<KeyValuePair<int, float>>();
        for(int i = 0; i < originalList.Count; i++)
        {
            list.Add(new KeyValuePair<int, float>(i, Angle(startAngle, originalList[i] - origin)));
        }
        list.Sort((x,y) => x.Value.CompareTo(y.Value));
        List<Vector3> returnVector = new List<Vector3>();
        for (int i = 0;i< originalList.Count; i++)
        {
            returnVector.Add(originalList[list[i].Key]);
        }
        return returnVector;
    }
    public static List<Vector2> ReorderPointsAccordingToAngle(List<Vector2> originalList, Vector2 origin, Vector2 startAngle)
    {
        List<KeyValuePair<int, float>> list = new List<KeyValuePair<int, float>>();
        for (int i = 0; i < originalList.Count; i++)
        {
            // This is the same ordering for Vector2 input.
            list.Add(new KeyValuePair<int, float>(i, Angle(startAngle, originalList[i] - origin)));
        }
        list.Sort((x, y) => x.Value.CompareTo(y.Value));
        List<Vector2> returnVector = new List<Vector2>();
        for (int i = 0; i < originalList.Count; i++)
        {
            returnVector.Add(originalList[list[i].Key]);
        }
        return returnVector;
    }
    public static List<GameObject> ReorderPointsAccordingToAngle(List<GameObject> originalList, Vector3 origin, Vector3 startAngle)
    {
        List<KeyValuePair<int, float>> list = new List<KeyValuePair<int, float>>();
        for (int i = 0; i < originalList.Count; i++)
        {
            // Objects are ordered by their transform positions, ignoring z.
            list.Add(new KeyValuePair<int, float>(i, Angle(startAngle, originalList[i].transform.position - origin)));
        }
        list.Sort((x, y) => x.Value.CompareTo(y.Value));
        List<GameObject> returnVector = new List<GameObject>();
        for (int i = 0; i < originalList.Count; i++)
        {
            returnVector.Add(originalList[list[i].Key]);
        }
        return returnVector;
    }
}
