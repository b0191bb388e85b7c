// Stand-in for LethalLib: what is registered is kept in these lists, where the start and the tests
// read it as the game would take it up.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LethalLib.Modules;

public static class Levels
{
    [Flags]
    public enum LevelTypes
    {
        ArtificeLevel = 1,
        EmbrionLevel = 2,
        All = ~0,
    }
}

public static class Items
{
    public static readonly List<(Item item, int rarity, Levels.LevelTypes levels)> scrapItems = new();
    public static readonly List<(Item item, TerminalNode buyNode1, TerminalNode buyNode2, TerminalNode itemInfo, int price)> shopItems = new();

    public static void RegisterScrap(Item spawnableItem, int rarity, Levels.LevelTypes levelFlags) =>
        scrapItems.Add((spawnableItem, rarity, levelFlags));

    public static void RegisterShopItem(Item shopItem, TerminalNode buyNode1, TerminalNode buyNode2, TerminalNode itemInfo, int price) =>
        shopItems.Add((shopItem, buyNode1, buyNode2, itemInfo, price));
}

public static class NetworkPrefabs
{
    public static readonly List<GameObject> prefabs = new();

    public static void RegisterNetworkPrefab(GameObject prefab) => prefabs.Add(prefab);
}

public static class Utilities
{
    /// <summary>Points a prefab's audio at the game's mixer: the game's audio is not here, so this does nothing.</summary>
    public static void FixMixerGroups(GameObject prefab) { }
}
