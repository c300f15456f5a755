// Stand-in for the On.* hook events that MonoMod's HookGen generates for the game's methods.
// A stand-in method runs through Chain_X: the hook added last runs outermost, each hook is
// handed the next one as orig, and the stand-in's own body runs innermost.
using System;
using UnityEngine;

namespace On
{
    internal static class Hooks
    {
        public static TOrig Chain<THook, TOrig>(THook hooks, TOrig body, Func<THook, TOrig, TOrig> wrap) where THook : Delegate
        {
            if (hooks != null)
                foreach (THook hook in hooks.GetInvocationList()) body = wrap(hook, body);
            return body;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;
        internal static orig_OnModsInit Chain_OnModsInit(orig_OnModsInit body) => Hooks.Chain(OnModsInit, body, (h, next) => s => h(next, s));
    }

    public static class Player
    {
        public delegate void orig_ctor(global::Player self, AbstractCreature abstractCreature, World world);
        public delegate void hook_ctor(orig_ctor orig, global::Player self, AbstractCreature abstractCreature, World world);
        public static event hook_ctor ctor;
        /// <summary>
        /// Here the base constructor and the field initializers have already run before any ctor
        /// hook, and orig runs only the rest of the constructor. In the game, a hook on a
        /// constructor wraps its whole body, those parts included, so code before orig sees fields
        /// not yet set.
        /// </summary>
        internal static orig_ctor Chain_ctor(orig_ctor body) => Hooks.Chain(ctor, body, (h, next) => (s, a, w) => h(next, s, a, w));

        public delegate void orig_Update(global::Player self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Chain_Update(orig_Update body) => Hooks.Chain(Update, body, (h, next) => (s, eu) => h(next, s, eu));

        public delegate void orig_UpdateMSC(global::Player self);
        public delegate void hook_UpdateMSC(orig_UpdateMSC orig, global::Player self);
        public static event hook_UpdateMSC UpdateMSC;
        internal static orig_UpdateMSC Chain_UpdateMSC(orig_UpdateMSC body) => Hooks.Chain(UpdateMSC, body, (h, next) => s => h(next, s));

        public delegate void orig_TerrainImpact(global::Player self, int chunk, RWCustom.IntVector2 direction, float speed, bool firstContact);
        public delegate void hook_TerrainImpact(orig_TerrainImpact orig, global::Player self, int chunk, RWCustom.IntVector2 direction, float speed, bool firstContact);
        public static event hook_TerrainImpact TerrainImpact;
        internal static orig_TerrainImpact Chain_TerrainImpact(orig_TerrainImpact body) => Hooks.Chain(TerrainImpact, body, (h, next) => (s, c, d, sp, f) => h(next, s, c, d, sp, f));

        public delegate void orig_Collide(global::Player self, PhysicalObject otherObject, int myChunk, int otherChunk);
        public delegate void hook_Collide(orig_Collide orig, global::Player self, PhysicalObject otherObject, int myChunk, int otherChunk);
        public static event hook_Collide Collide;
        internal static orig_Collide Chain_Collide(orig_Collide body) => Hooks.Chain(Collide, body, (h, next) => (s, o, m, c) => h(next, s, o, m, c));
    }

    public static class PlayerGraphics
    {
        public delegate void orig_InitiateSprites(global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
        public delegate void hook_InitiateSprites(orig_InitiateSprites orig, global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
        public static event hook_InitiateSprites InitiateSprites;
        internal static orig_InitiateSprites Chain_InitiateSprites(orig_InitiateSprites body) => Hooks.Chain(InitiateSprites, body, (h, next) => (s, l, c) => h(next, s, l, c));

        public delegate void orig_DrawSprites(global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
        public static event hook_DrawSprites DrawSprites;
        internal static orig_DrawSprites Chain_DrawSprites(orig_DrawSprites body) => Hooks.Chain(DrawSprites, body, (h, next) => (s, l, c, t, p) => h(next, s, l, c, t, p));

        public delegate void orig_AddToContainer(global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
        public delegate void hook_AddToContainer(orig_AddToContainer orig, global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
        public static event hook_AddToContainer AddToContainer;
        internal static orig_AddToContainer Chain_AddToContainer(orig_AddToContainer body) => Hooks.Chain(AddToContainer, body, (h, next) => (s, l, c, n) => h(next, s, l, c, n));
    }

    public static class Creature
    {
        public delegate void orig_Violence(global::Creature self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, global::Creature.DamageType type, float damage, float stunBonus);
        public delegate void hook_Violence(orig_Violence orig, global::Creature self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, global::Creature.DamageType type, float damage, float stunBonus);
        public static event hook_Violence Violence;
        internal static orig_Violence Chain_Violence(orig_Violence body) => Hooks.Chain(Violence, body, (h, next) => (s, src, d, hc, ha, t, dmg, st) => h(next, s, src, d, hc, ha, t, dmg, st));
    }

    public static class SSOracleBehavior
    {
        public static class PebblesConversation
        {
            public delegate void orig_AddEvents(global::SSOracleBehavior.PebblesConversation self);
            public delegate void hook_AddEvents(orig_AddEvents orig, global::SSOracleBehavior.PebblesConversation self);
            public static event hook_AddEvents AddEvents;
            internal static orig_AddEvents Chain_AddEvents(orig_AddEvents body) => Hooks.Chain(AddEvents, body, (h, next) => s => h(next, s));
        }
    }

    public static class RoomSpecificScript
    {
        public delegate void orig_AddRoomSpecificScript(Room room);
        public delegate void hook_AddRoomSpecificScript(orig_AddRoomSpecificScript orig, Room room);
        public static event hook_AddRoomSpecificScript AddRoomSpecificScript;
        internal static orig_AddRoomSpecificScript Chain_AddRoomSpecificScript(orig_AddRoomSpecificScript body) => Hooks.Chain(AddRoomSpecificScript, body, (h, next) => r => h(next, r));
    }

    public static class RegionGate
    {
        public delegate void orig_NewWorldLoaded(global::RegionGate self);
        public delegate void hook_NewWorldLoaded(orig_NewWorldLoaded orig, global::RegionGate self);
        public static event hook_NewWorldLoaded NewWorldLoaded;
        internal static orig_NewWorldLoaded Chain_NewWorldLoaded(orig_NewWorldLoaded body) => Hooks.Chain(NewWorldLoaded, body, (h, next) => s => h(next, s));
    }
}

namespace On.Music
{
    public static class IntroRollMusic
    {
        public delegate void orig_ctor(global::Music.IntroRollMusic self, global::Music.MusicPlayer musicPlayer);
        public delegate void hook_ctor(orig_ctor orig, global::Music.IntroRollMusic self, global::Music.MusicPlayer musicPlayer);
        public static event hook_ctor ctor;
        internal static orig_ctor Chain_ctor(orig_ctor body) => Hooks.Chain(ctor, body, (h, next) => (s, m) => h(next, s, m));
    }
}

namespace On.Menu
{
    public static class IntroRoll
    {
        public delegate void orig_ctor(global::Menu.IntroRoll self, ProcessManager manager);
        public delegate void hook_ctor(orig_ctor orig, global::Menu.IntroRoll self, ProcessManager manager);
        public static event hook_ctor ctor;
        internal static orig_ctor Chain_ctor(orig_ctor body) => Hooks.Chain(ctor, body, (h, next) => (s, m) => h(next, s, m));

        public delegate void orig_Update(global::Menu.IntroRoll self);
        public delegate void hook_Update(orig_Update orig, global::Menu.IntroRoll self);
        public static event hook_Update Update;
        internal static orig_Update Chain_Update(orig_Update body) => Hooks.Chain(Update, body, (h, next) => s => h(next, s));
    }

    public static class MainMenu
    {
        public delegate void orig_ctor(global::Menu.MainMenu self, ProcessManager manager, bool showRegionSpecificBkg);
        public delegate void hook_ctor(orig_ctor orig, global::Menu.MainMenu self, ProcessManager manager, bool showRegionSpecificBkg);
        public static event hook_ctor ctor;
        internal static orig_ctor Chain_ctor(orig_ctor body) => Hooks.Chain(ctor, body, (h, next) => (s, m, b) => h(next, s, m, b));

        public delegate void orig_Update(global::Menu.MainMenu self);
        public delegate void hook_Update(orig_Update orig, global::Menu.MainMenu self);
        public static event hook_Update Update;
        internal static orig_Update Chain_Update(orig_Update body) => Hooks.Chain(Update, body, (h, next) => s => h(next, s));
    }
}
