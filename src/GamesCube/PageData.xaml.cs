/*
 * Shows live X/Y/Z accelerometer samples from the shared GlobalCommun link as a graph, and starts
 * or stops the measurement. Start registers OnDataBloc for whole packets and passes OnDataToTask
 * for single readings. Both handlers push values into the graph's drawable, count them and queue
 * redraws on the main thread. After more than 1000 samples, the measured rate is put into the
 * header. Touching the graph during a run sets the static dataStop flag, so both handlers drop
 * data until the finger lifts, and leaving the page is refused unless the state is None.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using EvtaDor.AppUtils;

namespace GamesCube;

public partial class PageData : ContentPage
{
    /// <summary>
    /// Static, so every instance of the page shares it; it is set only while the graph is touched
    /// during a run and read by both data handlers.
    /// </summary>
    public static bool dataStop;

    /// <summary>
    /// Samples plotted since time was last set; it is reset after passing 1000, so the ushort stays
    /// far from its limit.
    /// </summary>
    private ushort count;
    /// <summary>
    /// Start of the current rate-measurement window that count belongs to.
    /// </summary>
    private DateTime time = DateTime.Now;

    /// <summary>
    /// Rate suffix for the header; null leaves it out, because interpolating null gives empty text.
    /// </summary>
    private string speedStr;

    public PageData()
    {
        InitializeComponent();
        // UpdateGUI replaces this text whenever it redraws the header bar.
        lInfoHeader.Text = AppThis.Global.GlobalLangs.GetItem("DataShowHeader");
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Resets the shared state each time the page appears, so the Back and Start icons show as
        // enabled.
        AppDataConsts.State = AppDataConsts.EnState.None;
        UpdateGUI();

        if (AppThis.Global.GlobalSetup.Data.SpeakTaskInfo)
        {
            await EvtaDor.Others.TextToSpeech.Speech(AppThis.Global.GlobalLangs.GetItem("DataShowInfo"));
        }

    }

	protected override bool OnBackButtonPressed()
	{
		if (AppDataConsts.State != AppDataConsts.EnState.None)
		{
            Toast.Make("!!! Nepovolená akce !!!\nNejprve je nutno měření zastavit!", ToastDuration.Long).Show();
			// Returning true consumes the back press, so the page stays open while a measurement
			// is active.
			return true;
		}

		return base.OnBackButtonPressed();
	}

    private void GraphicsViewOnStartInteraction(object sender, TouchEventArgs e)
    {
        // Only a running measurement is frozen, so a touch while idle leaves the flag alone.
        if (AppDataConsts.State == AppDataConsts.EnState.Running)
        {
            dataStop = true;
        }
    }

    private void GraphicsViewOnEndInteraction(object sender, TouchEventArgs e)
    {
         // Plotting resumes on release, whatever the state is by then.
         dataStop = false;
    }

    private async void ControlOnTaped(object sender, TappedEventArgs e)
    {
        EvtaDor.Others.TextToSpeech.Stop();
        // The tapped ImageButton's ClassId selects the action.
        switch (((ImageButton)sender).ClassId)
        {
            case "Start":
                // The packet handler is registered before connecting, so it is in place once the
                // link starts.
                AppThis.Global.GlobalCommun.OnBlockReceived = OnDataBloc;
                await AppThis.Global.GlobalCommun.ConnectAndStart(() => UpdateGUI(), OnDataToTask, (ushort) AppThis.Global.GlobalSetup.Data.SensorSpeed);
                // The window and count are reset after the connect completes, so the first rate
                // counts from the start of the run.
                time = DateTime.Now;
                count = 0;
                break;
            case "Stop":
                // The handler is cleared first, so no packets are plotted while disconnecting.
                AppThis.Global.GlobalCommun.OnBlockReceived = null;
                await AppThis.Global.GlobalCommun.StopAndDisconnect(() =>
                {
                    // Clearing the rate makes the idle header show only the state.
                    speedStr = null;
                    UpdateGUI();
                });
                break;
            case "Back":
                if (AppDataConsts.State == AppDataConsts.EnState.None) await Application.Current.MainPage.Navigation.PopAsync();
                else await Toast.Make("!!! Nepovolená akce !!!\nNejprve je nutno měření zastavit!", ToastDuration.Long).Show();
                break;
        }
    }

    private void UpdateGUI(GuiDataConsts.EnGuiUpdatePart part = GuiDataConsts.EnGuiUpdatePart.All)
    {
        if (part.HasFlag(GuiDataConsts.EnGuiUpdatePart.HeaderBar))
        {
            lInfoHeader.Text = $"Data ze senzoru [{AppDataConsts.StateStr}]{speedStr}";
        }
        if (part.HasFlag(GuiDataConsts.EnGuiUpdatePart.AppControls))
        {
            // Only the icons change here; the look marks which actions the state allows.
            ibBack.Source = ImageSource.FromFile(AppDataConsts.State == AppDataConsts.EnState.None ? "app_back_en.png" : "app_back_dis.png");
            ibStop.Source = ImageSource.FromFile(AppDataConsts.State == AppDataConsts.EnState.Running ? "app_stop_en.png" : "app_stop_dis.png");
            ibStart.Source = ImageSource.FromFile(AppDataConsts.State == AppDataConsts.EnState.None ? "app_start_en.png" : "app_start_dis.png");
        }
    }

    public void OnDataToTask()
    { 
        // While the graph is touched, the reading is dropped and not counted.
        if (dataStop) return;

        ((GraphicsDrawable)graphicsView.Drawable).AddValue((float)AppThis.Global.GlobalCommun.accelX, (float)AppThis.Global.GlobalCommun.accelY,
            (float)AppThis.Global.GlobalCommun.accelZ);          

        count++;
        if (count > 1000)
        {
            // Example: 1001 samples over 2.0 seconds gives (int)500.5 = 500 samples per second.
            speedStr = $" ({(int)(count/(DateTime.Now - time).TotalSeconds)} vzorků/sec)" ;
            count = 0;
            time = DateTime.Now;
            MainThread.BeginInvokeOnMainThread(() => UpdateGUI(GuiDataConsts.EnGuiUpdatePart.HeaderBar));
        }
        // A redraw is queued for every reading, since this handler updates the UI only through the
        // main thread.
        MainThread.BeginInvokeOnMainThread(() => graphicsView.Invalidate());
    }

    /// <summary>
    /// Decodes one packet into four X/Y/Z samples and plots each one. Values start at byte 2, and
    /// each sample pair uses 9 bytes, so the packet must hold at least 20 bytes. Like
    /// OnDataToTask, it drops the packet while a finger is on the graph.
    /// </summary>
    private void OnDataBloc(byte[] paket)
    {
        if (dataStop) return;

        // Bytes 0 and 1 are skipped; values start at byte 2.
        byte pos = 2;

        // Layout A: the low 8 bits come from the first byte and bits 8–10 from the low 3 bits of
        // the next byte, whose bit 3 is the sign; shifting by 4 keeps at most 2047 << 4 = 32752,
        // which fits in a short.
        AppThis.Global.GlobalCommun.accelX = (short)(((paket[pos] | ((paket[pos + 1] & 7) << 8)) << 4));
        if ((paket[pos + 1] & 8) == 8) AppThis.Global.GlobalCommun.accelX *= -1;
        AppThis.Global.GlobalCommun.accelX /= 1000;

        pos++;
        // Layout B: bits 4–6 of the first byte (mask 112) become bits 8–10 and the next byte
        // supplies the low 8 bits, while bit 7 of the first byte is the sign.
        AppThis.Global.GlobalCommun.accelY = (short)(((((paket[pos] & 112) << 4) | paket[pos + 1]) << 4));
        if ((paket[pos] & 128) == 128) AppThis.Global.GlobalCommun.accelY *= -1;
        AppThis.Global.GlobalCommun.accelY /= 1000;

        // The first byte of a Y value is shared with the previous X, so each 3 bytes hold two
        // values and the step alternates 1, 2.
        pos += 2;
        AppThis.Global.GlobalCommun.accelZ = (short)(((paket[pos] | ((paket[pos + 1] & 7) << 8)) << 4));
        if ((paket[pos + 1] & 8) == 8) AppThis.Global.GlobalCommun.accelZ *= -1;
        AppThis.Global.GlobalCommun.accelZ /= 1000;

        pos++;

        ((GraphicsDrawable)graphicsView.Drawable).AddValue((float)AppThis.Global.GlobalCommun.accelX, (float)AppThis.Global.GlobalCommun.accelY,
            (float)AppThis.Global.GlobalCommun.accelZ);
        count++;

        // The second sample starts in the middle of a 3-byte group, so here X uses layout B and Y
        // uses layout A.
        AppThis.Global.GlobalCommun.accelX = (short)(((((paket[pos] & 112) << 4) | paket[pos + 1]) << 4));
        if ((paket[pos] & 128) == 128) AppThis.Global.GlobalCommun.accelX *= -1;
        AppThis.Global.GlobalCommun.accelX /= 1000;

        pos += 2;
        AppThis.Global.GlobalCommun.accelY = (short)(((paket[pos] | ((paket[pos + 1] & 7) << 8)) << 4));
        if ((paket[pos + 1] & 8) == 8) AppThis.Global.GlobalCommun.accelY *= -1;
        AppThis.Global.GlobalCommun.accelY /= 1000;

        pos++;
        AppThis.Global.GlobalCommun.accelZ = (short)(((((paket[pos] & 112) << 4) | paket[pos + 1]) << 4));
        if ((paket[pos] & 128) == 128) AppThis.Global.GlobalCommun.accelZ *= -1;
        AppThis.Global.GlobalCommun.accelZ /= 1000;

        pos += 2;

        ((GraphicsDrawable)graphicsView.Drawable).AddValue((float)AppThis.Global.GlobalCommun.accelX, (float)AppThis.Global.GlobalCommun.accelY,
            (float)AppThis.Global.GlobalCommun.accelZ);
        count++;

        AppThis.Global.GlobalCommun.accelX = (short)(((paket[pos] | ((paket[pos + 1] & 7) << 8)) << 4));
        if ((paket[pos + 1] & 8) == 8) AppThis.Global.GlobalCommun.accelX *= -1;
        AppThis.Global.GlobalCommun.accelX /= 1000;

        pos++;
        AppThis.Global.GlobalCommun.accelY = (short)(((((paket[pos] & 112) << 4) | paket[pos + 1]) << 4));
        if ((paket[pos] & 128) == 128) AppThis.Global.GlobalCommun.accelY *= -1;
        AppThis.Global.GlobalCommun.accelY /= 1000;

        pos += 2;
        AppThis.Global.GlobalCommun.accelZ = (short)(((paket[pos] | ((paket[pos + 1] & 7) << 8)) << 4));
        if ((paket[pos + 1] & 8) == 8) AppThis.Global.GlobalCommun.accelZ *= -1;
        AppThis.Global.GlobalCommun.accelZ /= 1000;

        pos++;

        ((GraphicsDrawable)graphicsView.Drawable).AddValue((float)AppThis.Global.GlobalCommun.accelX, (float)AppThis.Global.GlobalCommun.accelY,
            (float)AppThis.Global.GlobalCommun.accelZ);
        count++;

        AppThis.Global.GlobalCommun.accelX = (short)(((((paket[pos] & 112) << 4) | paket[pos + 1]) << 4));
        if ((paket[pos] & 128) == 128) AppThis.Global.GlobalCommun.accelX *= -1;
        AppThis.Global.GlobalCommun.accelX /= 1000;

        pos += 2;
        AppThis.Global.GlobalCommun.accelY = (short)(((paket[pos] | ((paket[pos + 1] & 7) << 8)) << 4));
        if ((paket[pos + 1] & 8) == 8) AppThis.Global.GlobalCommun.accelY *= -1;
        AppThis.Global.GlobalCommun.accelY /= 1000;

        pos++;
        AppThis.Global.GlobalCommun.accelZ = (short)(((((paket[pos] & 112) << 4) | paket[pos + 1]) << 4));
        if ((paket[pos] & 128) == 128) AppThis.Global.GlobalCommun.accelZ *= -1;
        AppThis.Global.GlobalCommun.accelZ /= 1000;

        pos += 2;

        ((GraphicsDrawable)graphicsView.Drawable).AddValue((float)AppThis.Global.GlobalCommun.accelX, (float)AppThis.Global.GlobalCommun.accelY,
            (float)AppThis.Global.GlobalCommun.accelZ);
        count++;
        // Checked once per packet, after four increments, so the reset happens when count is
        // between 1001 and 1004.
        if (count > 1000)
        {
            speedStr = $" ({(int)(count / (DateTime.Now - time).TotalSeconds)} vzorků/sec)";
            count = 0;
            time = DateTime.Now;
            MainThread.BeginInvokeOnMainThread(() => UpdateGUI(GuiDataConsts.EnGuiUpdatePart.HeaderBar));
        }
        // One redraw is queued per packet rather than one per sample.
        MainThread.BeginInvokeOnMainThread(() => graphicsView.Invalidate());
    }
}
