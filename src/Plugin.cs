/*
 * Loads figurine item assets from an asset bundle beside the plugin assembly, registers each one
 * as moon scrap, and also puts a fixed subset in the terminal shop. Awake fills ItemList first and
 * then builds the synced config, whose constructor reads that list to bind one rarity per item. It
 * then walks the resulting rarity dictionary to register each item. Before an item reaches
 * LethalLib, its prefab gets its material render queues adjusted, is registered as a network
 * prefab and has its audio mixer groups fixed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using LethalLib.Modules;
using UnityEngine;
using CSync.Lib;
using static LethalLib.Modules.Levels;

namespace MHAFigurinesMod;

[BepInPlugin(GUID, NAME, VERSION)]

public class Plugin : BaseUnityPlugin
{
    private const string GUID = "LorroFen.MHAFigurinesMod";
    private const string NAME = "MHA Figurines Mod";
    private const string VERSION = "1.5.0";
    public static Plugin Instance;

    /// <summary>
    /// Created in Awake. The rarity values themselves live in the config's static dictionary.
    /// </summary>
    public static MHAFigurinesConfig config;

    /// <summary>
    /// Holds only the items that loaded; the config constructor reads it.
    /// </summary>
    public static List<Item> ItemList;
    /// <summary>
    /// Asset paths inside the bundle, each expected to name an Item asset. A path that fails to
    /// load is logged and skipped, so that figurine gets no config entry and no registration.
    /// </summary>
    public static List<string> ItemAssets = new List<string>
    {
        "Assets/MHAFigurine/aizawa/AizawaFigurine.asset",
        "Assets/MHAFigurine/endeavor/EndeavorFigurine.asset",
        "Assets/MHAFigurine/dabi/DabiFigurine.asset",
        "Assets/MHAFigurine/shigaraki/ShigarakiFigurine.asset",
        "Assets/MHAFigurine/shoto/ShotoFigurine.asset",
        "Assets/MHAFigurine/ofaizuku/OFAIzukuMidoriya.asset",
        "Assets/MHAFigurine/hawks/HawksFigurine.asset",
        "Assets/MHAFigurine/presentmic/PresentMicFigurine.asset",
        "Assets/MHAFigurine/shinso/ShinsoFigurine.asset",
        "Assets/MHAFigurine/overhaul/OverhaulFigurine.asset",
        "Assets/MHAFigurine/toya/ToyaFigurine.asset",
        "Assets/MHAFigurine/uraraka/UrarakaFigurine.asset",
        "Assets/MHAFigurine/darkdeku/DarkDeku.asset",
        "Assets/MHAFigurine/tsuyu/TsuyuFigurine.asset",
        "Assets/MHAFigurine/allmight/AllMightFigurine.asset",
        "Assets/MHAFigurine/whmshoto/WHMShotoFigurine.asset",
        "Assets/MHAFigurine/toga/TogaFigurine.asset",
        "Assets/MHAFigurine/bakugo/BakugoFigurine.asset",
        "Assets/MHAFigurine/kurogiri/KurogiriFigurine.asset",
        "Assets/MHAFigurine/whmdeku/WHMIzukuFigurine.asset",
        "Assets/MHAFigurine/mrcompress/MrcompressFigurine.asset",
        "Assets/MHAFigurine/shigarakiusj/ShigarakiUSJFigurine.asset",
        "Assets/MHAFigurine/mirio/MirioFigurine.asset",
        "Assets/MHAFigurine/shotousj/ShotoIceFigurine.asset",
        "Assets/MHAFigurine/shigarakidisguise/ShigarakiDisguiseFigurine.asset",
        "Assets/MHAFigurine/shotoquest/ShotoQuestFigurine.asset",
        "Assets/MHAFigurine/shigarakifinalwar/ShigarakiWarFigurine.asset",
        "Assets/MHAFigurine/dabicyberpunk/DabiCyberpunkFigurine.asset",
        "Assets/MHAFigurine/fullcowling/FullCowlingFigurine.asset",
        "Assets/MHAFigurine/ladynagant/LadyNagantFigurine.asset",
        "Assets/MHAFigurine/kaminari/KaminariFigurine.asset",
        "Assets/MHAFigurine/allforone/AllForOneFigurine.asset",
        "Assets/MHAFigurine/mirko/MirkoFigurine.asset",
        "Assets/MHAFigurine/mirkowar/MirkoWarFigurine.asset",
        "Assets/MHAFigurine/tenyaiida/TenyaIidaFigurine.asset",
        "Assets/MHAFigurine/allforonenewmask/AllForOneWarFigurine.asset",
        "Assets/MHAFigurine/allforoneyoung/AllForOneYoungFigurine.asset",
        "Assets/MHAFigurine/nejire/NejireFigurine.asset",
        "Assets/MHAFigurine/mountlady/MountLadyFigurine.asset",
        "Assets/MHAFigurine/armouredallmight/AllMightArmoured.asset",
        "Assets/MHAFigurine/starsandstripe/StarsAndStripeFigurine.asset",
        "Assets/MHAFigurine/allforoneprime/AllForOnePrimeFigurine.asset"

    };
    private void Awake()
    {
        Instance = this;

        ItemList = new List<Item>();


        // The bundle file is looked up in the plugin DLL's own folder under the name
        // "mhafigurinesmod".
        var bundlePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "mhafigurinesmod");
        AssetBundle bundle = AssetBundle.LoadFromFile(bundlePath);

        foreach (var assetPath in ItemAssets)
        {
            Item item = bundle.LoadAsset<Item>(assetPath);
            if (item == null)
            {
                Debug.LogError($"{assetPath} is not accessible, please check your asset path again");
                continue;
            }
            ItemList.Add(item);
        }
        // This has to come after the loading loop, because the config constructor iterates
        // ItemList; if it ran earlier, no rarity entries would be bound.
        config = new(Config);
        foreach (KeyValuePair<Item, SyncedEntry<int>> entry in MHAFigurinesConfig.ItemRarity)
        {
            // The synced entry is passed where an int is expected, so the rarity value is taken at
            // this point.
            RegisterFigurines(entry.Key, entry.Value);
            ValidateShopItem(entry.Key);
        }


        Logger.LogInfo($"LorroFen.MHAFigurinesMod is loaded ! ... Figurine collection!");
    }
    /// <summary>
    /// Moves every material whose render queue is below 3000 to 2900, which still draws before
    /// queue 3000. For example, 2000 becomes 2900, while 3000 or higher is left alone. Reading
    /// meshRenderer.materials works on per-renderer material instances, and a null prefab is
    /// ignored.
    /// </summary>
    public static void RemovePostProcessing(GameObject spawnPrefab)
    {
        if (spawnPrefab != null)
        {
            foreach (MeshRenderer meshRenderer in spawnPrefab.GetComponentsInChildren<MeshRenderer>())
            {
                foreach (Material material in meshRenderer.materials)
                {
                    if (material.renderQueue < 3000)
                    {
                        material.renderQueue = 2900;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The prefab is prepared before RegisterScrap, so the item handed to LethalLib already carries
    /// the adjusted, network-registered prefab.
    /// </summary>
    private void RegisterFigurines(Item item, int rarity)
    {
        GameObject spawnPrefab = item.spawnPrefab;
        RemovePostProcessing(spawnPrefab);
        NetworkPrefabs.RegisterNetworkPrefab(spawnPrefab);
        Utilities.FixMixerGroups(spawnPrefab);



        // An item named "testname" spawns only on the Artifice and Embrion level types. Every
        // other item spawns on all level types.
        if (item.itemName == "testname")
        {
            Items.RegisterScrap(item, rarity, Levels.LevelTypes.ArtificeLevel | Levels.LevelTypes.EmbrionLevel);
        }
        else
        {
            Items.RegisterScrap(item, rarity, LevelTypes.All);
        }


    }

    /// <summary>
    /// Only the eight names below get a shop entry, and every other item stays scrap-only. Each
    /// shop item gets its own new TerminalNode, whose text is the shared prefix followed directly
    /// by a line for that figurine.
    /// </summary>
    private void ValidateShopItem(Item item)
    {
        List<string> validNameList = new List<string> {
            "ShotoFigurine",
            "DabiFigurine",
            "ShigarakiFigurine",
            "EndeavorFigurine",
            "AizawaFigurine",
            "WHMShotoFigurine",
            "ToyaFigurine",
            "AllMightFigurine"
        };


        if (validNameList.Contains(item.itemName))
        {
            TerminalNode terminalNode = ScriptableObject.CreateInstance<TerminalNode>();
            terminalNode.clearPreviousText = true;
            string preDisplay = "Figurines for sale!";

            switch (item.itemName)
            {
                case "ShotoFigurine":
                    terminalNode.displayText = preDisplay + "A totally officially licensed figurine, best served with cold soba.";
                    break;
                case "DabiFigurine":
                    terminalNode.displayText = preDisplay + "Made from a mysterious source, smells a little like a forest fire.";
                    break;
                case "ShigarakiFigurine":
                    terminalNode.displayText = preDisplay + "All Might judges you not politely.";
                    break;
                case "EndeavorFigurine":
                    terminalNode.displayText = preDisplay + "SHOTOOOOOOOOOOOOOOOOOOOOOO!";
                    break;
                case "AizawaFigurine":
                    terminalNode.displayText = preDisplay + "Officially licensed figurine of the pro hero Eraser Head!";
                    break;
                case "WHMShotoFigurine":
                    terminalNode.displayText = preDisplay + "Should've implemented these outfits more!";
                    break;
                case "ToyaFigurine":
                    terminalNode.displayText = preDisplay + "Burning hot with revenge and hatred.";
                    break;
                case "AllMightFigurine":
                    terminalNode.displayText = preDisplay + "Surprisingly still in stock. Usually this figurine is out of stock due to his popularity.";
                    break;
            }

            // Random.Range with int arguments excludes the upper bound, so the price is an integer
            // from 100 to 149, rolled again on every load. FloorToInt leaves that integer
            // unchanged.
            Items.RegisterShopItem(item, null, null, terminalNode, Mathf.FloorToInt(UnityEngine.Random.Range(100, 150)));
        }
    }
}
