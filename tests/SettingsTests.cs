/*
 * Covers settings through the page and through GlobalSetup directly. Values changed on the page
 * are saved on leaving it and loaded again when the app restarts on the same data directory.
 * Clearing all settings brings back the defaults on the next start. A direct Save and Load
 * round-trips every key. A stored name that matches no enum value leaves that key and the later
 * ones at their defaults, while keys loaded earlier keep their saved values.
 */
using AppThis.Global;
using EvtaDor.Commun;
using EvtaDor.Others;
using Stubs;

namespace GamesCube.Tests;

public class SettingsTests
{
    /// <summary>
    /// Opens settings starting from the intro screen.
    /// </summary>
    private static void OpenSettings()
    {
        TestApp.Tap("Intro");
        TestApp.Tap("Set");
    }

    [Fact]
    public void ChangedSettingsAreSavedOnLeavingAndLoadedOnTheNextStart()
    {
        TestApp.StartWithGames();
        TestApp.Tap("Set");
        Assert.True(TestApp.Spoken("Nastavení aplikace"));
        var info = TestApp.Show();
        Assert.Contains("Nastavení (Unknown)", info);
        Assert.Contains("picker: CZ of [CZ, EN]", info);
        Assert.Contains("Informace o autorech", info);
        Assert.DoesNotContain("Výchozí počet kol pro hry", info);
        TestApp.Tap("Projekty");
        Assert.True(TestApp.Printed("[browser] http://apps.example/apps/hlavni.html"));

        // Steppers move by their step within their bounds.
        TestApp.Tap("Úlohy");
        Assert.Contains("label: Výchozí počet kol pro hry", TestApp.Show());
        // Two steps down from the default of 10 give 8.
        TestApp.Tap("-");
        TestApp.Tap("-");
        Assert.Equal(8, GlobalSetup.Data.TaskRoundsDef);
        TestApp.Tap("Senzor");
        // Loading the values into the pickers is no user change: no alert.
        Assert.False(TestApp.Printed("[alert] Změna"));
        // The protocol picker appears only once a communication type other than none is chosen.
        Assert.DoesNotContain("Typ prenosu", TestApp.Show());
        TestApp.Set("pExtDevCmn", "BlueToothLe");
        Assert.True(TestApp.Printed("[alert] Změna komunikace"));
        Assert.Contains("Typ prenosu / protokolu dat", TestApp.Show());
        // Starting from 395, two steps up stop at 400 and one step down returns 395, so the step
        // is 5 and 400 is the upper bound.
        TestApp.Set("Rychlost", "395");
        TestApp.Tap("+");
        TestApp.Tap("+");
        Assert.Equal(400, GlobalSetup.Data.SensorSpeed);
        TestApp.Tap("-");
        Assert.Equal(395, GlobalSetup.Data.SensorSpeed);
        TestApp.Tap("Obecné");
        TestApp.Set("Hlas při řízení aplikace", "off");
        // After the voice switch, "+" raises the header font, which the main screen shows as 36.
        TestApp.Tap("+");
        TestApp.Tap("Info");
        TestApp.Set("Jazyk", "EN");

        // Leaving settings saves them; the main screen is now in English.
        TestApp.Tap("ibBack");
        var main = TestApp.Show();
        Assert.Contains("Games with dice - Colorful shapes [ Game 1 z 1 ]", main);
        Assert.Equal(36d, TestApp.Ui(() => ((Label)UiDriver.Find("lInfoHeader")).FontSize));

        TestApp.Start(TestApp.DataDir);
        var data = GlobalSetup.Data;
        Assert.Equal((TextToSpeech.EnLangType.EN, 8, 395, false, 36, CommunMain.EnCmnType.BlueToothLe),
            (data.AppLang, data.TaskRoundsDef, data.SensorSpeed, data.SpeakApp, data.AppFontInfoHeader, data.ExtDevCmn));
        // After the restart, the greeting is spoken in English.
        Assert.True(TestApp.Spoken("Games using dice movement"));

        // Clearing all settings: defaults on the next start.
        OpenSettings();
        // Clearing asks for confirmation and then asks for a restart. The defaults checked after
        // restarting are CZ, 10 rounds, speed 20 and voice on.
        TestApp.Tap("Obecné");
        TestApp.Tap("Vymazat všechna nastavení");
        TestApp.Answer(true);
        Assert.True(TestApp.Printed("[alert] !!! Vymazání nastavení !!!: Nyní je potřeba aplikaci ukončit a opět spustit!"));
        TestApp.Start(TestApp.DataDir);
        Assert.Equal((TextToSpeech.EnLangType.CZ, 10, 20, true), (GlobalSetup.Data.AppLang, GlobalSetup.Data.TaskRoundsDef, GlobalSetup.Data.SensorSpeed, GlobalSetup.Data.SpeakApp));
    }

    [Fact]
    public void EveryKeyIsLoadedAsSavedAndAnUnknownEnumNameStopsTheRest()
    {
        TestApp.Start();
        // Every key is given a value different from its default, so the loaded data shows which
        // keys were actually read.
        var saved = new GlobalSetupData
        {
            AppLang = TextToSpeech.EnLangType.EN, AppLangOnlyData = false, SpeakIntro = false, SpeakApp = false,
            SpeakTaskInfo = false, SpeakTaskControl = false, AppFontInfoHeader = 50, TaskRoundsDef = 7, TaskSequenceMax = 3,
            ExtDevCmn = CommunMain.EnCmnType.BlueToothCls, ExtDevProt = GlobalConsts.EnCmnProtType.TextTypeA,
            ExtDevNameSel = "Cube", ExtDevAdrSel = "0A0B", SensorSpeed = 100,
        };
        saved.AppDataUrls.Add(true, "Local", "http://127.0.0.1:1");
        GlobalSetup.Data = saved;
        GlobalSetup.Save();
        GlobalSetup.Data = new GlobalSetupData();
        GlobalSetup.Load();
        var d = GlobalSetup.Data;
        Assert.Equal(
            (saved.AppLang, false, false, false, false, false, 50, 7, 3, saved.ExtDevCmn, saved.ExtDevProt, "Cube", "0A0B", 100, saved.AppDataUrls.UrlsAsString),
            (d.AppLang, d.AppLangOnlyData, d.SpeakIntro, d.SpeakApp, d.SpeakTaskInfo, d.SpeakTaskControl, d.AppFontInfoHeader, d.TaskRoundsDef,
             d.TaskSequenceMax, d.ExtDevCmn, d.ExtDevProt, d.ExtDevNameSel, d.ExtDevAdrSel, d.SensorSpeed, d.AppDataUrls.UrlsAsString));

        // "Serial" is not an EnCmnType name, so the load stops at it. Rounds keep the saved 7,
        // while the communication, the device name and the speed stay at their defaults.
        Microsoft.Maui.Storage.Preferences.Default.Set("ExtDevCmn", "Serial");
        GlobalSetup.Data = new GlobalSetupData();
        GlobalSetup.Load();
        Assert.Equal((7, CommunMain.EnCmnType.None, string.Empty, 20), (GlobalSetup.Data.TaskRoundsDef, GlobalSetup.Data.ExtDevCmn, GlobalSetup.Data.ExtDevNameSel, GlobalSetup.Data.SensorSpeed));
    }
}
