// The start. It does the BepInEx loader's part: a GameObject is given the plug-in, whose Awake runs
// at once. Then the game's part: what was registered with LethalLib is printed.
using System;
using LethalLib.Modules;
using MHAFigurinesMod;
using UnityEngine;

new GameObject().AddComponent<Plugin>();
foreach (var scrap in Items.scrapItems)
    Console.WriteLine($"scrap {scrap.item.itemName}: rarity {scrap.rarity} on {scrap.levels}");
foreach (var shop in Items.shopItems)
    Console.WriteLine($"store {shop.item.itemName}: price {shop.price}, \"{shop.itemInfo.displayText}\"");
