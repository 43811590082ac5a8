/*
 * Plays the level that Level.Build makes and checks Lass's running and jumping, the camera, the
 * world flip and what it switches, the pit and its checkpoints, the platform, the lift, the music
 * and reset. xUnit makes a new LevelTests for every test, so each test gets a freshly built level,
 * followed by one empty Level.Play, before any check runs. DualWorldController.InRightWorld and
 * FlipDuration are read through the type, so that state lives beyond one test instance, which is
 * why parallel test runs are switched off for the whole assembly. The helpers read positions,
 * colours and volumes straight from the level's objects and compare floats within small
 * tolerances.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, playing the level that the start builds from typed keys, then the rules the jobs rest on.
/// </summary>
public class LevelTests {

    /// <summary>
    /// Field initialisers run before the constructor body, so this level exists by the time the
    /// constructor first calls Level.Play.
    /// </summary>
    readonly Level level = Level.Build();
    readonly Lass lass;
    readonly Rigidbody2D body;

    public LevelTests() {
        Level.Play("");
        lass = level.lass.GetComponent<Lass>();
        body = level.lass.GetComponent<Rigidbody2D>();
    }
    Vector3 Position => level.lass.transform.position;
    Transform CameraTransform => level.cameraObject.transform;
    /// <summary>
    /// Tracks[0] and Tracks[1] follow the order of the AudioSources on the music object;
    /// AssertAtStart expects the first at full volume and the second silent.
    /// </summary>
    AudioSource[] Tracks => level.music.GetComponent<MusicController>().GetComponents<AudioSource>();

    static void AssertShown(GameObject obj, bool shown) {
        Assert.Equal(shown, obj.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(shown, obj.GetComponent<Collider2D>().enabled);
    }
    static void AssertNear(Vector3 expected, Vector3 actual) {
        // The distance covers all three axes, though the failure message shows only x and y.
        Assert.True((expected - actual).magnitude < 0.01f, $"expected ({expected.x}, {expected.y}), was ({actual.x}, {actual.y})");
    }
    static void AssertColour(Color expected, Color actual) {
        // Alpha is left out; each of red, green and blue may differ by less than 0.02.
        Assert.Equal(new[] { expected.r, expected.g, expected.b }, new[] { actual.r, actual.g, actual.b }, (a, b) => Math.Abs(a - b) < 0.02f);
    }
    /// <summary>
    /// Used on a fresh level and again after a reset, so it is the list of what reset has to
    /// restore.
    /// </summary>
    void AssertAtStart() {
        AssertNear(new Vector3(0f, 0.5f), Position);
        Assert.True(DualWorldController.InRightWorld);
        AssertNear(new Vector3(0f, 2f), CameraTransform.position);
        // The last argument of these Assert.Equal calls is decimal places: both values are rounded
        // to one before they are compared.
        Assert.Equal(0f, CameraTransform.rotation.eulerAngles.y, 1);
        AssertColour(Level.RightWorldBackground, Camera.main.backgroundColor);
        Assert.Equal(new[] { 1f, 0f }, new[] { Tracks[0].volume, Tracks[1].volume });
        Assert.False(level.leftWorldParticles.activeInHierarchy);
        Assert.True(level.snowMachine.activeInHierarchy);
        AssertShown(level.rightLedge, true);
        AssertShown(level.leftLedge, false);
    }

    [Fact]
    public void TheLevelStartsInTheRightWorld() {
        AssertAtStart();
        Assert.True(Tracks[0].isPlaying && Tracks[1].isPlaying);
    }

    [Fact]
    public void LassRunsToHerTopSpeedAndLettingGoStopsHer() {
        Level.Play("right 30");
        Assert.Equal(8f, body.velocity.x);
        Assert.True(lass.FacingRight);
        // triggers[^1] is the most recent trigger, so an earlier "Running" alone would not pass.
        Assert.Equal("Running", level.lass.GetComponent<Animator>().triggers[^1]);
        Level.Play("30");
        // The position is read after letting go and compared after ten more plays, so any drift
        // once stopped fails the test.
        float stoppedAt = Position.x;
        Level.Play("10");
        Assert.Equal(0f, body.velocity.x);
        Assert.Equal(stoppedAt, Position.x);
        Assert.Equal("Idle", level.lass.GetComponent<Animator>().triggers[^1]);
    }

    /// <summary>
    /// Keeps the greatest y across the keys and 80 empty plays after them; the test below checks
    /// she is on the ground again after those plays.
    /// </summary>
    float JumpPeak(string keys) {
        Level.Play(keys);
        float peak = Position.y;
        for (int i = 0; i < 80; i++) {
            Level.Play("");
            peak = Math.Max(peak, Position.y);
        }
        return peak;
    }

    [Fact]
    public void LassJumpsFromTheGroundOnlyHigherWhenHeldAndLands() {
        float tapped = JumpPeak("jump");
        Assert.True(lass.OnGround);
        Assert.Equal(0.5f, Position.y, 3);
        float held = JumpPeak("jump 12");
        // For example, a tapped peak of 2.0 passes only if the held peak is above 3.5.
        Assert.True(tapped > 1.3f && held > tapped + 1.5f, $"tapped {tapped}, held {held}");

        Level.Play("jump");
        Level.Play("10");
        float rising = body.velocity.y;
        // A second jump pressed while rising must not push her up again: her vertical speed has to
        // be lower than it was before it.
        Level.Play("jump");
        Assert.True(body.velocity.y < rising);
    }

    [Fact]
    public void TheCameraLeadsLassAndPansBackWhenSheLeavesItsView() {
        Level.Play("right 60");
        // The camera leads her by 1.2 in x: with Lass at 10.0 the camera stands at 11.2.
        Assert.Equal(Position.x + 1.2f, CameraTransform.position.x, 2);

        // Over the pit's edge: she falls out of view and is sent back to the checkpoint
        Level.Play("right 70");
        // Keeps the smallest distance between the camera and the point 1.2 right of Lass over 80
        // plays, so the pan only has to reach her at some play, not at a fixed one.
        float closest = float.MaxValue;
        for (int i = 0; i < 80; i++) {
            Level.Play("");
            closest = Math.Min(closest, (CameraTransform.position - Position - new Vector3(1.2f, 0f)).magnitude);
        }
        Assert.True(closest < 0.3f, $"closest {closest}");
    }

    [Fact]
    public void FlippingTurnsTheCameraAndSwapsTheWorldsHalfway() {
        Assert.DoesNotContain("Flip", level.lass.GetComponent<Animator>().triggers);
        Level.Play("flip");
        Level.Play("27");
        // After 27 plays the worlds have not swapped and 4 plays later they have, which pins the
        // swap between those plays.
        Assert.True(DualWorldController.InRightWorld);
        Level.Play("4");
        Assert.False(DualWorldController.InRightWorld);
        Assert.False(level.snowMachine.activeInHierarchy);
        Assert.True(level.leftWorldParticles.activeInHierarchy);
        Assert.Contains("Flip", level.lass.GetComponent<Animator>().triggers);
        Level.Play("40");
        // Once the flip is done the camera is turned half a turn about y.
        Assert.Equal(180f, CameraTransform.rotation.eulerAngles.y, 1);
        AssertColour(Level.LeftWorldBackground, Camera.main.backgroundColor);

        Level.Play("right 20");
        // The same right key now takes her towards negative x and leaves FacingRight false.
        Assert.True(Position.x < -1f);
        Assert.False(lass.FacingRight);
    }

    [Fact]
    public void FlipDurationShrinksToItsMinimumAndAFlipDuringAFlipIsIgnored() {
        Level.Play("flip 10");
        // The second flip press falls inside the first flip; had it counted, two swaps would leave
        // her in the right world, so InRightWorld being false shows it was ignored.
        Level.Play("flip 80");
        Assert.Equal(1.2f, DualWorldController.FlipDuration, 3);
        Assert.False(DualWorldController.InRightWorld);
        for (int i = 0; i < 9; i++) {
            Level.Play("flip 70");
        }
        // One counted flip took FlipDuration from the 1.3 that reset restores to 1.2; nine more at
        // that 0.1 each would reach 0.3, so 0.5 is the floor.
        Assert.Equal(0.5f, DualWorldController.FlipDuration, 3);
    }

    [Fact]
    public void InTheLeftWorldTheLedgesSwapAndTheSignShowsItsLeftText() {
        Level.Play("flip 80");
        AssertShown(level.rightLedge, false);
        AssertShown(level.leftLedge, true);
        TextMesh text = level.sign.GetComponent<TextMesh>();
        Assert.Equal("Welcome to the left world", text.text);
        AssertColour(Color.black, text.color);
        Assert.Equal(180f, level.sign.transform.rotation.eulerAngles.y, 1);
    }

    /// <summary>
    /// An object of one world with a text, a moving platform and a lift, as DualWorldProperties allows.
    /// </summary>
    static GameObject OneWorldObject(string world, float x) {
        GameObject obj = Level.Make(world, x, 3f);
        // Made a child first, so GetChild(0) on the next line finds it; the parent setter adds it
        // to the child list.
        Level.Make("Lift platform", x, 0f).transform.parent = obj.transform;
        Level.Add<Rigidbody2D>(obj.transform.GetChild(0).gameObject, "isKinematic", true);
        Level.Add<Rigidbody2D>(obj, "isKinematic", true);
        Level.Add<BoxCollider2D>(obj);
        Level.Add<SpriteRenderer>(obj);
        Level.Add<TextMesh>(obj);
        Level.Add<Lift>(obj);
        Level.Add<MovingPlatformController>(obj, "start", obj.transform, "end", Level.Make("End", x + 3f, 3f).transform);
        Level.Add<DualWorldProperties>(obj, world + "World", true, world + "Text", world);
        return obj;
    }

    [Fact]
    public void AnObjectOfOneWorldIsSwitchedOffInTheOther() {
        GameObject right = OneWorldObject("right", -12f);
        GameObject left = OneWorldObject("left", -16f);
        for (int flip = 0; flip < 3; flip++) {
            Level.Play("flip 80");
            foreach (GameObject obj in new[] { right, left }) {
                // True for the right object in the right world and for the left object in the left
                // world: after the first flip InRightWorld is false, so only left is shown.
                bool shown = (obj == right) == DualWorldController.InRightWorld;
                AssertShown(obj, shown);
                Assert.Equal(shown, obj.activeInHierarchy);
                // A hidden object's text must be empty, not just unrendered.
                Assert.Equal(shown ? obj.name : "", obj.GetComponent<TextMesh>().text);
            }
        }
    }

    [Fact]
    public void ThePitSendsLassBackToTheLatestCheckpoint() {
        Level.Play("right 130");
        // Plays until she is back left of x 15, capped at 100 plays, so the respawn need not
        // happen on a fixed play.
        for (int i = 0; i < 100 && Position.x > 15f; i++) {
            Level.Play("");
        }
        AssertNear(new Vector3(12f, 0.5f), Position);
        Assert.Equal(Vector2.zero, body.velocity);

        lass.CheckpointEntered(new Vector3(-5f, 0.5f), false, 0);
        lass.CheckpointEntered(new Vector3(-5f, 0.5f), false, 1);
        // Entries with 0 and 1 leave the respawn point at (12, 0.5); only the entry with -1 moves
        // it to (-5, 0.5).
        lass.Die();
        AssertNear(new Vector3(12f, 0.5f), Position);
        lass.CheckpointEntered(new Vector3(-5f, 0.5f), false, -1);
        lass.Die();
        AssertNear(new Vector3(-5f, 0.5f), Position);
        // The false passed with that checkpoint shows in FacingRight after the respawn.
        Assert.False(lass.FacingRight);
    }

    [Fact]
    public void TheMovingPlatformTurnsBackAtItsEndsAndAtAWorldFlip() {
        Rigidbody2D platform = level.platform.GetComponent<Rigidbody2D>();
        Level.Play("40");
        Assert.Equal(3.5f, platform.velocity.x, 2);
        // 340 is a tilt of -20; after the flip, speed and tilt mirror to -3.5 and 20.
        Assert.Equal(340f, level.platform.transform.rotation.eulerAngles.z, 1);
        Level.Play("flip 35");
        Assert.Equal(-3.5f, platform.velocity.x, 2);
        Assert.Equal(20f, level.platform.transform.rotation.eulerAngles.z, 1);
    }

    [Fact]
    public void TheLiftCarriesItsPlatformsUpAndRoundAndRunsDownInTheLeftWorld() {
        // The third child of the lift; its height is what the checks follow.
        Transform top = level.lift.transform.GetChild(2);
        Level.Play("20");
        Assert.True(top.position.y > 7.5f);
        Level.Play("20");
        Assert.True(top.position.y < 2f);
        Level.Play("flip 40");
        float y = top.position.y;
        Level.Play("10");
        // In the left world this child drops exactly 1 over ten plays, to three decimals.
        Assert.Equal(y - 1f, top.position.y, 3);
    }

    [Fact]
    public void MusicCrossfadesAtAFlipAndMuteSilencesAndRestoresTheCurrentTrack() {
        Level.Play("flip 30");
        Assert.InRange(Tracks[0].volume, 0.2f, 0.8f);
        // Midway the volumes split, for instance 0.4 and 0.6, but always sum to 1.
        Assert.Equal(1f, Tracks[0].volume + Tracks[1].volume, 3);
        Level.Play("60");
        Assert.Equal(new[] { 0f, 1f }, new[] { Tracks[0].volume, Tracks[1].volume });
        Level.Play("mute");
        Assert.Equal(new[] { 0f, 0f }, new[] { Tracks[0].volume, Tracks[1].volume });
        Level.Play("mute");
        // Unmuting restores the left world's track, not the starting volumes of 1 and 0.
        Assert.Equal(new[] { 0f, 1f }, new[] { Tracks[0].volume, Tracks[1].volume });

        // Muted during the crossfade, it stays silent
        Level.Play("flip 30");
        Level.Play("mute 60");
        Assert.Equal(new[] { 0f, 0f }, new[] { Tracks[0].volume, Tracks[1].volume });
    }

    [Fact]
    public void TheSignFollowsLass() {
        Level.Play("right jump 20");
        AssertNear(Position + new Vector3(0f, 2f), level.sign.transform.position);
    }

    [Fact]
    public void ResetPutsEverythingBackToTheStart() {
        Level.Play("right 30");
        Level.Play("flip 80");
        Level.Play("reset");
        Level.Play("70");
        AssertAtStart();
        // A flip had shortened FlipDuration before the reset, so this shows reset restores it too.
        Assert.Equal(1.3f, DualWorldController.FlipDuration, 3);

        // Before a flip's halfway and during the camera's pan, the flip, the turn and the pan stop
        Level.Play("flip 10");
        Level.Play("reset 70");
        Assert.True(DualWorldController.InRightWorld);
        AssertShown(level.rightLedge, true);
        Assert.Equal(0f, CameraTransform.rotation.eulerAngles.y, 1);
        // The same run that sends her into the pit in ThePitSendsLassBackToTheLatestCheckpoint, so
        // the camera is panning back when reset is pressed.
        Level.Play("right 130");
        Level.Play("40");
        Level.Play("reset 40");
        AssertNear(new Vector3(0f, 2f), CameraTransform.position);
    }
}
