/*
 * Builds ColorPaletteManager on a bare GameObject and feeds it a palette asset, or none, to check
 * how colours are looked up by key. A lookup that cannot be answered falls back to white, with a
 * warning for a repeated key and an error when no palette is given.
 */
using UnityEngine;
using Xunit;

public class PaletteTests : EngineTest
{
    private static ColorPalette.ColorEntry Entry(UIColorKey key, Color color) => new ColorPalette.ColorEntry { key = key, color = color };

    [Fact]
    public void ColoursComeByKeyFirstDuplicateWinsAndMissingIsWhite()
    {
        var red = new Color(1f, 0f, 0f);
        var blue = new Color(0f, 0f, 1f);
        // ButtonNormal appears twice and red, the first entry, must win; ButtonClick is left out
        // to exercise the white fallback.
        var palette = Asset<ColorPalette>(("colors", new[]
        {
            Entry(UIColorKey.ButtonNormal, red),
            Entry(UIColorKey.ButtonNormal, blue),
            Entry(UIColorKey.CellHover, blue)
        }));
        var manager = new GameObject("Palette").AddComponent<ColorPaletteManager>();
        manager.Initialize(palette);

        Assert.Equal(red, manager.GetColor(UIColorKey.ButtonNormal));
        Assert.Equal(blue, manager.GetColor(UIColorKey.CellHover));
        Assert.Equal(Color.white, manager.GetColor(UIColorKey.ButtonClick));
        Assert.Contains(Logs, l => l.type == LogType.Warning && l.text.Contains("Duplicate color key: ButtonNormal"));
    }

    [Fact]
    public void WithoutAPaletteEveryKeyIsWhiteAndLogged()
    {
        var manager = new GameObject("Palette").AddComponent<ColorPaletteManager>();
        manager.Initialize(null);

        Assert.Equal(Color.white, manager.GetColor(UIColorKey.ButtonHover));
        Assert.Contains(Logs, l => l.type == LogType.Error && l.text.Contains("No active palette"));
    }
}
