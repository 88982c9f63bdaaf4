/*
 * Opens the Upgrade scene the way a finished game does, with a chosen coin count, and checks the
 * cards it offers. With enough coins a picked card is applied, paid for and saved, and the Game
 * scene returns. With too few coins only Restart is usable. The cards' colours and sounds depend
 * on whether they can be bought.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : EngineTest
{
    /// <summary>
    /// Ends a game with the given coins, as a game over does, and opens the Upgrade scene.
    /// </summary>
    private static ProgressManager UpgradeSceneWithCoins(int coins)
    {
        Start("Game");
        ProgressManager progress = ServiceLocator.Get<ProgressManager>();
        progress.gameConfig.coins = coins;
        SceneLoader.OpenUpgradeScene();
        // Two steps let the Upgrade scene load before its cards are read.
        Engine.Run(2);
        return progress;
    }

    /// <summary>
    /// The cards are the Upgrades object's children, in order.
    /// </summary>
    private static List<Toggle> Cards() => Find("Upgrades").transform.Cast<Transform>().Select(t => t.GetComponent<Toggle>()).ToList();

    private static UpgradeConfig Offer(Toggle card)
    {
        string key = card.GetComponent<UpgradeToggle>().GetComponentInChildren<LocalizeStringEvent>().StringReference.TableEntryReference.Key;
        // The card's description key maps it back to the one upgrade asset it offers.
        return Scenes.Assets.Upgrades.Upgrades.Single(u => u.descriptionKey == key);
    }

    [Fact]
    public void WithEnoughCoinsTheChosenUpgradeIsAppliedPaidSavedAndTheGameGoesOn()
    {
        ProgressManager progress = UpgradeSceneWithCoins(10);
        List<Toggle> cards = Cards();
        Assert.Equal(3, cards.Count);
        Assert.Equal("10", Find("Coins").GetComponent<TMP_Text>().text);
        // The first card starts selected, so Apply is usable at once.
        Assert.True(cards[0].isOn);
        Assert.Null(GameObject.Find("Restart"));
        Assert.True(Find("Apply").GetComponent<Button>().interactable);

        Engine.Click(cards[2].gameObject);
        Assert.True(cards[2].isOn);
        // Selecting a card clears the others.
        Assert.False(cards[0].isOn);
        UpgradeConfig chosen = Offer(cards[2]);
        // The baseline is a fresh RuntimeGameData built from the game data asset, and the gains
        // below are measured against it.
        RuntimeGameData before = new RuntimeGameData(Scenes.Assets.GameData);
        Click("Apply");

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(10 - chosen.cost, progress.gameConfig.coins);
        Assert.Equal(10 - chosen.cost, PlayerPrefs.GetInt("Upgrade_coins"));
        // Each upgrade type maps to one field, and any other type is measured on the girl radius.
        float gained = chosen.type switch
        {
            UpgradeType.Timer => progress.gameConfig.timerMultiplier - before.timerMultiplier,
            UpgradeType.EnemyShootsAmount => progress.gameConfig.enemyShootCharges - before.enemyShootCharges,
            UpgradeType.IterCost => progress.gameConfig.iterCost - before.iterCost,
            UpgradeType.FearProgress => progress.gameConfig.fearProgress - before.fearProgress,
            _ => progress.gameConfig.girlRadius - before.girlRadius
        };
        Assert.Equal(chosen.value, gained, 5);
    }

    [Fact]
    public void WithTooFewCoinsOnlyRestartIsOffered()
    {
        UpgradeSceneWithCoins(1);
        Assert.All(Cards(), card => Assert.False(card.interactable));
        Assert.False(Find("Apply").GetComponent<Button>().interactable);
        Assert.Equal("Restart", Find("Restart").GetComponentInChildren<TMP_Text>().text);

        Click("Restart");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // Restart starts a new game without taking coins, so the 1 coin is kept.
        Assert.Equal(1, ServiceLocator.Get<ProgressManager>().gameConfig.coins);
    }

    [Fact]
    public void TogglesTakePaletteColoursAndSoundOnlyWhileInteractable()
    {
        UpgradeSceneWithCoins(3);
        List<Toggle> cards = Cards();
        Toggle affordable = cards.First(c => c.interactable);
        // With 3 coins at least one card is affordable and at least one is not.
        Toggle dear = cards.First(c => !c.interactable);
        Assert.Equal(Scenes.Assets.Palette.GetColor(UIColorKey.ButtonDisabled), dear.colors.disabledColor);
        Assert.Equal(Scenes.Assets.Palette.GetColor(UIColorKey.ButtonHover), affordable.colors.highlightedColor);

        int before = Engine.Played.Count;
        Engine.Hover(dear.gameObject);
        Engine.Click(dear.gameObject);
        // The unaffordable card neither makes a sound nor turns on, while the affordable one plays
        // hover and then click.
        Assert.Empty(PlayedSince(before));
        Assert.False(dear.isOn);
        Engine.Hover(affordable.gameObject);
        Engine.Click(affordable.gameObject);
        Assert.Equal(new[] { "ui_ButtonHover", "ui_ButtonClick" }, PlayedSince(before));
    }
}
