/*
 * Holds each user setting as a plain property that GlobalSetup loads and saves, with initial
 * values that match the fallbacks GlobalSetup.Load passes to Preferences. Only AppSize raises
 * PropertyChanged, so bound views are notified of changes to that property alone. AppSize and the
 * two debug flags are not among the values GlobalSetup stores.
 */
using System.ComponentModel;
using static AppThis.Global.GlobalConsts;
using EvtaDor.Commun;
using EvtaDor.Others;
using EvtaDor.Setup;
using EvtaDor.XPlatform;

namespace AppThis.Global;

class GlobalSetupData : INotifyPropertyChanged
{
    #region properties for binding

    public EvtaDor.Others.TextToSpeech.EnLangType AppLang { get; set; }

    public bool AppLangOnlyData { get; set; } = true;

    public bool SpeakIntro { get; set; } = true;
    public bool SpeakApp { get; set; } = true;

    public bool SpeakTaskInfo { get; set; } = true;
    public bool SpeakTaskControl { get; set; } = true;

    public int AppFontInfoHeader { get; set; } = 35;

    public SetupUrlsUtils AppDataUrls { get; set; } = new SetupUrlsUtils();

    public int TaskRoundsDef { get; set; } = 10;

    public int TaskSequenceMax { get; set; } = 5;

    // Generic External Device
    public CommunMain.EnCmnType ExtDevCmn { get; set; }
    public EnCmnProtType ExtDevProt { get; set; } = EnCmnProtType.BinaryTypeB;
    
    public string ExtDevNameSel { get; set; } = string.Empty;  

    public string ExtDevAdrSel { get; set; } = string.Empty;  

    public int SensorSpeed { get; set; } = 20;

    private EvtaDor.XPlatform.PlatformWinUtils.EnAppSize appSize;
    public EvtaDor.XPlatform.PlatformWinUtils.EnAppSize AppSize 
    {
        get => appSize;
        set 
        {
            appSize = value;
            // CallerMemberName fills in "AppSize" here, so listeners learn which property changed.
            OnPropertyChanged();
        }
    }

    public bool DebugShowVals { get; set; }
    public bool DebugSimulYesNo { get; set; }

    #endregion

    #pragma warning disable 67

    public event PropertyChangedEventHandler? PropertyChanged;

    #region OnPropertyChanged

    public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) 
    {
        // With no subscribers the event is null and nothing is raised.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

        }
    }
    #endregion
}
