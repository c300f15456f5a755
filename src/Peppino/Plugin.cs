/*
 * Gives one custom slugcat, whose stats name is "Italian", momentum running with four speed
 * levels, skid turns, wall runs, rolls, ground slams, super jumps and a taunt that parries hits,
 * plus its own oracle dialogue and sounds. OnEnable subscribes game hooks, and LoadResources runs
 * at mod init to load atlases and create the SoundIDs the other hooks play. Player_SlugCheck flags
 * the player when it is built, and the other player hooks use that flag to pick between the new
 * logic and the plain original call. Per-player state reached through GetCat() carries the flags
 * and counters between hooks: the two Player.Update handlers change it before the original update
 * runs, UpdateMSC picks the dash sound loop from it, DrawSprites hides sprites and leaves
 * afterimages, and TerrainImpact and Collide end slams and super jumps and turn dashes into hits.
 */
using BepInEx;
using Grapejuice;
using Menu;
using PeppinoCWTCat;
using RWCustom;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Peppino
{
    [BepInPlugin(MOD_ID, "Peppino", "0.4.0")]
    class Plugin : BaseUnityPlugin
    {
        private const string MOD_ID = "silky.peppino";
        /// <summary>
        /// Each name becomes the atlas path "titlecards/&lt;name&gt;/titlecard" in LoadResources.
        /// </summary>
        private static string[] titlecards = new[] {"outskirts", "hi", "sh", "ds", "sl"};
        /// <summary>
        /// These SoundIDs stay null until LoadResources assigns them; mach1 to mach4 match
        /// speedIndex 0 to 3 in Player_UpdateMSC.
        /// </summary>
        public static SoundID mach1;
        public static SoundID mach2;
        public static SoundID mach3;
        public static SoundID mach4;
        public static SoundID machroll;
        public static SoundID machkill;
        public static SoundID machturn;
        public static SoundID machsuperjump_loop;
        public static SoundID machsuperjump;
        public static SoundID machbreak;
        public static SoundID taunt;
        public static SoundID parry;

        public void OnEnable()
        {
            // Load hooks
            Debug.Log("Loading Hooks...");
            // Resource loading is handed to RainWorld.OnModsInit through Extras.WrapInit, so the
            // sounds used below are only set once mod init has run.
            On.RainWorld.OnModsInit += Extras.WrapInit(LoadResources);
            On.Player.Update += Player_MovementUpdate;
            On.Player.UpdateMSC += Player_UpdateMSC;
            On.Player.ctor += Player_SlugCheck;
            On.Player.TerrainImpact += Player_TerrainImpact;
            On.Player.Collide += Player_DashAttack;
            On.PlayerGraphics.DrawSprites += Peppino_Afterimage;
            // Player.Update has two handlers, and both run before the original update.
            On.Player.Update += Player_Taunt;
            On.SSOracleBehavior.PebblesConversation.AddEvents += Pebbles_PeppinoConversation;
            On.Creature.Violence += Player_TauntParry;

            TitlecardHooks.ApplyTitleCardHooks();
            PeppinoHUDElements.ApplyHooks();
            PeppinoSprites.ApplySprite();
            Debug.Log("Loaded Hooks!");
        }

        /// <summary>
        /// While the flagged slugcat is taunting, an incoming hit is turned back on its source
        /// during the early part of the taunt. The normal hit only goes through when the source has
        /// no owner or its owner is neither a Creature nor a Weapon. When tauntCounter is 12 or
        /// more, the hit is dropped without calling orig.
        /// </summary>
        private void Player_TauntParry(On.Creature.orig_Violence orig, Creature self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, Creature.DamageType type, float damage, float stunBonus)
        {
            if (self is Player) {
                Player player = self as Player;
                if (player.GetCat().IsYourSlugcat) {
                    if (player.GetCat().taunting) {
                        bool success = false;
                        // Player_Taunt sets the counter to 1 and raises it by one each update, so
                        // counter values 1 to 11 are the parry window.
                        if (player.GetCat().tauntCounter < 12) {
                            if (source != null && source.owner != null) {
                                if (source.owner is Creature) {
                                    Creature attacker = source.owner as Creature;
                                    // Negating a null Vector2? gives null, so an attack with no
                                    // direction is sent back with none. Stun is 250 plus double
                                    // the bonus, so a stunBonus of 10 gives 270.
                                    attacker.Violence(self.mainBodyChunk, -directionAndMomentum, source, hitAppendage, Creature.DamageType.Blunt, 999f, 250 + stunBonus * 2);
                                    success = true;
                                } else if (source.owner is Weapon) {
                                    Weapon weapon = source.owner as Weapon;
                                    // The weapon is thrown again by the player along its own
                                    // reversed velocity.
                                    weapon.Shoot(player, weapon.firstChunk.pos, -weapon.firstChunk.vel, 3f, true);
                                    success = true;
                                } else {
                                    orig(self, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);
                                }
                            } else {
                                orig(self, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);
                            }

                            if (success) {
                                player.GetCat().taunting = false;
                                // Resetting the counter ends the taunt here, so Player_Taunt does
                                // not pin the player or restore the saved velocity over the knockback.
                                player.GetCat().tauntCounter = 0;
                                player.GetCat().speedIndex = 0;
                                player.GetCat().runningCounter = 0;
                                // The kick goes against the facing direction: a ThrowDirection of
                                // 1 adds (-7, 27.5).
                                self.mainBodyChunk.vel += new Vector2(-player.ThrowDirection * 7, 27.5f);
                                player.animation = Player.AnimationIndex.Flip;
                                // The upper bound is rolled again on every check, and the int
                                // Range leaves out 9, so the loop stops after 5 to 8 sparks.
                                for (int i = 0; i < Random.Range(5, 9); i++) {
                                    player.room.AddObject(new Spark(source.pos, Custom.RNV() * 4, Color.white, null, 120, 240));
                                }

                                self.room.PlaySound(parry, self.mainBodyChunk, false, 0.4f, 1f + Random.value / 10f);
                            }
                        }
                        // Returning here keeps orig from also applying the hit, unless one of the
                        // branches above already called it.
                        return;
                    }
                }
            }

            orig(self, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);
        }

        /// <summary>
        /// The original builds its events first; the "Italian" case then replaces them.
        /// </summary>
        private void Pebbles_PeppinoConversation(On.SSOracleBehavior.PebblesConversation.orig_AddEvents orig, SSOracleBehavior.PebblesConversation self)
        {
            orig(self);
            if (self.owner.player != null)
            {
                if (self.owner.player.slugcatStats.name.value == "Italian")
                { // Peppino
                    // A new list throws away every event orig added, so only the lines below are
                    // shown.
                    self.events = new List<Conversation.DialogueEvent>();
                    self.events.Add(new Conversation.TextEvent(self, 0, "I was expecting you.", 30));
                    self.events.Add(new Conversation.TextEvent(self, 0, "My overseer's were going crazy over you, and I can see why.", 30));
                    self.events.Add(new Conversation.TextEvent(self, 0, "You're unlike any other creature I've seen.", 30));
                    self.events.Add(new Conversation.TextEvent(self, 0, "Who even created you?<LINE>What were their intentions?", 30));
                    self.events.Add(new Conversation.TextEvent(self, 0, "Whatever the case, you're quite interesting.", 30));
                    self.events.Add(new Conversation.TextEvent(self, 0, "If I may say.", 15));
                    self.events.Add(new Conversation.TextEvent(self, 0, "Quite epic.", 30));
                    self.events.Add(new Conversation.TextEvent(self, 0, "Sadly I have nothing for you.", 30));
                    self.events.Add(new Conversation.TextEvent(self, 0, "I'm also quite busy so.. Leave please", 15));
                }
            }
        }

        /// <summary>
        /// Runs before the original update and reads the C key straight from Unity Input. While
        /// crawling or super jumping the whole block is skipped, so a taunt's counter stays put
        /// until the player leaves those states.
        /// </summary>
        private void Player_Taunt(On.Player.orig_Update orig, Player self, bool eu)
        {
            if (self.GetCat().IsYourSlugcat)
            {
                if (self.bodyMode != Player.BodyModeIndex.Crawl && !self.GetCat().SuperJumping)
                {
                    var cat = self.GetCat();

                    if (cat.tauntCounter > 0)
                    {
                        cat.tauntCounter++;
                        // Snapping to the saved position each tick holds the body still for the
                        // whole taunt.
                        self.mainBodyChunk.HardSetPosition(cat.lastSavedTauntPos);

                        // At 16 the velocity saved at the start is restored, so the player moves
                        // on as before the taunt.
                        if (cat.tauntCounter >= 16)
                        {
                            self.mainBodyChunk.vel = cat.lastSavedTauntVel;
                            self.mainBodyChunk.HardSetPosition(cat.lastSavedTauntPos);
                            cat.taunting = false;
                            cat.tauntCounter = 0;
                        }
                    }

                    // Every update without a C press adds 0.016 to tauntKey, and a press sets it
                    // to 0. Because the float must be above 0.016, at least two such updates must
                    // pass after a press before a new taunt can start.
                    if (Input.GetKeyDown(KeyCode.C) && cat.tauntKey > 0.016f && !cat.taunting)
                    {
                        cat.lastSavedTauntPos = self.mainBodyChunk.pos;
                        cat.lastSavedTauntVel = self.mainBodyChunk.vel;
                        // The 16 given here equals the tick at which the block above ends the
                        // taunt.
                        var taunt = new TauntFakePlayer(cat.lastSavedTauntPos, 16);
                        taunt.color1 = PlayerGraphics.SlugcatColor(self.slugcatStats.name);
                        cat.taunting = true;
                        cat.tauntCounter = 1;
                        self.room.AddObject(taunt);
                        self.room.PlaySound(Plugin.taunt, self.mainBodyChunk, false, 0.2f, 1f + Random.value / 10f);
                    }

                    // The reset comes after the start check, so that check sees the value from
                    // before this update.
                    if (Input.GetKeyDown(KeyCode.C))
                    {
                        cat.tauntKey = 0f;
                    } else
                    {
                        cat.tauntKey += 0.016f;
                    }
                }
            }
            orig(self, eu);
        }

        /// <summary>
        /// Runs after the normal draw, so the visibility set here overrides it for this frame.
        /// </summary>
        private void Peppino_Afterimage(On.PlayerGraphics.orig_DrawSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig(self, sLeaser, rCam, timeStacker, camPos);

            if (self.player.GetCat().IsYourSlugcat)
            {
                var cat = self.player.GetCat();
                // The sprites are hidden while the taunt runs and shown again once it is over
                // (Player_Taunt resets tauntCounter to 0).
                if (cat.taunting && cat.tauntCounter < 20)
                {
                    foreach (FSprite fsprite in sLeaser.sprites)
                    {
                        // A null sprite leaves the whole method, which also skips the afterimage
                        // step for this frame.
                        if (fsprite == null) return;
                        fsprite.isVisible = false;
                    }
                } else
                {
                    // Sprites are shown again only once the counter is back at 0.
                    if (cat.tauntCounter == 0)
                    {
                        foreach (FSprite fsprite in sLeaser.sprites)
                        {
                            if (fsprite == null) return;
                            fsprite.isVisible = true;
                        }
                    }
                }

                // Player_MovementUpdate advances runningTick through 0 to 3 only while dashing;
                // whichever method first sees 3 resets it, and a ghost is only left at speed level
                // 1 or higher.
                if (cat.runningTick == 3)
                {
                    cat.runningTick = 0;
                    if (cat.speedIndex > 0) {
                        var ghost = new MachFX(self.player.mainBodyChunk.pos, sLeaser);
                        self.player.room.AddObject(ghost);
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the original impact handling and reads the slam and super jump flags that
        /// Player_MovementUpdate sets.
        /// </summary>
        private void Player_TerrainImpact(On.Player.orig_TerrainImpact orig, Player self, int chunk, RWCustom.IntVector2 direction, float speed, bool firstContact)
        {
            if (self.GetCat().IsYourSlugcat)
            {
                var cat = self.GetCat();

                // A side hit (no vertical part) while not rolling, at speed level 1 or higher,
                // turns into a wall run: at level 2 with runspeedFac 1.95 the upward speed is
                // 12.675.
                if (direction.y == 0 && self.animation != Player.AnimationIndex.Roll)
                {
                    if (cat.speedIndex > 0)
                    {
                        self.bodyMode = Player.BodyModeIndex.WallClimb;
                        self.mainBodyChunk.vel.y = 6.5f * self.slugcatStats.runspeedFac;
                    }
                }

                if (cat.SuperJumping)
                {
                    // Only a hit from above ends the super jump, which Player_MovementUpdate
                    // otherwise keeps pushing up every tick.
                    if (direction.y > 0)
                    {
                        cat.SuperJumping = false;
                        self.room.ScreenMovement(null, new Vector2(0f, 12f), 0f);
                    }
                }

                // Any terrain hit ends a slam, whatever its direction.
                if (cat.groundslamming) {
                    cat.groundslamming = false;
                    if (direction.y < 0 && direction.x != 0) {
                        // The cast binds to speed before the integer division: speed 17.5 gives 17
                        // / 3 = 5, clamped to 3, while speed 7 gives level 2.
                        cat.speedIndex = Mathf.Clamp((int)speed / 3, 0, 3);
                    } else {
                        // A straight landing shakes the screen by a third of the impact speed
                        // instead of giving speed.
                        self.room.ScreenMovement(null, Vector2.zero, speed / 3);
                    }
                }
            } 

            orig(self, chunk, direction, speed, firstContact);
        }

        /// <summary>
        /// Runs after the original and sets the volume and sound of the dash loop that
        /// Player_SlugCheck created, then updates it.
        /// </summary>
        private void Player_UpdateMSC(On.Player.orig_UpdateMSC orig, Player self)
        {
            orig(self);

            if (self.GetCat().IsYourSlugcat)
            {
                var cat = self.GetCat();

                // Unlike the list in Player_MovementUpdate, this one also leaves out crawling, so
                // a crawl keeps the loop silent.
                bool notSpecials = self.bodyMode != Player.BodyModeIndex.Crawl && self.bodyMode != Player.BodyModeIndex.Dead && self.bodyMode != Player.BodyModeIndex.CorridorClimb && self.bodyMode != Player.BodyModeIndex.ClimbingOnBeam && self.bodyMode != Player.BodyModeIndex.ClimbIntoShortCut;
                bool canBreak = self.animation != Player.AnimationIndex.LedgeGrab && self.animation != Player.AnimationIndex.LedgeCrawl && self.animation != Player.AnimationIndex.GrapplingSwing && self.animation != Player.AnimationIndex.BellySlide && self.animation != Player.AnimationIndex.ZeroGSwim;

                if (!cat.taunting) {
                    // While charging a super jump the loop is set to its own sound; rolling or
                    // wall climbing below can still replace it this tick.
                    if (cat.isReadyToSuperJump)
                    { // Super Jump sound
                        cat.dashingSFX.Volume = 0.4f;
                        cat.dashingSFX.sound = machsuperjump_loop;
                    } else if ((cat.dashing && self.input[0].analogueDir.x != 0) && notSpecials && canBreak)
                    {
                        // On a wall the loop is only heard at speed level 1 or higher; at level 0
                        // the volume keeps its old value.
                        if (self.bodyMode == Player.BodyModeIndex.WallClimb)
                        {
                            if (cat.speedIndex > 0)
                            {
                                cat.dashingSFX.Volume = 0.4f;
                            }
                        }
                        else
                        {
                            cat.dashingSFX.Volume = 0.4f;
                        }
                    }
                    else
                    {
                        cat.dashingSFX.Volume = 0f;
                    }
                } else
                {
                    cat.dashingSFX.Volume = 0f;
                }

                if (self.animation == Player.AnimationIndex.Roll)
                { // Rolling
                    cat.dashingSFX.sound = machroll;
                }
                else if (self.bodyMode == Player.BodyModeIndex.WallClimb)
                { // Wall kicking
                    cat.dashingSFX.sound = mach2;
                }
                else
                {
                    // The level sound is only picked when standing, not in a corridor turn and not
                    // in any super jump state, so in those cases the last sound stays.
                    if (self.standing && self.animation != Player.AnimationIndex.CorridorTurn)
                    {
                        if (!cat.SuperJumping && !cat.isReadyToSuperJump)
                        {
                            switch (cat.speedIndex)
                            {
                                case 0: cat.dashingSFX.sound = mach1; break;
                                case 1: cat.dashingSFX.sound = mach2; break;
                                case 2: cat.dashingSFX.sound = mach3; break;
                                case 3: cat.dashingSFX.sound = mach4; break;
                                default: break;
                            }
                        }
                    }
                }

                // Called after volume and sound are set, so this tick's values are used.
                cat.dashingSFX.Update();
            }
        }

        /// <summary>
        /// Runs before the original collision. A dash or a slam into a living creature deals one
        /// hit and then blocks more hits for 15 ticks, since Player_MovementUpdate lowers
        /// attackcooldown by one each tick.
        /// </summary>
        private void Player_DashAttack(On.Player.orig_Collide orig, Player self, PhysicalObject otherObject, int myChunk, int otherChunk)
        {
            if (self.GetCat().IsYourSlugcat)
            {
                var cat = self.GetCat();
                if (otherObject is Creature && cat.dashing) //Cooldown system so it only counts as one bonk
                {
                    if (cat.attackcooldown <= 0)
                    {
                        Creature creature = otherObject as Creature;
                        if (!creature.dead)
                        {
                            // At speed level 0 no hit is dealt, but the cooldown and screen shake
                            // still apply.
                            cat.attackcooldown = 15;
                            self.room.ScreenMovement(null, self.mainBodyChunk.vel, 1.5f);
                            switch (cat.speedIndex)
                            {
                                case 1:
                                    creature.Violence(self.bodyChunks[myChunk], new Vector2(self.mainBodyChunk.vel.x * 1.5f, 15f), creature.bodyChunks[otherChunk], null, Creature.DamageType.Blunt, 0.01f, 65f);
                                    break;
                                case 2:
                                    creature.Violence(self.bodyChunks[myChunk], new Vector2(self.mainBodyChunk.vel.x * 3f, 95f), creature.bodyChunks[otherChunk], null, Creature.DamageType.Blunt, 1.25f, 150f);
                                    break;
                                case 3:
                                    // Example at level 3 with x speed 10: the push is (80, 95),
                                    // damage 3 and stun 360.
                                    creature.Violence(self.bodyChunks[myChunk], new Vector2(self.mainBodyChunk.vel.x * 8f, 95f), creature.bodyChunks[otherChunk], null, Creature.DamageType.Blunt, 3f, 360f);
                                    break;
                                default:
                                    break;
                            }
                            // The kill sound only plays from level 2 up.
                            if (cat.speedIndex > 1)
                            {
                                self.room.PlaySound(Plugin.machkill, self.mainBodyChunk, false, 0.4f, 1f + Random.value * 0.2f);
                            }
                        }
                    }
                } else if (otherObject is Creature && cat.groundslamming) {
                    if (cat.attackcooldown <= 0) {
                        Creature creature = otherObject as Creature;
                        if (!creature.dead) {
                            // Slam damage scales with the downward speed; at the slam speed of
                            // -17.5 this is 7.
                            float slamPower = -self.mainBodyChunk.vel.y / 2.5f;
                            cat.attackcooldown = 15;
                            self.room.ScreenMovement(null, self.mainBodyChunk.vel, 1.5f);
                            // At the slam power of 7 this is 4.55 damage and 315 stun.
                            creature.Violence(self.bodyChunks[myChunk], new Vector2(self.mainBodyChunk.vel.x * 1.5f, 15f), creature.bodyChunks[otherChunk], null, Creature.DamageType.Blunt, 0.65f * slamPower, 45f * slamPower);
                            // speedIndex here is the level kept from the dash that started the
                            // slam.
                            if (cat.speedIndex > 1) {
                                self.room.PlaySound(Plugin.machkill, self.mainBodyChunk);
                            }
                        }
                    }
                }
            } 

            orig(self, otherObject, myChunk, otherChunk);
        }

        /// <summary>
        /// Runs after the original constructor; only a player named "Italian" is flagged, so the
        /// other hooks leave every other player to orig.
        /// </summary>
        private void Player_SlugCheck(On.Player.orig_ctor orig, Player self, AbstractCreature abstractCreature, World world)
        {
            orig(self, abstractCreature, world);

            Debug.Log("[Peppino] " + self.slugcatStats.name.value);
            if (self.slugcatStats.name.value == "Italian") { // custom slugcat
                self.GetCat().IsYourSlugcat = true;
                var cat = self.GetCat();
                
                // The dash loop is created only here and follows the main body chunk, so the other
                // hooks use it for flagged players only.
                cat.dashingSFX = new ChunkDynamicSoundLoop(self.mainBodyChunk);
                cat.dashingSFX.sound = mach1;
            }
        }

        /// <summary>
        /// The movement state machine, run before the original update so the run speed and
        /// velocities it sets are used by that update.
        /// </summary>
        private void Player_MovementUpdate(On.Player.orig_Update orig, Player self, bool eu)
        {
            if (self.GetCat().IsYourSlugcat)
            {
                var cat = self.GetCat();

                // The dash state from the last tick, kept so a release can be found below.
                bool dashed = cat.dashing;
                if (cat.attackcooldown > 0) cat.attackcooldown--;
                // The run speed rises within each level as runningCounter grows; Mathf.Lerp clamps
                // its factor, so level 2 at counter 67 gives about 2.25 and stops at 2.55 once the
                // counter reaches 135.
                switch (cat.speedIndex)
                {
                    case 0: self.slugcatStats.runspeedFac = 1.05f; break;
                    case 1: self.slugcatStats.runspeedFac = 1.5f;
                            // This overwrites the 1.5 assigned on the line before.
                            self.slugcatStats.runspeedFac = Mathf.Lerp(1.5f, 1.95f, cat.runningCounter / 45f); break;
                    case 2: self.slugcatStats.runspeedFac = Mathf.Lerp(1.95f, 2.55f, cat.runningCounter / 135f); break;
                    case 3: self.slugcatStats.runspeedFac = Mathf.Lerp(2.55f, 3.75f, cat.runningCounter / 300f); break;

                    default: break;
                }

                // Dash input is read only on the ground or at level 0, and never while taunting,
                // so in the air at speed the old value stays and a release only counts after
                // landing. The non-short-circuit | gives the same result as ||.
                if ((self.canJump > 0) | (cat.speedIndex <= 0)) if (!cat.taunting) cat.dashing = self.input[0].pckp;

                // Letting go of the dash at speed drops to level 0 and starts the skid turn below.
                if (!cat.dashing && dashed)
                {
                    if (cat.speedIndex > 0)
                    {
                        self.room.PlaySound(Plugin.machbreak, self.mainBodyChunk, false, 0.3f, 1f);
                        cat.runningCounter = 0;
                        cat.turningCounter = 0;
                        cat.speedIndex = 0;
                        cat.turning = true;
                    }
                }

                bool notSpecials = self.bodyMode != Player.BodyModeIndex.Dead && self.bodyMode != Player.BodyModeIndex.CorridorClimb && self.bodyMode != Player.BodyModeIndex.ClimbingOnBeam && self.bodyMode != Player.BodyModeIndex.ClimbIntoShortCut;
                bool canBreak = self.animation != Player.AnimationIndex.LedgeGrab && self.animation != Player.AnimationIndex.LedgeCrawl && self.animation != Player.AnimationIndex.GrapplingSwing && self.animation != Player.AnimationIndex.BellySlide && self.animation != Player.AnimationIndex.ZeroGSwim;

                // Only one branch runs per tick, in this order: super jump charge, skid turn,
                // active dash, super jump, then speed decay.
                if (!cat.taunting) {
                    // While charged, speed and jumps are cleared every tick. Holding up keeps the
                    // player down on all fours, and letting go of up launches the super jump.
                    if (cat.isReadyToSuperJump) { //superjump 
                        cat.speedIndex = 0;
                        cat.runningCounter = 0;
                        self.canJump = 0;
                        self.wantToJump = 0;
                        self.canWallJump = 0;
                        if (self.input[0].y > 0) { // Down crawl
                            self.standing = false;
                            self.animation = Player.AnimationIndex.DownOnFours;
                            self.bodyMode = Player.BodyModeIndex.Crawl; 
                        } else {
                            self.standing = true;
                            cat.isReadyToSuperJump = false;
                            cat.SuperJumping = true;
                            self.room.PlaySound(Plugin.machsuperjump, self.mainBodyChunk, false, 0.25f, 1f);
                            // After the launch, the SuperJumping branch below drives the rise on
                            // the next ticks.
                            if (self.bodyMode != Player.BodyModeIndex.Default) self.bodyMode = Player.BodyModeIndex.Default;
                        }
                    } else if (cat.turning) {
                        cat.turningCounter++;
                        float exitFac = self.slugcatStats.runspeedFac;
                        self.slugcatStats.runspeedFac = 0;
                        self.slideCounter = 0;
                        self.wantToJump = 0;
                        // Skidding out of level 3 drops it to level 2.
                        if (cat.speedIndex > 2) {
                            cat.speedIndex = 2;
                        }
                        float dashTarget = -1.5f;
                        // With dashTarget -1.5 and slideDirection 1 (non-pup): -5.25 - 0.8 =
                        // -6.05, so the skid pushes the lower chunk toward +6.05 and the upper
                        // chunk toward -6.05.
                        float skidSpeed = (dashTarget * 3.5f) * self.slideDirection - self.slideDirection * (dashTarget < 0f ? 0.8f : 0.5f) * (self.isSlugpup ? 0.25f : 1f);
                        var lowerBody = self.bodyChunks[1];
                        var upperBody = self.bodyChunks[0];
                        lowerBody.vel.x = Mathf.Lerp(lowerBody.vel.x, -skidSpeed, 0.1f);
                        // Lerps from the lower chunk's already updated velocity, not this chunk's
                        // own, so both chunks are pulled together.
                        upperBody.vel.x = Mathf.Lerp(lowerBody.vel.x, skidSpeed, 0.1f);
                        // The turn ends only after 20 ticks and on the ground, with a boost
                        // scaled by the run speed this tick had before the skid zeroed it.
                        if (cat.turningCounter > 20 && self.canJump > 0) {
                            // exitFac is the run speed set at the top of this method; after a dash
                            // release at level 0 it is 1.05, so full stick adds 23.625 to each
                            // chunk.
                            lowerBody.vel.x += self.input[0].analogueDir.x * 22.5f * exitFac;
                            upperBody.vel.x += self.input[0].analogueDir.x * 22.5f * exitFac;
                            // These three ticks stop the reversal check below from starting a new
                            // turn at once.
                            cat.turnframes = 3;
                            cat.turning = false;
                        }
                    } else if ((cat.dashing && self.input[0].analogueDir.x != 0) && notSpecials && canBreak && !cat.isReadyToSuperJump && !cat.SuperJumping) {
                        // Holding up at level 2 or higher arms the super jump, which takes effect
                        // from the next tick.
                        if (cat.speedIndex > 1) {
                            if (self.input[0].y > 0) {
                                cat.isReadyToSuperJump = true;
                            }
                        }

                        if (cat.speedIndex > 0) 
                        {
                            if (self.input[0].y < 0) { //Ground Slam
                                self.standing = false;
                                // On the ground, down starts a roll whose direction grows with the
                                // level: input -1 at level 3 gives -3. In the air, it slams down
                                // at 17.5 and sets groundslamming for TerrainImpact and Collide.
                                if (self.canJump > 0) {
                                    self.rollCounter = 1;
                                    self.rollDirection = self.input[0].x * cat.speedIndex;
                                    if (self.animation != Player.AnimationIndex.Roll) self.animation = Player.AnimationIndex.Roll;
                                } else {
                                    self.mainBodyChunk.vel.y = -17.5f; // Slam
                                    cat.groundslamming = true;
                                }
                            } else {
                                if (self.animation == Player.AnimationIndex.Roll) self.animation = Player.AnimationIndex.None;
                                self.standing = true;
                            }
                        }

                        if (cat.speedIndex > 0)
                        {
                            // In the air at speed, this replaces the run speed set at the top for
                            // this tick.
                            if (self.canJump == 0) // No kick sliding
                            {
                                self.slugcatStats.runspeedFac = 0f;
                            }

                            if (self.animation == Player.AnimationIndex.Roll) // Rolling
                            {
                                // This also clears the rollCounter of 1 set above in the same
                                // tick.
                                self.rollCounter = 0;
                            }
                        }

                        // A rocket jump below level 2 raises the speed to level 2 and puts the
                        // player back on its feet.
                        if (self.animation == Player.AnimationIndex.RocketJump && cat.speedIndex < 2) {
                            cat.speedIndex = 2;
                            self.animation = Player.AnimationIndex.StandUp;
                            self.bodyMode = Player.BodyModeIndex.Default;
                        }

                        if (cat.runningTick == 3) {
                            cat.runningTick = 0;
                        } else cat.runningTick ++;

                        // These limits match the Lerp lengths at the top, so a level rises exactly
                        // as its run speed tops out: level 1 reaches 1.95 at 45, then level 2
                        // starts at 1.95.
                        int maxTick;
                        switch (cat.speedIndex) {
                            case 2: maxTick = 135; break;
                            case 3: maxTick = 300; break;
                            default: maxTick = 45; break;
                        }

                        if (cat.speedIndex > 0) {
                            // Eight grace ticks that the decay branch counts down once the dash
                            // stops.
                            cat.dashframes = 8;
                        }
                        if (self.animation != Player.AnimationIndex.CorridorTurn) {
                            // Levels only rise on the ground, and level 3 keeps its counter capped
                            // at 300.
                            if (cat.runningCounter >= maxTick && cat.speedIndex < 3 && self.canJump > 0) {
                                cat.speedIndex ++;
                                cat.runningCounter = 0;
                            } 
                            if (cat.runningCounter < maxTick && self.standing) cat.runningCounter++;
                            else if (!self.standing && cat.runningCounter > 25) cat.runningCounter--;
                        } else {
                            // A corridor turn drops level 3 to level 2 and restarts the counter,
                            // with a sound if it had built up.
                            if (cat.speedIndex == 3) {
                                cat.speedIndex = 2;
                            }
                            if (cat.runningCounter > 0) {
                                self.room.PlaySound(Plugin.machturn, self.mainBodyChunk);
                                cat.runningCounter = 0;
                            }
                        }

                        // Holding against the current velocity on the ground at speed starts a
                        // skid turn, unless rolling or within the turnframes of the last turn.
                        if (((self.input[0].x > 0 && self.mainBodyChunk.vel.x < 0f) | (self.input[0].x < 0 && self.mainBodyChunk.vel.x > 0f)) && cat.speedIndex > 0 && !cat.turning && self.canJump > 0 && self.animation != Player.AnimationIndex.Roll && cat.turnframes == 0) {
                            self.room.PlaySound(Plugin.machturn, self.mainBodyChunk, false, 0.2f, 1f);
                            cat.runningCounter = 0;
                            cat.turningCounter = 0;
                            cat.turning = true;
                        }
                        if (cat.turnframes > 0) cat.turnframes--;
                    } else if (cat.SuperJumping)
                    {
                        // Every tick the rise is reset to (0, 25) until a ceiling hit in
                        // TerrainImpact or a jump-out ends it.
                        if (cat.JumpingOutofaSuperJump)
                        {
                            self.mainBodyChunk.vel = new Vector2(0f, 0f);
                            cat.superjumpouttechcounter = 0;
                            cat.JumpingOutofaSuperJump = false;
                            cat.SuperJumping = false;
                            cat.speedIndex = 2;
                            // Example: with full stick and jump not held, the jump-out speed is
                            // (18.5, 3); with jump held it is (18.5, 12.5). The switch at the top
                            // replaces this run speed on the next tick.
                            self.slugcatStats.runspeedFac = 1.85f;
                            if (!self.input[0].jmp)
                                self.mainBodyChunk.vel = new Vector2(self.input[0].analogueDir.x * 10 * self.slugcatStats.runspeedFac, 3f);
                            else
                                self.mainBodyChunk.vel = new Vector2(self.input[0].analogueDir.x * 10 * self.slugcatStats.runspeedFac, 12.5f);
                            self.dynamicRunSpeed[0] = 4.2f * self.slugcatStats.runspeedFac;
                            self.dynamicRunSpeed[1] = 4f * self.slugcatStats.runspeedFac;
                        } else
                        {
                            self.mainBodyChunk.vel = new Vector2(0f, 25f);
                        }

                        // runKeyCounter is updated after this check and is above 0.016 only after
                        // at least two updates without dash input, so a fresh dash press with
                        // horizontal input sets up the jump-out for the next tick.
                        if (self.input[0].pckp && cat.runKeyCounter > 0.016f && self.input[0].x != 0 )  {
                            cat.JumpingOutofaSuperJump = true;
                        }
                    }
                    else
                    {
                        // With no dash, the eight grace ticks from dashframes run out first, then
                        // speed and counter go back to zero.
                        if (cat.dashframes == 0)
                        {
                            cat.speedIndex = 0;
                            cat.runningCounter = 0;
                        } else {
                            if (cat.dashframes > 0) cat.dashframes--;
                        }
                    }
                }

                // Same timing as tauntKey in Player_Taunt: reset on dash input, otherwise 0.016
                // more per update.
                if (self.input[0].pckp) cat.runKeyCounter = 0f;
                else cat.runKeyCounter += 0.016f;

            }

            orig(self, eu);
        }

        /// <summary>
        /// Run at mod init through the hook set in OnEnable: it loads the sprite, tutorial and
        /// title card atlases, then the title card music, then creates and registers the named
        /// SoundIDs.
        /// </summary>
        private void LoadResources(RainWorld rainWorld)
        {
            Futile.atlasManager.LoadAtlas("tauntSpr/Taunts");
            Futile.atlasManager.LoadAtlas("tauntSpr/TauntEffect");

            Futile.atlasManager.LoadAtlas("peppino_sprites/PeppinoFur");

            Futile.atlasManager.LoadAtlas("tutorial/movement/tutorials");

            Debug.Log("Loaded Taunts");

            foreach (var card in titlecards)
            {
                Futile.atlasManager.LoadAtlas("titlecards/" + card + "/titlecard");
            }

            Debug.Log("Loaded Titlecards");

            TitlecardHooks.LoadTitlecardMusic();

            mach1 = new SoundID("Mach1", true);
            mach2 = new SoundID("Mach2", true);
            mach3 = new SoundID("Mach3", true);
            mach4 = new SoundID("Mach4", true);
            machroll = new SoundID("MachRoll", true);
            machkill = new SoundID("KillEnemyMach", true);
            machturn = new SoundID("MachTurn", true);
            machsuperjump_loop = new SoundID("MachSuperJumpLoop", true);
            // The name string is used as written here.
            machsuperjump = new SoundID("MachSueprJump", true);
            machbreak = new SoundID("MachBreak", true);
            taunt = new SoundID("Taunt", true);
            parry = new SoundID("PTParry", true);

            Debug.Log("Loaded Sounds");

            // The menu hooks are only applied when the Grapejuice mod is active.
            if (MachineConnector.IsThisModActive("silky.grapejuice"))
            {
                PeppinoMenu.ApplyMenuHooks();
                Debug.Log("Loaded Grapejuice stuff");
            }

            Debug.Log("Loaded Resources");
        }
    }
}
