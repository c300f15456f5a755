// Stand-in for BepInEx: the plug-in attribute and base class, and the host's chainloader.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
        public BepInPlugin(string guid, string name, string version) { GUID = guid; Name = name; Version = version; }
    }

    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour { }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static readonly Dictionary<string, BaseUnityPlugin> Plugins = new Dictionary<string, BaseUnityPlugin>();

        /// <summary>Creates each [BepInPlugin] class of the assembly and calls its OnEnable, once per plug-in.</summary>
        public static void LoadPlugins(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes())
            {
                BepInPlugin info = type.GetCustomAttribute<BepInPlugin>();
                if (info == null || Plugins.ContainsKey(info.GUID)) continue;
                var plugin = (BaseUnityPlugin)Activator.CreateInstance(type, true);
                Plugins[info.GUID] = plugin;
                type.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(plugin, null);
            }
        }
    }
}
