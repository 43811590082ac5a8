/*
 * Tests ObjectPooler and the shared helpers (JMMaths, the Vector2 and Camera extensions, Populate,
 * MoveToPosition and JMDebug) on small objects built by hand. The constructor starts a new empty
 * scene for each test, so RunFrame sees only the objects that the test itself made. Expected
 * values are worked out in the asserts from the inputs given.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The object pool, and the JalvaRen utilities that the scripts share.
/// </summary>
public class UtilityTests {

    public UtilityTests() {
        Scene.New();
    }

    [Fact]
    public void ObjectPoolerHandsOutInactiveClonesAndGrows() {
        GameObject pool = new GameObject("Pool");
        ObjectPooler pooler = pool.AddComponent<ObjectPooler>();
        pooler.pooledObject = new GameObject("Bullet");
        pooler.pooledAmount = 2;
        pooler.growAmount = 3;
        // RunFrame sends Awake and Start, after which the pool holds pooledAmount inactive
        // children.
        Scene.RunFrame();
        Assert.Equal(2, pool.transform.childCount);
        Assert.False(pool.transform.GetChild(0).gameObject.activeInHierarchy);

        pooler.GetPooledObject().SetActive(true);
        pooler.GetPooledObject().SetActive(true);
        // Both clones are taken and activated, so this third request grows the pool by growAmount
        // 3 to 5 children and hands out the first new one, child 2.
        GameObject grown = pooler.GetPooledObject();
        Assert.Equal(5, pool.transform.childCount);
        Assert.Same(pool.transform.GetChild(2).gameObject, grown);
        // Only the two activated clones count; grown was handed out but never activated.
        Assert.Equal(2, pooler.GetActiveObjects().Count);
        pooler.DisableAll();
        Assert.Empty(pooler.GetActiveObjects());

        pooler.willGrow = false;
        for (int i = 0; i < 5; i++) {
            pooler.GetPooledObject().SetActive(true);
        }
        // With growth off, all five clones are active, so a sixth request gives null.
        Assert.Null(pooler.GetPooledObject());
        pooler.SafeDisableAll();
        // SafeDisableAll leaves all five active until the next frame has run.
        Assert.Equal(5, pooler.GetActiveObjects().Count);
        Scene.RunFrame();
        Assert.Empty(pooler.GetActiveObjects());
    }

    [Fact]
    public void JMMathsMeasuresAnglesClockwiseAndFindsPoints() {
        Vector2 down = new Vector2(0f, -1f);
        Vector2 left = new Vector2(-1f, 0f);
        Assert.Equal(90f, JMMaths.Angle(Vector2.right, down), 3);
        // Angles run clockwise from the first vector: down is 90, up 270.
        Assert.Equal(270f, JMMaths.Angle(Vector2.right, Vector2.up), 3);

        Vector2[] clockwise = { Vector2.right, down, left, Vector2.up };
        Vector2[] shuffled = { Vector2.up, left, Vector2.right, down };
        Vector2 origin = new Vector2(5f, 5f);
        // The points are shifted by origin and the result shifted back, so the order is taken
        // about origin, not about (0, 0).
        Assert.Equal(clockwise, JMMaths.ReorderPointsAccordingToAngle(shuffled.Select(p => p + origin).ToList(), origin, Vector2.right)
            .Select(p => p - origin));
        Assert.Equal(clockwise.Select(p => (Vector3)p), JMMaths.ReorderPointsAccordingToAngle(shuffled.Select(p => (Vector3)p).ToList(),
            new Vector3(), Vector2.right));
        List<GameObject> points = shuffled.Select(p => new GameObject("Point")).ToList();
        for (int i = 0; i < 4; i++) {
            points[i].transform.position = shuffled[i];
        }
        // The GameObject overload orders by each transform's position.
        Assert.Equal(clockwise, JMMaths.ReorderPointsAccordingToAngle(points, new Vector3(), Vector2.right)
            .Select(p => (Vector2)p.transform.position));

        // (0+2+1)/3 = 1 and (0+0+3)/3 = 1.
        Assert.Equal(new Vector2(1f, 1f), JMMaths.GetCentroid(new[] { new Vector2(0f, 0f), new Vector2(2f, 0f), new Vector2(1f, 3f) }));
        // The distances from zero are 3, about 1.41 and 2, so (1, 1) is the closest.
        Assert.Equal(new Vector2(1f, 1f), JMMaths.GetClosestPosition(Vector2.zero, new[] { new Vector2(3f, 0f), new Vector2(1f, 1f), left * 2f }));
        Vector3 onCircle = JMMaths.GetCoordinateOnCircle(new Vector2(1f, 1f), 2f, JMMaths.halfPi);
        // (1, 3) lies straight above the centre (1, 1) at radius 2.
        Assert.Equal(new[] { 1f, 3f }, new[] { onCircle.x, onCircle.y }, (a, b) => System.Math.Abs(a - b) < 1e-5f);
        Assert.Equal(90f, JMMaths.GetOrientationInDirectionOfMovement(Vector2.up).eulerAngles.z, 3);
        // Right turns clockwise to down.
        Assert.Equal(down, JMMaths.GetClockwisePerpendicular(Vector2.right));
    }

    [Fact]
    public void Vector2ExtensionsRotateAndTestAnAngle() {
        // A positive angle turns counterclockwise here: right by 90 gives up.
        Vector2 rotated = Vector2.right.RotatedBy(90f);
        Assert.Equal(new[] { 0f, 1f }, new[] { rotated.x, rotated.y }, (a, b) => System.Math.Abs(a - b) < 1e-5f);
        Assert.True(new Vector2(3f, 2.5f).WithinAngle(new Vector2(1f, 1f), Vector2.right, 90f));
        // Seen from (1, 1), (3, 2.5) lies about 37° off right and passes, (2, 3) about 63° and
        // fails, which fits 90 being a cone of 45° on each side.
        Assert.False(new Vector2(2f, 3f).WithinAngle(new Vector2(1f, 1f), Vector2.right, 90f));
    }

    [Fact]
    public void CameraExtensionsGiveTheBoundsOfAnOrthographicCameraOnly() {
        GameObject obj = new GameObject("Camera");
        obj.transform.position = new Vector3(10f, 5f);
        Camera camera = obj.AddComponent<Camera>();
        camera.orthographic = true;
        // Half height 5 times the 1024/768 screen aspect of 4/3 gives a half width of about 6.67
        // about x 10, and y runs from 0 to 10.
        Assert.Equal(new Vector2(10f - 5f * 4f / 3f, 0f), camera.BoundsMin());
        Assert.Equal(new Vector2(10f + 5f * 4f / 3f, 10f), camera.BoundsMax());

        camera.orthographic = false;
        StringWriter errors = new StringWriter();
        // Standard error is redirected because LogError in the stub writes there; a perspective
        // camera gives zero extents and that error.
        System.Console.SetError(errors);
        Assert.Equal(Vector2.zero, camera.Extents());
        Assert.Contains("not orthographic", errors.ToString());
    }

    [Fact]
    public void PopulateFillsListsArraysAndDictionaries() {
        List<int> list = new List<int> { 1 };
        list.Populate(7, 2);
        // Populate(7, 2) appends two 7s after the existing 1.
        Assert.Equal(new[] { 1, 7, 7 }, list);
        int[] array = new int[3];
        array.Populate(4);
        Assert.Equal(new[] { 4, 4, 4 }, array);
        Dictionary<ForceMode2D, int> byEnum = new Dictionary<ForceMode2D, int>();
        byEnum.Populate(5);
        // A dictionary keyed by an enum gains an entry for every value; one keyed by string only
        // has its existing keys overwritten.
        Assert.Equal(new[] { 5, 5 }, new[] { byEnum[ForceMode2D.Force], byEnum[ForceMode2D.Impulse] });
        Dictionary<string, int> byName = new Dictionary<string, int> { { "a", 1 } };
        byName.Populate(0);
        Assert.Equal(new Dictionary<string, int> { { "a", 0 } }, byName);
    }

    [Fact]
    public void MoveToPositionCapsTheDirectionBeforeTheSpeed() {
        Rigidbody2D body = new GameObject("Body").AddComponent<Rigidbody2D>();
        body.MoveToPosition(new Vector3(3f, 4f), 2f);
        // The offset (3, 4) has length 5; capped to length 1 it is (0.6, 0.8), and times speed 2
        // that gives (1.2, 1.6).
        Assert.Equal(new Vector2(1.2f, 1.6f), body.velocity);
        body.MoveToPosition(new Vector3(0.5f, 0f), 2f);
        // The offset (0.5, 0) is shorter than 1 and stays as it is, so times 2 it gives (1, 0).
        Assert.Equal(new Vector2(1f, 0f), body.velocity);
    }

    [Fact]
    public void DrawBoxDrawsItsFourEdges() {
        Debug.lines.Clear();
        JMDebug.DrawBox(new Vector2(0f, 0f), new Vector2(2f, 1f));
        Vector3 a = new Vector3(0f, 0f), b = new Vector3(2f, 0f), c = new Vector3(2f, 1f), d = new Vector3(0f, 1f);
        // The edges come in this order: from corner a to b and to d, then from the opposite corner
        // c to b and to d, all white.
        Assert.Equal(new[] { (a, b, Color.white), (a, d, Color.white), (c, b, Color.white), (c, d, Color.white) }, Debug.lines);
    }
}
