/*
 * xUnit tests that drive the game scripts through the stub engine. Each test builds a fresh scene
 * with Scene, advances whole 0.25-second frames and checks positions, flags and spawned objects.
 * EngineHost holds all of its state in static fields, so the attribute below turns off parallel
 * runs and Scene resets that state before each build. The tests cover map building on and off the
 * server, the rule for picking a taller next platform, teleporting and its timed release, moving
 * and firing, and which cube contacts teleport the player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // The scene the example builds: a main camera with MapHelper on the active server and a local
    // player; the models are set between Awake and the first frame.
    static (MapHelper map, GameObject player) Scene(bool server, params MapParentModel[] models)
    {
        // Without this reset, objects, spawned lists, running routines and the clock from an
        // earlier test would leak into this scene.
        EngineHost.Reset();
        EngineHost.ServerActive = server;
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        var map = camera.AddComponent<MapHelper>();
        map.GModel.MapParentModelLiust = new List<MapParentModel>(models);
        var player = new GameObject("Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        player.AddComponent<NetworkBob>();
        player.AddComponent<TeleportHelper>();
        EngineHost.LocalPlayer = player;
        // This first frame runs every Start and then every Update once, so Time.time is 0.25 when
        // the test body begins.
        EngineHost.Frame(0.25f);
        return (map, player);
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            EngineHost.Frame(0.25f);
    }

    static MapParentModel Model(int w, int h) => new MapParentModel(w, h, EnumColorType.Red);

    static GameObject LastCube(PlatformHelper platform) => platform.AllCube.Single(c => c.GetComponent<CubeHelper>().LastCube);

    [Fact]
    public void ServerBuildsPlatformsAlongZAndTheEndPoint()
    {
        // The expected results show that a null model builds no platform and that a width of -1
        // builds a platform with no cubes. The z values 0, 2, 2 show each platform starting where
        // the previous platform's cubes ended, with the empty platform adding no length.
        var (map, _) = Scene(true, new MapParentModel(2, 3, EnumColorType.Grean), null, Model(-1, 2), new MapParentModel(1, 2, EnumColorType.Blue));

        Assert.Equal(3, map.PlatformHelperList.Count);
        Assert.Equal(new[] { 0f, 2f, 2f }, map.PlatformHelperList.Select(p => p.transform.position.z));
        var first = map.PlatformHelperList[0];
        // A width of 2 and a height of 3 give 2 × 3 = 6 cubes.
        Assert.Equal(6, first.AllCube.Count);
        Assert.All(first.AllCube, c => Assert.Equal("CubeGrean(Clone)", c.name));
        // The last cube is the top of the far column, at column index 1 and height index 2.
        Assert.Equal(new Vector3(0, 2, 1), LastCube(first).transform.localPosition);
        // Index 1 lies straight above index 0, so the cubes are listed column by column, from the
        // bottom up.
        Assert.Equal(new Vector3(0, 1, 0), first.AllCube[1].transform.localPosition);
        Assert.Empty(map.PlatformHelperList[1].AllCube);
        Assert.Equal(new Vector3(0, 2, 2), map.EndPoint.transform.position);
        Assert.Subset(new HashSet<GameObject>(EngineHost.Spawned), new HashSet<GameObject>(first.AllCube.Append(map.EndPoint)));

        (map, _) = Scene(false, Model(1, 1));
        Assert.Empty(map.PlatformHelperList);
        Assert.Empty(EngineHost.Spawned);
    }

    [Fact]
    public void NextPlatformRuleNeedsThreeTaller()
    {
        // The heights are 1, 4, 5 and 1. Platform 0 qualifies with index 1 because 4 is three
        // taller than 1. The steps from 4 to 5 and from 5 to 1 do not qualify. The last platform
        // has no next one, which gives -1.
        var (map, _) = Scene(true, Model(1, 1), Model(1, 4), Model(1, 5), Model(1, 1));
        var p = map.PlatformHelperList;

        Assert.True(p[0].CheckPlatformThree());
        Assert.Equal(1, p[0].GetNextPlatformThreeIndex());
        Assert.False(p[1].CheckPlatformThree());
        Assert.False(p[2].CheckPlatformThree());
        Assert.False(p[3].CheckPlatformThree());
        Assert.Equal(-1, p[3].GetNextPlatformThreeIndex());
    }

    [Fact]
    public void TeleportMovesTheLocalPlayerAndFreesItAfterHalfASecond()
    {
        var (map, player) = Scene(true, Model(2, 1), Model(2, 4));
        var teleport = player.GetComponent<TeleportHelper>();
        var collider = player.GetComponent<Collider>();
        // Facing +x makes it visible later that the release puts the rotation back to identity.
        player.transform.forward = new Vector3(1, 0, 0);

        teleport.RunTeleport(1, 1);
        Assert.Equal(new Vector3(0, 3, 3), player.transform.position);
        Assert.False(collider.enabled);
        Assert.True(player.GetComponent<NetworkBob>().Freez);

        // While the player is frozen, a second teleport has no effect.
        teleport.RunTeleport(0, 0);
        Assert.Equal(new Vector3(0, 3, 3), player.transform.position);

        // The teleport happened at Time.time 0.25, so a half-second wait ends at 0.75. The first
        // frame reaches only 0.5, and the second frame reaches 0.75.
        Frames(1);
        Assert.False(collider.enabled);
        Frames(1);
        Assert.True(collider.enabled);
        Assert.Equal(Quaternion.identity, player.transform.rotation);
        Assert.False(player.GetComponent<NetworkBob>().Freez);

        teleport.RunTeleport(0, 0);
        Assert.Equal(new Vector3(0, 3, 0), player.transform.position);

        // A player that is no longer local is not teleported.
        EngineHost.LocalPlayer = null;
        Frames(2);
        teleport.RunTeleport(1, 1);
        Assert.Equal(new Vector3(0, 3, 0), player.transform.position);
        Assert.False(player.GetComponent<NetworkBob>().Freez);

        (_, player) = Scene(false, Model(2, 1), Model(2, 4));
        player.GetComponent<TeleportHelper>().RunTeleport(0, 1);
        Assert.True(player.GetComponent<Collider>().enabled);
        Assert.False(player.GetComponent<NetworkBob>().Freez);
    }

    [Fact]
    public void PlayerMovesAndFiresBulletsUnlessFrozen()
    {
        var (_, player) = Scene(true, Model(1, 1));
        var bob = player.GetComponent<NetworkBob>();
        player.transform.forward = new Vector3(1, 0, 0);

        EngineHost.Axes["Vertical"] = 1;
        EngineHost.ButtonsDown.Add("Fire1");
        Frames(1);
        // Vertical axis 1 × speed 5 × deltaTime 0.25 gives 1.25 along world z, whatever way the
        // player faces.
        Assert.Equal(new Vector3(0, 0, 1.25f), player.transform.position);
        var bullet = EngineHost.Spawned.Last().GetComponent<NetworkSpaceshipBullet>();
        Assert.Same(bob, bullet.owner);
        Frames(1);
        Assert.Equal(new Vector3(200, 0, 0), bullet.GetComponent<Rigidbody>().velocity);
        Assert.Equal(new Vector3(1, 0, 0), bullet.transform.forward);
        // The bullet was spawned at 0.5. It is still present at Time.time 3.5 and gone after the
        // frame that reaches 3.75.
        Frames(11);
        Assert.Contains(bullet.gameObject, EngineHost.Objects);
        Frames(1);
        Assert.DoesNotContain(bullet.gameObject, EngineHost.Objects);

        EngineHost.ButtonsDown.Add("Fire1");
        Frames(2);
        bullet = EngineHost.Spawned.Last().GetComponent<NetworkSpaceshipBullet>();
        // A contact removes the bullet by the end of the next frame.
        bullet.gameObject.SendMessage("OnCollisionEnter", new Collision(player));
        Frames(1);
        Assert.DoesNotContain(bullet.gameObject, EngineHost.Objects);

        // The Vertical axis still reads 1 here, so an unchanged position shows that freezing
        // blocks movement as well as firing.
        bob.Freez = true;
        var spawned = EngineHost.Spawned.Count;
        var position = player.transform.position;
        EngineHost.ButtonsDown.Add("Fire1");
        Frames(1);
        Assert.Equal(position, player.transform.position);
        Assert.Equal(spawned, EngineHost.Spawned.Count);
    }

    [Fact]
    public void LastCubeTeleportsThePlayerOnlyBeforeAPlatformThreeTaller()
    {
        var (map, player) = Scene(true, Model(2, 1), Model(1, 4), Model(1, 5));
        var p = map.PlatformHelperList;
        var start = player.transform.position;

        // None of these three contacts teleports the player. The first hits a cube that is not
        // last. The second hits the last cube of platform 1, where 4 to 5 is too small a step. The
        // third comes from an object that has no TeleportHelper.
        p[0].AllCube[0].SendMessage("OnCollisionEnter", new Collision(player));
        LastCube(p[1]).SendMessage("OnCollisionEnter", new Collision(player));
        LastCube(p[0]).SendMessage("OnCollisionEnter", new Collision(p[2].gameObject));
        Assert.Equal(start, player.transform.position);

        LastCube(p[0]).SendMessage("OnCollisionEnter", new Collision(player));
        Assert.Equal(new Vector3(0, 3, 2), player.transform.position);
    }
}
