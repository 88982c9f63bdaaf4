/*
 * Holds the active color palette, initializes it when one is supplied, and forwards color lookups
 * by UI key to it, logging an error and returning white when none is set.
 */
using UnityEngine;

public class ColorPaletteManager : MonoBehaviour
{
    [SerializeField] private ColorPalette activePalette;
    private static ColorPaletteManager instance;

    public void Initialize(ColorPalette palette)
    {
        activePalette = palette;

        if (activePalette != null)
            activePalette.Initialize();

        Debug.Log("[ColorPaletteManager] Initialized");
    }

    public Color GetColor(UIColorKey key)
    {
        if (activePalette == null)
        {
            Debug.LogError("[ColorPaletteManager] No active palette!");
            return Color.white;
        }

        return activePalette.GetColor(key);
    }
}
