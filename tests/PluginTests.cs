/*
 * Drives the plug-in through Load, which clears the static item and prefab registries, captures
 * console output as the log, and rewrites the asset bundle with an optional edit before restoring
 * it. Each test then checks the registries, the written config file or the log. Passing the same
 * config folder to two loads carries a hand-edited config into the second.
 */
using BepInEx;
using CSync.Lib;
using LethalLib.Modules;
using MHAFigurinesMod;
using UnityEngine;
using Xunit;

// One class, so that the tests, which share the plug-in's static state, never run in parallel.
public class PluginTests
{
    /// <summary>
    /// Load overwrites this file in place, so it must be writable next to the assembly.
    /// </summary>
    private static readonly string Bundle = Path.Combine(Path.GetDirectoryName(typeof(Plugin).Assembly.Location), "mhafigurinesmod");
    /// <summary>
    /// Recomputed on each access because Load changes Paths.ConfigPath.
    /// </summary>
    private static string ConfigFile => Path.Combine(Paths.ConfigPath, "LorroFen.MHAFigurinesMod.cfg");

    // Starts the plug-in as the loader does, with the bundle edited for this load only; returns the log.
    private static string Load(string configFolder = null, Func<string, string> edit = null)
    {
        // Without a folder, each load gets a new empty one and so writes a default config.
        Paths.ConfigPath = configFolder ?? Directory.CreateTempSubdirectory().FullName;
        // These registries are static and would accumulate across loads, doubling counts such as
        // 42.
        Items.scrapItems.Clear();
        Items.shopItems.Clear();
        NetworkPrefabs.prefabs.Clear();
        var log = new StringWriter();
        // Assertions on text such as "is loaded" and "is not accessible" read this captured
        // output.
        Console.SetOut(log);
        Console.SetError(log);
        var shipped = File.ReadAllText(Bundle);
        File.WriteAllText(Bundle, edit?.Invoke(shipped) ?? shipped);
        // The finally restores the shipped bundle even if startup throws, so later tests are
        // unaffected.
        try { new GameObject().AddComponent<Plugin>(); }
        finally { File.WriteAllText(Bundle, shipped); }
        return log.ToString();
    }

    [Fact]
    public void LoadRegistersEveryFigurineAsScrapAtDefaultRarity()
    {
        Assert.Contains("is loaded", Load());
        Assert.Equal(42, Items.scrapItems.Count);
        Assert.All(Items.scrapItems, s => Assert.Equal((20, Levels.LevelTypes.All), (s.rarity, s.levels)));
        Assert.Equal(Plugin.ItemList.Select(i => i.spawnPrefab), NetworkPrefabs.prefabs);
        Assert.All(NetworkPrefabs.prefabs, p => Assert.Equal(2900, p.GetComponentsInChildren<MeshRenderer>()[0].materials[0].renderQueue));
        var config = File.ReadAllText(ConfigFile);
        Assert.StartsWith("[Figurines rarity]", config);
        Assert.All(Plugin.ItemList, i => Assert.Contains($"\n{i.itemName} = 20\n", config));
        Assert.Same(Plugin.config, ConfigManager.Configs["LorroFen.MHAFigurinesMod"]);
    }

    [Fact]
    public void RarityEditedInConfigFileIsUsedAtNextLoad()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        Load(folder);
        // The leading newline matches only the whole key, so WHMShotoFigurine stays at 20.
        File.WriteAllText(ConfigFile, File.ReadAllText(ConfigFile).Replace("\nShotoFigurine = 20", "\nShotoFigurine = 55"));
        Load(folder);
        Assert.All(Items.scrapItems, s => Assert.Equal(s.item.itemName == "ShotoFigurine" ? 55 : 20, s.rarity));
    }

    [Fact]
    public void PathMissingFromBundleIsLoggedAndSkipped()
    {
        const string path = "Assets/MHAFigurine/shoto/ShotoFigurine.asset";
        // Blanking the path drops one figurine, so scrap falls from 42 to 41 and the shop from 8
        // to 7.
        Assert.Contains(path + " is not accessible", Load(edit: b => b.Replace(path, "")));
        Assert.Equal(41, Items.scrapItems.Count);
        Assert.DoesNotContain(Items.scrapItems, s => s.item.itemName == "ShotoFigurine");
        Assert.Equal(7, Items.shopItems.Count);
        Assert.DoesNotContain("\nShotoFigurine =", File.ReadAllText(ConfigFile));
    }

    [Fact]
    public void StoreSellsTheEightFigurinesWithTheirTexts()
    {
        Load();
        string[] names = { "ShotoFigurine", "DabiFigurine", "ShigarakiFigurine", "EndeavorFigurine", "AizawaFigurine", "WHMShotoFigurine", "ToyaFigurine", "AllMightFigurine" };
        Assert.Equal(names.Order(), Items.shopItems.Select(s => s.item.itemName).Order());
        Assert.All(Items.shopItems, s => Assert.True(s.itemInfo.clearPreviousText && s.price is >= 100 and <= 149));
        var texts = Items.shopItems.Select(s => s.itemInfo.displayText).Distinct();
        Assert.All(texts, t => Assert.Matches("^Figurines for sale!.", t));
        // Eight distinct texts means no two shop items share one.
        Assert.Equal(8, texts.Count());
    }

    [Fact]
    public void RulesOfRenderQueueAndMoons()
    {
        // Traced: 2000 and 2999 become 2900, while 3000 and 4000 stay. The null call below must
        // not throw.
        var materials = new[] { 2000, 2999, 3000, 4000 }.Select(q => new Material { renderQueue = q }).ToArray();
        var prefab = new GameObject();
        prefab.AddComponent<MeshRenderer>().materials = materials;
        Plugin.RemovePostProcessing(prefab);
        Plugin.RemovePostProcessing(null);
        Assert.Equal(new[] { 2900, 2900, 3000, 4000 }, materials.Select(m => m.renderQueue));

        // Renaming AizawaFigurine to testname is expected to limit that first scrap entry to
        // Artifice and Embrion, leaving the other 41 on all levels.
        Load(edit: b => b.Replace("itemName=AizawaFigurine", "itemName=testname"));
        Assert.Equal(Levels.LevelTypes.ArtificeLevel | Levels.LevelTypes.EmbrionLevel, Items.scrapItems[0].levels);
        Assert.Equal(41, Items.scrapItems.Count(s => s.levels == Levels.LevelTypes.All));
    }
}
