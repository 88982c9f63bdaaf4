/*
 * Gives a menu button its palette colours, a localized label and an action. Awake colours the
 * button and attaches a LocalizedText to the child label, with a key chosen from the action. Hover
 * and click raise EventBus events only while the button is interactable, and a click then runs the
 * action: loading the game or menu scene, quitting, or moving to the next music track.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class UIButton : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
{
    [Header("Button Settings")]
    [SerializeField] private ButtonAction action;

    [Header("Localization")]
    [SerializeField] private string customLocalizationKey;
    private Button button;
    /// <summary>
    /// Label found among the children; without one, no localization is set up.
    /// </summary>
    private TMP_Text text;

    private void Awake()
    {
        button = GetComponent<Button>();
        text = GetComponentInChildren<TMP_Text>();
        
        ApplyColorsFromPalette();
        SetupLocalizedText();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // A button that cannot be pressed raises no hover event.
        if (button.interactable)
        {
            EventBus.TriggerButtonHover();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (button.interactable)
        {
            // The click event is raised before the action runs, so listeners receive it even when
            // the action loads another scene or quits.
            EventBus.TriggerButtonClick();
            ExecuteAction();
        }
    }

    private void ExecuteAction()
    {
        // An action without a case here only raises the click event.
        switch (action)
        {

            case ButtonAction.StartGame:
                SceneLoader.StartGame();
                break;

            case ButtonAction.OpenMainMenu:
                SceneLoader.OpenMenu();
                break;

            case ButtonAction.Quit:
                SceneLoader.Quit();
                break;

            case ButtonAction.NextTrack:
                ServiceLocator.Get<MusicAudioManager>().NextPlaylistTrack(0.5f);
                break;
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
        
        var colors = button.colors;
        colors.normalColor = palette.GetColor(UIColorKey.ButtonNormal);
        colors.highlightedColor = palette.GetColor(UIColorKey.ButtonHover);
        colors.pressedColor = palette.GetColor(UIColorKey.ButtonClick);
        colors.disabledColor = palette.GetColor(UIColorKey.ButtonDisabled);
        // Selected uses the hover colour, so a button that keeps focus after a click looks hovered
        // rather than showing a separate state.
        colors.selectedColor = palette.GetColor(UIColorKey.ButtonHover);
        button.colors = colors;
    }
    
    /// <summary>
    /// Only a Restart button uses this key; for other actions the label keeps its fixed key.
    /// </summary>
    public void SetLocalizationKey(string key)
    {
        customLocalizationKey = key;
        SetupLocalizedText();
    }
    
    private void SetupLocalizedText()
    {
        if (text == null)
        {
            return;
        }
        
        // A LocalizedText is added to the label when missing, so the label needs no localization
        // setup of its own.
        LocalizedText localizedText = text.GetComponent<LocalizedText>();
        if (localizedText == null)
        {
            localizedText = text.gameObject.AddComponent<LocalizedText>();
        }
        
        string key;
        
        // Restart uses customLocalizationKey when it is set. Otherwise the key comes from the map
        // below, where Restart and any unlisted action get an empty key.
        if (action == ButtonAction.Restart && !string.IsNullOrEmpty(customLocalizationKey))
        {
            key = customLocalizationKey;
        }
        else
        {
            key = action switch
            {
                ButtonAction.StartGame => "UI_play",
                ButtonAction.OpenMainMenu => "UI_menu",
                ButtonAction.Quit => "UI_exit",
                ButtonAction.NextTrack => "UI_nexttrack",
                _ => ""
            };
        }
        
        // An empty key leaves the label's current key and text unchanged.
        if (!string.IsNullOrEmpty(key))
        {
            localizedText.SetKey(key);
        }
    }
}
