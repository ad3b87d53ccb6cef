/*
 * Drives app startup as a state machine and then browses task intros. On first appearance (Start)
 * it initializes globals, settings, communication, font sizing and speech, then moves to Intro,
 * where it may speak the intro text. Tapping the intro sets Run and re-enters MyAppearing, which
 * loads intros from the tasks directory (offering to copy default files if it is empty) and shows
 * one. The Prev and Next buttons step through intros via ShowGameInfo, which redraws only when the
 * position differs from introPosLast. Tapping a game stores the chosen variant on the current
 * intro and pushes the game page.
 */
using AppThis;
using AppThis.Global;
using Microsoft.Maui.Devices;
using System.Reflection.Metadata;
using Utils;
using EvtaDor.AppUtils;
using EvtaDor.Controls;
using EvtaDor.Others;
using EvtaDor.Resources;

namespace GamesCube;

public partial class MainPage : ContentPage
{
    /// <summary>
    /// Position of the intro last drawn. -2 means nothing has been drawn yet, and -1 means the
    /// no-data view is showing; ShowGameInfo uses it to skip redundant redraws.
    /// </summary>
    private int introPosLast = -2;

    public MainPage()
    {
        InitializeComponent();
        GlobalStatic.mainPage = this;
        DeviceDisplay.Current.KeepScreenOn = true;
    }

    async protected override void OnAppearing()
    {
        base.OnAppearing();

        await MyAppearing();
    }

    async private Task MyAppearing()
    {
        ibTaskPicture.Source = null;
        cvVariants.ItemsSource = null;
        cvVariants.SelectedItem = null;

        // Resetting to -2 makes the next ShowGameInfo redraw even at an unchanged position, such
        // as on returning from another page.
        introPosLast = -2;
        lInfoHeader.Text = "Hry s kostkou";

        // Each state block tests the state afresh, so the Start block's switch to Intro lets the
        // Intro block run in the same call.
        if (AppDataConsts.AppInitState == AppDataConsts.EnAppInitState.Start)
        {
            GlobalStatic.Init();
            GlobalSetup.Load();

            ibIntro.Source = ImageSource.FromFile(GlobalLangs.GetItem("IntroPic"));
            await GlobalCommun.Init();
            FontSizeUtils.SetParams(FontSizeUtils.EnumTextSize.Default, 30, double.MaxValue);
            FontSizeUtils.SetLabelHeaderPrms(GlobalSetup.Data.AppFontInfoHeader);
            await TextToSpeech.Init(GlobalSetup.Data.AppLang);
            AppDataConsts.AppInitState = AppDataConsts.EnAppInitState.Intro;
        }

        if (AppDataConsts.AppInitState == AppDataConsts.EnAppInitState.Intro)
        {
            if (GlobalSetup.Data.SpeakIntro)
            {
                Thread.Sleep(200);
                TextToSpeech.Speech(GlobalLangs.GetItem("IntroSpeak"));
            }
        }


        if (AppDataConsts.AppInitState == AppDataConsts.EnAppInitState.Run)
        {
            ibDataGraph.Source = ImageSource.FromFile("data_graph_yes.png");

            ibSet.Source = ImageSource.FromFile("app_set_en.png");
            ibPrev.Source = ImageSource.FromFile("app_prev_yes.png");
            ibNext.Source = ImageSource.FromFile("app_next_yes.png");

            // If intros are already loaded, the current selection is reshown instead of being
            // reloaded from disk.
            if (!UtilsTaskIntro.IsIntros)  
            {
                if (Directory.GetFileSystemEntries(Path.Combine(GlobalStatic.dirAppDataBase, GlobalConsts.subDirTasks)).Length == 0)
                {
                    // Default files are copied only when the user answers "Ano"; otherwise Load
                    // runs on the empty directory.
                    if (await Application.Current!.MainPage!.DisplayAlert("!!! Chyba dat aplikace !!!", "V aplikaci nejsou žádná data. Použít všechna výchozí data?", "Ano", "Ne"))
                    {
                        foreach (DefaultItem di in GlobalConsts.defaultFiles)
                        {
                            await UtilsFilesWork.FileInternalToExternal(di.Dir!, di.Name!, Path.Combine(GlobalStatic.dirAppDataBase, GlobalConsts.subDirTasks), di.Name!);
                        }
                    }
                }
                // When AppLangOnlyData is set, the app language is passed to filter the loaded
                // data; otherwise null is passed.
                UtilsTaskIntro.Load(Path.Combine(GlobalStatic.dirAppDataBase, GlobalConsts.subDirTasks), GlobalSetup.Data.AppLangOnlyData ? GlobalSetup.Data.AppLang!.ToString() : null);
                await ShowGameInfo(UtilsTaskIntro.EnIntroAction.First);
            }
            else
            {
                await ShowGameInfo(UtilsTaskIntro.EnIntroAction.Select);
            }
            await GlobalCommun.Init();
        }
    }

    async private void IntroOnTapped(object sender, TappedEventArgs e)
    {
        // The tapped rectangle's ClassId picks the action: "Intro" leaves the intro screen, and
        // "Link" opens the localized web address.
        string idStr = ((Microsoft.Maui.Controls.Shapes.Rectangle)sender).ClassId;

        if (idStr == "Intro")
        {
            TextToSpeech.Stop();
            gIntro.IsVisible = false;
            // The state must be Run before MyAppearing is called again, or it would replay the
            // intro branch.
            AppDataConsts.AppInitState = AppDataConsts.EnAppInitState.Run;
            await MyAppearing();
        }

        if (idStr == "Link")
        {
            await Browser.Default.OpenAsync(GlobalLangs.GetItem("IntroWWW"), BrowserLaunchMode.SystemPreferred);
        }
    }

    async private void GameSelectOnTapped(object sender, TappedEventArgs e)
    {
        TextToSpeech.Stop();

        // A null intro, a negative position or a count of zero or less means there is no game to
        // open.
        var (intro, introPos, introAll) = UtilsTaskIntro.GetIntro(UtilsTaskIntro.EnIntroAction.Select)!;
        if (intro == null || introPos < 0 || introAll <= 0)
            return;

        intro.TypeSelected = (string)cvVariants.SelectedItem;
        await Application.Current!.MainPage!.Navigation.PushAsync(new PageGame());
    }

    async private void DataGraphOnClicked(object sender, EventArgs e)
    {
        TextToSpeech.Stop();
        await Application.Current!.MainPage!.Navigation.PushAsync(new PageData());
    }

    async private void PageNavigOnClicked(object sender, EventArgs e)
    {
        TextToSpeech.Stop();
        switch (((ImageButton)sender).ClassId)
        {
            case "Set":
                await Application.Current!.MainPage!.Navigation.PushAsync(new PageSettings());
                break;
            case "Next":
                await ShowGameInfo(UtilsTaskIntro.EnIntroAction.Next);
                break;
            case "Prev":
                await ShowGameInfo(UtilsTaskIntro.EnIntroAction.Prev);
                break;
            default:
                break;
        }
    }

    async private Task ShowGameInfo(UtilsTaskIntro.EnIntroAction dir, string? name = null)
    {
        // A negative introAll signals no data. The header is updated every time, but the image,
        // list and speech are reset only once, guarded by introPosLast being -1.
        var (intro, introPos, introAll) = UtilsTaskIntro.GetIntro(dir ,name)!;
        if (introAll < 0)
        {
            lInfoHeader.Text = GlobalLangs.GetItem("HeaderBase") + " - (" + GlobalLangs.GetItem("HeaderNoData") + ")"; 
            if (introPosLast == -1)
                return;

            ibTaskPicture.Source = ImageSource.FromFile("no_data.png");
            cvVariants.ItemsSource = null;
            if (GlobalSetup.Data.SpeakApp)
                await TextToSpeech.Speech(GlobalLangs.GetItem("NoData"));
            introPosLast = -1;
            return;
        }

        if (introPos != introPosLast)
        {
            // introPos is zero-based, so position 0 of 5 intros shows as "1 z 5".
            lInfoHeader.Text = GlobalLangs.GetItem("HeaderBase") + " - " + intro.Name 
                             + " [ " + GlobalLangs.GetItem("HeaderGame") + " " + (introPos + 1).ToString() + " z " + introAll.ToString() + " ]";
            ibTaskPicture.Source = null;
            ibTaskPicture.Source = intro.ImageSrc;
            ibTaskPicture.Aspect = Aspect.AspectFit;

            // Both properties are cleared before the new array is bound. The first type is then
            // preselected, so GameSelectOnTapped has a selected item whenever types exist.
            cvVariants.ItemsSource = null;
            cvVariants.SelectedItem = null;
            cvVariants.ItemsSource = intro.Types?.ToArray();
            if (intro.Types != null && intro.Types.Length > 0)
            {
                cvVariants.SelectedItem = intro.Types![0];
            }

            if (!string.IsNullOrWhiteSpace(intro.Speech) && GlobalSetup.Data.SpeakApp)
                await TextToSpeech.Speech(intro.Speech);

            // introPosLast is recorded only after drawing, so a repeat call for the same position
            // does nothing.
            introPosLast = introPos;
        }
    }
}
