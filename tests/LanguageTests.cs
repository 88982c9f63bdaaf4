/*
 * Checks that picking the second language entry in the main menu's dropdown relabels its buttons
 * in Russian at once, and that the choice survives an engine reset and a fresh menu start.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class LanguageTests : EngineTest
{
    private static string PlayLabel() => Find("Play").GetComponentInChildren<TMP_Text>().text;

    [Fact]
    public void ChoosingRussianRelabelsAtOnceAndIsRestoredAtTheNextStart()
    {
        Start("MainMenu");
        Assert.Equal("Play", PlayLabel());

        Find("Language").GetComponent<TMP_Dropdown>().value = 1;
        Assert.Equal("Играть", PlayLabel());
        Assert.Equal("Выход", Find("Quit").GetComponentInChildren<TMP_Text>().text);

        // The menu is rebuilt from scratch after Engine.Reset, so the Russian labels below show
        // that the choice was stored.
        Engine.Reset();
        Start("MainMenu");
        Assert.Equal("Играть", PlayLabel());
        Assert.Equal(1, Find("Language").GetComponent<TMP_Dropdown>().value);
        Assert.True(ServiceLocator.Get<LocalizationManager>().IsRussian());

        Find("Language").GetComponent<TMP_Dropdown>().value = 0;
        Assert.Equal("Play", PlayLabel());
    }
}
