/*
 * Runs one game session on the page. On appearing it hands itself, its target image and its debug
 * label to the static TasksMain. It loads the task picked in the intro, sets the round counts,
 * resolves the task type and subscribes OneStepToProcess to TasksMain.OnPositionReady. Start and
 * Stop connect or disconnect through GlobalCommun, passing UpdateGUI as the state-change callback.
 * Each reported position, or one simulated by the debug rectangles, goes through TaskStep, and a
 * finished game shows its evaluation. State is shared through static fields of TasksMain,
 * GameTasks and AppDataConsts.State.
 */
using AppThis.Tasks;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Utils;
using static AppThis.Global.GlobalCommun;
using static EvtaDor.AppUtils.AppDataConsts;
using static EvtaDor.AppUtils.GuiDataConsts;
using Tasks = AppThis.Tasks;
using Global = AppThis.Global;

namespace GamesCube;

public partial class PageGame : ContentPage
{
    #region INIT
    public PageGame()
    {
        InitializeComponent();
        // Keeps the display awake so the device does not sleep during a game.
        DeviceDisplay.Current.KeepScreenOn = true;

        // The round label's font is recomputed within 10 to 200 each time the label is resized.
        lRountCount.SizeChanged += (s, e) =>
        {
            EvtaDor.Controls.TextAutoSize.GetMaxFontSize(10, 200, true, (Label)s);
        };
        // Either evaluation label resizing recomputes one shared size for both, so they always
        // match.
        lEval1.SizeChanged += (s, e) =>
        {
            Evel1Eval2SetTextSize();
        };
        lEval2.SizeChanged += (s, e) =>
        {
            Evel1Eval2SetTextSize();
        };
        lEval3.SizeChanged += (s, e) =>
        {
            Eval3SetTextSize();
        };

    }

    private void Evel1Eval2SetTextSize()
    {
        // The size is computed over both labels together, and the returned value is assigned to
        // both.
        lEval1.FontSize = lEval2.FontSize = EvtaDor.Controls.TextAutoSize.GetMaxFontSize(10, 200, false, lEval1, lEval2);
    }
    private void Eval3SetTextSize()
    {
        // This uses a higher upper bound of 500 than the other labels.
        EvtaDor.Controls.TextAutoSize.GetMaxFontSize(10, 500, true, lEval3);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Registers this page with the static task code, which can then reach public members such
        // as UpdateGUIHeaderBar.
        Tasks.TasksMain.PageGamePtr = this;

        Tasks.TasksMain.TargetImage = iTarget;
        Tasks.TasksMain.DebugShowVals = lDebugAxes;

        // The debug values row is 30 units high when DebugShowVals is set and collapsed to 0
        // otherwise.
        gMain.RowDefinitions[1].Height = new GridLength(Global.GlobalSetup.Data.DebugShowVals ? 30 : 0);
        // Column 0 becomes a 20-star column when DebugSimulYesNo is set, otherwise an absolute
        // width of 0.
        gMain.ColumnDefinitions[0].Width = new GridLength(
            Global.GlobalSetup.Data.DebugSimulYesNo ? 20 : 0, Global.GlobalSetup.Data.DebugSimulYesNo ? GridUnitType.Star : GridUnitType.Absolute);

        (var intro, var i1, var i2) = UtilsTaskIntro.GetIntro(UtilsTaskIntro.EnIntroAction.Select, null);

        // The task is loaded from the tasks subdirectory of the app data base directory, guided by
        // the intro selection.
        Tasks.TasksMain.LoadTask(Path.Combine(Global.GlobalStatic.dirAppDataBase, Global.GlobalConsts.subDirTasks), intro);

        Tasks.GameTasks.taskAct = Tasks.TasksMain.task;
        // Picks the task type whose key equals the intro's selected type name.
        Tasks.GameTasks.typeAct = Tasks.GameTasks.taskAct.Tasks.FirstOrDefault((item) => item.Key == intro.TypeSelected).Value;

        // A new page starts with both the total and the remaining rounds at the configured
        // default.
        Tasks.GameTasks.roundCountTotal = Tasks.GameTasks.roundCountLeft = Global.GlobalSetup.Data.TaskRoundsDef;

        // State is reset to None before the first full refresh, so the controls show their idle
        // images.
        EvtaDor.AppUtils.AppDataConsts.State = EvtaDor.AppUtils.AppDataConsts.EnState.None;
        UpdateGUI(EvtaDor.AppUtils.GuiDataConsts.EnGuiUpdatePart.All);

        // Speech is started without awaiting, so page setup continues while the description is
        // spoken.
        if (!string.IsNullOrWhiteSpace(Tasks.GameTasks.typeAct.Desc) && Global.GlobalSetup.Data.SpeakTaskInfo)
        {
            _ = EvtaDor.Others.TextToSpeech.Speech(Tasks.GameTasks.typeAct.Desc);
        }

        // The selected name is compared by index 0 to 3 against the default names for the current
        // language. A name that matches none leaves taskType at whatever value it already held.
        if (Global.GlobalSetup.Data.AppLang == EvtaDor.Others.TextToSpeech.EnLangType.CZ)
        {
            if (intro.TypeSelected == TasksConsts.DefaultTaskNamesCZ[0])
                TasksMain.taskType = TasksConsts.EnTaskType.Najit;
            else if (intro.TypeSelected == TasksConsts.DefaultTaskNamesCZ[1])
                TasksMain.taskType = TasksConsts.EnTaskType.Posloupnost;
            else if (intro.TypeSelected == TasksConsts.DefaultTaskNamesCZ[2])
                TasksMain.taskType = TasksConsts.EnTaskType.Math;
            else if (intro.TypeSelected == TasksConsts.DefaultTaskNamesCZ[3])
                TasksMain.taskType = TasksConsts.EnTaskType.Memory;
        }
        if (Global.GlobalSetup.Data.AppLang == EvtaDor.Others.TextToSpeech.EnLangType.EN)
        {
            if (intro.TypeSelected == TasksConsts.DefaultTaskNamesEN[0])
                TasksMain.taskType = TasksConsts.EnTaskType.Najit;
            else if (intro.TypeSelected == TasksConsts.DefaultTaskNamesEN[1])
                TasksMain.taskType = TasksConsts.EnTaskType.Posloupnost;
            else if (intro.TypeSelected == TasksConsts.DefaultTaskNamesEN[2])
                TasksMain.taskType = TasksConsts.EnTaskType.Math;
            else if (intro.TypeSelected == TasksConsts.DefaultTaskNamesEN[3])
                TasksMain.taskType = TasksConsts.EnTaskType.Memory;
        }

        TasksMain.OnPositionReady = new TasksMain.DelPositionReady(OneStepToProcess);

    }
    protected override void OnDisappearing()
    {
        TasksMain.OnPositionReady = null;
        EvtaDor.Others.TextToSpeech.Stop();
        base.OnDisappearing();
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning true consumes the hardware back press, so leaving is only possible in the None
        // state.
        if (EvtaDor.AppUtils.AppDataConsts.State != EvtaDor.AppUtils.AppDataConsts.EnState.None)
        {
            _ = Toast.Make("!!! Nepovolená akce !!!\nNejprve je nutno hru zastavit!", CommunityToolkit.Maui.Core.ToastDuration.Long, 14).Show();
            return true;
        }
        return base.OnBackButtonPressed();
    }

    #endregion
    #region EVENTS

    private async void DebugOnTaped(object sender, TappedEventArgs e)
    {
        // Debug simulation only works while a game is running.
        if (EvtaDor.AppUtils.AppDataConsts.State != EvtaDor.AppUtils.AppDataConsts.EnState.Running)
            return;
        string posIdent = null;
        switch (((Microsoft.Maui.Controls.Shapes.Rectangle)sender).ClassId)
        {
            // "Yes" reports the target tile's side, so the step behaves as a correct hit.
            case "Yes":
                posIdent = Tasks.GameTasks.tileTarget.IdentSide;
                break;
            // "No" draws random tiles from the source list until one has a side different from the
            // target's.
            case "No":
                var random = new Random();
                ItemTile tile;
                do
                {
                    tile = Tasks.GameTasks.taskAct.Tiles.Source[random.Next(Tasks.GameTasks.taskAct.Tiles.Source.Count)];
                } while (tile.IdentSide == Tasks.GameTasks.tileTarget.IdentSide);
                posIdent = tile.IdentSide;
                break;
        }

        if (posIdent != null)
        {
            await OneStepToProcess(posIdent);
        }
    }

    private async Task OneStepToProcess(string posIdent)
    {
        // Every step, whatever its result, updates the remaining round count on screen.
        Tasks.TasksConsts.EnStepDone stepDone = await Tasks.TasksMain.TaskStep(posIdent);
        lRountCount.Text = Tasks.GameTasks.roundCountLeft.ToString();
        if (stepDone == Tasks.TasksConsts.EnStepDone.Error)
        {
            await EvtaDor.Others.TextToSpeech.Speech("Stala se chyba, hra byla ukončena");
            // Stopping goes through the button handler with iStop as sender, so its ClassId
            // selects the Stop branch. That handler is async void, so it is not awaited here.
            ControlOnTaped(iStop, null);
        }
        if (stepDone == Tasks.TasksConsts.EnStepDone.Fnish)
        {
            await EvtaDor.Others.TextToSpeech.Speech("Hra byla dokončena.");
            ControlOnTaped(iStop, null);
            // The evaluation supplies three strings, one for each evaluation label.
            var eval = Tasks.TasksEval.GetEval();
            lEval1.Text = eval[0];
            lEval2.Text = eval[1];
            lEval3.Text = eval[2];
            gEval.IsVisible = true;
        }
    }

    private void RoundCountSetOnTapped(object sender, TappedEventArgs e)
    {
        switch (((Microsoft.Maui.Controls.ImageButton)sender).ClassId)
        {
            case "Plus":
                // The total round count is kept between 5 and 100. For example, at 100 Plus
                // changes nothing and the label shows 100 again.
                if (Tasks.GameTasks.roundCountTotal < 100)
                    Tasks.GameTasks.roundCountTotal += 1;
                break;
            case "Minus":
                if (Tasks.GameTasks.roundCountTotal > 5)
                    Tasks.GameTasks.roundCountTotal -= 1;
                break;
        }
        lRountCount.Text = Tasks.GameTasks.roundCountTotal.ToString();
    }

    private async void ControlOnTaped(object sender, TappedEventArgs e)
    {
        // Any ongoing announcement is cut before a control action, so speech does not overlap.
        EvtaDor.Others.TextToSpeech.Stop();

        switch (((Microsoft.Maui.Controls.ImageButton)sender).ClassId)
        {
            case "Start":
                gEval.IsVisible = false;
                // GameTasks data received after connecting is routed to TasksMain.OnDataToTask.
                await Global.GlobalCommun.ConnectAndStart(() => UpdateGUI(), Tasks.TasksMain.OnDataToTask);
                // The task starts only if connecting left the state at Running, after a 200 ms
                // pause.
                if (EvtaDor.AppUtils.AppDataConsts.State == EvtaDor.AppUtils.AppDataConsts.EnState.Running)
                {
                    await System.Threading.Tasks.Task.Delay(200);
                    await Tasks.TasksMain.TaskStart();
                }
                break;
            case "Stop":
                await Global.GlobalCommun.StopAndDisconnect(() => UpdateGUI());
                break;
            case "Back":
                // Back navigates only in the None state, otherwise it shows the same warning toast
                // as the hardware back button.
                if (EvtaDor.AppUtils.AppDataConsts.State == EvtaDor.AppUtils.AppDataConsts.EnState.None)
                {
                    gEval.IsVisible = false;
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    await Toast.Make("!!! Nepovolená akce !!!\nNejprve je nutno hru zastavit!", CommunityToolkit.Maui.Core.ToastDuration.Long, 14).Show();
                }

                break;
        }
    }

    public void UpdateGUIHeaderBar(string textExt = null)
    {
        UpdateGUI(EnGuiUpdatePart.HeaderBar, textExt);
    }

    /// <summary>
    /// Vlastni update GUI - jak labelu, tak i controlu
    /// </summary>
    private void UpdateGUI(EvtaDor.AppUtils.GuiDataConsts.EnGuiUpdatePart part = EvtaDor.AppUtils.GuiDataConsts.EnGuiUpdatePart.All, string textExt = null)
    {
        // The header shows the intro name, the selected type, the state text in brackets and the
        // optional extra text.
        if (part.HasFlag(EvtaDor.AppUtils.GuiDataConsts.EnGuiUpdatePart.HeaderBar))
            lInfoHeader.Text = UtilsTaskIntro.IntroData.Name + " : " + UtilsTaskIntro.IntroData.TypeSelected + " [" + EvtaDor.AppUtils.AppDataConsts.StateStr + "] " + (textExt == null ? "" : textExt);

        // Runnig or Connecting
        if (part.HasFlag(EvtaDor.AppUtils.GuiDataConsts.EnGuiUpdatePart.AppControls))
        {
            // While Running or Connecting, the round plus and minus buttons show the void image
            // and are disabled, and the count is greyed.
            iRoundPlus.Source = EvtaDor.AppUtils.AppDataConsts.State != EvtaDor.AppUtils.AppDataConsts.EnState.Running && EvtaDor.AppUtils.AppDataConsts.State != EvtaDor.AppUtils.AppDataConsts.EnState.Connecting ? "task_value_plus.png" : "img_void.png";
            iRoundMinus.Source = EvtaDor.AppUtils.AppDataConsts.State != EvtaDor.AppUtils.AppDataConsts.EnState.Running && EvtaDor.AppUtils.AppDataConsts.State != EvtaDor.AppUtils.AppDataConsts.EnState.Connecting ? "task_value_minus.png" : "img_void.png";
            iRoundPlus.IsEnabled = iRoundMinus.IsEnabled = EvtaDor.AppUtils.AppDataConsts.State != EvtaDor.AppUtils.AppDataConsts.EnState.Running && EvtaDor.AppUtils.AppDataConsts.State != EvtaDor.AppUtils.AppDataConsts.EnState.Connecting;
            lRountCount.Text = Tasks.GameTasks.roundCountTotal.ToString();
            lRountCount.TextColor = (EvtaDor.AppUtils.AppDataConsts.State != EvtaDor.AppUtils.AppDataConsts.EnState.Running && EvtaDor.AppUtils.AppDataConsts.State != EvtaDor.AppUtils.AppDataConsts.EnState.Connecting) ? Colors.Black : Colors.Gray;

            // Each button swaps between enabled and disabled images. Back and Start look active
            // only in None, and Stop only in Running.
            iBack.Source = EvtaDor.AppUtils.AppDataConsts.State == EvtaDor.AppUtils.AppDataConsts.EnState.None ? "app_back_en.png" : "app_back_dis.png";
            iStop.Source = EvtaDor.AppUtils.AppDataConsts.State == EvtaDor.AppUtils.AppDataConsts.EnState.Running ? "app_stop_en.png" : "app_stop_dis.png";
            iStart.Source = EvtaDor.AppUtils.AppDataConsts.State == EvtaDor.AppUtils.AppDataConsts.EnState.None ? "app_start_en.png" : "app_start_dis.png";

            // Outside Running, the target image is blanked so no stale target stays visible.
            if (EvtaDor.AppUtils.AppDataConsts.State != EvtaDor.AppUtils.AppDataConsts.EnState.Running)
            {
                iTarget.Source = "img_void.png";
            }

        }
    }

    #endregion

}
