/*
 * Checks the region title card shown when a gate loads a new world, the SU_C04 tutorial prompts,
 * Pebbles's conversation, and the intro roll with the main menu built after it. Gate and room
 * events are fired by calling NewWorldLoaded and Loaded directly, and timings come from the frames
 * Host.Run steps. The menu tests run the mod's init, make a fresh ProcessManager, fix the intro
 * roll chosen on it with Host.IntroRollChoosing, and then build the main menu on that same
 * manager.
 */
using Menu;
using UnityEngine;
using Xunit;

namespace Peppino.Tests;

public class WorldAndMenuTests
{
    [Fact]
    public void ANewRegionThroughAGateShowsItsTitleCardOnce()
    {
        var (game, player) = Host.Start();
        var room = player.room;
        var gate = new RegionGate(room);
        game.world = new World(game, "HI");
        // game.world is set to HI before NewWorldLoaded, so the gate loads a region that no card
        // has been shown for yet.
        gate.NewWorldLoaded();

        var card = Assert.Single(room.updateList.OfType<TitleCard>());
        var sprites = game.Leaser(card).sprites;
        // Single fails unless the music was faded out exactly once, here over 20.
        Assert.Equal(("LevelTitleHI", 20f), (room.soundsPlayed.Last().value, game.manager.musicPlayer.fadeOuts.Single()));
        Assert.Equal(new[] { "hi_bg", "hi_title" }, sprites.Select(sprite => sprite.element.name));
        Assert.All(sprites, sprite => Assert.Same(game.cameras[0].ReturnFContainer("HUD2"), sprite.container));

        game.Run(5);
        Assert.All(sprites, sprite => Assert.Equal(1f / 3f, sprite.alpha, 3));
        game.Run(55);
        // By frame 60 the background is at the screen centre while the title is shaken 2.75 away
        // from it, both at full alpha.
        Vector2 centre = game.rainWorld.screenSize * 0.5f, shake = sprites[1].GetPosition() - centre;
        Assert.Equal(centre, sprites[0].GetPosition());
        Assert.Equal(2.75, Math.Sqrt(shake.x * shake.x + shake.y * shake.y), 3);
        Assert.All(sprites, sprite => Assert.Equal(1f, sprite.alpha));
        game.Run(59);
        Assert.All(sprites, sprite => Assert.Equal(0.4f, sprite.alpha, 3));
        // At frame 119 both sprites are at 0.4 alpha; the card lasts through frame 125 and leaves
        // the update list on frame 126.
        game.Run(6);
        Assert.Contains(card, room.updateList);
        game.Run(1);
        Assert.DoesNotContain(card, room.updateList);

        // A second load of HI adds neither a card nor a sound.
        gate.NewWorldLoaded();
        Assert.Equal((0, 1), (room.updateList.OfType<TitleCard>().Count(), room.soundsPlayed.Count));

        game.world = new World(game, "CC");
        // CC, new to the gate, gets a card too, but with the LevelTitleSU sound and the
        // outskirts_bg background.
        gate.NewWorldLoaded();
        Assert.Equal("LevelTitleSU", room.soundsPlayed.Last().value);
        Assert.Equal("outskirts_bg", game.Leaser(room.updateList.OfType<TitleCard>().Single()).sprites[0].element.name);
    }

    [Fact]
    public void RealizingSU_C04TheFirstTimeAsTheItalianQueuesItsPromptsOnce()
    {
        var (game, player) = Host.Start(room: "SU_C04");
        var room = player.room;
        var prompt = game.cameras[0].hud.textPrompt;
        Assert.Single(room.updateList.OfType<RoomSpecificScript>());
        // Nothing comes for 165 frames, all four prompts arrive on frame 166, and 100 more frames
        // add none.
        game.Run(165);
        Assert.Empty(prompt.messages);
        game.Run(1);
        Assert.Equal(4, prompt.messages.Count);
        Assert.Equal("Press [C] to taunt.", prompt.messages[2]);
        game.Run(100);
        Assert.Equal(4, prompt.messages.Count);

        room.Loaded();
        Assert.Single(room.updateList.OfType<Tut_PT_RoomScript>());
        foreach (var (slugcat, roomName) in new[] { ("White", "SU_C04"), ("Italian", "SU_A01") })
        {
            var (_, other) = Host.Start(slugcat, roomName);
            Assert.Empty(other.room.updateList.OfType<Tut_PT_RoomScript>());
        }
    }

    [Fact]
    public void PebblesSpeaksItsOwnNineLinesToTheItalian()
    {
        // Cast throws if any event is not a TextEvent, so the list holds only spoken lines.
        static List<string> Lines(Player player) => new SSOracleBehavior.PebblesConversation(new SSOracleBehavior(player))
            .events.Cast<Conversation.TextEvent>().Select(line => line.text).ToList();

        var italian = Lines(Host.Start().player);
        Assert.Equal(9, italian.Count);
        Assert.Equal(("I was expecting you.", "I'm also quite busy so.. Leave please"), (italian[0], italian[8]));
        // The White gets a different, one-line list, so the nine lines are given to the Italian
        // alone.
        Assert.Equal(new[] { "(the game's own dialogue)" }, Lines(Host.Start("White").player));
    }

    [Fact]
    public void TheItalianIntroRollBringsItsMusicAndMenuArt()
    {
        Host.ModsInit();
        var manager = new ProcessManager(new RainWorld());
        // IntroRollChoosing builds intro rolls on this manager until the chosen roll is italian,
        // so the last one built is the one that set the music.
        var intro = Host.IntroRollChoosing(manager, "italian");
        Assert.Equal("PT - Pizza Deluxe", manager.musicPlayer.song.subTracks[1].trackName);
        intro.Update();
        Vector2 shake = intro.illustrations[2].pos;
        Assert.Equal(1.5, Math.Sqrt(shake.x * shake.x + shake.y * shake.y), 3);

        var menu = new MainMenu(manager, false);
        var page = menu.pages[0].subObjects;
        var art = page.OfType<MenuIllustration>().ToList();
        Assert.True(page.OfType<InteractiveMenuScene>().Single().hidden);
        // The game's title shadow and bevel stay in the page but are hidden and fully transparent;
        // the new title takes their (378, 440) spot.
        Assert.All(art.Where(old => old.fileName.StartsWith("MainTitle")), old => Assert.Equal((false, 0f), (old.visible, old.alpha)));
        var title = art.Single(added => added.fileName == "PT_maintitle");
        var character = art.Single(added => added.fileName.StartsWith("MainMenu_Char_"));
        Assert.Contains(character.fileName, new[] { "MainMenu_Char_peppino", "MainMenu_Char_noise", "MainMenu_Char_fake" });
        Assert.Equal(new Vector2(378, 440), title.pos);
        Assert.All(new[] { title, character }, added => Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "illustrations", added.fileName + ".png"))));

        menu.Update();
        Assert.NotEqual(new Vector2(378, 440), title.pos);
        Assert.Equal(1.0, Math.Sqrt(character.pos.x * character.pos.x + character.pos.y * character.pos.y), 3);
    }

    [Fact]
    public void AnotherIntroRollLeavesTheMusicAndMenuAsTheyAre()
    {
        Host.ModsInit();
        var manager = new ProcessManager(new RainWorld());
        var intro = Host.IntroRollChoosing(manager, "vanilla");
        intro.Update();
        // With the vanilla roll chosen, the second track keeps its name and Update leaves the
        // third illustration at the origin.
        Assert.Equal(("Intro Roll B", Vector2.zero), (manager.musicPlayer.song.subTracks[1].trackName, intro.illustrations[2].pos));

        var menu = new MainMenu(manager, false);
        menu.Update();
        Assert.False(menu.pages[0].subObjects.OfType<InteractiveMenuScene>().Single().hidden);
        Assert.Equal(new[] { "MainTitleShadow", "MainTitleBevel" }, menu.pages[0].subObjects.OfType<MenuIllustration>().Select(art => art.fileName));
        Assert.All(menu.pages[0].subObjects.OfType<MenuIllustration>(), art => Assert.True(art.visible));
    }
}
