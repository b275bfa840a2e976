/*
 * Drives the main menu UI: it pages through level select and marks each level button open or
 * locked from the saved "level" value, steps through three weapons and shows Play or
 * Buy/Unlock/Price for each one, then stores the chosen level and gun in the static Levels fields
 * and loads the "Main" scene asynchronously. Progress is kept in PlayerPrefs under "level", the
 * "weaponN" flags, "money" (stored as a decimal string) and "mypin". A weapon can also be unlocked
 * for free when two different PINs entered in a dialog decode, with the same Hashids settings that
 * generateUserPIN uses, to numbers whose last four digits are 1993. Most methods are UI callbacks
 * that find children by name under a passed object or under canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using System.Reflection;
using HashidsNet;
using UnityEngine.SceneManagement;

public class ButtonClickScript : MonoBehaviour
{

    /// <summary>
    /// Set by startGame and polled by OnGUI to log load progress; it stays null until a game is
    /// started.
    /// </summary>
    public AsyncOperation loadOp { get; set; }

    /// <summary>
    /// Overlay that startGame activates just before the scene load begins.
    /// </summary>
    public GameObject loading;
    public GameObject levelSelect;
    /// <summary>
    /// Root for the by-name lookups of "Weapons", "Money" and "Levels"; Start also passes it to
    /// playBtnClicked.
    /// </summary>
    public GameObject canvas;
    /// <summary>
    /// Error popup whose "Message" Text child receives one of the messages entries.
    /// </summary>
    public GameObject dialogError;

    /// <summary>
    /// checkPINs uses index 0 for a bad first PIN, 1 for a bad second PIN and 2 for two identical
    /// PINs, so the array needs at least three entries.
    /// </summary>
    public string[] messages;
    

    /// <summary>
    /// Start runs when the menu scene is loaded, so the level select dialog is reopened whenever
    /// Levels.returnLevelSelectDialog is set.
    /// </summary>
    void Start() {
        if (Levels.returnLevelSelectDialog) {
            playBtnClicked(canvas);
        }
    }

    /// <summary>
    /// Switches between the two level pages, showing only the arrow that leads to the hidden page,
    /// and then refreshes the lock state of the level buttons.
    /// </summary>
    public void click(GameObject pages) {
        if (pages.transform.Find("Page2").gameObject.activeSelf)
        { //Page 2 is visible
            pages.transform.Find("Page2").gameObject.SetActive(false);
            pages.transform.Find("Page1").gameObject.SetActive(true);
            pages.transform.Find("ButtonNextPage").gameObject.SetActive(true);
            pages.transform.Find("ButtonPrevPage").gameObject.SetActive(false);
        }
        else
        { //Page 1 is visible
            pages.transform.Find("Page2").gameObject.SetActive(true);
            pages.transform.Find("Page1").gameObject.SetActive(false);
            pages.transform.Find("ButtonNextPage").gameObject.SetActive(false);
            pages.transform.Find("ButtonPrevPage").gameObject.SetActive(true);
        }
        // The whole pages container is passed, but GetComponentsInChildren skips inactive objects
        // by default, so only buttons on the page that was just shown are refreshed.
        showLevels(pages);
    }

    /// <summary>
    /// The saved "level" is the highest level reached and defaults to 1. A button named "Button7"
    /// parses to 7 and is shown open when level is 7 or more; a name that doesn't parse stays
    /// locked.
    /// </summary>
    private void showLevels(GameObject page) {
        int level = PlayerPrefs.GetInt("level", 1);
        var buttons = page.GetComponentsInChildren<Button>();
        foreach (var btn in buttons) {
            Debug.Log(btn.name);
            int i;
            bool locked = true;
            if (Int32.TryParse(btn.name.Replace("Button", string.Empty), out i) && i <= level) {
                locked = false;
            }
            // Image and Lock children are optional and are only toggled when present, so buttons
            // without them are left as they are.
            if (btn.transform.Find("Image") != null) {
                btn.transform.Find("Image").gameObject.SetActive(!locked);
            }
            if (btn.transform.Find("Lock") != null) {
                btn.transform.Find("Lock").gameObject.SetActive(locked);
            }
        }


    }

    /// <summary>
    /// Reads exactly two input fields and unlocks the weapon on show without charging money when
    /// both hold different PINs that decode to a first number n with n % 10000 == 1993. At most one
    /// error message is shown, and the first PIN is checked first. With any other number of fields,
    /// the dialog is simply closed.
    /// </summary>
    public void checkPINs(GameObject dialog) {

        bool canUnlock = true;

        InputField[] inputs = dialog.GetComponentsInChildren<InputField>();
        Debug.Log(inputs.Length);
        if (inputs.Length == 2)
        {
            // A PIN made by generateUserPIN decodes here only while these constructor arguments
            // match the ones used there.
            var hashids = new Hashids("this is my salt", 10, "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890", "cfhistuCFHISTU");
            //check if same
            if (inputs[0].text == inputs[1].text)
            {
                canUnlock = false;
                dialogError.transform.Find("Message").gameObject.GetComponent<Text>().text = messages[2];
                dialogError.SetActive(true);
            }
            else {
                int[] numbers1 = new int[1];
                int[] numbers2 = new int[1];

                bool ignoreError = false;

                try
                {
                    numbers1 = hashids.Decode(inputs[0].text);
                }
                catch (Exception) {
                    dialogError.transform.Find("Message").gameObject.GetComponent<Text>().text = messages[0];
                    dialogError.SetActive(true);
                    ignoreError = true;
                }

                // When decoding throws, the error for that field is already on screen, so the
                // method stops before any later check can overwrite it.
                if (ignoreError)
                    return;
                try
                {
                    numbers2 = hashids.Decode(inputs[1].text);
                }
                catch (Exception) {
                    dialogError.transform.Find("Message").gameObject.GetComponent<Text>().text = messages[1];
                    dialogError.SetActive(true);
                    ignoreError = true;
                }
                if (ignoreError)
                    return;

                // An empty or null decode result counts as a bad PIN, just like a wrong last four
                // digits.
                if (numbers1 != null && numbers1.Length > 0)
                {
                    if (numbers1[0] % 10000 != 1993)
                    {
                        canUnlock = false;
                        dialogError.transform.Find("Message").gameObject.GetComponent<Text>().text = messages[0];
                        dialogError.SetActive(true);
                    }
                }
                else {
                    canUnlock = false;
                    dialogError.transform.Find("Message").gameObject.GetComponent<Text>().text = messages[0];
                    dialogError.SetActive(true);
                }

                if (numbers2 != null && numbers2.Length > 0)
                {
                    if (numbers2[0] % 10000 != 1993)
                    {
                        // The second PIN's message only appears if the first PIN passed, which
                        // keeps the first field's error visible.
                        if (canUnlock)
                        {   
                                dialogError.transform.Find("Message").gameObject.GetComponent<Text>().text = messages[1];
                                dialogError.SetActive(true);
                        }
                        canUnlock = false;
                    }
                }
                else {
                    if (canUnlock) {
                        dialogError.transform.Find("Message").gameObject.GetComponent<Text>().text = messages[1];
                        dialogError.SetActive(true);
                    }
                    
                    canUnlock = false;
                }

                if (canUnlock)
                {
                    // Passing true makes unlockWeapon set the weapon flag and return before it
                    // deducts money.
                    unlockWeapon(true);
                    dialog.SetActive(false);
                }
            }
        }
        else {
            dialog.SetActive(false);
        }

    }

    public void closeDialog(GameObject dialog) {
        dialog.SetActive(false);
    }
    /// <summary>
    /// Moves forward Gun1 to Gun2 to Gun3 and does nothing while Gun3 is shown.
    /// checkWeaponActivation gets the index of the gun about to be shown, so its buttons and price
    /// match that gun.
    /// </summary>
    public void changeWeaponNext(GameObject pages) {
        if (pages.transform.Find("Gun1").gameObject.activeSelf)
        {
            checkWeaponActivation(2, pages);
            pages.transform.Find("Gun1").gameObject.SetActive(false);
            pages.transform.Find("Gun2").gameObject.SetActive(true);
            pages.transform.Find("ButtonNextGun").gameObject.SetActive(true);
            pages.transform.Find("ButtonPrevGun").gameObject.SetActive(true);
        }
        else if (pages.transform.Find("Gun2").gameObject.activeSelf)
        {
            checkWeaponActivation(3, pages);
            pages.transform.Find("Gun3").gameObject.SetActive(true);
            pages.transform.Find("Gun2").gameObject.SetActive(false);
            pages.transform.Find("ButtonNextGun").gameObject.SetActive(false);
            pages.transform.Find("ButtonPrevGun").gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Marks the shown weapon as owned and subtracts its price from the money string. Gun2 costs
    /// 3000000; any other state is treated as weapon 3 at 4500000. These are the same figures
    /// checkWeaponActivation shows, 100000 * indx * 15.
    /// </summary>
    public void buyWeapon() {
        canvas.transform.Find("Weapons").gameObject.transform.Find("Play").gameObject.SetActive(true);
        canvas.transform.Find("Weapons").gameObject.transform.Find("Buy").gameObject.SetActive(false);
        canvas.transform.Find("Weapons").gameObject.transform.Find("Unlock").gameObject.SetActive(false);
        canvas.transform.Find("Weapons").gameObject.transform.Find("Price").gameObject.SetActive(false);
        if (canvas.transform.Find("Weapons").gameObject.transform.Find("Gun2").gameObject.activeSelf)
        {
            PlayerPrefs.SetInt("weapon2", 1);
            PlayerPrefs.SetString("money", (int.Parse(PlayerPrefs.GetString("money")) - 3000000) + string.Empty);
            // The Money label is refreshed from PlayerPrefs so it shows the new balance.
            canvas.transform.Find("Money").gameObject.transform.Find("Money").gameObject.GetComponent<Text>().text = PlayerPrefs.GetString("money");
        }
        else
        {
            PlayerPrefs.SetInt("weapon3", 1);
            PlayerPrefs.SetString("money", (int.Parse(PlayerPrefs.GetString("money")) - 4500000) + string.Empty);
            canvas.transform.Find("Money").gameObject.transform.Find("Money").gameObject.GetComponent<Text>().text = PlayerPrefs.GetString("money");
        }
    }

    public void showUnlockDialog(GameObject unlockDialog) {
        unlockDialog.SetActive(true);
    }

    public void closeUnlockDialog(GameObject unlockDialog) {
        unlockDialog.SetActive(false);
    }

    /// <summary>
    /// Encodes (millisecond * 10000) + 1993, so the last four digits are what checkPINs tests. For
    /// example, millisecond 250 gives 2501993, and 2501993 % 10000 == 1993.
    /// </summary>
    public void generateUserPIN() {
        var hashids = new Hashids("this is my salt", 10, "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890", "cfhistuCFHISTU");

        string pin = hashids.Encode((System.DateTime.Now.Millisecond % 1000000)*10000+1993);

        PlayerPrefs.SetString("mypin", pin);
    }

    public void showMyPINDialog(GameObject dialog) {
        dialog.SetActive(true);
        // A PIN is generated once and then reused from PlayerPrefs on every later opening.
        if (!PlayerPrefs.HasKey("mypin"))
        {
            generateUserPIN();
        }
        dialog.transform.Find("Message").gameObject.GetComponent<Text>().text = "My PIN: \n" + PlayerPrefs.GetString("mypin", string.Empty);
    }

    /// <summary>
    /// Puts the stored PIN on the clipboard by setting GUIUtility's systemCopyBuffer, found through
    /// reflection among static non-public members.
    /// </summary>
    public void copyPIN() {
        Type t = typeof(GUIUtility);
        PropertyInfo prop = t.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
        prop.SetValue(null, PlayerPrefs.GetString("mypin"), null);
    }

    /// <summary>
    /// Works like buyWeapon, but when isByFriend is true it returns right after setting the weaponN
    /// flag, so neither the money nor its label changes.
    /// </summary>
    public void unlockWeapon(bool isByFriend) {
        canvas.transform.Find("Weapons").gameObject.transform.Find("Play").gameObject.SetActive(true);
        canvas.transform.Find("Weapons").gameObject.transform.Find("Buy").gameObject.SetActive(false);
        canvas.transform.Find("Weapons").gameObject.transform.Find("Unlock").gameObject.SetActive(false);
        canvas.transform.Find("Weapons").gameObject.transform.Find("Price").gameObject.SetActive(false);
        if (canvas.transform.Find("Weapons").gameObject.transform.Find("Gun2").gameObject.activeSelf)
        {
            PlayerPrefs.SetInt("weapon2", 1);
            if (isByFriend)
                return;
            PlayerPrefs.SetString("money", (int.Parse(PlayerPrefs.GetString("money")) - 3000000) + string.Empty);
            canvas.transform.Find("Money").gameObject.transform.Find("Money").gameObject.GetComponent<Text>().text = PlayerPrefs.GetString("money");
        }
        else
        {
            PlayerPrefs.SetInt("weapon3", 1);
            if (isByFriend)
                return;
            PlayerPrefs.SetString("money", (int.Parse(PlayerPrefs.GetString("money")) - 4500000) + string.Empty);
            canvas.transform.Find("Money").gameObject.transform.Find("Money").gameObject.GetComponent<Text>().text = PlayerPrefs.GetString("money");
        }
    }

    /// <summary>
    /// Shows Play for an owned weapon. Otherwise it shows Buy, Unlock and the price 100000 * indx *
    /// 15 (3000000 for weapon 2, 4500000 for weapon 3), and Buy is clickable only when the saved
    /// money, defaulting to "0", covers that price.
    /// </summary>
    private void checkWeaponActivation(int indx, GameObject pages) {
        if (isWeaponUnlocked(indx))
        {
            pages.transform.Find("Play").gameObject.SetActive(true);
            pages.transform.Find("Buy").gameObject.SetActive(false);
            pages.transform.Find("Unlock").gameObject.SetActive(false);
            pages.transform.Find("Price").gameObject.SetActive(false);
        }
        else
        {
            pages.transform.Find("Play").gameObject.SetActive(false);
            pages.transform.Find("Buy").gameObject.SetActive(true);
            pages.transform.Find("Unlock").gameObject.SetActive(true);
            pages.transform.Find("Price").gameObject.SetActive(true);
            pages.transform.Find("Price").gameObject.GetComponentInChildren<Text>().text = 100000 * indx * 15 + string.Empty;
            if (int.Parse(PlayerPrefs.GetString("money", "0")) < 100000 * indx * 15)
            {
                if (pages.transform.Find("Buy").gameObject.GetComponent<Selectable>())
                {
                    pages.transform.Find("Buy").gameObject.GetComponent<Selectable>().interactable = false;
                }
            }
            else {
                pages.transform.Find("Buy").gameObject.GetComponent<Selectable>().interactable = true;
            }
        }
    }
    /// <summary>
    /// Moves back Gun3 to Gun2 to Gun1 and does nothing while Gun1 is shown; the button visibility
    /// mirrors changeWeaponNext.
    /// </summary>
    public void changeWeaponPrev(GameObject pages) {
        if (pages.transform.Find("Gun2").gameObject.activeSelf)
        {
            checkWeaponActivation(1, pages);
            pages.transform.Find("Gun2").gameObject.SetActive(false);
            pages.transform.Find("Gun1").gameObject.SetActive(true);
            pages.transform.Find("ButtonNextGun").gameObject.SetActive(true);
            pages.transform.Find("ButtonPrevGun").gameObject.SetActive(false);
        }
        else if (pages.transform.Find("Gun3").gameObject.activeSelf)
        {
            checkWeaponActivation(2, pages);
            pages.transform.Find("Gun2").gameObject.SetActive(true);
            pages.transform.Find("Gun3").gameObject.SetActive(false);
            pages.transform.Find("ButtonNextGun").gameObject.SetActive(true);
            pages.transform.Find("ButtonPrevGun").gameObject.SetActive(true);
        }


    }

    /// <summary>
    /// Ignores levels above the highest one reached. Otherwise it records the level in Levels.level
    /// and swaps the level list for the weapon panel with Play shown.
    /// </summary>
    public void selectLevel(int level) {
        if (PlayerPrefs.GetInt("level", 1) < level)
            return;
        Levels.level = level;
        canvas.transform.Find("Weapons").gameObject.SetActive(true);
        canvas.transform.Find("Weapons").gameObject.transform.Find("Play").gameObject.SetActive(true);
        canvas.transform.Find("Weapons").gameObject.transform.Find("Buy").gameObject.SetActive(false);
        canvas.transform.Find("Weapons").gameObject.transform.Find("Unlock").gameObject.SetActive(false);
        canvas.transform.Find("Levels").gameObject.SetActive(false);
    }

    /// <summary>
    /// An explicit weaponN flag decides when it exists. Without one, only weapon 1 counts as
    /// unlocked, so the starting gun never needs buying.
    /// </summary>
    private bool isWeaponUnlocked(int indx)
    {
        if (PlayerPrefs.HasKey("weapon" + indx))
        {
            return PlayerPrefs.GetInt("weapon" + indx) == 1;
        }
        return indx == 1;
    }

    /// <summary>
    /// The weapon argument is not read.
    /// </summary>
    public void startGame(int weapon) {
        // The chosen gun comes from whichever Gun child is visible, and any state other than Gun1
        // or Gun2 maps to gun 3.
        if (canvas.transform.Find("Weapons").gameObject.transform.Find("Gun1").gameObject.activeSelf)
        {
            Levels.selectedGun = 1;
        }
        else if (canvas.transform.Find("Weapons").gameObject.transform.Find("Gun2").gameObject.activeSelf)
        {
            Levels.selectedGun = 2;
        }
        else
        {
            Levels.selectedGun = 3;
        }
        Debug.Log(Levels.selectedGun);

        loading.SetActive(true);
        canvas.transform.Find("Weapons").gameObject.SetActive(false);
        // The operation is kept so OnGUI can report progress while the load runs.
        loadOp = Application.LoadLevelAsync("Main");
    }

    /// <summary>
    /// Any exception from a missing child is swallowed.
    /// </summary>
    public void playBtnClicked(GameObject menu) {
        try
        {
            // Levels is activated before showLevels runs, because GetComponentsInChildren skips
            // inactive objects by default. If any lookup throws, the steps after it are skipped,
            // so StartMenu can stay visible.
            menu.transform.Find("Levels").gameObject.SetActive(true);

            showLevels(menu.transform.Find("Levels").gameObject.transform.Find("Page1").gameObject);

            menu.transform.Find("StartMenu").gameObject.SetActive(false);
        }
        catch (Exception)
        {
      
        }
    }

    /// <summary>
    /// OnGUI can run several times per frame, so each call logs a line such as "Loading 45%" for a
    /// progress of 0.45.
    /// </summary>
    void OnGUI()
    {
        if (loadOp != null)
        {
            string str = "Loading " + (loadOp.progress * 100).ToString() + "%";
            Debug.Log(str);
        }
    }

    /// <summary>
    /// Unity passes true when the app is paused and false when it resumes; the value is only
    /// logged.
    /// </summary>
    public void OnApplicationPause(bool back)
    {
        Debug.Log(back);
    }

    /// <summary>
    /// Hands a fixed store URI to the operating system through Application.OpenURL.
    /// </summary>
    public void rateUs() {
        Application.OpenURL("market://details?id=com.dorsatro.airdefense");
    }

}
