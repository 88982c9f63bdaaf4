/*
 * Maps UI color keys to colors. An inspector array of key-color pairs is copied into a dictionary,
 * either by an explicit Initialize call or lazily on the first GetColor, and lookups then read
 * that dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ColorPalette", menuName = "UI/ColorPalette")]
public class ColorPalette : ScriptableObject
{
    [System.Serializable]
    public class ColorEntry
    {
        public UIColorKey key;
        public Color color = Color.white;
    }

    [SerializeField] private ColorEntry[] colors;
    
    private Dictionary<UIColorKey, Color> colorDictionary;

    public void Initialize()
    {
        colorDictionary = new Dictionary<UIColorKey, Color>();
        
        foreach (var entry in colors)
        {
            // The first entry for a key wins; later duplicates are only logged and skipped.
            if (!colorDictionary.ContainsKey(entry.key))
            {
                colorDictionary.Add(entry.key, entry.color);
            }
            else
            {
                Debug.LogWarning($"Duplicate color key: {entry.key}");
            }
        }
    }
    
    public Color GetColor(UIColorKey key)
    {
        // The dictionary is built once, so edits to the array show up only after Initialize runs
        // again.
        if (colorDictionary == null)
        {
            Initialize();
        }

        if (colorDictionary.TryGetValue(key, out Color color))
        {
            return color;
        }

        // Missing keys fall back to white instead of throwing.
        Debug.LogWarning($"Color not found for key: {key}");
        return Color.white;
    }
}
