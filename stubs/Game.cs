// Stand-in for the game, Rain World: a story game with one world, one room and one camera, and
// the classes that the mod uses, each with the members it calls. Nothing is rendered or played:
// sprites stay in Futile's stand-in node tree, and sounds and screen shakes are recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using RWCustom;
using UnityEngine;

public class RainWorld
{
    public Vector2 screenSize = new Vector2(1366f, 768f);

    public void OnModsInit() => On.RainWorld.Chain_OnModsInit(self => { })(this);
}

/// <summary>
/// ActiveMods holds bare id strings in this stub, whereas the game's ActiveMods holds its mod
/// records, each with an id.
/// </summary>
public static class ModManager
{
    /// <summary>The ids of the mods the host has enabled.</summary>
    public static readonly List<string> ActiveMods = new List<string>();
}

public static class MachineConnector
{
    public static bool IsThisModActive(string modID) => ModManager.ActiveMods.Contains(modID);
}

public class ProcessManager
{
    public enum ProcessID { MainMenu, IntroRoll, Game }

    public RainWorld rainWorld;
    public Music.MusicPlayer musicPlayer = new Music.MusicPlayer();
    public ProcessID? upcomingProcess;

    public ProcessManager(RainWorld rainWorld) { this.rainWorld = rainWorld; }

    /// <summary>
    /// Only records the request, and nothing here ever acts on it, unlike the game's
    /// ProcessManager, which switches to the requested process on its later updates.
    /// </summary>
    public void RequestMainProcessSwitch(ProcessID nextProcessID) => upcomingProcess = nextProcessID;
}

public class SlugcatStats
{
    public class Name
    {
        public readonly string value;
        public Name(string value) { this.value = value; }
    }

    public Name name;
    public float runspeedFac = 1f;

    /// <summary>
    /// The name is only stored, and every stat keeps its default, so runspeedFac is 1 whatever the
    /// slugcat, unlike the game's SlugcatStats, which sets its stats per slugcat.
    /// </summary>
    public SlugcatStats(Name name) { this.name = name; }
}

public class SoundID
{
    /// <summary>The registered sound ids.</summary>
    public static readonly List<string> values = new List<string>();
    public readonly string value;

    public SoundID(string value, bool register)
    {
        this.value = value;
        if (register && !values.Contains(value)) values.Add(value);
    }
}

public class GameSession { }

public class StoryGameSession : GameSession
{
    public SlugcatStats.Name saveStateNumber;
}

/// <summary>A story game for one slugcat: the player starts in the named room of its region's world.</summary>
public class RainWorldGame
{
    public ProcessManager manager;
    public GameSession session;
    public World world;
    public RoomCamera[] cameras;
    public List<AbstractCreature> Players = new List<AbstractCreature>();

    public RainWorld rainWorld => manager.rainWorld;

    public RainWorldGame(ProcessManager manager, SlugcatStats.Name slugcat, string roomName)
    {
        this.manager = manager;
        session = new StoryGameSession { saveStateNumber = slugcat };
        world = new World(this, roomName.Split('_')[0]);
        var room = new Room(this, world, new AbstractRoom(roomName));
        cameras = new[] { new RoomCamera(room) };
        room.Loaded();
        Players.Add(new AbstractCreature(world));
        room.AddObject(new Player(Players[0], world));
    }

    /// <summary>One frame: the room updates its objects, then each camera draws.</summary>
    public void Update()
    {
        cameras[0].room.Update();
        foreach (RoomCamera camera in cameras) camera.DrawUpdate(0f);
    }
}

public class World
{
    public RainWorldGame game;
    public string name;

    public World(RainWorldGame game, string name) { this.game = game; this.name = name; }
}

public class AbstractRoom
{
    public string name;
    public bool firstTimeRealized = true;

    public AbstractRoom(string name) { this.name = name; }
}

public class AbstractCreature
{
    public World world;
    public Creature realizedCreature;

    public AbstractCreature(World world) { this.world = world; }
}

public class Room
{
    public RainWorldGame game;
    public World world;
    public AbstractRoom abstractRoom;
    public readonly List<UpdatableAndDeletable> updateList = new List<UpdatableAndDeletable>();
    public readonly List<SoundID> soundsPlayed = new List<SoundID>();
    public readonly List<(Vector2? pos, Vector2 bump, float shake)> screenMovements = new List<(Vector2?, Vector2, float)>();

    public Room(RainWorldGame game, World world, AbstractRoom abstractRoom)
    {
        this.game = game;
        this.world = world;
        this.abstractRoom = abstractRoom;
    }

    /// <summary>The room is realized: its scripts are added.</summary>
    public void Loaded()
    {
        RoomSpecificScript.AddRoomSpecificScript(this);
        abstractRoom.firstTimeRealized = false;
    }

    public void AddObject(UpdatableAndDeletable obj)
    {
        obj.room = this;
        updateList.Add(obj);
        if (obj is Player player) player.graphicsModule = new PlayerGraphics(player);
        IDrawable drawable = obj as IDrawable ?? (obj as Player)?.graphicsModule;
        if (drawable == null) return;
        foreach (RoomCamera camera in game.cameras.Where(c => c.room == this)) camera.NewObjectInRoom(drawable);
    }

    public void Update()
    {
        foreach (UpdatableAndDeletable obj in updateList.ToArray())
            if (!obj.slatedForDeletetion) obj.Update(false);
        updateList.RemoveAll(obj => obj.slatedForDeletetion);
    }

    public void PlaySound(SoundID soundId, BodyChunk chunk) => soundsPlayed.Add(soundId);
    /// <summary>
    /// Loop, volume and pitch are ignored in this stub, and each call only records the id once.
    /// </summary>
    public void PlaySound(SoundID soundId, BodyChunk chunk, bool loop, float vol, float pitch) => soundsPlayed.Add(soundId);
    public void PlaySound(SoundID soundId, float pan, float vol, float pitch) => soundsPlayed.Add(soundId);
    public void ScreenMovement(Vector2? pos, Vector2 bump, float shake) => screenMovements.Add((pos, bump, shake));
}

public interface IDrawable
{
    void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
    void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
    void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
}

public class RoomCamera
{
    public class SpriteLeaser
    {
        public IDrawable drawableObject;
        public FSprite[] sprites;

        public SpriteLeaser(IDrawable obj, RoomCamera rCam)
        {
            drawableObject = obj;
            obj.InitiateSprites(this, rCam);
        }

        public void CleanSpritesAndRemove()
        {
            foreach (FSprite sprite in sprites) sprite.RemoveFromContainer();
        }
    }

    public Room room;
    public Vector2 pos;
    public HUD.HUD hud = new HUD.HUD();
    public readonly List<SpriteLeaser> spriteLeasers = new List<SpriteLeaser>();
    /// <summary>
    /// Only these six layers exist in this stub, and any other name throws KeyNotFoundException
    /// here; the game's camera has more layers, among them Shortcuts, Water and Bloom.
    /// </summary>
    private readonly Dictionary<string, FContainer> containers =
        new[] { "Background", "Midground", "Items", "Foreground", "HUD", "HUD2" }.ToDictionary(name => name, name => new FContainer());

    public RoomCamera(Room room) { this.room = room; }

    public FContainer ReturnFContainer(string layerName) => containers[layerName];

    public void NewObjectInRoom(IDrawable obj) => spriteLeasers.Add(new SpriteLeaser(obj, this));

    /// <summary>Draws each leaser, and drops those whose object is destroyed.</summary>
    public void DrawUpdate(float timeStacker)
    {
        foreach (SpriteLeaser sLeaser in spriteLeasers.ToArray())
        {
            UpdatableAndDeletable owner = sLeaser.drawableObject as UpdatableAndDeletable ?? (sLeaser.drawableObject as PlayerGraphics)?.player;
            if (owner != null && owner.slatedForDeletetion)
            {
                sLeaser.CleanSpritesAndRemove();
                spriteLeasers.Remove(sLeaser);
            }
            else sLeaser.drawableObject.DrawSprites(sLeaser, this, timeStacker, pos);
        }
    }
}

namespace HUD
{
    public class HUD
    {
        public TextPrompt textPrompt = new TextPrompt();
    }

    public class TextPrompt
    {
        /// <summary>The queued messages, shown one after another.</summary>
        public readonly List<string> messages = new List<string>();

        /// <summary>
        /// Only queues the text: wait, time, darken and hideHud are ignored, and nothing is ever
        /// shown or taken off the list, unlike the game's prompt, which displays its messages.
        /// </summary>
        public void AddMessage(string text, int wait, int time, bool darken, bool hideHud) => messages.Add(text);
    }
}

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;

    public virtual void Update(bool eu) { }

    public void Destroy() => slatedForDeletetion = true;
}

public class CosmeticSprite : UpdatableAndDeletable, IDrawable
{
    public Vector2 pos, lastPos, vel;

    public override void Update(bool eu)
    {
        lastPos = pos;
        pos += vel;
    }

    public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new FSprite[0];
    }

    public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) { }

    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        newContatiner ??= rCam.ReturnFContainer("Foreground");
        foreach (FSprite sprite in sLeaser.sprites) newContatiner.AddChild(sprite);
    }
}

public class Spark : CosmeticSprite
{
    public Color color;

    /// <summary>
    /// The lizard and both lifetimes are ignored and no sprite is made, so a spark here never dies
    /// and stays in the room's update list, unlike the game's Spark, which removes itself when its
    /// life runs out.
    /// </summary>
    public Spark(Vector2 pos, Vector2 vel, Color color, object lizard, int standardLifeTime, int exceptionalLifeTime)
    {
        this.pos = lastPos = pos;
        this.vel = vel;
        this.color = color;
    }
}

public class BodyChunk
{
    public PhysicalObject owner;
    public Vector2 pos, lastPos, vel;

    public BodyChunk(PhysicalObject owner) { this.owner = owner; }

    public void HardSetPosition(Vector2 newPos) => pos = lastPos = newPos;
}

public class PhysicalObject : UpdatableAndDeletable
{
    public class Appendage
    {
        public class Pos { }
    }

    public BodyChunk[] bodyChunks;

    public BodyChunk firstChunk => bodyChunks[0];

    public PhysicalObject() { bodyChunks = new[] { new BodyChunk(this) }; }
}

public class Weapon : PhysicalObject
{
    public Creature thrownBy;

    public void Shoot(Creature thrownBy, Vector2 thrownPos, Vector2 throwDir, float frc, bool eu)
    {
        this.thrownBy = thrownBy;
        firstChunk.pos = thrownPos;
        firstChunk.vel = throwDir * frc;
    }
}

public class Creature : PhysicalObject
{
    public enum DamageType { Blunt }

    public AbstractCreature abstractCreature;
    public float health = 1f;
    public int stun;
    public bool dead;

    public BodyChunk mainBodyChunk => bodyChunks[0];

    public Creature(AbstractCreature abstractCreature, World world)
    {
        this.abstractCreature = abstractCreature;
        abstractCreature.realizedCreature = this;
    }

    public void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, Appendage.Pos hitAppendage, DamageType type, float damage, float stunBonus) =>
        On.Creature.Chain_Violence((self, src, dir, chunk, appendage, t, dmg, stunAdded) =>
        {
            self.health -= dmg;
            self.stun += (int)stunAdded;
            if (self.health <= 0f) self.dead = true;
        })(this, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);
}

public class Player : Creature
{
    public enum BodyModeIndex { Default, Crawl, Dead, CorridorClimb, ClimbingOnBeam, ClimbIntoShortCut, WallClimb }
    public enum AnimationIndex { None, Flip, Roll, LedgeGrab, LedgeCrawl, GrapplingSwing, BellySlide, ZeroGSwim, DownOnFours, CorridorTurn, RocketJump, StandUp }

    public struct InputPackage
    {
        public int x, y;
        public bool jmp, pckp;
        public Vector2 analogueDir;
    }

    public InputPackage[] input = new InputPackage[10];
    public BodyModeIndex bodyMode;
    public AnimationIndex animation;
    public bool standing = true, isSlugpup;
    public int canJump, wantToJump, canWallJump, slideCounter, slideDirection = 1, rollCounter, rollDirection, ThrowDirection = 1;
    public float[] dynamicRunSpeed = new float[2];
    public SlugcatStats slugcatStats;
    public PlayerGraphics graphicsModule;

    /// <summary>A player in a story game is of the session's slugcat.</summary>
    public Player(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) =>
        On.Player.Chain_ctor((self, creature, w) =>
        {
            self.bodyChunks = new[] { new BodyChunk(self), new BodyChunk(self) };
            self.slugcatStats = new SlugcatStats(((StoryGameSession)w.game.session).saveStateNumber);
        })(this, abstractCreature, world);

    /// <summary>
    /// Only moves each chunk by its velocity and runs UpdateMSC, with no gravity, terrain or input
    /// handling, unlike the game's Player.Update, so input has an effect only through hooks.
    /// </summary>
    public override void Update(bool eu) => On.Player.Chain_Update((self, e) =>
    {
        foreach (BodyChunk chunk in self.bodyChunks)
        {
            chunk.lastPos = chunk.pos;
            chunk.pos += chunk.vel;
        }
        self.UpdateMSC();
    })(this, eu);

    public void UpdateMSC() => On.Player.Chain_UpdateMSC(self => { })(this);

    public void TerrainImpact(int chunk, IntVector2 direction, float speed, bool firstContact) =>
        On.Player.Chain_TerrainImpact((self, c, d, s, f) => { })(this, chunk, direction, speed, firstContact);

    public void Collide(PhysicalObject otherObject, int myChunk, int otherChunk) =>
        On.Player.Chain_Collide((self, o, m, c) => { })(this, otherObject, myChunk, otherChunk);
}

public class PlayerGraphics : IDrawable
{
    public Player player;

    public PlayerGraphics(Player player) { this.player = player; }

    /// <summary>A colour of the slugcat's own, made from its name.</summary>
    public static Color SlugcatColor(SlugcatStats.Name name)
    {
        int hash = name.value.Aggregate(17, (h, c) => h * 31 + c);
        return new Color((hash & 255) / 255f, (hash >> 8 & 255) / 255f, (hash >> 16 & 255) / 255f);
    }

    /// <summary>
    /// Makes only two sprites, body and hips, where the game's PlayerGraphics makes many more,
    /// among them head, face, legs and tail, so any sprite index past 1 is out of range here.
    /// </summary>
    public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) => On.PlayerGraphics.Chain_InitiateSprites((self, l, c) =>
    {
        l.sprites = new[] { new FSprite("BodyA"), new FSprite("HipsA") };
        self.AddToContainer(l, c, null);
    })(this, sLeaser, rCam);

    /// <summary>The body sprite sits on the first chunk, turned towards it from the hips on the second.</summary>
    public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) => On.PlayerGraphics.Chain_DrawSprites((self, l, c, t, p) =>
    {
        // timeStacker is ignored and sprites sit at each chunk's pos, whereas the game's
        // DrawSprites places them between lastPos and pos by timeStacker.
        Vector2 body = self.player.bodyChunks[0].pos, hips = self.player.bodyChunks[1].pos;
        l.sprites[0].SetPosition(body - p);
        l.sprites[1].SetPosition(hips - p);
        l.sprites[0].rotation = (float)(Math.Atan2(body.x - hips.x, body.y - hips.y) * 180.0 / Math.PI);
    })(this, sLeaser, rCam, timeStacker, camPos);

    public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner) => On.PlayerGraphics.Chain_AddToContainer((self, l, c, n) =>
    {
        n ??= c.ReturnFContainer("Midground");
        foreach (FSprite sprite in l.sprites) n.AddChild(sprite);
    })(this, sLeaser, rCam, newContatiner);
}

public class ChunkDynamicSoundLoop
{
    public BodyChunk chunk;
    public SoundID sound;
    public float Volume;

    public ChunkDynamicSoundLoop(BodyChunk chunk) { this.chunk = chunk; }

    /// <summary>
    /// Empty in this stub, so no sound starts and Volume has no effect, whereas the game's loop
    /// plays its set sound from the chunk at that volume.
    /// </summary>
    public void Update() { }
}

public class RegionGate : UpdatableAndDeletable
{
    public RegionGate(Room room) { this.room = room; }

    /// <summary>The world loader is done: the gate's room now belongs to the game's newly loaded world.</summary>
    public void NewWorldLoaded() => On.RegionGate.Chain_NewWorldLoaded(self => self.room.world = self.room.game.world)(this);
}

/// <summary>Stands in for the game's own room scripts: each realized room gets one.</summary>
public class RoomSpecificScript : UpdatableAndDeletable
{
    /// <summary>
    /// The game's method adds scripts only to the rooms it names, whereas here every room gets one
    /// plain RoomSpecificScript that does nothing on update.
    /// </summary>
    public static void AddRoomSpecificScript(Room room) =>
        On.RoomSpecificScript.Chain_AddRoomSpecificScript(r => r.AddObject(new RoomSpecificScript()))(room);
}

public class Conversation
{
    public class DialogueEvent { }

    public class TextEvent : DialogueEvent
    {
        public string text;

        public TextEvent(Conversation owner, int initialWait, string text, int textLinger) { this.text = text; }
    }

    public List<DialogueEvent> events = new List<DialogueEvent>();
}

public class SSOracleBehavior
{
    public Player player;

    public SSOracleBehavior(Player player) { this.player = player; }

    public class PebblesConversation : Conversation
    {
        public SSOracleBehavior owner;

        public PebblesConversation(SSOracleBehavior owner)
        {
            this.owner = owner;
            AddEvents();
        }

        public void AddEvents() => On.SSOracleBehavior.PebblesConversation.Chain_AddEvents(self =>
            self.events.Add(new TextEvent(self, 0, "(the game's own dialogue)", 30)))(this);
    }
}

namespace RWCustom
{
    public struct IntVector2
    {
        public int x, y;
        public IntVector2(int x, int y) { this.x = x; this.y = y; }
    }

    public static class Custom
    {
        /// <summary>A random vector of length 1.</summary>
        public static Vector2 RNV()
        {
            double angle = UnityEngine.Random.value * 2.0 * Math.PI;
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
    }
}
