// Stand-in for CSync: synced config entries and the register of configs by GUID. Sending the host's
// values to clients needs the game's network session, which is not here: each entry keeps its own.
using System;
using System.Collections.Generic;
using BepInEx.Configuration;
using CSync.Lib;

namespace CSync.Lib
{
    public class SyncedConfig2<T> where T : SyncedConfig2<T>
    {
        public SyncedConfig2(string guid) => GUID = guid;

        public string GUID { get; }
    }

    public class SyncedEntry<T>
    {
        public SyncedEntry(ConfigEntry<T> entry) => Entry = entry;

        public ConfigEntry<T> Entry { get; }

        public static implicit operator T(SyncedEntry<T> entry) => entry.Entry.Value;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncedEntryFieldAttribute : Attribute { }

    public static class ConfigManager
    {
        public static readonly Dictionary<string, object> Configs = new();

        public static void Register<T>(SyncedConfig2<T> config) where T : SyncedConfig2<T> => Configs[config.GUID] = config;
    }
}

namespace CSync.Extensions
{
    public static class SyncedBindingExtensions
    {
        public static SyncedEntry<T> BindSyncedEntry<T>(this ConfigFile configFile, string section, string key, T defaultValue, string description) =>
            new(configFile.Bind(section, key, defaultValue, description));
    }
}
