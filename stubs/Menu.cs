// Stand-in for the game's menus (namespace Menu) and music (namespace Music): the intro roll with
// its music, and the main menu's first page.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Menu
{
    public class Menu
    {
        public ProcessManager manager;
        public List<Page> pages = new List<Page>();

        public Menu(ProcessManager manager)
        {
            this.manager = manager;
            pages.Add(new Page(this, null));
        }
    }

    public class MenuObject
    {
        public Menu menu;
        public MenuObject owner;
        public List<MenuObject> subObjects = new List<MenuObject>();

        public MenuObject(Menu menu, MenuObject owner) { this.menu = menu; this.owner = owner; }
    }

    public class Page : MenuObject
    {
        public Page(Menu menu, MenuObject owner) : base(menu, owner) { }
    }

    public class MenuIllustration : MenuObject
    {
        public string fileName;
        public Vector2 pos;
        public bool visible = true;
        public float alpha = 1f;

        /// <summary>
        /// The folder name, crisp-pixels and anchor-centre arguments are ignored and no image is
        /// loaded in this stub, where the game's MenuIllustration loads the named image from that
        /// folder.
        /// </summary>
        public MenuIllustration(Menu menu, MenuObject owner, string folderName, string fileName, Vector2 pos, bool crispPixels, bool anchorCenter) : base(menu, owner)
        {
            this.fileName = fileName;
            this.pos = pos;
        }
    }

    public class InteractiveMenuScene : MenuObject
    {
        public bool hidden;

        public InteractiveMenuScene(Menu menu, MenuObject owner) : base(menu, owner) { }

        public void Hide() => hidden = true;
    }

    public class MainMenu : Menu
    {
        /// <summary>Page 0 holds the background scene and the title's shadow and bevel.</summary>
        public MainMenu(ProcessManager manager, bool showRegionSpecificBkg) : base(manager) => On.Menu.MainMenu.Chain_ctor((self, m, b) =>
        {
            Page page = self.pages[0];
            page.subObjects.Add(new InteractiveMenuScene(self, page));
            page.subObjects.Add(new MenuIllustration(self, page, "", "MainTitleShadow", new Vector2(378f, 440f), true, false));
            page.subObjects.Add(new MenuIllustration(self, page, "", "MainTitleBevel", new Vector2(378f, 440f), true, false));
        })(this, manager, showRegionSpecificBkg);

        public void Update() => On.Menu.MainMenu.Chain_Update(self => { })(this);
    }

    public class IntroRoll : Menu
    {
        public MenuIllustration[] illustrations;

        /// <summary>Three illustrations shown in turn, and the intro roll's music.</summary>
        public IntroRoll(ProcessManager manager) : base(manager) => On.Menu.IntroRoll.Chain_ctor((self, m) =>
        {
            self.illustrations = new[] { "Intro_Roll_A", "Intro_Roll_B", "Intro_Roll_C" }
                .Select(name => new MenuIllustration(self, self.pages[0], "", name, Vector2.zero, true, false)).ToArray();
            m.musicPlayer.song = new Music.IntroRollMusic(m.musicPlayer);
        })(this, manager);

        public void Update() => On.Menu.IntroRoll.Chain_Update(self => { })(this);
    }
}

namespace Music
{
    public class MusicPlayer
    {
        public MusicPiece song;
        /// <summary>The fade-out time of each FadeOutAllSongs call.</summary>
        public readonly List<float> fadeOuts = new List<float>();

        /// <summary>
        /// This stub only records each fade-out time and leaves song untouched, where the game's
        /// MusicPlayer fades out the songs that are playing.
        /// </summary>
        public void FadeOutAllSongs(float fadeOutTime) => fadeOuts.Add(fadeOutTime);
    }

    public class MusicPiece
    {
        public class SubTrack
        {
            public MusicPiece piece;
            public int index;
            public string trackName;
            public object loadOp;

            public SubTrack(MusicPiece piece, int index, string trackName)
            {
                this.piece = piece;
                this.index = index;
                this.trackName = trackName;
            }
        }

        public MusicPlayer musicPlayer;
        public List<SubTrack> subTracks = new List<SubTrack>();
    }

    public class IntroRollMusic : MusicPiece
    {
        public IntroRollMusic(MusicPlayer musicPlayer) => On.Music.IntroRollMusic.Chain_ctor((self, m) =>
        {
            self.musicPlayer = m;
            self.subTracks.Add(new SubTrack(self, 0, "Intro Roll A"));
            self.subTracks.Add(new SubTrack(self, 1, "Intro Roll B"));
        })(this, musicPlayer);
    }
}
