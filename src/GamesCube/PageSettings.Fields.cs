using Microsoft.Maui.Controls;
using EvtaDor.Controls;

namespace GamesCube;

public partial class PageSettings : ContentPage
{
    /// <summary>
    /// Assigned in InitializeComponent. Each field must also be named in its MemberNotNull list.
    /// </summary>
    private Label lInfoHeader;
    private StackLayout slTabHeaders;
    private ScrollView ctlrTabInfo;
    private StackLayout slInfoBlocks;
    private ScrollView ctlrTabCommon;
    private ScrollView ctlrTabTasks;
    private ScrollView ctlrTabSensor;
    private CtrlInCVPicker pExtDevCmn;
    private CtrlInCVPicker pExtDevProt;
    private CtrlInCVPicker pExtDevSelect;
    private CtrlInCVStepper bExtDevSpeed;
    private ScrollView ctlrTabData;
    private Button bDataDir;
    private ListView lvUrls;
    private ScrollView ctlrTabOthers;
    private Entry eNfcAppPrms;
    private Frame fOthers;
    private Label lAppSizeSet;
    private Button bAppSizeSet;
    private ImageButton ibBack;

    private sealed partial class UrlRowTemplate
    {
        /// <summary>
        /// Set when the template is created so row handlers can reach the page; it stays null until
        /// then.
        /// </summary>
        internal PageSettings root = null!;
    }
}
