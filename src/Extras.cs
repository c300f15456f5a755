/*
 * Wraps a mod-init hook so the original init runs first and the given resource loader runs at most
 * once, with any exception logged instead of rethrown.
 */
using System;

static class Extras
{
    private static bool _initialized;
    public static On.RainWorld.hook_OnModsInit WrapInit(Action<RainWorld> loadResources)
    {
        return (orig, self) =>
        {
            orig(self);

            try
            {
                if (!_initialized)
                {
                    // The flag is set before loading, so a loader that throws is not retried on
                    // later init calls.
                    _initialized = true;
                    loadResources(self);
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        };
    }
}
