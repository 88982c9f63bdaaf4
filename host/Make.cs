using System;
using UnityEngine;

/// <summary>
/// The host's way of authoring objects: fields are set by name as the inspector would, and sprites and
/// clips are blank placeholders.
/// </summary>
public static class Make
{
    public static GameObject Object(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// An object with a RectTransform of the given size.
    /// </summary>
    public static GameObject Rect(string name, Transform parent, float width, float height)
    {
        GameObject go = Object(name, parent);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return go;
    }

    public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        return Set(component, fields);
    }

    public static T Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) Engine.Set(target, field, value);
        return target;
    }

    public static T Asset<T>(string name, params (string field, object value)[] fields) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return Set(asset, fields);
    }

    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    public static Sprite Sprite(string name) => new Sprite(name);

    public static T[] Each<TKey, T>(Func<TKey, T> make) where TKey : struct, Enum
    {
        return Array.ConvertAll(Enum.GetValues<TKey>(), key => make(key));
    }
}
