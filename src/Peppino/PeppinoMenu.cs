/*
 * Registers an "italian" intro roll with Grapejuice and changes the intro and main menu whenever
 * that roll is the chosen one. For the intro, subtrack 1 of the music is replaced and the third
 * illustration shakes each update. For the main menu, the constructor hides the stock title bevel
 * and shadow and the interactive scenes, then adds a custom title and a random character
 * illustration. Each update then resets both of those to fixed points plus random jitter. Every
 * hook calls the original first and only alters the objects it leaves behind.
 */
using Music;
using RWCustom;
using UnityEngine;
using Grapejuice;
using Menu;

namespace Peppino;

internal class PeppinoMenu
{
    public static void ApplyMenuHooks()
    {
        Grape.AddIntroRollName("italian");
        On.Music.IntroRollMusic.ctor += IntroRollMusic_ctor;

        On.Menu.IntroRoll.Update += IntroRoll_Update;

        On.Menu.MainMenu.ctor += PT_Menu;

        On.Menu.MainMenu.Update += MainMenu_Update;
    }

    private static void MainMenu_Update(On.Menu.MainMenu.orig_Update orig, MainMenu self)
    {
        orig(self);
        // The jitter applies only while the chosen roll is "italian", matching the illustrations
        // PT_Menu added.
        if (Grape.chosenRoll == "italian")
        {
            for (int i = 0; i < self.pages[0].subObjects.Count; i++)
            {
                MenuObject obj = self.pages[0].subObjects[i];
                if (obj is MenuIllustration menuIllustration)
                {
                    if (menuIllustration.fileName == "PT_maintitle")
                    {
                        // The position is rebuilt from the constant each frame, so the title
                        // shakes within one unit of (378,440) and never drifts.
                        menuIllustration.pos = new Vector2(378, 440) + Custom.RNV();
                    }
                    else if (menuIllustration.fileName.Contains("MainMenu_Char"))
                    {
                        // Any file name containing MainMenu_Char matches, so the character image
                        // jitters around the origin.
                        menuIllustration.pos = Custom.RNV();
                    }
                }
            }
        }
    }

    private static void PT_Menu(On.Menu.MainMenu.orig_ctor orig, MainMenu self, ProcessManager manager, bool showRegionSpecificBkg)
    {
        orig(self, manager, showRegionSpecificBkg);
        MenuIllustration mainBevel = null;
        MenuIllustration mainShadow = null;
        if (Grape.chosenRoll == "italian")
        {
            for (int i = 0; i < self.pages[0].subObjects.Count; i++)
            {
                MenuObject obj = self.pages[0].subObjects[i];
                if (obj is MenuIllustration menuIllustration)
                {
                    // Only the first bevel and the first shadow found are kept.
                    if (menuIllustration.fileName == "MainTitleBevel" && mainBevel == null)
                    {
                        mainBevel = menuIllustration;
                    }
                    else if (menuIllustration.fileName == "MainTitleShadow" && mainShadow == null)
                    {
                        mainShadow = menuIllustration;
                    }
                }
                else if (obj is InteractiveMenuScene menuScene)
                {
                    menuScene.Hide();
                }
            }
            // The custom title is added only when both stock pieces were found; otherwise only the
            // scenes are hidden.
            if (mainBevel != null && mainShadow != null)
            {
                string[] character = { "peppino", "noise", "fake" };
                mainBevel.visible = false;
                mainShadow.visible = false;

                // The alpha is cleared as well as visibility, so both stock pieces are fully
                // hidden.
                mainBevel.alpha = 0;
                mainShadow.alpha = 0;

                self.pages[0].subObjects.Add(new MenuIllustration(self, self.pages[0], "", "PT_maintitle", new Vector2(378, 440), true, false));
                // One of three character images is picked at random for each menu construction.
                self.pages[0].subObjects.Add(new MenuIllustration(self, self.pages[0], "", "MainMenu_Char_" + character[Random.Range(0, character.Length)], new Vector2(0, 0), true, false));
            }
        }
    }


    /// <summary>
    /// Because DebugMode is a false constant, the R-key restart below never triggers.
    /// </summary>
    const bool DebugMode = false;
    static bool RestartKeyToggle;

    static bool IsPeppino;
    private static void IntroRoll_Update(On.Menu.IntroRoll.orig_Update orig, IntroRoll self)
    {
        orig(self);

        if (Input.GetKeyDown(KeyCode.R) && !RestartKeyToggle && DebugMode)
        {
            self.manager.musicPlayer.FadeOutAllSongs(5);
            self.manager.RequestMainProcessSwitch(ProcessManager.ProcessID.IntroRoll);

        }
        RestartKeyToggle = Input.GetKeyDown(KeyCode.R);
        // This indexing runs for every roll, so the intro must hold at least three illustrations.
        MenuIllustration item = self.illustrations[2];
        if (Grape.chosenRoll == "italian")
        {
            // IsPeppino makes the log line appear once each time the roll switches to italian
            // rather than every frame.
            if (!IsPeppino)
            {
                IsPeppino = true;
                Debug.Log("Peppino Intro Chosen!!!");
            }
            // vector keeps its zero default here, so the illustration shakes within 1.5 units of
            // the origin.
            item.pos = vector + Custom.RNV() * 1.5f;
        }
        else if (IsPeppino)
        {
            IsPeppino = false;
        }


    }

    static Vector2 vector;
    private static void IntroRollMusic_ctor(On.Music.IntroRollMusic.orig_ctor orig, IntroRollMusic self, MusicPlayer musicPlayer)
    {
        orig(self, musicPlayer);
        if (Grape.chosenRoll == "italian")
        {
            var newTrack = new MusicPiece.SubTrack(self, 1, "PT - Pizza Deluxe");
            newTrack.loadOp = null;
            // Subtrack 1 is overwritten in place, so the rest of the intro music setup is kept.
            self.subTracks[1] = newTrack;

        }
        // Whichever track ends up in subtrack 1 is logged for every roll.
        Debug.Log(self.subTracks[1].trackName);
    }
}
