/*
 * Shows a region title card as a short-lived HUD effect: a background and a title sprite, whose
 * names are built from the constructor string, are centred on screen in the HUD2 container. Update
 * counts lifetime down and destroys the card at zero, while DrawSprites jitters the title and
 * fades both sprites according to the remaining lifetime.
 */
using RWCustom;
using UnityEngine;

namespace Peppino;

public class TitleCard : CosmeticSprite
{
    private string titlecardName = "outskirts";
    /// <summary>
    /// Ticks left. Starting at 125, the card counts down over 125 updates and is destroyed on the
    /// next one.
    /// </summary>
    private int lifetime = 125;

    public TitleCard(string titlecard)
    {
        titlecardName = titlecard;
    }

    public override void Update(bool eu)
    {
        base.Update(eu);
        if (lifetime > 0)
        {
            lifetime--;
        }
        else
        {
            Destroy();
        }
    }

    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new FSprite[2];
        sLeaser.sprites[0] = new FSprite(titlecardName + "_bg");
        sLeaser.sprites[1] = new FSprite(titlecardName + "_title");
        AddToContainer(sLeaser, rCam, rCam.ReturnFContainer("HUD2"));
    }

    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        // This random offset is recomputed every frame, so the title shakes by up to 2.75 around
        // the centre while the background stays still.
        Vector2 randvector = Custom.RNV() * 2.75f;
        Vector2 titlePosition = new Vector2(rCam.room.game.rainWorld.screenSize.x / 2 + randvector.x, rCam.room.game.rainWorld.screenSize.y / 2 + randvector.y);
        sLeaser.sprites[0].SetPosition(new Vector2(rCam.room.game.rainWorld.screenSize.x / 2,  rCam.room.game.rainWorld.screenSize.y / 2));
        sLeaser.sprites[1].SetPosition(titlePosition);
        foreach (var sprite in sLeaser.sprites)
        {
            // Lifetime runs down from 125, so values above 110 are the first 15 ticks and fade in
            // (125 gives 0, 111 gives 14/15), while the last 15 ticks fade out (14 gives 14/15).
            if (lifetime < 15)
            {
                sprite.alpha = Mathf.Lerp(0f, 1f, lifetime / 15f);
            } else if (lifetime > 110 )
            {
                sprite.alpha = Mathf.Lerp(1, 0f, (lifetime - 110) / 15f);
            }
            else sprite.alpha = 1f;
        }
    }
}
