// Stand-in for the game's own classes that the plug-in uses, in the global namespace as the game has them.
using UnityEngine;

public class Item : ScriptableObject
{
    public string itemName;
    public GameObject spawnPrefab;
}

public class TerminalNode : ScriptableObject
{
    public string displayText;
    public bool clearPreviousText;
}
