/*
 * Attaches one lazily created Peppino state object to each Player through a ConditionalWeakTable.
 * The state lives as long as its Player and needs no explicit cleanup. Its fields start at their
 * declared defaults.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace PeppinoCWTCat;

public static class PeppinoClass
{
    private static readonly ConditionalWeakTable<Player, Peppino> CWT = new();
    /// <summary>
    /// Repeated calls for the same player return the same instance, so changes to it persist
    /// between calls.
    /// </summary>
    public static Peppino GetCat(this Player player) => CWT.GetValue(player, _ => new Peppino());

    public class Peppino
    {
        public string[] speedStages = new string[] { "Mach_0", "Mach_1", "Mach_2", "Mach_3", "Mach_4" };
        //Running
        public int runningCounter;
        public int speedIndex;
        public bool IsYourSlugcat;
        public ChunkDynamicSoundLoop dashingSFX;
        public bool dashing;
        public int turningCounter;
        public bool turning;
        public int dashframes;
        /// <summary>
        /// Starts at 1 rather than the zero default.
        /// </summary>
        public int dashX = 1;
        public int attackcooldown;

        public int runningTick;

        public bool isReadyToSuperJump;
        public bool SuperJumping;
        public float runKeyCounter;

        public int superjumpouttechcounter;
        public bool JumpingOutofaSuperJump;

        public float tauntKey = 0;
        public bool taunting;
        public int tauntCounter;
        public Vector2 lastSavedTauntPos = Vector2.zero;
        public Vector2 lastSavedTauntVel = Vector2.zero;
        public bool groundslamming = false;
        public int turnframes = 0;

    }

}
