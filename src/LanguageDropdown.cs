/*
 * Fills a dropdown with English and Russian, selects the language the LocalizationManager reports
 * as active, and switches the language when the user picks another entry. It also styles the
 * dropdown from the colour palette. If the LocalizationManager cannot be found, neither step runs.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class LanguageDropdown : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown dropdown;
    
    private LocalizationManager localizationManager;
    
    void Start()
    {        
        localizationManager = ServiceLocator.Get<LocalizationManager>();
        
        if (localizationManager == null)
        {
            Debug.LogError("[LanguageDropdown] LocalizationManager not found");
            return;
        }
        
        SetupDropdown();
        ApplyColorsFromPalette();
    }
    
    private void SetupDropdown()
    {
        dropdown.ClearOptions();
        
        // The option order sets the indices used below: 0 is English and 1 is Russian.
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>
        {
            new TMP_Dropdown.OptionData("English"),
            new TMP_Dropdown.OptionData("Русский")
        };
        
        dropdown.AddOptions(options);
        
        bool isRussian = localizationManager.IsRussian();
        // The value is set before the listener is added, so the initial selection does not call
        // OnLanguageChanged.
        dropdown.value = isRussian ? 1 : 0;
        dropdown.RefreshShownValue();
        
        dropdown.onValueChanged.AddListener(OnLanguageChanged);
    }
    
    private void OnLanguageChanged(int index)
    {
        // Any index other than 0 selects Russian.
        if (index == 0)
        {
            localizationManager.SetEnglish();
        }
        else
        {
            localizationManager.SetRussian();
        }
    }
    
    private void ApplyColorsFromPalette()
    {
        ColorPaletteManager palette = ServiceLocator.Get<ColorPaletteManager>();
        if (palette == null)
        {
            Debug.LogWarning("ColorPaletteManager not available, using default colors");
            return;
        }
        
        // The colour block is a struct, so it is copied, edited and then assigned back for the
        // change to take effect.
        var colors = dropdown.colors;
        colors.normalColor = palette.GetColor(UIColorKey.ButtonNormal);
        colors.highlightedColor = palette.GetColor(UIColorKey.ButtonHover);
        colors.pressedColor = palette.GetColor(UIColorKey.ButtonClick);
        colors.disabledColor = palette.GetColor(UIColorKey.ButtonDisabled);
        dropdown.colors = colors;
    }
}
