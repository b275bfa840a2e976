/*
 * Drives the game's menus through command strings passed to Run, then checks which objects are
 * active, the texts shown and the values saved in PlayerPrefs. Tests that need a saved level or
 * money set it before their first Run. The shared Hashids instance both makes friends' PINs for
 * the unlock dialog and reads back the player's own PIN.
 */
using HashidsNet;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    // The settings of generateUserPIN.
    static readonly Hashids hashids = new Hashids("this is my salt", 10, "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890", "cfhistuCFHISTU");

    [Fact]
    public void PlayOpensLevelSelectWithOnlyLevelOneUnlocked()
    {
        Run("Canvas playBtnClicked Canvas");

        // No level is saved in this test, so only level one shows its image while level two shows
        // a lock.
        Assert.True(Active("Canvas/Levels"));
        Assert.False(Active("Canvas/StartMenu"));
        Assert.True(Active("Canvas/Levels/Page1/Button1/Image"));
        Assert.False(Active("Canvas/Levels/Page1/Button1/Lock"));
        Assert.False(Active("Canvas/Levels/Page1/Button2/Image"));
        Assert.True(Active("Canvas/Levels/Page1/Button2/Lock"));
    }

    [Fact]
    public void ClickTurnsPagesAndShowsTheirLocks()
    {
        // With level 4 saved, Button4 on Page2 is open and Button5 stays locked.
        PlayerPrefs.SetInt("level", 4);
        // One click on Levels moves from Page1 to Page2.
        Run("Canvas playBtnClicked Canvas", "Canvas click Canvas/Levels");

        Assert.True(Active("Canvas/Levels/Page2"));
        Assert.False(Active("Canvas/Levels/Page1"));
        // The next-page button is hidden on Page2, and a second click goes back to Page1.
        Assert.False(Active("Canvas/Levels/ButtonNextPage"));
        Assert.True(Active("Canvas/Levels/ButtonPrevPage"));
        Assert.True(Active("Canvas/Levels/Page2/Button4/Image"));
        Assert.True(Active("Canvas/Levels/Page2/Button5/Lock"));

        Run("Canvas click Canvas/Levels");
        Assert.True(Active("Canvas/Levels/Page1"));
        Assert.True(Active("Canvas/Levels/ButtonNextPage"));
    }

    [Fact]
    public void SelectLevelIgnoresLockedLevels()
    {
        PlayerPrefs.SetInt("level", 2);
        // Level 2 is saved, so selecting level 3 is refused: Levels.level stays 1 and the weapon
        // panel stays hidden.
        Run("Canvas playBtnClicked Canvas", "Canvas selectLevel 3");
        Assert.Equal(1, Levels.level);
        Assert.False(Active("Canvas/Weapons"));

        Run("Canvas selectLevel 2");
        Assert.Equal(2, Levels.level);
        Assert.True(Active("Canvas/Weapons"));
        Assert.False(Active("Canvas/Levels"));
        Assert.True(Active("Canvas/Weapons/Play"));
    }

    [Fact]
    public void NewPlayerBrowsingGunsSeesPriceAndOwnsOnlyGunOne()
    {
        // Gun2 is not owned, so Play gives way to Unlock, and Buy is disabled because no money is
        // saved and the price is 3000000.
        Run("Canvas selectLevel 1", "Canvas changeWeaponNext Canvas/Weapons");

        Assert.True(Active("Canvas/Weapons/Gun2"));
        Assert.False(Active("Canvas/Weapons/Play"));
        Assert.True(Active("Canvas/Weapons/Unlock"));
        Assert.False(Get<Button>("Canvas/Weapons/Buy").interactable);
        Assert.Equal("3000000", Get<Text>("Canvas/Weapons/Price/Text").text);

        Run("Canvas changeWeaponPrev Canvas/Weapons");
        Assert.True(Active("Canvas/Weapons/Gun1"));
        Assert.True(Active("Canvas/Weapons/Play"));
        Assert.False(Active("Canvas/Weapons/Buy"));
        // Gun1 is owned from the start, and the previous-gun button is hidden on the first gun.
        Assert.False(Active("Canvas/Weapons/ButtonPrevGun"));
    }

    [Fact]
    public void BuyingAGunWithEnoughMoneyPaysForIt()
    {
        // Money equals the price exactly, so buying leaves 3000000 - 3000000 = 0, both saved and
        // shown.
        PlayerPrefs.SetString("money", "3000000");
        Run("Canvas selectLevel 1", "Canvas changeWeaponNext Canvas/Weapons");
        Assert.True(Get<Button>("Canvas/Weapons/Buy").interactable);

        Run("Canvas buyWeapon");
        Assert.Equal(1, PlayerPrefs.GetInt("weapon2"));
        Assert.Equal("0", PlayerPrefs.GetString("money"));
        Assert.Equal("0", Get<Text>("Canvas/Money/Money").text);
        Assert.True(Active("Canvas/Weapons/Play"));

        Run("Canvas changeWeaponNext Canvas/Weapons");
        // Gun3 can't be bought with the 0 left.
        Assert.False(Get<Button>("Canvas/Weapons/Buy").interactable);
    }

    [Fact]
    public void FriendsPinsUnlockTheShownGunOrSayWhichIsWrong()
    {
        string first = hashids.Encode(4371993), second = hashids.Encode(5551993);
        PlayerPrefs.SetString("money", "100");
        Run("Canvas selectLevel 1", "Canvas changeWeaponNext Canvas/Weapons", "Canvas showUnlockDialog UnlockDialog");
        // Closes any earlier error first, so the return value is the message of this attempt only,
        // or null when no error shows.
        string Check(string pin1, string pin2)
        {
            Run("Canvas closeDialog DialogError", "type UnlockDialog/PIN1 " + pin1, "type UnlockDialog/PIN2 " + pin2, "Canvas checkPINs UnlockDialog");
            return Active("DialogError") ? Get<Text>("DialogError/Message").text : null;
        }

        var messages = Get<ButtonClickScript>("Canvas").messages;
        // The same PIN twice gives messages[2], a bad first PIN gives messages[0], and a bad
        // second PIN gives messages[1].
        Assert.Equal(messages[2], Check(first, first));
        Assert.Equal(messages[0], Check("WRONG", second));
        Assert.Equal(messages[1], Check(first, "WRONG"));
        // A string that decodes, but to the wrong number, still counts as a bad first PIN.
        Assert.Equal(messages[0], Check(hashids.Encode(4371994), second));
        // After the failed attempts nothing is unlocked and the dialog stays open.
        Assert.False(PlayerPrefs.HasKey("weapon2"));
        Assert.True(Active("UnlockDialog"));

        Assert.Null(Check(first, second));
        Assert.Equal(1, PlayerPrefs.GetInt("weapon2"));
        // Unlocking by PIN leaves the money at 100.
        Assert.Equal("100", PlayerPrefs.GetString("money"));
        Assert.False(Active("UnlockDialog"));
        Assert.True(Active("Canvas/Weapons/Play"));

        Run("Canvas showUnlockDialog UnlockDialog", "Canvas closeUnlockDialog UnlockDialog");
        Assert.False(Active("UnlockDialog"));
    }

    [Fact]
    public void MyPinIsMadeOnceAndCopied()
    {
        Run("Canvas showMyPINDialog MyPINDialog");
        var pin = PlayerPrefs.GetString("mypin");
        // The player's PIN decodes to a number that leaves 1993 when divided by 10000.
        Assert.Equal(1993, hashids.Decode(pin)[0] % 10000);
        Assert.Equal("My PIN: \n" + pin, Get<Text>("MyPINDialog/Message").text);

        // Opening the dialog again keeps the saved PIN, and copyPIN puts it on the clipboard.
        Run("Canvas showMyPINDialog MyPINDialog", "Canvas copyPIN");
        Assert.Equal(pin, PlayerPrefs.GetString("mypin"));
        Assert.Equal(pin, Engine.clipboard);
    }

    [Fact]
    public void StartGameWithGunThreeShowsLoadingThenMain()
    {
        // Two steps forward from Gun1 select gun 3.
        Run("Canvas selectLevel 1", "Canvas changeWeaponNext Canvas/Weapons", "Canvas changeWeaponNext Canvas/Weapons");
        Run("Canvas startGame 1");
        Assert.Equal(3, Levels.selectedGun);
        Assert.True(Active("Loading"));
        Assert.False(Active("Canvas/Weapons"));

        // Three frames log 25% and then 50%, and the loading object turns.
        var log = Run("frame 3");
        Assert.Contains("Loading 25%", log);
        Assert.Contains("Loading 50%", log);
        Assert.True(Find("Loading").transform.right.y > 0);

        // One more frame swaps the menu for the level scene.
        Run("frame");
        Assert.Null(Find("Canvas"));
        Assert.NotNull(Find("Level/Plane1"));
    }

    [Fact]
    public void RateUsOpensTheMarketPage()
    {
        // rateUs logs the store page address for the app.
        Assert.Contains("market://details?id=com.dorsatro.airdefense", Run("Canvas rateUs"));
    }

    [Fact]
    public void PauseIsLogged()
    {
        // The first part of the log is the pause flag that was passed in.
        Assert.StartsWith("True", Run("Canvas OnApplicationPause true"));
    }
}
