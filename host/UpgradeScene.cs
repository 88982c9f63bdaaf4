using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Upgrade scene: three upgrade cards to pick from, the coins, Apply, and Restart for when
/// nothing is affordable.
/// </summary>
public static class UpgradeScene
{
    /// <summary>
    /// GameAssets calls this once while it builds its fields.
    /// </summary>
    public static UpgradeList Upgrades()
    {
        return Make.Asset<UpgradeList>("UpgradeList", ("ups", new List<UpgradeConfig>
        {
            Upgrade(UpgradeType.Timer, 0.5f, 3, "upgrade_timer"),
            Upgrade(UpgradeType.EnemyShootsAmount, 1f, 4, "upgrade_shots"),
            Upgrade(UpgradeType.IterCost, 1f, 5, "upgrade_itercost"),
            Upgrade(UpgradeType.FearProgress, 1f, 4, "upgrade_fear"),
            Upgrade(UpgradeType.GirlRadius, 1f, 2, "upgrade_radius")
        }));
    }

    private static UpgradeConfig Upgrade(UpgradeType type, float value, int cost, string key)
    {
        // The asset and upgrade are named after the type. The icon follows the type's name, while
        // the description key is passed in separately.
        return Make.Asset<UpgradeConfig>(type.ToString(), ("upgradeName", type.ToString()), ("icon", Make.Sprite("upgrade_" + type)),
            ("type", type), ("value", value), ("cost", cost), ("descriptionKey", key));
    }

    public static void Build(GameAssets assets)
    {
        Transform canvas = Ui.Canvas().transform;
        GameObject panel = Ui.Panel("UpgradePanel", canvas);
        Transform cards = Make.Rect("Upgrades", panel.transform, 700f, 300f).transform;
        cards.gameObject.AddComponent<ToggleGroup>();

        // The card is built once and passed to UpgradePanel as its prefab. Its texts start empty.
        GameObject card = Engine.Prefab("Upgrade");
        card.AddComponent<RectTransform>().sizeDelta = new Vector2(200f, 300f);
        card.AddComponent<Image>();
        Toggle toggle = card.AddComponent<Toggle>();
        card.AddComponent<UIToggle>();
        Make.Add<UpgradeToggle>(card, ("toggle", toggle), ("iconImage", Ui.Image("Icon", card.transform, null, 0f, 80f)),
            ("valueText", Ui.Text("Value", card.transform, "", 0f, 0f)), ("costText", Ui.Text("Cost", card.transform, "", 0f, -60f)),
            ("descriptionText", Ui.Text("Description", card.transform, "", 0f, -120f)));

        Button apply = Ui.LocalizedButton("Apply", panel.transform, "UI_apply", 150f, -250f);
        // Restart is an action button whose Button is taken with GetComponent. Apply is a plain
        // localized Button.
        UIButton restart = Ui.ActionButton("Restart", panel.transform, ButtonAction.Restart, -150f, -250f, "UI_restart");

        Make.Add<UpgradePanel>(panel, ("buttonContainer", cards), ("upgradePrefab", card), ("upList", assets.Upgrades),
            ("applyButton", apply), ("restartButton", restart.GetComponent<Button>()), ("coinsText", Ui.Text("Coins", panel.transform, "", 0f, 250f)));
    }
}
