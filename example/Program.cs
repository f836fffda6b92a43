// Plays the engine's part: builds the scene a Unity scene would hold, runs frames, feeds input and
// one contact, and lets the game's own logs show what happens.
using System;
using System.Linq;
using UnityEngine;

EngineHost.ServerActive = true;
var camera = new GameObject("Main Camera");
camera.AddComponent<Camera>();
var map = camera.AddComponent<MapHelper>();

var player = new GameObject("Player");
player.AddComponent<Rigidbody>();
player.AddComponent<Collider>();
var bob = player.AddComponent<NetworkBob>();
player.AddComponent<TeleportHelper>();
EngineHost.LocalPlayer = player;

Console.WriteLine("-- first frame: the server builds the map");
EngineHost.Frame(0.1f);

Console.WriteLine("-- walking forward and pressing fire");
EngineHost.Axes["Vertical"] = 1;
EngineHost.ButtonsDown.Add("Fire1");
EngineHost.Frame(0.1f);
EngineHost.Axes["Vertical"] = 0;
Console.WriteLine("Player at " + player.transform.position);

var platform = map.PlatformHelperList.First(p => p.CheckPlatformThree());
var lastCube = platform.AllCube.First(c => c.GetComponent<CubeHelper>().LastCube);
Console.WriteLine("-- the player touches the last cube at " + lastCube.transform.position);
lastCube.SendMessage("OnCollisionEnter", new Collision(player));
Console.WriteLine("Player at " + player.transform.position + ", frozen: " + bob.Freez);

for (int i = 0; i < 5; i++)
    EngineHost.Frame(0.1f);
Console.WriteLine("Player at " + player.transform.position + ", frozen: " + bob.Freez);
