// Stand-in for the BepInEx loader's library: the plug-in attribute, the plug-in base class with its
// logger and config file, and the config file. The loader that starts plug-ins is example/'s part.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) => (this.GUID, this.Name) = (GUID, Name);

        public string GUID { get; }
        public string Name { get; }
    }

    public static class Paths
    {
        /// <summary>BepInEx/config under the current folder unless set.</summary>
        public static string ConfigPath { get; set; } = Path.Combine("BepInEx", "config");
    }

    public class ManualLogSource
    {
        private readonly string sourceName;

        public ManualLogSource(string sourceName) => this.sourceName = sourceName;

        public void LogInfo(object data) => Console.WriteLine($"[Info   : {sourceName}] {data}");
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            var info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
        }

        protected ManualLogSource Logger { get; }
        protected ConfigFile Config { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value { get; set; }
    }

    /// <summary>
    /// [section] headers, then each entry's description as ## lines and its key = value. A value that
    /// the file holds when its key is bound is used in place of the default.
    /// </summary>
    public class ConfigFile
    {
        private readonly string path;
        private readonly Dictionary<(string, string), string> fileValues = new();
        private readonly Dictionary<(string section, string key), (object entry, string text)> entries = new();

        public ConfigFile(string path)
        {
            this.path = path;
            string section = "";
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Trim()) : new string[0])
            {
                if (line.StartsWith("["))
                    section = line.Trim('[', ']');
                else if (!line.StartsWith("#") && line.Contains('='))
                {
                    var pair = line.Split('=', 2);
                    fileValues[(section, pair[0].Trim())] = pair[1].Trim();
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            if (entries.TryGetValue((section, key), out var bound))
                return (ConfigEntry<T>)bound.entry;
            var entry = new ConfigEntry<T>
            {
                Value = fileValues.TryGetValue((section, key), out var text)
                    ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                    : defaultValue,
            };
            var comment = string.Concat(description.Split('\n').Select(d => $"## {d}\n"));
            entries[(section, key)] = (entry, comment + FormattableString.Invariant($"{key} = {entry.Value}\n"));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, entries.GroupBy(e => e.Key.section)
                .Select(g => $"[{g.Key}]\n\n" + string.Join("\n", g.Select(e => e.Value.text))));
            return entry;
        }
    }
}
