// Stand-in for the Unity engine: only the members that the plug-in and its start call. The engine
// itself (scenes, rendering, a transform hierarchy) is not rebuilt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object { }

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
}

public class Component : Object { }

public class MonoBehaviour : Component { }

public class GameObject : Object
{
    private readonly List<Component> components = new();

    /// <summary>As in Unity, the component is created and its Awake runs at once.</summary>
    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T();
        components.Add(component);
        typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
        return component;
    }

    /// <summary>There are no children here, so this is the object's own components.</summary>
    public T[] GetComponentsInChildren<T>() => components.OfType<T>().ToArray();
}

public class MeshRenderer : Component
{
    public Material[] materials;
}

public class Material : Object
{
    public int renderQueue;
}

/// <summary>Reads the placeholder bundle: one asset a line, its path, then its field values as name=value.</summary>
public class AssetBundle : Object
{
    private readonly Dictionary<string, string[]> assets = new();

    public static AssetBundle LoadFromFile(string path)
    {
        var bundle = new AssetBundle();
        foreach (var line in File.ReadAllLines(path))
        {
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 0)
                bundle.assets[parts[0]] = parts;
        }
        return bundle;
    }

    /// <summary>Null for a path the bundle lacks. GameObject fields get a blank placeholder prefab.</summary>
    public T LoadAsset<T>(string name) where T : Object
    {
        if (!assets.TryGetValue(name, out var parts))
            return null;
        var asset = Activator.CreateInstance<T>();
        foreach (var field in typeof(T).GetFields().Where(f => f.FieldType == typeof(GameObject)))
        {
            var prefab = new GameObject();
            // 2000 is Unity's default queue for opaque materials.
            prefab.AddComponent<MeshRenderer>().materials = new[] { new Material { renderQueue = 2000 } };
            field.SetValue(asset, prefab);
        }
        foreach (var value in parts.Skip(1).Select(p => p.Split('=', 2)))
        {
            var field = typeof(T).GetField(value[0]);
            field.SetValue(asset, Convert.ChangeType(value[1], field.FieldType, CultureInfo.InvariantCulture));
        }
        return asset;
    }
}

public static class Debug
{
    public static void LogError(object message) => Console.Error.WriteLine(message);
}

public static class Mathf
{
    public static int FloorToInt(float f) => (int)Math.Floor(f);
}

public static class Random
{
    private static readonly System.Random random = new();

    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}
