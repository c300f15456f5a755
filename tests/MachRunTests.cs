/*
 * Drives the Italian's mach run frame by frame with Host.Run and checks the speed stage, run speed
 * factor, dash sound, body mode, velocities and room effects each move leaves. Most tests first
 * hold right and pickup on the ground for 46 or 91 frames, the counts the stage test shows
 * reaching stage 1 and stage 2. Impacts and hits are made by calling TerrainImpact and Collide
 * directly, and a White slugcat is the control the mod must leave alone.
 */
using PeppinoCWTCat;
using RWCustom;
using Xunit;

namespace Peppino.Tests;

public class MachRunTests
{
    /// <summary>
    /// Reads the newest entry of the room's sound log; Last throws on an empty log, so it is used
    /// only after a move that played a sound.
    /// </summary>
    static string LastSound(Player player) => player.room.soundsPlayed.Last().value;

    [Fact]
    public void OnlyTheItalianIsTheModsSlugcat()
    {
        var (_, italian) = Host.Start();
        Assert.True(italian.GetCat().IsYourSlugcat);
        Assert.Equal("Mach1", italian.GetCat().dashingSFX.sound.value);

        var (game, other) = Host.Start("White");
        // 100 frames is past the 91 that bring the Italian to stage 2, yet the White stays at
        // stage 0 with nothing played.
        game.Run(100, x: 1, pckp: true);
        Assert.False(other.GetCat().IsYourSlugcat);
        Assert.Null(other.GetCat().dashingSFX);
        Assert.Equal(0, other.GetCat().speedIndex);
        Assert.Equal(1f, other.slugcatStats.runspeedFac);
        Assert.Empty(other.room.soundsPlayed);
        Assert.DoesNotContain(other.room.updateList, obj => obj is MachFX);
    }

    [Fact]
    public void HoldingPickupAndADirectionOnTheGroundRaisesTheSpeedStage()
    {
        var (game, player) = Host.Start();
        var cat = player.GetCat();
        game.Run(45, x: 1, pckp: true);
        Assert.Equal((0, 1.05f, "Mach1", 0.4f), (cat.speedIndex, player.slugcatStats.runspeedFac, cat.dashingSFX.sound.value, cat.dashingSFX.Volume));
        Assert.DoesNotContain(player.room.updateList, obj => obj is MachFX);

        // The pairs are cumulative: stage 1 from frame 46, still 1 at frame 90, 2 from frame 91,
        // still 2 at frame 225, and 3 from frame 226.
        foreach (var (frames, stage) in new[] { (1, 1), (44, 1), (1, 2), (134, 2), (1, 3) })
        {
            game.Run(frames, x: 1, pckp: true);
            Assert.Equal(stage, cat.speedIndex);
        }
        game.Run(1, x: 1, pckp: true);
        Assert.InRange(player.slugcatStats.runspeedFac, 2.55f, 3.75f);
        Assert.Equal(("Mach4", 0.4f), (cat.dashingSFX.sound.value, cat.dashingSFX.Volume));
        Assert.Contains(player.room.updateList, obj => obj is MachFX);
    }

    [Fact]
    public void LettingGoAtSpeedBreaksIntoATurnThatEndsOnTheGround()
    {
        var (game, player) = Host.Start();
        var cat = player.GetCat();
        game.Run(46, x: 1, pckp: true);
        // Dropping pickup while still holding right breaks the run in one frame: stage 0, the dash
        // sound silenced and the turn started.
        game.Run(1, x: 1);
        Assert.Equal(("MachBreak", 0, true, 0f), (LastSound(player), cat.speedIndex, cat.turning, cat.dashingSFX.Volume));

        game.Run(19, x: 1);
        // The turn outlasts 20 grounded frames and the 5 airborne ones after them, and the next
        // grounded frame ends it.
        game.Run(5, x: 1, ground: false);
        Assert.True(cat.turning);
        game.Run(1, x: 1);
        Assert.False(cat.turning);
    }

    [Fact]
    public void PressingAgainstTheMotionAtSpeedStartsATurn()
    {
        var (game, player) = Host.Start();
        game.Run(46, x: 1, pckp: true);
        player.mainBodyChunk.vel.x = -5f;
        game.Run(1, x: 1, pckp: true);
        Assert.Equal(("MachTurn", true), (LastSound(player), player.GetCat().turning));
    }

    [Fact]
    public void HoldingUpAtSpeedTwoReadiesASuperJumpThatLaunchesOnRelease()
    {
        var (game, player) = Host.Start();
        var cat = player.GetCat();
        game.Run(91, x: 1, pckp: true);
        game.Run(2, x: 1, y: 1, pckp: true);
        Assert.Equal((Player.BodyModeIndex.Crawl, "MachSuperJumpLoop", 0.4f), (player.bodyMode, cat.dashingSFX.sound.value, cat.dashingSFX.Volume));

        game.Run(1, x: 1, pckp: true);
        Assert.Equal(("MachSueprJump", true), (LastSound(player), cat.SuperJumping));
        game.Run(1, x: 1, pckp: true, ground: false);
        // In the air the jump goes straight up at 25, with no sideways speed although right is
        // still held.
        Assert.Equal((0f, 25f), (player.mainBodyChunk.vel.x, player.mainBodyChunk.vel.y));

        player.TerrainImpact(0, new IntVector2(0, 1), 10f, true);
        Assert.False(cat.SuperJumping);
    }

    [Fact]
    public void AFreshPickupPressWithADirectionJumpsOutOfASuperJump()
    {
        var (game, player) = Host.Start();
        var cat = player.GetCat();
        game.Run(91, x: 1, pckp: true);
        game.Run(2, x: 1, y: 1, pckp: true);
        game.Run(1, x: 1, pckp: true);
        game.Run(3, x: 1, pckp: true, ground: false);
        Assert.True(cat.SuperJumping);

        // Two airborne frames with no input let go of pickup, so the press that follows is a fresh
        // one.
        game.Run(2, ground: false);
        game.Run(2, x: 1, pckp: true, ground: false);
        Assert.Equal((false, 2, 18.5f, 3f), (cat.SuperJumping, cat.speedIndex, player.mainBodyChunk.vel.x, player.mainBodyChunk.vel.y));
    }

    [Fact]
    public void HoldingDownAtSpeedRollsOnTheGroundAndSlamsInTheAir()
    {
        var (game, player) = Host.Start();
        var cat = player.GetCat();
        game.Run(46, x: 1, pckp: true);
        game.Run(1, x: 1, y: -1, pckp: true);
        Assert.Equal((Player.AnimationIndex.Roll, "MachRoll"), (player.animation, cat.dashingSFX.sound.value));

        game.Run(1, x: 1, y: -1, pckp: true, ground: false);
        Assert.Equal(-17.5f, player.mainBodyChunk.vel.y);
        // The diagonal impact in direction (1, -1) ends the slam and leaves stage 2; the flat one
        // in direction (0, -1) below ends the next slam with a shake of 3.
        player.TerrainImpact(0, new IntVector2(1, -1), 7f, true);
        Assert.Equal((false, 2), (cat.groundslamming, cat.speedIndex));

        game.Run(1, x: 1, y: -1, pckp: true, ground: false);
        player.TerrainImpact(0, new IntVector2(0, -1), 9f, true);
        Assert.Equal(3f, player.room.screenMovements.Last().shake);
        Assert.False(cat.groundslamming);
    }

    [Fact]
    public void ASlamThatTouchesALivingCreatureHitsItHarderTheFasterItFalls()
    {
        var (game, player) = Host.Start();
        game.Run(46, x: 1, pckp: true);
        game.Run(1, x: 1, y: -1, pckp: true, ground: false);
        game.Run(1, x: 1);
        var creature = Host.NewCreature(game);
        player.Collide(creature, 0, 0);

        // Both values carry the same factor of 7: stun 45 × 7 = 315 frames and health 1 − 0.65 × 7
        // = −3.55, which leaves the creature dead.
        Assert.Equal(45 * 7, creature.stun);
        Assert.Equal(1f - 0.65f * 7f, creature.health, 3);
        Assert.True(creature.dead);
    }

    [Fact]
    public void ASideOnImpactAtSpeedTurnsIntoAWallRun()
    {
        var (game, player) = Host.Start();
        // At rest the same side impact changes nothing; only at stage 1 does it become a wall run.
        player.TerrainImpact(0, new IntVector2(1, 0), 5f, true);
        Assert.Equal(Player.BodyModeIndex.Default, player.bodyMode);

        game.Run(46, x: 1, pckp: true);
        player.TerrainImpact(0, new IntVector2(1, 0), 5f, true);
        Assert.Equal(Player.BodyModeIndex.WallClimb, player.bodyMode);
        Assert.Equal(6.5f * player.slugcatStats.runspeedFac, player.mainBodyChunk.vel.y);
    }

    [Fact]
    public void DashingIntoALivingCreatureHitsItWithTheStagesDamageOncePerCooldown()
    {
        var (game, player) = Host.Start();
        var atRest = Host.NewCreature(game);
        game.Run(1, x: 1, pckp: true);
        player.Collide(atRest, 0, 0);
        Assert.Equal((1f, 0), (atRest.health, atRest.stun));

        game.Run(90, x: 1, pckp: true);
        var (target, next) = (Host.NewCreature(game), Host.NewCreature(game));
        player.Collide(target, 0, 0);
        // The second creature, hit in the same frame, gets no stun: the cooldown from the first
        // hit covers it.
        player.Collide(next, 0, 0);
        Assert.Equal((150, true, "KillEnemyMach", 0), (target.stun, target.dead, LastSound(player), next.stun));

        // 15 frames later the cooldown has run out, so the second creature now takes 150 stun
        // while the first stays at 150.
        game.Run(15, x: 1, pckp: true);
        player.Collide(target, 0, 0);
        player.Collide(next, 0, 0);
        Assert.Equal((150, 150), (target.stun, next.stun));
    }
}
