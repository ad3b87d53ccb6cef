/*
 * Builds the settings page in code: a grid with a header row, a horizontally scrolling strip for
 * tab headers (created empty), and six tab scroll views. The tabs share rows 2–4 of column 0 and
 * all start hidden, so the tab area shows nothing until one tab's IsVisible is set. The back
 * button sits in column 1. Controls bind two-way or one-way to named properties of the page's
 * binding context, and the six data buttons share one click handler, each carrying its own
 * ClassId.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using EvtaDor.Controls;

namespace GamesCube
{
    public partial class PageSettings : ContentPage
    {
        /// <summary>
        /// MemberNotNull tells nullable analysis that every listed field is assigned by the time
        /// this method returns, so callers may use them without null checks. StaticStyle casts a
        /// resource looked up by key and fails if the key is absent.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.MemberNotNull("lInfoHeader")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("slTabHeaders")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("ctlrTabInfo")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("slInfoBlocks")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("ctlrTabCommon")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("ctlrTabTasks")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("ctlrTabSensor")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("pExtDevCmn")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("pExtDevProt")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("pExtDevSelect")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("bExtDevSpeed")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("ctlrTabData")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("bDataDir")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("lvUrls")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("ctlrTabOthers")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("eNfcAppPrms")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("fOthers")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("lAppSizeSet")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("bAppSizeSet")]
        [System.Diagnostics.CodeAnalysis.MemberNotNull("ibBack")]
        private void InitializeComponent()
        {
            Style StaticStyle(string key) => (Style)Application.Current!.Resources[key];

            var gridMain = new Grid();

            Style = StaticStyle("StyleAppContentPage");
            SetValue(Shell.NavBarIsVisibleProperty, false);

            gridMain.RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(new GridLength(22d, GridUnitType.Star)),
                new RowDefinition(new GridLength(30d, GridUnitType.Star)),
                new RowDefinition(new GridLength(30d, GridUnitType.Star)));
            gridMain.ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(80d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(20d, GridUnitType.Star)));

            // Page header
            lInfoHeader = new Label();
            Grid.SetRow(lInfoHeader, 0);
            Grid.SetColumn(lInfoHeader, 0);
            Grid.SetColumnSpan(lInfoHeader, 3);
            lInfoHeader.Style = StaticStyle("StyleAppLabelInfoHeader");
            gridMain.Children.Add(lInfoHeader);

            // Tab headers
            var svTabHeaders = new ScrollView();
            Grid.SetRow(svTabHeaders, 1);
            Grid.SetColumn(svTabHeaders, 0);
            svTabHeaders.Orientation = ScrollOrientation.Horizontal;
            svTabHeaders.Margin = new Thickness(10d, 0d, 10d, 0d);
            svTabHeaders.HorizontalOptions = LayoutOptions.CenterAndExpand;
            svTabHeaders.VerticalOptions = LayoutOptions.CenterAndExpand;
            slTabHeaders = new StackLayout();
            slTabHeaders.Orientation = StackOrientation.Horizontal;
            slTabHeaders.Margin = new Thickness(10d, 0d, 10d, 10d);
            svTabHeaders.Content = slTabHeaders;
            gridMain.Children.Add(svTabHeaders);

            // Tab: info
            ctlrTabInfo = new ScrollView();
            Grid.SetRow(ctlrTabInfo, 2);
            Grid.SetRowSpan(ctlrTabInfo, 3);
            Grid.SetColumn(ctlrTabInfo, 0);
            ctlrTabInfo.IsVisible = false;
            slInfoBlocks = new StackLayout();
            slInfoBlocks.Orientation = StackOrientation.Vertical;
            var fInfoCommon = new Frame();
            fInfoCommon.BorderColor = Colors.Black;
            fInfoCommon.Margin = new Thickness(5d);
            fInfoCommon.Padding = new Thickness(5d);
            fInfoCommon.BackgroundColor = Colors.Transparent;
            var slInfoCommon = new StackLayout();
            slInfoCommon.Orientation = StackOrientation.Vertical;
            var pLang = new CtrlInCVPicker();
            pLang.SetValue(CtrlInCVPicker.TextProperty, "Jazyk / Language");
            pLang.SetBinding(CtrlInCVPicker.ValueProperty, new Binding("AppLang", BindingMode.TwoWay));
            pLang.ValueChanged += LangOnValueChanged;
            slInfoCommon.Children.Add(pLang);
            var swLangOnlyData = new CtrlInCVSwitch();
            swLangOnlyData.SetValue(CtrlInCVSwitch.TextProperty, "Zobrazovat data pouze pro nastavený jazyk");
            swLangOnlyData.SetBinding(CtrlInCVSwitch.ValueProperty, new Binding("AppLangOnlyData", BindingMode.TwoWay));
            slInfoCommon.Children.Add(swLangOnlyData);
            fInfoCommon.Content = slInfoCommon;
            slInfoBlocks.Children.Add(fInfoCommon);
            ctlrTabInfo.Content = slInfoBlocks;
            gridMain.Children.Add(ctlrTabInfo);

            // Tab: common
            ctlrTabCommon = new ScrollView();
            Grid.SetRow(ctlrTabCommon, 2);
            Grid.SetRowSpan(ctlrTabCommon, 3);
            Grid.SetColumn(ctlrTabCommon, 0);
            ctlrTabCommon.IsVisible = false;
            var slCommonBlocks = new StackLayout();
            slCommonBlocks.Orientation = StackOrientation.Vertical;

            var fInfoSpeak = new Frame();
            fInfoSpeak.BorderColor = Colors.Black;
            fInfoSpeak.Margin = new Thickness(5d);
            fInfoSpeak.Padding = new Thickness(5d);
            fInfoSpeak.BackgroundColor = Colors.Transparent;
            var slInfoSpeak = new StackLayout();
            slInfoSpeak.Orientation = StackOrientation.Vertical;
            var lblInfoSpeak = new Label();
            lblInfoSpeak.Text = "Hlasové informace";
            lblInfoSpeak.Margin = new Thickness(0d, 0d, 0d, 5d);
            lblInfoSpeak.FontAttributes = FontAttributes.Bold;
            lblInfoSpeak.HorizontalOptions = LayoutOptions.Center;
            lblInfoSpeak.Style = StaticStyle("StyleCtrlsLabelBoldCenterV2");
            slInfoSpeak.Children.Add(lblInfoSpeak);
            var swSpeakIntro = new CtrlInCVSwitch();
            swSpeakIntro.SetValue(CtrlInCVSwitch.TextProperty, "Hlas při spuštění aplikace");
            swSpeakIntro.SetBinding(CtrlInCVSwitch.ValueProperty, new Binding("SpeakIntro", BindingMode.TwoWay));
            slInfoSpeak.Children.Add(swSpeakIntro);
            var swSpeakApp = new CtrlInCVSwitch();
            swSpeakApp.SetValue(CtrlInCVSwitch.TextProperty, "Hlas při řízení aplikace");
            swSpeakApp.SetBinding(CtrlInCVSwitch.ValueProperty, new Binding("SpeakApp", BindingMode.TwoWay));
            slInfoSpeak.Children.Add(swSpeakApp);
            var swSpeakTaskInfo = new CtrlInCVSwitch();
            swSpeakTaskInfo.SetValue(CtrlInCVSwitch.TextProperty, "Hlasový popis úlohy při výběru");
            swSpeakTaskInfo.SetBinding(CtrlInCVSwitch.ValueProperty, new Binding("SpeakTaskInfo", BindingMode.TwoWay));
            slInfoSpeak.Children.Add(swSpeakTaskInfo);
            var swSpeakTaskControl = new CtrlInCVSwitch();
            swSpeakTaskControl.SetValue(CtrlInCVSwitch.TextProperty, "Hlasový popis úlohy při výběru");
            swSpeakTaskControl.SetBinding(CtrlInCVSwitch.ValueProperty, new Binding("SpeakTaskControl", BindingMode.TwoWay));
            slInfoSpeak.Children.Add(swSpeakTaskControl);
            var lblSpeakInfo = new Label();
            lblSpeakInfo.Text = "(Hlasové zadání / hodnocení hry nelze vypnout)";
            lblSpeakInfo.Margin = new Thickness(0d);
            lblSpeakInfo.HorizontalOptions = LayoutOptions.Center;
            lblSpeakInfo.Style = StaticStyle("StyleCtrlsLabelBoldCenterV2");
            slInfoSpeak.Children.Add(lblSpeakInfo);
            fInfoSpeak.Content = slInfoSpeak;
            slCommonBlocks.Children.Add(fInfoSpeak);

            var fInfoApp = new Frame();
            fInfoApp.BorderColor = Colors.Black;
            fInfoApp.Margin = new Thickness(5d);
            fInfoApp.Padding = new Thickness(5d);
            fInfoApp.BackgroundColor = Colors.Transparent;
            var slInfoApp = new StackLayout();
            slInfoApp.Orientation = StackOrientation.Vertical;
            var lblInfoApp = new Label();
            lblInfoApp.Text = "Vzhled aplikace";
            lblInfoApp.Margin = new Thickness(0d, 0d, 0d, 5d);
            lblInfoApp.FontAttributes = FontAttributes.Bold;
            lblInfoApp.HorizontalOptions = LayoutOptions.Center;
            lblInfoApp.Style = StaticStyle("StyleCtrlsLabelBoldCenterV2");
            slInfoApp.Children.Add(lblInfoApp);
            var bAppFontInfoHeader = new CtrlInCVStepper();
            bAppFontInfoHeader.SetValue(CtrlInCVStepper.TextProperty, "Velikost fontu pro 'Záhlaví stránky'");
            bAppFontInfoHeader.SetBinding(CtrlInCVStepper.ValueProperty, new Binding("AppFontInfoHeader"));
            bAppFontInfoHeader.SetValue(CtrlInCVStepper.MaxProperty, 100d);
            bAppFontInfoHeader.SetValue(CtrlInCVStepper.MinProperty, 10d);
            bAppFontInfoHeader.ValueChanged += AppSetupInfoHeaderSizeOnValueChanged;
            slInfoApp.Children.Add(bAppFontInfoHeader);
            fInfoApp.Content = slInfoApp;
            slCommonBlocks.Children.Add(fInfoApp);

            var fAppSetup = new Frame();
            fAppSetup.BorderColor = Colors.Black;
            fAppSetup.Margin = new Thickness(5d);
            fAppSetup.Padding = new Thickness(5d);
            fAppSetup.BackgroundColor = Colors.Transparent;
            var slAppSetup = new StackLayout();
            slAppSetup.Orientation = StackOrientation.Vertical;
            var lblAppSetup = new Label();
            lblAppSetup.Text = "Správa nastavení aplikace";
            lblAppSetup.Margin = new Thickness(0d, 0d, 0d, 5d);
            lblAppSetup.FontAttributes = FontAttributes.Bold;
            lblAppSetup.HorizontalOptions = LayoutOptions.Center;
            lblAppSetup.Style = StaticStyle("StyleCtrlsLabelBoldCenterV2");
            slAppSetup.Children.Add(lblAppSetup);
            var bAppSetupClearAll = new Button();
            bAppSetupClearAll.Text = "Vymazat všechna nastavení aplikace (mimo dat)";
            bAppSetupClearAll.Clicked += AppSetupClearAllOnClicked;
            slAppSetup.Children.Add(bAppSetupClearAll);
            fAppSetup.Content = slAppSetup;
            slCommonBlocks.Children.Add(fAppSetup);

            ctlrTabCommon.Content = slCommonBlocks;
            gridMain.Children.Add(ctlrTabCommon);

            // Tab: tasks
            ctlrTabTasks = new ScrollView();
            Grid.SetRow(ctlrTabTasks, 2);
            Grid.SetRowSpan(ctlrTabTasks, 3);
            Grid.SetColumn(ctlrTabTasks, 0);
            ctlrTabTasks.IsVisible = false;
            var slTasksBlocks = new StackLayout();
            slTasksBlocks.Orientation = StackOrientation.Vertical;
            var fTasksAll = new Frame();
            fTasksAll.BorderColor = Colors.Black;
            fTasksAll.Margin = new Thickness(5d);
            fTasksAll.Padding = new Thickness(5d);
            fTasksAll.Background = Brush.Transparent;
            var slTasksAll = new StackLayout();
            slTasksAll.Orientation = StackOrientation.Vertical;
            var lblTasksAll = new Label();
            lblTasksAll.Text = "Pro všechny úlohy";
            lblTasksAll.Margin = new Thickness(0d, 0d, 0d, 5d);
            lblTasksAll.FontAttributes = FontAttributes.Bold;
            lblTasksAll.HorizontalOptions = LayoutOptions.Center;
            lblTasksAll.SetDynamicResource(VisualElement.StyleProperty, "StyleCtrlsLabelBoldCenterV2");
            slTasksAll.Children.Add(lblTasksAll);
            var bTaskRoundsDef = new CtrlInCVStepper();
            bTaskRoundsDef.SetValue(CtrlInCVStepper.TextProperty, "Výchozí počet kol pro hry");
            bTaskRoundsDef.SetBinding(CtrlInCVStepper.ValueProperty, new Binding("TaskRoundsDef"));
            bTaskRoundsDef.SetValue(CtrlInCVStepper.MaxProperty, 50d);
            bTaskRoundsDef.SetValue(CtrlInCVStepper.MinProperty, 5d);
            slTasksAll.Children.Add(bTaskRoundsDef);
            var bTaskSequenceMax = new CtrlInCVStepper();
            bTaskSequenceMax.SetValue(CtrlInCVStepper.TextProperty, "Max. počet kol pro hry typu 'posloupnost'");
            bTaskSequenceMax.SetBinding(CtrlInCVStepper.ValueProperty, new Binding("TaskSequenceMax"));
            bTaskSequenceMax.SetValue(CtrlInCVStepper.MaxProperty, 50d);
            bTaskSequenceMax.SetValue(CtrlInCVStepper.MinProperty, 2d);
            slTasksAll.Children.Add(bTaskSequenceMax);
            fTasksAll.Content = slTasksAll;
            slTasksBlocks.Children.Add(fTasksAll);
            ctlrTabTasks.Content = slTasksBlocks;
            gridMain.Children.Add(ctlrTabTasks);

            // Tab: sensor
            ctlrTabSensor = new ScrollView();
            Grid.SetRow(ctlrTabSensor, 2);
            Grid.SetRowSpan(ctlrTabSensor, 3);
            Grid.SetColumn(ctlrTabSensor, 0);
            ctlrTabSensor.IsVisible = false;
            var slSensorBlocks = new StackLayout();
            slSensorBlocks.Orientation = StackOrientation.Vertical;
            var fInfoSensor = new Frame();
            fInfoSensor.BorderColor = Colors.Black;
            fInfoSensor.Margin = new Thickness(5d);
            fInfoSensor.Padding = new Thickness(5d);
            fInfoSensor.BackgroundColor = Colors.Transparent;
            var slInfoSensor = new StackLayout();
            slInfoSensor.Orientation = StackOrientation.Vertical;
            var lblInfoSensor = new Label();
            lblInfoSensor.Text = "Externi zarizeni / senzor";
            lblInfoSensor.Margin = new Thickness(0d, 0d, 0d, 5d);
            lblInfoSensor.SetDynamicResource(VisualElement.StyleProperty, "StyleCtrlsLabelBoldCenterV2");
            slInfoSensor.Children.Add(lblInfoSensor);
            pExtDevCmn = new CtrlInCVPicker();
            pExtDevCmn.SetValue(CtrlInCVPicker.TextProperty, "Typ komunikace s externím zařízením");
            pExtDevCmn.SetBinding(CtrlInCVPicker.ValueProperty, new Binding("ExtDevCmn", BindingMode.TwoWay));
            pExtDevCmn.ValueChanged += ExtDevCmnOnValueChanged;
            var slExtDevCmn = new StackLayout();
            slExtDevCmn.Orientation = StackOrientation.Vertical;
            pExtDevProt = new CtrlInCVPicker();
            pExtDevProt.SetValue(CtrlInCVPicker.TextProperty, "Typ prenosu / protokolu dat");
            pExtDevProt.SetBinding(CtrlInCVPicker.ValueProperty, new Binding("ExtDevProt", BindingMode.TwoWay));
            pExtDevProt.ClassId = "BlueToothCls BlueToothLe";
            pExtDevProt.ValueChanged += ExtDevProtOnValueChanged;
            slExtDevCmn.Children.Add(pExtDevProt);
            pExtDevSelect = new CtrlInCVPicker();
            pExtDevSelect.SetValue(CtrlInCVPicker.TextProperty, "Externi zarizeni");
            pExtDevSelect.ValueChanged += ExtDevSelectOnValueChanged;
            pExtDevSelect.ClassId = "BlueToothCls BlueToothLe";
            slExtDevCmn.Children.Add(pExtDevSelect);
            bExtDevSpeed = new CtrlInCVStepper();
            bExtDevSpeed.SetValue(CtrlInCVStepper.TextProperty, "Rychlost vzorokování / přenosu dat (pro zobrazení dat) [vzorků/vteřinu]");
            bExtDevSpeed.SetBinding(CtrlInCVStepper.ValueProperty, new Binding("SensorSpeed"));
            bExtDevSpeed.SetValue(CtrlInCVStepper.MaxProperty, 400d);
            bExtDevSpeed.SetValue(CtrlInCVStepper.MinProperty, 10d);
            bExtDevSpeed.SetValue(CtrlInCVStepper.StepProperty, 5d);
            bExtDevSpeed.ClassId = "BlueToothCls BlueToothLe";
            slExtDevCmn.Children.Add(bExtDevSpeed);
            pExtDevCmn.SetValue(CtrlInCVPicker.ContentItemProperty, slExtDevCmn);
            slInfoSensor.Children.Add(pExtDevCmn);
            fInfoSensor.Content = slInfoSensor;
            slSensorBlocks.Children.Add(fInfoSensor);
            ctlrTabSensor.Content = slSensorBlocks;
            gridMain.Children.Add(ctlrTabSensor);

            // Tab: data
            ctlrTabData = new ScrollView();
            Grid.SetRow(ctlrTabData, 2);
            Grid.SetRowSpan(ctlrTabData, 3);
            Grid.SetColumn(ctlrTabData, 0);
            ctlrTabData.IsVisible = false;
            var slDataBlocks = new StackLayout();
            slDataBlocks.Orientation = StackOrientation.Vertical;

            var fDataAction = new Frame();
            fDataAction.BorderColor = Colors.Black;
            fDataAction.Margin = new Thickness(5d);
            fDataAction.Padding = new Thickness(5d);
            fDataAction.BackgroundColor = Colors.Transparent;
            var gDataAction = new Grid();
            gDataAction.ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(25d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(25d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(25d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(20d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(20d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(25d, GridUnitType.Star)));
            gDataAction.RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto));
            var lblDataAction = new Label();
            Grid.SetRow(lblDataAction, 0);
            Grid.SetColumn(lblDataAction, 0);
            Grid.SetColumnSpan(lblDataAction, 6);
            lblDataAction.Text = "Stažení / správa dat";
            lblDataAction.Margin = new Thickness(0d, 0d, 0d, 5d);
            lblDataAction.FontAttributes = FontAttributes.Bold;
            lblDataAction.HorizontalTextAlignment = TextAlignment.Center;
            lblDataAction.SetDynamicResource(VisualElement.StyleProperty, "StyleCtrlsLabelBoldCenterV2");
            gDataAction.Children.Add(lblDataAction);
            var bDataDownload = new Button();
            Grid.SetRow(bDataDownload, 1);
            Grid.SetColumn(bDataDownload, 0);
            bDataDownload.Text = "Stáhnout";
            bDataDownload.Margin = new Thickness(2d);
            bDataDownload.ClassId = "Download";
            bDataDownload.Clicked += DataActionOnClicked;
            gDataAction.Children.Add(bDataDownload);
            var bDataRemove = new Button();
            Grid.SetRow(bDataRemove, 1);
            Grid.SetColumn(bDataRemove, 1);
            bDataRemove.Text = "Vymazat";
            bDataRemove.Margin = new Thickness(2d);
            bDataRemove.ClassId = "Remove";
            bDataRemove.Clicked += DataActionOnClicked;
            gDataAction.Children.Add(bDataRemove);
            var bDataDefault = new Button();
            Grid.SetRow(bDataDefault, 1);
            Grid.SetColumn(bDataDefault, 2);
            bDataDefault.Text = "Výchozí";
            bDataDefault.Margin = new Thickness(2d);
            bDataDefault.ClassId = "Default";
            bDataDefault.Clicked += DataActionOnClicked;
            gDataAction.Children.Add(bDataDefault);
            var bDataZipOut = new Button();
            Grid.SetRow(bDataZipOut, 1);
            Grid.SetColumn(bDataZipOut, 3);
            bDataZipOut.Text = "Zip-Out";
            bDataZipOut.Margin = new Thickness(2d);
            bDataZipOut.ClassId = "ZipOut";
            bDataZipOut.Clicked += DataActionOnClicked;
            gDataAction.Children.Add(bDataZipOut);
            var bDataZipIn = new Button();
            Grid.SetRow(bDataZipIn, 1);
            Grid.SetColumn(bDataZipIn, 4);
            bDataZipIn.Text = "Zip-In";
            bDataZipIn.Margin = new Thickness(2d);
            bDataZipIn.ClassId = "ZipIn";
            bDataZipIn.Clicked += DataActionOnClicked;
            gDataAction.Children.Add(bDataZipIn);
            bDataDir = new Button();
            Grid.SetRow(bDataDir, 1);
            Grid.SetColumn(bDataDir, 5);
            bDataDir.Text = "Adresář";
            bDataDir.Margin = new Thickness(2d);
            bDataDir.ClassId = "Location";
            bDataDir.Clicked += DataActionOnClicked;
            gDataAction.Children.Add(bDataDir);
            fDataAction.Content = gDataAction;
            slDataBlocks.Children.Add(fDataAction);

            var frameUrls = new Frame();
            frameUrls.BorderColor = Colors.Black;
            frameUrls.Margin = new Thickness(5d);
            frameUrls.Padding = new Thickness(5d);
            frameUrls.BackgroundColor = Colors.Transparent;
            var slLvUrlsStackContainer = new StackLayout();
            slLvUrlsStackContainer.Orientation = StackOrientation.Vertical;
            var gDataRoot = new Grid();
            gDataRoot.ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(80d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(20d, GridUnitType.Star)));
            var lblDataRoot = new Label();
            Grid.SetColumn(lblDataRoot, 0);
            lblDataRoot.Text = "Adresy WWW / URL pro stahovaní dat (adresa na konci neobsahuje 'gamescube')";
            lblDataRoot.Margin = new Thickness(0d, 0d, 0d, 5d);
            lblDataRoot.FontAttributes = FontAttributes.Bold;
            lblDataRoot.HorizontalOptions = LayoutOptions.Center;
            lblDataRoot.VerticalOptions = LayoutOptions.Center;
            lblDataRoot.SetDynamicResource(VisualElement.StyleProperty, "StyleCtrlsLabelBoldCenterV2");
            gDataRoot.Children.Add(lblDataRoot);
            var bDataRootAdd = new Button();
            Grid.SetColumn(bDataRootAdd, 1);
            bDataRootAdd.Text = "Přidat adresu";
            bDataRootAdd.Margin = new Thickness(5d);
            bDataRootAdd.ClassId = "Add";
            bDataRootAdd.Clicked += WebAdrActionOnClicked;
            gDataRoot.Children.Add(bDataRootAdd);
            slLvUrlsStackContainer.Children.Add(gDataRoot);
            lvUrls = new ListView();
            lvUrls.HasUnevenRows = true;
            lvUrls.SelectionMode = ListViewSelectionMode.None;
            lvUrls.Margin = new Thickness(5d, 5d, 10d, 5d);
            lvUrls.HorizontalOptions = LayoutOptions.FillAndExpand;
            lvUrls.SetBinding(ListView.ItemsSourceProperty, new Binding("AppDataUrls.Urls"));
            lvUrls.ItemTemplate = new DataTemplate(new UrlRowTemplate { root = this }.LoadDataTemplate);
            slLvUrlsStackContainer.Children.Add(lvUrls);
            frameUrls.Content = slLvUrlsStackContainer;
            slDataBlocks.Children.Add(frameUrls);

            ctlrTabData.Content = slDataBlocks;
            gridMain.Children.Add(ctlrTabData);

            // Tab: others
            ctlrTabOthers = new ScrollView();
            Grid.SetRow(ctlrTabOthers, 2);
            Grid.SetRowSpan(ctlrTabOthers, 3);
            Grid.SetColumn(ctlrTabOthers, 0);
            ctlrTabOthers.IsVisible = false;
            var slOthersBlocks = new StackLayout();
            slOthersBlocks.Orientation = StackOrientation.Vertical;

            var fOthersNfcAppItem = new Frame();
            fOthersNfcAppItem.BorderColor = Colors.Black;
            fOthersNfcAppItem.Margin = new Thickness(5d);
            fOthersNfcAppItem.Padding = new Thickness(5d);
            fOthersNfcAppItem.BackgroundColor = Colors.Transparent;
            var slOthersNfcAppItem = new StackLayout();
            slOthersNfcAppItem.Orientation = StackOrientation.Vertical;
            var lblOthersNfcAppItem = new Label();
            Grid.SetColumn(lblOthersNfcAppItem, 0);
            lblOthersNfcAppItem.Text = "Zápis tagu pro spuštění aplikace / hry";
            lblOthersNfcAppItem.Margin = new Thickness(10d, 0d, 0d, 0d);
            lblOthersNfcAppItem.FontAttributes = FontAttributes.Bold;
            lblOthersNfcAppItem.VerticalOptions = LayoutOptions.Center;
            slOthersNfcAppItem.Children.Add(lblOthersNfcAppItem);
            var gNfcAppPrms = new Grid();
            gNfcAppPrms.ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(20d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(55d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(20d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(15d, GridUnitType.Star)));
            gNfcAppPrms.Margin = new Thickness(0d);
            gNfcAppPrms.Padding = new Thickness(0d);
            var lblEntryNfcNameInfo = new Label();
            Grid.SetColumn(lblEntryNfcNameInfo, 0);
            lblEntryNfcNameInfo.Text = "Název hry:";
            lblEntryNfcNameInfo.Margin = new Thickness(10d, 0d, 0d, 0d);
            lblEntryNfcNameInfo.FontAttributes = FontAttributes.Bold;
            lblEntryNfcNameInfo.VerticalOptions = LayoutOptions.Center;
            gNfcAppPrms.Children.Add(lblEntryNfcNameInfo);
            eNfcAppPrms = new Entry();
            Grid.SetColumn(eNfcAppPrms, 1);
            eNfcAppPrms.Text = "-----";
            eNfcAppPrms.Margin = new Thickness(10d, 0d, 10d, 0d);
            eNfcAppPrms.BackgroundColor = Colors.LightGray;
            eNfcAppPrms.FontAttributes = FontAttributes.Bold;
            eNfcAppPrms.VerticalOptions = LayoutOptions.Center;
            eNfcAppPrms.HorizontalOptions = LayoutOptions.FillAndExpand;
            eNfcAppPrms.HorizontalTextAlignment = TextAlignment.Center;
            gNfcAppPrms.Children.Add(eNfcAppPrms);
            var bNfcWriteApp = new Button();
            Grid.SetColumn(bNfcWriteApp, 2);
            bNfcWriteApp.Text = "Zapsat";
            bNfcWriteApp.Margin = new Thickness(3d);
            bNfcWriteApp.FontAttributes = FontAttributes.Bold;
            bNfcWriteApp.VerticalOptions = LayoutOptions.Center;
            bNfcWriteApp.Clicked += NfcWriteAppOnClicked;
            gNfcAppPrms.Children.Add(bNfcWriteApp);
            var bNfcTaskSelect = new Button();
            Grid.SetColumn(bNfcTaskSelect, 3);
            bNfcTaskSelect.Text = "...";
            bNfcTaskSelect.Margin = new Thickness(3d);
            bNfcTaskSelect.FontAttributes = FontAttributes.Bold;
            bNfcTaskSelect.VerticalOptions = LayoutOptions.Center;
            bNfcTaskSelect.Clicked += NfcTaskSelectOnClicked;
            gNfcAppPrms.Children.Add(bNfcTaskSelect);
            slOthersNfcAppItem.Children.Add(gNfcAppPrms);
            fOthersNfcAppItem.Content = slOthersNfcAppItem;
            slOthersBlocks.Children.Add(fOthersNfcAppItem);

            fOthers = new Frame();
            fOthers.BorderColor = Colors.Black;
            fOthers.Margin = new Thickness(5d);
            fOthers.Padding = new Thickness(5d);
            fOthers.BackgroundColor = Colors.Transparent;
            var slOthersAppSize = new StackLayout();
            slOthersAppSize.Orientation = StackOrientation.Vertical;
            var lblOthersApp = new Label();
            Grid.SetColumn(lblOthersApp, 0);
            lblOthersApp.Text = "Další nastavení pro aplikaci";
            lblOthersApp.Margin = new Thickness(10d, 0d, 0d, 0d);
            lblOthersApp.Style = StaticStyle("StyleCtrlsLabelBoldCenterV2");
            slOthersAppSize.Children.Add(lblOthersApp);
            var gOthersAppSize = new Grid();
            gOthersAppSize.ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(20d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(50d, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(30d, GridUnitType.Star)));
            var lblOthersAppSize = new Label();
            Grid.SetColumn(lblOthersAppSize, 0);
            lblOthersAppSize.Text = "Velikost aplikace";
            lblOthersAppSize.HorizontalOptions = LayoutOptions.Center;
            lblOthersAppSize.VerticalOptions = LayoutOptions.Center;
            gOthersAppSize.Children.Add(lblOthersAppSize);
            lAppSizeSet = new Label();
            Grid.SetColumn(lAppSizeSet, 1);
            lAppSizeSet.Text = "...";
            lAppSizeSet.HorizontalOptions = LayoutOptions.Center;
            lAppSizeSet.VerticalOptions = LayoutOptions.Center;
            gOthersAppSize.Children.Add(lAppSizeSet);
            bAppSizeSet = new Button();
            Grid.SetColumn(bAppSizeSet, 2);
            bAppSizeSet.Text = "Vybrat";
            bAppSizeSet.Margin = new Thickness(2d);
            bAppSizeSet.Clicked += AppSizeSetOnClicked;
            gOthersAppSize.Children.Add(bAppSizeSet);
            slOthersAppSize.Children.Add(gOthersAppSize);
            fOthers.Content = slOthersAppSize;
            slOthersBlocks.Children.Add(fOthers);

            var fInfoDebug = new Frame();
            fInfoDebug.BorderColor = Colors.Black;
            fInfoDebug.Margin = new Thickness(5d);
            fInfoDebug.Padding = new Thickness(5d);
            fInfoDebug.Background = Brush.Transparent;
            var slInfoDebug = new StackLayout();
            slInfoDebug.Orientation = StackOrientation.Vertical;
            var lblInfoDebug = new Label();
            lblInfoDebug.Text = "Nastavení pro ladění aplikace";
            lblInfoDebug.Margin = new Thickness(0d, 0d, 0d, 5d);
            lblInfoDebug.FontAttributes = FontAttributes.Bold;
            lblInfoDebug.HorizontalOptions = LayoutOptions.Center;
            lblInfoDebug.Style = StaticStyle("StyleCtrlsLabelBoldCenterV2");
            slInfoDebug.Children.Add(lblInfoDebug);
            var swDebugShowVals = new CtrlInCVSwitch();
            swDebugShowVals.SetValue(CtrlInCVSwitch.TextProperty, "Zobrazovat hodnoty z pohybového senzoru");
            swDebugShowVals.SetBinding(CtrlInCVSwitch.ValueProperty, new Binding("DebugShowVals", BindingMode.TwoWay));
            slInfoDebug.Children.Add(swDebugShowVals);
            var swDebugSimYesNo = new CtrlInCVSwitch();
            swDebugSimYesNo.SetValue(CtrlInCVSwitch.TextProperty, "Zobrazit tlačítka pro simulaci odpovědi");
            swDebugSimYesNo.SetBinding(CtrlInCVSwitch.ValueProperty, new Binding("DebugSimulYesNo", BindingMode.TwoWay));
            slInfoDebug.Children.Add(swDebugSimYesNo);
            fInfoDebug.Content = slInfoDebug;
            slOthersBlocks.Children.Add(fInfoDebug);

            ctlrTabOthers.Content = slOthersBlocks;
            gridMain.Children.Add(ctlrTabOthers);

            // Back button
            ibBack = new ImageButton();
            Grid.SetRow(ibBack, 1);
            Grid.SetRowSpan(ibBack, 2);
            Grid.SetColumn(ibBack, 1);
            ibBack.ClassId = "Back";
            ibBack.Style = StaticStyle("StyleCtrlsImageButton");
            ibBack.Clicked += BackOnClicked;
            gridMain.Children.Add(ibBack);

            Content = gridMain;
        }
    }
}
