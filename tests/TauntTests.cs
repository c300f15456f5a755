/*
 * Checks the taunt a C press starts, with its fake player, hidden sprites, held velocity and early
 * parry window, and also the mach afterimages and the Italian's fur sprite. Results are read from
 * the room's update list and sound log and from the camera's sprite leasers found by Host.Leaser.
 * Frames are counted from the one C goes down on, and a White slugcat runs the same steps to show
 * it is left alone.
 */
using PeppinoCWTCat;
using UnityEngine;
using Xunit;

namespace Peppino.Tests;

public class TauntTests
{
    static int TimesPlayed(Player player, string sound) => player.room.soundsPlayed.Count(played => played.value == sound);

    /// <summary>Starts a taunt: a press of C after frames without one.</summary>
    static void Taunt(RainWorldGame game)
    {
        // Host.Run sets no keys on these two frames, so C is up and the press on the next frame is
        // a new one.
        game.Run(2);
        game.Run(1, keys: KeyCode.C);
    }

    [Fact]
    public void PressingCHoldsThePlayerAtTheSpotForATauntThenGivesItsVelocityBack()
    {
        var (game, player) = Host.Start();
        var cat = player.GetCat();
        game.Run(2);
        player.mainBodyChunk.vel = new Vector2(5f, 0f);
        Vector2 spot = player.mainBodyChunk.pos;
        game.Run(1, keys: KeyCode.C);

        var fake = Assert.Single(player.room.updateList.OfType<TauntFakePlayer>());
        var sprites = game.Leaser(fake).sprites;
        Assert.Equal((spot, PlayerGraphics.SlugcatColor(player.slugcatStats.name)), (fake.pos, fake.color1));
        Assert.Equal("TauntFX", sprites[0].element.name);
        Assert.StartsWith("Taunt_", sprites[1].element.name);
        Assert.Equal(1, TimesPlayed(player, "Taunt"));

        game.Run(14, keys: KeyCode.C);
        // After the press and 14 more frames the player has moved only 5, one frame of the
        // velocity of 5, and is still taunting.
        Assert.Equal((true, spot.x + 5f), (cat.taunting, player.mainBodyChunk.pos.x));
        // Zeroing velocity here shows that the 5 seen after the taunt is the held value given
        // back, not leftover motion.
        player.mainBodyChunk.vel = Vector2.zero;
        game.Run(3, keys: KeyCode.C);
        // So the taunt ends by the 18th frame counting the press, and holding C through it does
        // not start another.
        Assert.Equal((false, 5f, 1), (cat.taunting, player.mainBodyChunk.vel.x, TimesPlayed(player, "Taunt")));

        Taunt(game);
        Assert.Equal(2, TimesPlayed(player, "Taunt"));
    }

    [Fact]
    public void ThePlayersSpritesAreHiddenWhileTheTauntRunsAndShownAfter()
    {
        var (game, player) = Host.Start();
        var sprites = game.Leaser(player.graphicsModule).sprites;
        Taunt(game);
        Assert.All(sprites, sprite => Assert.False(sprite.isVisible));
        game.Run(15);
        Assert.All(sprites, sprite => Assert.True(sprite.isVisible));
    }

    [Fact]
    public void AHitEarlyInATauntIsSentBackAtTheAttacker()
    {
        var (game, player) = Host.Start();
        var cat = player.GetCat();
        var attacker = Host.NewCreature(game);
        Taunt(game);
        // The hit comes 10 frames after the press, inside the window where it is parried.
        game.Run(10);
        player.Violence(attacker.mainBodyChunk, new Vector2(3f, 0f), player.mainBodyChunk, null, Creature.DamageType.Blunt, 0.5f, 20f);

        Assert.Equal((true, 1f, 0), (attacker.dead, player.health, player.stun));
        Assert.Equal((false, Player.AnimationIndex.Flip), (cat.taunting, player.animation));
        Assert.Equal((-7f, 27.5f), (player.mainBodyChunk.vel.x, player.mainBodyChunk.vel.y));
        Assert.InRange(player.room.updateList.OfType<Spark>().Count(), 5, 8);
        Assert.Equal("PTParry", player.room.soundsPlayed.Last().value);
        game.Run(1);
        Assert.Equal(-7f, player.mainBodyChunk.vel.x);

        var weapon = new Weapon();
        weapon.firstChunk.vel = new Vector2(10f, 0f);
        game.Run(1);
        Taunt(game);
        player.Violence(weapon.firstChunk, weapon.firstChunk.vel, player.mainBodyChunk, null, Creature.DamageType.Blunt, 0.5f, 20f);
        // A thrown weapon coming in at 10 is sent back at −30, three times as fast, with the
        // player as its new thrower.
        Assert.Equal((player, -30f, 1f), (weapon.thrownBy, weapon.firstChunk.vel.x, player.health));
    }

    [Fact]
    public void NoHitLandsLaterInATauntAndHitsLandOutsideOne()
    {
        var (game, player) = Host.Start();
        var attacker = Host.NewCreature(game);
        Taunt(game);
        // One frame later than the parry above, the hit is neither parried nor taken.
        game.Run(11);
        player.Violence(attacker.mainBodyChunk, null, player.mainBodyChunk, null, Creature.DamageType.Blunt, 0.5f, 20f);
        Assert.Equal((1f, 0, false), (player.health, player.stun, attacker.dead));

        // 5 frames on, 16 after the press, the taunt is over and the hit lands in full with the
        // 0.5 damage and 20 stun passed in.
        game.Run(5);
        player.Violence(attacker.mainBodyChunk, null, player.mainBodyChunk, null, Creature.DamageType.Blunt, 0.5f, 20f);
        Assert.Equal((0.5f, 20), (player.health, player.stun));

        var (other, otherPlayer) = Host.Start("White");
        Taunt(other);
        otherPlayer.Violence(attacker.mainBodyChunk, null, otherPlayer.mainBodyChunk, null, Creature.DamageType.Blunt, 0.5f, 20f);
        Assert.Equal((0.5f, 0), (otherPlayer.health, otherPlayer.room.updateList.OfType<TauntFakePlayer>().Count()));
    }

    [Fact]
    public void AfterimagesCopyThePlayersSpritesInOneColourInTheBackgroundForEightUpdates()
    {
        var (game, player) = Host.Start();
        game.Run(46, x: 1, pckp: true);
        int afterimages = player.room.updateList.OfType<MachFX>().Count();
        while (player.room.updateList.OfType<MachFX>().Count() == afterimages) game.Run(1, x: 1, pckp: true);
        var ghost = player.room.updateList.OfType<MachFX>().Last();

        var sprites = game.Leaser(ghost).sprites;
        Assert.Equal(game.Leaser(player.graphicsModule).sprites.Select(sprite => sprite.element.name), sprites.Select(sprite => sprite.element.name));
        Assert.Contains(sprites[0].color, new[] { Color.red, Color.green });
        Assert.All(sprites, sprite => Assert.Equal((sprites[0].color, game.cameras[0].ReturnFContainer("Background")), (sprite.color, sprite.container)));

        game.Run(7, x: 1, pckp: true);
        Assert.Contains(ghost, player.room.updateList);
        // It is present through 7 more updates and gone on the 8th, with its sprite leaser removed
        // from the camera too.
        game.Run(1, x: 1, pckp: true);
        Assert.DoesNotContain(ghost, player.room.updateList);
        Assert.DoesNotContain(game.cameras[0].spriteLeasers, leaser => leaser.drawableObject == ghost);
    }

    [Fact]
    public void TheItaliansFurSitsJustBehindTheBodyAndFollowsIt()
    {
        var (game, player) = Host.Start();
        // Chunk positions that differ on both axes tilt the body, so the rotation check below
        // cannot pass with two zeros.
        player.bodyChunks[0].pos = new Vector2(100f, 120f);
        player.bodyChunks[1].pos = new Vector2(90f, 100f);
        game.Run(1);
        var sprites = game.Leaser(player.graphicsModule).sprites;
        var (body, fur) = (sprites[0], sprites[^1]);
        var midground = game.cameras[0].ReturnFContainer("Midground");

        Assert.Equal(("PeppinoFur", body.scaleX, body.scaleY), (fur.element.name, fur.scaleX, fur.scaleY));
        Assert.Same(midground, fur.container);
        // The fur sits one index before the body in the Midground container, so it is drawn just
        // behind it.
        Assert.Equal(midground.children.IndexOf(body) - 1, midground.children.IndexOf(fur));
        Assert.NotEqual(0f, body.rotation);
        Assert.Equal((body.GetPosition(), body.rotation, PlayerGraphics.SlugcatColor(player.slugcatStats.name)), (fur.GetPosition(), fur.rotation, fur.color));

        var (other, otherPlayer) = Host.Start("White");
        Assert.DoesNotContain(other.Leaser(otherPlayer.graphicsModule).sprites, sprite => sprite.element.name == "PeppinoFur");
    }
}
