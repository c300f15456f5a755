/*
 * Plays a region title card when a gate finishes loading a new world. The hook first runs the
 * original method. It skips a world whose lowercased name matches the stored one, then fades out
 * the music and picks a card name, with outskirts as the fallback. Finally it plays the matching
 * title sound and adds a TitleCard to the gate's room. LoadTitlecardMusic must fill the sound
 * table before the hook fires.
 */
using System.Collections.Generic;

namespace Peppino;

public class TitlecardHooks
{
    /// <summary>
    /// Maps "Title_" plus an uppercased region code to its sound. Regions without an entry use the
    /// Title_SU sound instead.
    /// </summary>
    private static Dictionary<string, SoundID> titlecardSounds;

    /// <summary>
    /// Lowercased name of the last world a card was shown for. It is null before the first load, so
    /// the first gate load shows a card.
    /// </summary>
    private static string lastknownworldName;

    public static void ApplyTitleCardHooks()
    {
        On.RegionGate.NewWorldLoaded += RegionGate_NewWorldLoaded;
    }

    public static void LoadTitlecardMusic()
    {
        titlecardSounds = new Dictionary<string, SoundID>
        {
            {
                "Title_HI",
                new SoundID("LevelTitleHI", true)
            },
            {
                "Title_SU",
                new SoundID("LevelTitleSU", true)
            },
            {
                "Title_SH",
                new SoundID("LevelTitleSH", true)
            },
            {
                "Title_DS",
                new SoundID("LevelTitleDS", true)
            },
            {
                "Title_SL",
                new SoundID("LevelTitleSL", true)
            }
        };
    }

    private static void RegionGate_NewWorldLoaded(On.RegionGate.orig_NewWorldLoaded orig, RegionGate self)
    {
        orig(self);
        if (self.room.world.name.ToLower() == lastknownworldName)
        {
            return;
        }

        lastknownworldName = self.room.world.name.ToLower();
        self.room.game.manager.musicPlayer.FadeOutAllSongs(20f);
        string titlecardName;
        switch (self.room.world.name.ToLower())
        {
            case "hi":
                titlecardName = "hi";
                break;
            case "sh":
                titlecardName = "sh";
                break;
            case "sl":
                titlecardName = "sl";
                break;
            case "ds":
                titlecardName = "ds";
                break;
            default:
                titlecardName = "outskirts";
                break;
        }
        
        // The key is built from the uppercased region name, so "hi" looks up "Title_HI".
        // LoadTitlecardMusic must have run first, or titlecardSounds is null and this throws.
        if(titlecardSounds.TryGetValue("Title_" + self.room.world.name.ToUpper(), out SoundID titlecardSound) && titlecardSound != null)
        {
            self.room.PlaySound(titlecardSound, 0f, 1.5f, 1f);
        } else
        {
            self.room.PlaySound(titlecardSounds["Title_SU"], 0f, 1.5f, 1f);
        }
        self.room.AddObject(new TitleCard(titlecardName));
    }

}
