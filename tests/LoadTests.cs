/*
 * Runs the mod's init twice, through Host.ModsInit and inside Host.Start, then checks its atlas
 * elements, sound IDs and slugcat mark, and that an italian intro roll leaves one PT_maintitle on
 * the next main menu.
 */
using Menu;
using PeppinoCWTCat;
using Xunit;

namespace Peppino.Tests;

public class LoadTests
{
    [Fact]
    public void LoadingTheModRegistersItsHooksAndLoadsItsResourcesOnce()
    {
        Host.ModsInit();
        var (_, player) = Host.Start();

        foreach (string element in new[] { "Taunt_dab", "TauntFX", "PeppinoFur", "hi_title", "outskirts_bg" })
            Assert.True(Futile.atlasManager.DoesContainElementWithName(element), element);
        Assert.Contains("Mach1", SoundID.values);
        Assert.Contains("LevelTitleSU", SoundID.values);
        Assert.Contains("PTParry", SoundID.values);
        Assert.True(player.GetCat().IsYourSlugcat);

        var manager = new ProcessManager(new RainWorld());
        Host.IntroRollChoosing(manager, "italian");
        var menu = new MainMenu(manager, false);
        // Assert.Single with a predicate fails on two matches as well as on none, so a doubled
        // title fails the test.
        Assert.Single(menu.pages[0].subObjects.OfType<MenuIllustration>(), art => art.fileName == "PT_maintitle");
    }
}
