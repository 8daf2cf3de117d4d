/*
 * xUnit facts that each build the level with Play.Level, then move engine time forward with
 * Play.Run, Play.Until or Engine.Frame and check the scene objects the returned Level exposes.
 * They cover shooting and killing targets, reload spacing, checkpoint markers and camera moves
 * along paths, the bell at late checkpoints, the runner cowboy's run-and-fire cycle, incoming
 * shots, timed props, signs facing the camera, screen easing and the loudness meter. The durations
 * passed to Run and Until decide which moment each assertion sees, so changing one shifts every
 * check after it in that fact.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FpsTests
{
    [Fact]
    public void AimingAtACowboyFiresAndKillsIt()
    {
        Level level = Play.Level();
        GameObject cowboy = level.Targets[0];
        // The glow renderer switching on is taken as the sign that a shot was fired, and Until
        // must see it within 2 seconds.
        Assert.True(Play.Until(() => level.Glow.GetComponent<Renderer>().enabled, 2, cowboy));
        Assert.True(level.Sounds["shot"].isPlaying);
        Assert.True(Play.Dead(cowboy));
        Assert.Equal("dead", cowboy.GetComponent<SkeletonAnimation>().AnimationName);
        Assert.NotNull(Object.FindObjectOfType<DeadTime>());
        Play.Run(0.06f);
        // Euler angles run from 0 to 360, so a recoil tilt of 5 to 11 degrees reads as 355 down to
        // 349 on x.
        Assert.InRange(level.Colt.transform.localRotation.eulerAngles.x, 349f, 355f);
        Play.Run(0.6f);
        Assert.False(level.Glow.GetComponent<Renderer>().enabled);
        // After 0.66 s in all, the recoil must be fully undone, to two decimals.
        Assert.Equal(0f, level.Colt.transform.localRotation.eulerAngles.x, 2);
    }

    [Fact]
    public void TheReloadHoldsTheNextShotBack()
    {
        Level level = Play.Level();
        Assert.True(Play.Until(() => Play.Dead(level.Targets[0]), 2, level.Targets[0]));
        float firstShot = Time.time;
        Assert.True(Play.Until(() => Play.Dead(level.Targets[1]), 2, level.Targets[1]));
        // The second kill lands 1.0 s after the first, even though the second target is already in
        // sight, so the reload sets the gap between shots.
        Assert.Equal(1.0f, Time.time - firstShot, 2);
    }

    [Fact]
    public void ShootingTheStarterShowsTheFirstMarkerAndKnocksTheStarterDown()
    {
        Level level = Play.Level();
        Assert.True(Play.Until(() => level.Points[0].activeSelf, 2, level.StarterImage));
        Assert.All(level.Points.Skip(1), p => Assert.False(p.activeSelf));
        Play.Run(1.1f);
        // A pitch of -90 degrees wraps to 270, meaning the starter has fallen flat and has also
        // dropped one unit in local y.
        Assert.Equal(270f, level.Starter.transform.eulerAngles.x, 1);
        Assert.Equal(-1f, level.Starter.transform.localPosition.y, 2);
    }

    [Fact]
    public void TheFifthKillMovesTheCameraAlongTheFirstPath()
    {
        Level level = Play.Level();
        // Each target gets up to 5 seconds to die before the next one is tried.
        foreach (var target in level.Targets) Assert.True(Play.Until(() => Play.Dead(target), 5, target));
        Assert.True(Play.Until(() => level.Points[1].activeSelf, 1));
        Play.Run(5);
        // Five seconds into the move, z must lie strictly inside the range, so the rig is still
        // travelling; 5.1 s later it must rest on checkpoint 1.
        Assert.InRange(level.Rig.transform.position.z, 1f, 29f);
        Play.Run(5.1f);
        // Positions are compared by their text forms rather than as raw floats.
        Assert.Equal(Level.Checkpoints[1].ToString(), level.Rig.transform.position.ToString());
    }

    [Fact]
    public void FromTheEighthCheckpointOnOnlyTheBellRings()
    {
        Level level = Play.Level();
        Engine.Frame();
        var game = level.Game.GetComponent<fps>();
        // Seven advances reach the eighth marker (index 7); stopping the rig's tween lets its
        // position be pinned before the next advance.
        for (int i = 0; i < 7; i++) game.NextPoint();
        iTween.Stop(level.Rig);
        // Only the two latest markers stay shown, and the older ones are hidden.
        Assert.True(level.Points[7].activeSelf && level.Points[6].activeSelf && !level.Points[5].activeSelf);
        Assert.False(level.Sounds["bell"].isPlaying);
        Vector3 at = level.Rig.transform.position;
        game.NextPoint();
        Play.Run(1);
        Assert.True(level.Sounds["bell"].isPlaying);
        // At the eighth checkpoint and beyond, advancing rings the bell and the rig does not move.
        Assert.Equal(at.ToString(), level.Rig.transform.position.ToString());
    }

    [Fact]
    public void EscapeQuits()
    {
        Play.Level();
        Engine.PressKey("escape");
        Engine.Run(5);
        Assert.True(Engine.HasQuit);
        // The clock is expected to read 0.02 s after Run(5), so time stops advancing once the quit
        // is seen.
        Assert.Equal(0.02f, Time.time, 3);
    }
}

public class CowboyRunTests
{
    [Fact]
    public void TheRunnerRunsStandsShoutsAndFires()
    {
        Level level = Play.Level();
        // Timeline: hidden at 1.9 s, shown by 2.95 s near x = 5, then within 1.2 s standing at x =
        // 0 and firing, with exactly one of the three shouts playing.
        Play.Run(1.9f);
        Assert.False(level.Runner.GetComponent<Renderer>().enabled);
        Play.Run(1.05f);
        Assert.True(level.Runner.GetComponent<Renderer>().enabled);
        Assert.InRange(level.Runner.transform.position.x, 4.5f, 5.5f);
        Assert.True(Play.Until(() => Object.FindObjectOfType<gunfire>() != null, 1.2f));
        Assert.Equal(0f, level.Runner.transform.position.x, 3);
        Assert.False(level.Runner.GetComponent<Renderer>().enabled);
        Assert.True(level.RunnerModel.GetComponent<Renderer>().enabled);
        Assert.Single(new[] { "ha_1", "ha_3", "ha_7" }, s => level.Sounds[s].isPlaying);
        Play.Run(0.4f);
        // The blood fades: its alpha is still between 0.5 and 1 at 0.4 s and reaches 0 by 1.1 s.
        Assert.InRange(level.Blood.GetComponent<Renderer>().material.color.a, 0.5f, 1f);
        Play.Run(0.7f);
        Assert.Equal(0f, level.Blood.GetComponent<Renderer>().material.color.a, 3);
        Assert.True(Play.Until(() => Object.FindObjectOfType<gunfire>() != null, 1));
        // The next shot must come by the 6-second mark.
        Assert.Equal(6f, Time.time, 2);
    }

    [Fact]
    public void AReEnabledStandingRunnerKeepsOneFireLoop()
    {
        Level level = Play.Level();
        Assert.True(Play.Until(() => Object.FindObjectOfType<gunfire>() != null, 5));
        Play.Run(1);
        level.Runner.SetActive(false);
        level.Runner.GetComponent<CowboyRun>().stand = 1;
        level.Runner.SetActive(true);
        var shots = new HashSet<gunfire>();
        // The condition always returns false, so Until runs the full 10.5 s and collects each
        // distinct gunfire object; five means one fire loop, while a doubled loop would give more.
        Play.Until(() => { shots.Add(Object.FindObjectOfType<gunfire>()); return false; }, 10.5f);
        shots.Remove(null);
        Assert.Equal(5, shots.Count);
    }

    [Fact]
    public void NoFireOnceItsParentIsInactive()
    {
        Level level = Play.Level();
        Assert.True(Play.Until(() => Object.FindObjectOfType<gunfire>() != null, 5));
        level.RunnerGroup.SetActive(false);
        // The half second lets a shot already in flight finish, since the gunfire test shows a
        // shot gone about 0.34 s after it appears.
        Play.Run(0.5f);
        Assert.False(Play.Until(() => Object.FindObjectOfType<gunfire>() != null, 4));
    }
}

public class GunfireTests
{
    [Fact]
    public void AShotFliesToTheCameraAndIsGoneWhenItsMoveEnds()
    {
        Level level = Play.Level();
        Engine.Frame();
        var prefab = (GameObject)Resources.Load("Prefabs/gunfire", typeof(GameObject));
        // Starting at z = 20, the shot must be within 3 units of the camera by 0.28 s with its
        // scale at zero, and destroyed by 0.34 s.
        GameObject shot = Object.Instantiate(prefab, new Vector3(0, 3, 20), Quaternion.identity);
        Play.Run(0.28f);
        Assert.True(level.Sounds["shot2"].isPlaying);
        Assert.InRange(shot.transform.position.z, 0f, 3f);
        Assert.Equal(Vector3.zero.ToString(), shot.transform.localScale.ToString());
        Play.Run(0.06f);
        Assert.True(shot == null);
    }
}

public class PropTests
{
    [Fact]
    public void BloodIsGoneAfterItsDeadTime()
    {
        Play.Level();
        var prefab = (GameObject)Resources.Load("Prefabs/Blood_Around", typeof(GameObject));
        GameObject blood = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Play.Run(1.9f);
        // The blood must still exist at 1.9 s and be destroyed by 2.1 s, so its dead time lies
        // between the two.
        Assert.True(blood != null);
        Play.Run(0.2f);
        Assert.True(blood == null);
    }

    [Fact]
    public void TheLevelStartsOnTheStartMarker()
    {
        Level level = Play.Level();
        Engine.Frame();
        Assert.Equal(Level.Checkpoints[0].ToString(), level.Rig.transform.position.ToString());
    }

    [Fact]
    public void SignsTurnToTheCameraUpright()
    {
        Level level = Play.Level();
        Engine.Frame();
        Vector3 sign = level.Sign.transform.eulerAngles, cowboy = level.Targets[1].transform.eulerAngles;
        // Zero pitch and roll mean the signs only turn about the vertical axis.
        Assert.Equal(0f, sign.x, 3);
        Assert.Equal(0f, sign.z, 3);
        Assert.Equal(153.435f, sign.y, 1);
        Assert.Equal(0f, cowboy.x, 3);
        Assert.Equal(19.654f, cowboy.y, 1);
    }

    [Fact]
    public void TheTumbleweedIsBackAtItsStartEachCycle()
    {
        Level level = Play.Level();
        Play.Run(2.02f);
        // The tumbleweed swings between local x = 0 and x = 10 every 2 seconds.
        Assert.Equal(0f, level.Tumbleweed.transform.localPosition.x, 1);
        Play.Run(2);
        Assert.Equal(10f, level.Tumbleweed.transform.localPosition.x, 1);
        Play.Run(2);
        Assert.Equal(0f, level.Tumbleweed.transform.localPosition.x, 1);
        Play.Run(2);
        Assert.Equal(10f, level.Tumbleweed.transform.localPosition.x, 1);
    }

    [Fact]
    public void TheScreenEasesTowardTheHeadAndNeverSleeps()
    {
        Level level = Play.Level();
        level.Head.transform.rotation = Quaternion.Euler(0, 90, 0);
        Engine.Frame();
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        // One frame after the head turns to 90 degrees, the screen has moved only 5 to 10 degrees;
        // after 2 s it has reached 90, so it eases rather than snaps.
        Assert.InRange(level.BlueTest.transform.eulerAngles.y, 5f, 10f);
        Play.Run(2);
        Assert.Equal(90f, level.BlueTest.transform.eulerAngles.y, 0);
    }

    [Fact]
    public void TheMeterFollowsTheLoudness()
    {
        Level level = Play.Level();
        MicControl.loudness = 0.7f;
        Engine.Frame();
        // A loudness of 0.7 becomes the meter's y scale, while x and z stay at 1.
        Assert.Equal(new Vector3(1, 0.7f, 1).ToString(), level.Meter.transform.localScale.ToString());
    }
}
