/*
 * Settings page whose controls bind to the shared setup data object. OnAppearing rebinds the page,
 * does one-time setup guarded by a flag, and shows the selected external device. OnDisappearing
 * saves the setup and resets task state. The other handlers change setup values: the device picked
 * in a pushed list page, the data URL list, data file actions, the window size, and a full clear
 * after confirmation.
 */
namespace GamesCube;
public partial class PageSettings : ContentPage
{
	/// <summary>
	/// Guards the one-time block in OnAppearing, so the speech, back image, tab setup and info
	/// blocks run only on the first appearance. The block sets it to false at its end.
	/// </summary>
	private bool first = true;
	private bool noSpeak = false;
	/// <summary>
	/// Six tab headers, each holding two labels separated by "|".
	/// </summary>
	private EvtaDor.Others.TabControlUtils tabs = new ()
	{
		Headers = ["Info|Info", "Obecné|Common", "Úlohy|Tasks", "Senzor|Sensor", "Data|Data", "Ostatní|Others"]
	};

	public PageSettings ()
	{
		InitializeComponent ();
	}

	protected override void OnAppearing ()
	{
		base.OnAppearing ();
		// Reassigned on every appearance, so the bindings follow whatever object GlobalSetup.Data
		// holds at that time.
		BindingContext = AppThis.Global.GlobalSetup.Data;
		// The Others section is shown only when the platform string equals the Windows value.
		fOthers.IsVisible = EvtaDor.XPlatform.PlatformUtils.SystemTypeAsString == EvtaDor.XPlatform.PlatformUtils.EnPlatformStr.Windows;
		lAppSizeSet.Text = AppThis.Global.GlobalSetup.Data.AppSize.ToString();

		// The call passes a null sender, so the handler returns without an alert; this runs no
		// check and shows nothing.
		ExtDevCmnOnValueChanged(null, null);
		if (first)
		{
			if (AppThis.Global.GlobalSetup.Data.SpeakApp)
			{
				// Waits 200 ms on the calling thread before speaking the page name.
				Thread.Sleep (200);
				EvtaDor.Others.TextToSpeech.Speech (AppThis.Global.GlobalLangs.GetItem ($"PageSettings")!);
			}

			ibBack.Source = ImageSource.FromFile ("app_back_en.png");
			tabs.Init (this, slTabHeaders);

			EvtaDor.Others.InfoBlockUni.ShowInfoBlock (true, slInfoBlocks, [AppThis.Global.GlobalConsts.infoBlockApp, AppThis.Global.GlobalConsts.infoBlockAuthors]);

			first = false;
		}

		lInfoHeader.Text = $"Nastavení ({EvtaDor.XPlatform.PlatformUtils.SystemTypeAsString})";
		// Example: name "Cube" with no address gives "Cube". No name with address "AA" gives "---
		// (Adr: AA)". If both are blank the value stays "---".
		pExtDevSelect.Value = "---";
		if (!string.IsNullOrWhiteSpace (AppThis.Global.GlobalSetup.Data.ExtDevNameSel) || !string.IsNullOrWhiteSpace (AppThis.Global.GlobalSetup.Data.ExtDevAdrSel))
		{
			pExtDevSelect.Value = (!string.IsNullOrWhiteSpace (AppThis.Global.GlobalSetup.Data.ExtDevNameSel) ? AppThis.Global.GlobalSetup.Data.ExtDevNameSel : "---") +
										(!string.IsNullOrWhiteSpace (AppThis.Global.GlobalSetup.Data.ExtDevAdrSel) ? $" (Adr: {AppThis.Global.GlobalSetup.Data.ExtDevAdrSel})" : ""); 
		}
	}

	protected override void OnDisappearing ()
	{
		base.OnDisappearing ();
		// The setup is saved first on every exit from the page. Then the task intro data is
		// cleared and the current task is set to null.
		AppThis.Global.GlobalSetup.Save ();
		Utils.UtilsTaskIntro.Clear ();
		AppThis.Tasks.TasksMain.task = null;
	}

	private async void LangOnValueChanged (object sender, EventArgs e)
	{
		await EvtaDor.Others.TextToSpeech.Init (AppThis.Global.GlobalSetup.Data.AppLang);
	}

	private void AppSetupInfoHeaderSizeOnValueChanged (object? sender, EventArgs e)
	{
		var s = (EvtaDor.Controls.CtrlInCVStepper)sender!;
		// Values of 10 or less are ignored. For example, 12 applies a header size of 12, while 10
		// changes nothing.
		if ((int)s.Value > 10)
			EvtaDor.Resources.FontSizeUtils.SetLabelHeaderPrms ((int)s.Value);
	}

	private async void ExtDevCmnOnValueChanged (object? sender, EventArgs? e)
	{
		// A null sender comes from the call in OnAppearing; the alert appears only for a real
		// picker change.
		if (sender is not null && ((EvtaDor.Controls.CtrlInCVPicker)sender).Value != null)
			await DisplayAlert ("Změna komunikace", "Po změně typu komunikace je lepší vrátit se na hlavní stránku (pro uložení nastavení), aplikaci ukončit a opět spustit!", "Ano");
	}

	private async void ExtDevProtOnValueChanged (object sender, EventArgs e)
	{
		// Same pattern as ExtDevCmnOnValueChanged, here for a change of device type.
		if (sender is not null && ((EvtaDor.Controls.CtrlInCVPicker)sender).Value != null)
			await DisplayAlert ("Změna typu zařízení", "Po změně typu zařízení je potřeba se vrátit na hlavní stránku (pro uložení nastavení), aplikaci ukončit a opět spustit!", "Ano");
	}

	private async void ExtDevSelectOnValueChanged (object? sender, EventArgs e)
	{
		var pageListToSelect = new EvtaDor.Controls.PageListToSelectHor ();
		// The list page reports actions as strings. "Action" marks the page busy and fills
		// CntViewList with found devices; picking one writes its name and address into setup.
		// OnAppearing shows that choice when this page returns. "Back" pops the page, and "Stop"
		// stops the Bluetooth LE scan.
		pageListToSelect.OnPageControlAction = async (action) =>
		{
			switch (action)
			{ 
				case "Action":
					pageListToSelect.Busy = true;
					await EvtaDor.Commun.CommunMain.GetDevsForGui (pageListToSelect.CntViewList, (EvtaDor.Commun.CmnDevInfo item) =>
					{
						AppThis.Global.GlobalSetup.Data.ExtDevNameSel = item.Name;
						AppThis.Global.GlobalSetup.Data.ExtDevAdrSel = item.Address;
					}, null, 0);
					pageListToSelect.Busy = false;
					break;

				case "Back":
					await Application.Current!.MainPage!.Navigation.PopAsync ();
					break;
				case "Stop":
					EvtaDor.Commun.BlueToothLe.BlueToothLeMain.ScanStop ();
					break;
			}
		};
		await Application.Current!.MainPage!.Navigation.PushAsync (pageListToSelect);
	}

	private async void NfcWriteAppOnClicked (object sender, EventArgs e)
	{
		// An empty or whitespace text, or exactly "-----", shows a toast and stops the handler.
		if (eNfcAppPrms.Text == "-----" || string.IsNullOrWhiteSpace (eNfcAppPrms.Text))
		{
			await CommunityToolkit.Maui.Alerts.Toast.Make ("Musí být zadán platný text pro zápis!", CommunityToolkit.Maui.Core.ToastDuration.Long, 14.0).Show ();
			return;
		}

		bool ok = false;

		await CommunityToolkit.Maui.Alerts.Toast.Make ($"Zápis na tag byl: {(ok ? "Úspěšný" : "Neúspěšný")}!", CommunityToolkit.Maui.Core.ToastDuration.Long, 14.0).Show ();
	}

	private async void NfcTaskSelectOnClicked (object sender, EventArgs e)
	{
		// The static dataInOut must be set before the page is created. OnChanged sets itself to
		// null after its first call, so later selections do not overwrite the entry.
		EvtaDor.Controls.CtrlInCPSelectItem.dataInOut = new()
		{
			Text = "Dostupné názvy her (v aplikaci)",
			ItemsToSelect = Utils.UtilsTaskIntro.TaskNames!,
			OnChanged = (data) =>
			{
				if (data.ItemSelected != null)
				   eNfcAppPrms.Text = (string)data.ItemSelected;
				data.OnChanged = null;
			}
		};
		var page = new EvtaDor.Controls.CtrlInCPSelectItem ();
		await Application.Current!.MainPage!.Navigation.PushModalAsync (page);
	}

	private async void AppSizeSetOnClicked (object sender, EventArgs e)
	{
		noSpeak = true;
		// The callback stores the chosen size both in setup data and in Preferences under
		// "AppSize" as a string.
		await EvtaDor.XPlatform.PlatformWinUtils.AppSizeSelect ((EvtaDor.XPlatform.PlatformWinUtils.EnAppSize enAppSize) =>
		{
			AppThis.Global.GlobalSetup.Data.AppSize = enAppSize;
			Microsoft.Maui.Storage.Preferences.Default.Set ("AppSize", AppThis.Global.GlobalSetup.Data.AppSize.ToString ());
		}, true);
	}

	private async void DataActionOnClicked (object sender, EventArgs e)
	{
		// The button's ClassId must match an EnAction name; Enum.Parse throws if it does not.
		var action = Enum.Parse<Utils.UtilsFilesWork.EnAction> (((Button)sender).ClassId);
		await Utils.UtilsFilesWork.Main (action, null,
			action == Utils.UtilsFilesWork.EnAction.Download ? AppThis.Global.GlobalSetup.Data.AppDataUrls.Urls.Where (item => item.Enable).ToArray () : null,
			Path.Combine (AppThis.Global.GlobalConsts.dirAppName, AppThis.Global.GlobalConsts.subDirTasks, "VERX"), Path.Combine (AppThis.Global.GlobalStatic.dirAppDataBase, AppThis.Global.GlobalConsts.subDirTasks),
			Utils.UtilsFilesWork.EnSelectType.Many, !AppThis.Global.GlobalSetup.Data.AppLangOnlyData ? null: AppThis.Global.GlobalSetup.Data.AppLang.ToString (),
		AppThis.Global.GlobalConsts.defaultFiles, null);
	}

	private void WebAdrActionOnClicked (object sender, EventArgs e)
	{
		var b = (Button)sender;

		switch (b.ClassId)
		{ 
			case "Add":
				AppThis.Global.GlobalSetup.Data.AppDataUrls.Add (false, "---", "-----");
				// ItemsSource is cleared and then set to the same collection again, which makes
				// the list show the added item.
				lvUrls.ItemsSource = null;
				lvUrls.ItemsSource = AppThis.Global.GlobalSetup.Data.AppDataUrls.Urls;
				break;
			case "Del":
				// The Del button carries its URL item in CommandParameter.
				var item = (EvtaDor.Setup.SetupUrlItem)b.CommandParameter; 
				AppThis.Global.GlobalSetup.Data.AppDataUrls.Remove (item);
				lvUrls.ItemsSource = null;
				lvUrls.ItemsSource = AppThis.Global.GlobalSetup.Data.AppDataUrls.Urls;
				break;
		}
	}
	
	private async void AppSetupClearAllOnClicked (object sender, EventArgs e)
	{
		// Answering "Ne" returns without clearing anything.
		if (!await Application.Current!.MainPage!.DisplayAlert ("!!! Vymazání nastavení !!!", "Vymazat všechna nastavení aplikace (mimo dat)?", "Ano", "Ne"))
			return;
		AppThis.Global.GlobalSetup.Clear ();

		await DisplayAlert ("!!! Vymazání nastavení !!!", "Nyní je potřeba aplikaci ukončit a opět spustit!", "Ano");
	}

	private async void BackOnClicked (object sender, EventArgs e)
	{
		// Leaving through this button triggers OnDisappearing, which saves the setup.
		await Application.Current!.MainPage!.Navigation.PopAsync ();
	}


}
