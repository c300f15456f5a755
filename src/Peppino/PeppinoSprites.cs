/*
 * Gives the "Italian" slugcat an extra "PeppinoFur" sprite that is layered with its body. At init,
 * the array is grown by one so the fur is the last sprite, scaled like sprite 0, and then
 * containers are re-assigned. The container hook moves that last sprite from Foreground to
 * Midground, behind sprite 0. Each draw copies sprite 0's position and rotation onto it and tints
 * it with the slugcat colour. Both later hooks reach the fur as index Length - 1, so it must stay
 * the final sprite.
 */
using UnityEngine;
using System;
using RWCustom;

namespace Peppino;
//graphics DrawSprites
/// <summary>
/// Helps Create Peppino's sprite.
/// </summary>
internal class PeppinoSprites
{
    public static void ApplySprite()
    {
        On.PlayerGraphics.InitiateSprites += CreatePeppinoSprites;
        On.PlayerGraphics.DrawSprites += PeppinoDrawSprite;
        //add a container.
        On.PlayerGraphics.AddToContainer += PlayerGraphics_AddToContainer;

    }

    private static void PlayerGraphics_AddToContainer(On.PlayerGraphics.orig_AddToContainer orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContainer)
    {
        orig(self, sLeaser, rCam, newContainer);
        if (self.player != null)
        {
            if (self.player.slugcatStats.name.value == "Italian")
            {
                FContainer fcforeground = rCam.ReturnFContainer("Foreground");
                FContainer fcmidground = rCam.ReturnFContainer("Midground");

                // This relies on the base AddToContainer having placed the last sprite in the
                // Foreground container.
                fcforeground.RemoveChild(sLeaser.sprites[sLeaser.sprites.Length - 1]);
                fcmidground.AddChild(sLeaser.sprites[sLeaser.sprites.Length - 1]);
                // Once in Midground, the fur is ordered directly behind sprite 0.
                sLeaser.sprites[sLeaser.sprites.Length - 1].MoveBehindOtherNode(sLeaser.sprites[0]);
            }
        }
    }

    private static void PeppinoDrawSprite(On.PlayerGraphics.orig_DrawSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        orig(self, sLeaser, rCam, timeStacker, camPos);

        if (self.player != null)
        {
            if (self.player.slugcatStats.name.value == "Italian")
            {

                // orig has already positioned sprite 0 for this frame, so the fur follows it
                // without lag.
                sLeaser.sprites[sLeaser.sprites.Length - 1].SetPosition(sLeaser.sprites[0].GetPosition());
                sLeaser.sprites[sLeaser.sprites.Length - 1].rotation = sLeaser.sprites[0].rotation;
                sLeaser.sprites[sLeaser.sprites.Length - 1].color = PlayerGraphics.SlugcatColor(self.player.slugcatStats.name);
            }
        }
    }
    private static void CreatePeppinoSprites(On.PlayerGraphics.orig_InitiateSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        orig(self, sLeaser, rCam);
        if (self.player != null)
        {
            if (self.player.slugcatStats.name.value == "Italian")
            {
                // The resize happens after orig builds the base sprites, so the fur lands at the
                // last index that the other hooks use.
                Array.Resize(ref sLeaser.sprites, sLeaser.sprites.Length + 1);
                sLeaser.sprites[sLeaser.sprites.Length - 1] = new FSprite("PeppinoFur");
                sLeaser.sprites[sLeaser.sprites.Length - 1].scaleX = sLeaser.sprites[0].scaleX;
                sLeaser.sprites[sLeaser.sprites.Length - 1].scaleY = sLeaser.sprites[0].scaleY;
                // A null container lets AddToContainer choose the containers, and the hook above
                // then relocates the fur.
                self.AddToContainer(sLeaser, rCam, null);
            }
        }
    }

}
