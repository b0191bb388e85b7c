/*
 * Creates one synced integer rarity setting for every figurine item already loaded into
 * Plugin.ItemList and keeps them in a static dictionary keyed by the item. The constructor reads
 * that list, so it has to run after the items are loaded. It registers itself with the config
 * manager only once every entry is bound.
 */
using System;
using System.Collections.Generic;
using BepInEx.Configuration;
using UnityEngine;
using CSync.Lib;
using CSync.Extensions;

namespace MHAFigurinesMod;

public class MHAFigurinesConfig : SyncedConfig2<MHAFigurinesConfig>
{
    /// <summary>
    /// A new dictionary is made on each constructor call. Plugin.Awake walks it afterwards to
    /// register every figurine.
    /// </summary>
    [field: SyncedEntryField] public static Dictionary<Item, SyncedEntry<int>> ItemRarity { get; private set; }

    public MHAFigurinesConfig(ConfigFile config) : base("LorroFen.MHAFigurinesMod")
    {
        ItemRarity = new ();
        List<string> validNameList = new List<string> {
            "ShotoFigurine"
            };

        foreach (Item item in Plugin.ItemList)
        {
            // Both branches bind the same entry. It goes under the section "Figurines rarity",
            // uses the item name as its key (empty if the name is null) and defaults to 20.
            if (validNameList.Contains(item.itemName))
            {
            

                switch (item.itemName)
                {
                    case "ShotoFigurine":
                        ItemRarity[item] = config.BindSyncedEntry<int>("Figurines rarity", item.itemName ?? "", 20, $"Changing rarity value for: {item.itemName}.\n\nEnter your desired value.\n\nYou can check the names of the figurines on my thunderstore wiki page.");
                        break;

                }
                

            }
            else
            {
                ItemRarity[item] = config.BindSyncedEntry<int>("Figurines rarity", item.itemName ?? "", 20, $"Changing rarity value for: {item.itemName}.\n\nEnter your desired value.\n\nYou can check the names of the figurines on my thunderstore wiki page.");

            }
        }
        ConfigManager.Register(this);

    }
    public static void AssetLoader(List<string> list)
    {


    }


}
