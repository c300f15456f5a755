/*
 * Queues movement tutorial text the first time room SU_C04 is realized in an "Italian" story save.
 * The hook adds a Tut_PT_RoomScript to the room, and once its update counter reaches the wait, it
 * sends every dialog line to the first camera's HUD prompt in one batch. TutorialPT is a separate
 * HUD image that is centred on screen with a slight shake, fades in and out over 125 ticks, and
 * then destroys itself.
 */
using RWCustom;
using UnityEngine;

namespace Peppino;

internal class PeppinoHUDElements
{
    public static void ApplyHooks()
    {
        On.RoomSpecificScript.AddRoomSpecificScript += RoomSpecificScript_AddRoomSpecificScript;
    }

    private static void RoomSpecificScript_AddRoomSpecificScript(On.RoomSpecificScript.orig_AddRoomSpecificScript orig, Room room)
    {
        // All four conditions must hold, and the session cast guards the save-state check in
        // non-story sessions.
        if (room.abstractRoom.firstTimeRealized && room.abstractRoom.name == "SU_C04" && (room.game.session as StoryGameSession) is not null && (room.game.session as StoryGameSession).saveStateNumber.value == "Italian")
        {
            string[] dialog = { "Hold Pick-Up to start mach running.", "At Mach 3, hold up to charge a superjump.", "Press [C] to taunt.", "Rocket-jumping is a great way to build up speed quickly!" };
            // 165 is the number of room updates before the messages are queued.
            Tut_PT_RoomScript script = new Tut_PT_RoomScript(dialog, 165);
            room.AddObject(script);
            // orig runs exactly once on either path, after the script has been added.
            orig(room);
            return;
        }
        orig(room);
    }
}
//RoomScripts
public class Tut_PT_RoomScript : UpdatableAndDeletable
{
    string[] text;
    int tut_wait = 15;
    int counter = 0;

    public Tut_PT_RoomScript(string[] dialog, int initWait)
    {
        text = dialog;
        tut_wait = initWait;

    }


    public override void Update(bool eu)
    {
        base.Update(eu);
        // An equality test fires exactly once, because counter keeps rising past tut_wait. With
        // 165, the messages are queued on the 166th update, and a negative wait would never fire.
        if (counter == tut_wait)
        {

            // The lines are queued in array order, so they appear one after another.
            foreach (string s in text)
            {
                room.game.cameras[0].hud.textPrompt.AddMessage(s, 0, 230, false, true);
            }
        }
        counter++;

    }
}
public class TutorialPT : CosmeticSprite
{
    string tutorialName = "outskirts";
    int index = 0;
    public TutorialPT(string tutorialName, int tutorialIndex)
    {
        // The sprite element is named tutorialName + "_" + index, so ("outskirts", 2) loads
        // "outskirts_2".
        this.tutorialName = tutorialName;
        index = tutorialIndex;

    }
    /// <summary>
    /// 125 ticks give a 15-tick fade-in (125 to 110), a steady middle, and a 15-tick fade-out.
    /// </summary>
    int lifetime = 125;
    public override void Update(bool eu)
    {
        base.Update(eu);
        if (lifetime > 0)
            lifetime--;
        else
        {
            Destroy();
        }
    }
    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new FSprite[1];
        sLeaser.sprites[0] = new FSprite(tutorialName + "_" + index.ToString());


        AddToContainer(sLeaser, rCam, rCam.ReturnFContainer("HUD"));
    }

    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        Vector2 shake = Custom.RNV() * 0.5f;
        // The HUD container works in screen space, so camPos is ignored and the image sits at
        // screen centre with a random offset of up to 0.5 units each frame.
        Vector2 position = new(rCam.room.game.rainWorld.screenSize.x / 2 + shake.x, rCam.room.game.rainWorld.screenSize.y / 2 + shake.y);
        sLeaser.sprites[0].SetPosition(position);

        foreach (FSprite spr in sLeaser.sprites)
        {
            if (lifetime < 15)
            {
                // Fade-out: at lifetime 7, alpha is 7/15, or about 0.47, and it reaches 0 at
                // lifetime 0.
                spr.alpha = Mathf.Lerp(0, 1, lifetime / 15f);
                continue;
            }
            if (lifetime > 110)
            {
                // Alpha rises from 0 to 1 as lifetime goes from 125 to 110.
                spr.alpha = Mathf.Lerp(1, 0, (lifetime - 110) / 15f);
                continue;
            }
            spr.alpha = 1;
        }
    }
}
