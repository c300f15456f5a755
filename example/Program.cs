// The host's part, as the game and BepInEx play it: enable the mods, load the plug-ins, run the
// game's mod init, start a story game as "Italian", run right holding pickup, then taunt.
using System.Reflection;
using BepInEx.Bootstrap;
using PeppinoCWTCat;
using UnityEngine;

ModManager.ActiveMods.AddRange(new[] { "silky.peppino", "silky.grapejuice" });
Chainloader.LoadPlugins(typeof(Grapejuice.Grape).Assembly);
Chainloader.LoadPlugins(Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "Peppino.dll")));
var rainWorld = new RainWorld();
rainWorld.OnModsInit();

var game = new RainWorldGame(new ProcessManager(rainWorld), new SlugcatStats.Name("Italian"), "SU_A01");
var player = (Player)game.Players[0].realizedCreature;
Room room = player.room;
player.canJump = 5;
player.input[0] = new Player.InputPackage { x = 1, pckp = true, analogueDir = new Vector2(1f, 0f) };
for (int frame = 0; frame < 240; frame++) game.Update();
Console.WriteLine($"After 240 frames running: speed stage {player.GetCat().speedIndex}, runspeedFac {player.slugcatStats.runspeedFac}, dash loop {player.GetCat().dashingSFX.sound.value}");

Input.SetKeysDown(KeyCode.C);
game.Update();
Input.SetKeysDown();
Console.WriteLine($"Pressed C: taunting {player.GetCat().taunting}");
Console.WriteLine("Sounds played: " + string.Join(", ", room.soundsPlayed.Select(sound => sound.value)));
Console.WriteLine("Objects in the room: " + string.Join(", ", room.updateList.GroupBy(obj => obj.GetType().Name).Select(g => $"{g.Key} x{g.Count()}")));
