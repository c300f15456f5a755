/*
 * Two short-lived cosmetic effects that destroy themselves when their tick counter runs out.
 * MachFX copies the element, scale, visibility and alpha of another object's sprites, tints every
 * copy with one colour picked at random, and draws them in the Background container where the
 * source sprites were. If it is given no sprite leaser, it draws a small circle instead.
 * TauntFakePlayer draws a taunt backdrop with a randomly chosen taunt image on top, tinted with
 * color1, in the Items container.
 */
using RWCustom;
using UnityEngine;

namespace Peppino;

public class MachFX : CosmeticSprite
{
    public int lifetime;
    FSprite[] chunks = null;
    Vector2[] chunkOffsets;
    Vector2 lastCamPos;
    public Color[] colors = { Color.red, Color.green };
    /// <summary>
    /// The sleaser may be null, and that selects the single-circle mode in InitiateSprites.
    /// </summary>
    public MachFX(Vector2 pos, RoomCamera.SpriteLeaser sleaser)
    {
        this.pos = pos;
        lastPos = pos;
        if (sleaser != null)
        {
            chunks = new FSprite[sleaser.sprites.Length];
            chunkOffsets = new Vector2[sleaser.sprites.Length];
            for (int i = 0; i < sleaser.sprites.Length; i++)
            {
                Vector2 oldpos = sleaser.sprites[i].GetPosition();
                chunks[i] = sleaser.sprites[i];
                // The offset is the difference between the room position and the sprite's screen
                // position, so pos - offset gives back that screen position while pos stays put.
                // For example, pos (500,300) and a sprite at (120,80) give offset (380,220), and
                // the copy is drawn at (120,80).
                chunkOffsets[i] = this.pos - oldpos;
            }
        }
        // With 7, Update counts down on seven ticks and destroys the effect on the eighth.
        lifetime = 7;
    }

    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        if (chunks == null)
        {
            sLeaser.sprites = new FSprite[1];
            sLeaser.sprites[0] = new FSprite("Circle20");
            sLeaser.sprites[0].scale = 0.5f;
        }
        else
        {
            sLeaser.sprites = new FSprite[chunks.Length];
            // One colour is chosen per effect, so all of its copies share the same tint.
            Color color = colors[UnityEngine.Random.Range(0, colors.Length)];

            for (int i = 0; i < chunks.Length; i++)
            {
                // New sprites are built from the source's element name, so the source sprites stay
                // in their own containers.
                sLeaser.sprites[i] = new FSprite(chunks[i].element.name);
                sLeaser.sprites[i].scaleX = chunks[i].scaleX;
                sLeaser.sprites[i].scaleY = chunks[i].scaleY;
                sLeaser.sprites[i].isVisible = chunks[i].isVisible;
                sLeaser.sprites[i].alpha = chunks[i].alpha;
                sLeaser.sprites[i].color = color;

            }
        }

        AddToContainer(sLeaser, rCam, rCam.ReturnFContainer("Background"));
    }
    public override void Update(bool eu)
    {
        base.Update(eu);
        if (lifetime == 0)
        {
            Destroy();
        }
        else
        {
            lifetime -= 1;
        }
    }
    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        if (chunks != null)
        {
            for (int i = 0; i < chunks.Length; i++)
            {
                // A null entry ends the loop, so copies after it are not repositioned on this
                // frame.
                if (chunks[i] == null || sLeaser.sprites[i] == null) return;
                Vector2 offset = chunkOffsets[i];
                sLeaser.sprites[i].SetPosition(pos - offset);
            }
        }
        else
        {
            // The circle mode stores pos in room coordinates, so camPos is subtracted to get
            // screen space.
            sLeaser.sprites[0].SetPosition(pos - camPos);
        }

        base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
    }
}
//taunt stuff
public class TauntFakePlayer : CosmeticSprite
{

    public Color color1 { get; set; }
    Vector2 lastCamPos;
    public int lifetime;
    /// <summary>
    /// With the default life of 20, the effect is destroyed on its 21st update.
    /// </summary>
    public TauntFakePlayer(Vector2 pos, int life = 20)
    {
        this.pos = pos;
        lastPos = pos;
        lifetime = life;
    }

    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        string[] npcTaunts = { "Happy", "Death", "ThumbsUp", "InanimateInsanity", "baba", "breakdance", "dab", "ballcat", "pepperman", "phat", "BLOB" };
        string tauntName = npcTaunts[UnityEngine.Random.Range(0, npcTaunts.Length)];
        sLeaser.sprites = new FSprite[2];

        sLeaser.sprites[0] = new FSprite("TauntFX");
        sLeaser.sprites[0].scale = 0.75f;

        sLeaser.sprites[1] = new FSprite("Taunt_" + tauntName);
        // Only the taunt image is tinted; the TauntFX backdrop keeps its default colour.
        sLeaser.sprites[1].color = color1;

        AddToContainer(sLeaser, rCam, rCam.ReturnFContainer("Items"));
    }
    public override void Update(bool eu)
    {
        base.Update(eu);
        if (lifetime == 0)
        {
            Destroy();
        }
        else
        {
            lifetime -= 1;
        }
    }
    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        for (int i = 0; i < sLeaser.sprites.Length; i++)
        {
            // lastCamPos keeps its zero default in this class, so each sprite is placed at pos -
            // camPos, which turns room coordinates into screen coordinates.
            sLeaser.sprites[i].SetPosition(pos - (camPos - lastCamPos));

        }

        base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
    }
}
