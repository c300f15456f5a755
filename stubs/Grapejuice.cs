// Stand-in for the Grapejuice mod (id "silky.grapejuice"): intro rolls that mods add beside the
// game's own, one of which is chosen at random as each intro roll starts.
using System.Collections.Generic;
using BepInEx;

namespace Grapejuice
{
    public static class Grape
    {
        private static readonly List<string> introRolls = new List<string> { "vanilla" };
        public static string chosenRoll;

        public static void AddIntroRollName(string name) => introRolls.Add(name);

        internal static void ChooseRoll() => chosenRoll = introRolls[UnityEngine.Random.Range(0, introRolls.Count)];
    }

    [BepInPlugin("silky.grapejuice", "Grapejuice", "1.0.0")]
    public class GrapejuicePlugin : BaseUnityPlugin
    {
        public void OnEnable()
        {
            On.Menu.IntroRoll.ctor += (orig, self, manager) =>
            {
                Grape.ChooseRoll();
                orig(self, manager);
            };
        }
    }
}
