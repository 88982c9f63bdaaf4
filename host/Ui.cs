using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The UI pieces the scenes are made of, each as a designer would lay it out: a control on a rect with
/// its label in a child.
/// </summary>
public static class Ui
{
    public static GameObject Canvas(string name = "Canvas") => Make.Rect(name, null, 1920f, 1080f);

    public static GameObject Panel(string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject panel = Make.Rect(name, parent, 800f, 600f);
        panel.transform.localPosition = new Vector3(x, y, 0f);
        Make.Add<Image>(panel);
        return panel;
    }

    public static TMP_Text Text(string name, Transform parent, string text = "", float x = 0f, float y = 0f)
    {
        GameObject go = Make.Rect(name, parent, 300f, 60f);
        go.transform.localPosition = new Vector3(x, y, 0f);
        var label = go.AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    public static Image Image(string name, Transform parent, Sprite sprite = null, float x = 0f, float y = 0f)
    {
        GameObject go = Make.Rect(name, parent, 100f, 100f);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return Make.Add<Image>(go, ("spriteValue", sprite));
    }

    /// <summary>
    /// A plain Button with a label.
    /// </summary>
    public static Button Button(string name, Transform parent, float x = 0f, float y = 0f, string label = "")
    {
        GameObject go = Make.Rect(name, parent, 300f, 80f);
        go.transform.localPosition = new Vector3(x, y, 0f);
        Make.Add<Image>(go);
        Button button = go.AddComponent<Button>();
        Text("Label", go.transform, label);
        return button;
    }

    /// <summary>
    /// A plain Button whose label comes from the string table.
    /// </summary>
    public static Button LocalizedButton(string name, Transform parent, string key, float x = 0f, float y = 0f)
    {
        Button button = Button(name, parent, x, y);
        Make.Add<LocalizedText>(button.transform.Find("Label").gameObject, ("entryKey", key));
        return button;
    }

    /// <summary>
    /// A menu button: a Button with a label, whose UIButton runs the action and localizes the label.
    /// </summary>
    public static UIButton ActionButton(string name, Transform parent, ButtonAction action, float x = 0f, float y = 0f, string customKey = null)
    {
        Button button = Button(name, parent, x, y);
        return Make.Add<UIButton>(button.gameObject, ("action", action), ("customLocalizationKey", customKey));
    }

    public static VolumeSlider VolumeSlider(string name, Transform parent, VolumeSlider.VolumeType type, float y, bool alsoUi = false)
    {
        GameObject go = Make.Rect(name, parent, 400f, 40f);
        go.transform.localPosition = new Vector3(0f, y, 0f);
        go.AddComponent<Slider>();
        return Make.Add<VolumeSlider>(go, ("volumeType", type), ("sfx_ui_slider", alsoUi));
    }

    public static TMP_Dropdown Dropdown(string name, Transform parent, float y)
    {
        GameObject go = Make.Rect(name, parent, 300f, 60f);
        go.transform.localPosition = new Vector3(0f, y, 0f);
        TMP_Text caption = Text("Caption", go.transform);
        return Make.Add<TMP_Dropdown>(go, ("caption", caption));
    }
}
