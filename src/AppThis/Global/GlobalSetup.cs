/*
 * Keeps the app's settings between runs. Load copies each value from the platform Preferences
 * store into the shared Data object, Save writes them back under the same keys, and Clear wipes
 * the store. Enum settings are stored as member names and parsed back by name. Load calls Init
 * last, so the default data-URL entry is added only when nothing was restored.
 */
using System.Runtime.CompilerServices;
using static AppThis.Global.GlobalConsts;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Storage;
using EvtaDor.Commun;
using EvtaDor.Others;
using EvtaDor.Setup;
using EvtaDor.XPlatform;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace AppThis.Global;

class GlobalSetup
{
    #region inicialization

    /// <summary>
    /// Shared settings instance that Load fills and Save reads; its property initializers hold the
    /// same defaults Load falls back to.
    /// </summary>
    public static GlobalSetupData Data = new();

    public static void Init()
    {
        // The default entry is added only when the list is empty, so a restored list is left as it
        // is.
        if (Data.AppDataUrls.Urls.Count == 0)
        {
            Data.AppDataUrls.Add(true, "PnSwHwPro", "http://appsdata.example/appsdatato");
        }
    }

    public static void Load() 
    {
        // Any exception lands in the empty catch, for example when Enum.Parse meets a stored name
        // that no longer matches an enum member. Properties after the failing line keep their
        // current values, and Init still runs.
        try
        {
            Data.AppLang = Enum.Parse<EvtaDor.Others.TextToSpeech.EnLangType>(Preferences.Default.Get<string>("AppLang", nameof(EvtaDor.Others.TextToSpeech.EnLangType.CZ)));
            Data.AppLangOnlyData = Preferences.Default.Get<bool>("AppLangOnlyData", true);
            Data.SpeakIntro = Preferences.Default.Get<bool>("SpeakIntro", true);
            Data.SpeakApp = Preferences.Default.Get<bool>("SpeakApp", true);

            Data.SpeakTaskInfo = Preferences.Default.Get<bool>("SpeakTaskInfo", true);
            Data.SpeakTaskControl = Preferences.Default.Get<bool>("SpeakTaskControl", true);

            Data.AppFontInfoHeader = Preferences.Default.Get<int>("AppFontInfoHeader", 35);
            Data.AppDataUrls.UrlsAsString = Preferences.Default.Get<string>("AppDataUrls", string.Empty);
            Data.TaskRoundsDef = Preferences.Default.Get<int>("TaskRoundsDef", 10);
            Data.TaskSequenceMax = Preferences.Default.Get<int>("TaskSequenceMax", 5);

            Data.ExtDevCmn = Enum.Parse<CommunMain.EnCmnType>(Preferences.Default.Get<string>("ExtDevCmn", CommunMain.EnCmnType.None.ToString()));
            Data.ExtDevProt = Enum.Parse<GlobalConsts.EnCmnProtType>(Preferences.Default.Get<string>("ExtDevProt", GlobalConsts.EnCmnProtType.BinaryTypeB.ToString()));
            Data.ExtDevNameSel = Preferences.Default.Get<string>("ExtDevNameSel", string.Empty);
            Data.ExtDevAdrSel = Preferences.Default.Get<string>("ExtDevAdrSel", string.Empty);

            Data.SensorSpeed = Preferences.Default.Get<int>("SensorSpeed", 20);
        }
        catch { }

        Init();
    }

    /// <summary>
    /// Store settings in Preferences
    /// </summary>
    public static void Save()
    {
        // Each key must match the one Load reads. Enums are written with ToString so that
        // Enum.Parse can read the name back.
        Preferences.Default.Set<string>("AppLang", Data.AppLang.ToString());
        Preferences.Default.Set<bool>("AppLangOnlyData", Data.AppLangOnlyData);
        Preferences.Default.Set<bool>("SpeakIntro", Data.SpeakIntro);
        Preferences.Default.Set<bool>("SpeakApp", Data.SpeakApp);

        Preferences.Default.Set<bool>("SpeakTaskInfo", Data.SpeakTaskInfo);
        Preferences.Default.Set<bool>("SpeakTaskControl", Data.SpeakTaskControl);

        Preferences.Default.Set<int>("AppFontInfoHeader", Data.AppFontInfoHeader);
        Preferences.Default.Set<string>("AppDataUrls", Data.AppDataUrls.UrlsAsString);
        Preferences.Default.Set<int>("TaskRoundsDef", Data.TaskRoundsDef);
        Preferences.Default.Set<int>("TaskSequenceMax", Data.TaskSequenceMax);

        Preferences.Default.Set<string>("ExtDevCmn", Data.ExtDevCmn.ToString());
        Preferences.Default.Set<string>("ExtDevProt", Data.ExtDevProt.ToString());
        Preferences.Default.Set<string>("ExtDevNameSel", Data.ExtDevNameSel);
        Preferences.Default.Set<string>("ExtDevAdrSel", Data.ExtDevAdrSel);
        Preferences.Default.Set<int>("SensorSpeed", Data.SensorSpeed);
    }

    /// <summary>
    /// Removes every stored key but leaves Data unchanged, so the next Load falls back to its
    /// defaults unless Save runs first.
    /// </summary>
    public static void Clear() => Preferences.Default.Clear();

#endregion
}
