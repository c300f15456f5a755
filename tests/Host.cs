using BepInEx.Bootstrap;
using Peppino;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Peppino.Tests;

/// <summary>
/// Plays the host's part: the mods enabled and their plug-ins loaded through the chainloader, the
/// game's mod init run, a story game started and driven frame by frame as the game drives it.
/// </summary>
static class Host
{
    static Host()
    {
        ModManager.ActiveMods.AddRange(new[] { "silky.peppino", "silky.grapejuice" });
        Chainloader.LoadPlugins(typeof(Grapejuice.Grape).Assembly);
        Chainloader.LoadPlugins(typeof(MachFX).Assembly);
    }

    public static RainWorld ModsInit()
    {
        var rainWorld = new RainWorld();
        rainWorld.OnModsInit();
        return rainWorld;
    }

    public static (RainWorldGame game, Player player) Start(string slugcat = "Italian", string room = "SU_A01")
    {
        var game = new RainWorldGame(new ProcessManager(ModsInit()), new SlugcatStats.Name(slugcat), room);
        return (game, (Player)game.Players[0].realizedCreature);
    }

    /// <summary>Frames with this input held, the player standing on the ground or in the air.</summary>
    public static void Run(this RainWorldGame game, int frames, int x = 0, int y = 0, bool pckp = false, bool ground = true, params KeyCode[] keys)
    {
        var player = (Player)game.Players[0].realizedCreature;
        for (int i = 0; i < frames; i++)
        {
            player.input[0] = new Player.InputPackage { x = x, y = y, pckp = pckp, analogueDir = new Vector2(x, y) };
            player.canJump = ground ? 5 : 0;
            Input.SetKeysDown(keys);
            game.Update();
        }
        Input.SetKeysDown();
    }

    public static Creature NewCreature(RainWorldGame game) => new(new AbstractCreature(game.world), game.world);

    public static RoomCamera.SpriteLeaser Leaser(this RainWorldGame game, object drawable) =>
        game.cameras[0].spriteLeasers.First(leaser => leaser.drawableObject == drawable);

    public static Menu.IntroRoll IntroRollChoosing(ProcessManager manager, string roll)
    {
        Menu.IntroRoll introRoll;
        do introRoll = new Menu.IntroRoll(manager);
        while (Grapejuice.Grape.chosenRoll != roll);
        return introRoll;
    }
}
