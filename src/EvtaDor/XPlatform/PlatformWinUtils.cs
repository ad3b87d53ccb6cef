using EvtaDor.Controls;

namespace EvtaDor.XPlatform
{
	/// <summary>
	/// Window sizes of the desktop app.
	/// </summary>
	public class PlatformWinUtils
	{
		public enum EnAppSize { Default, W800H600, W1024H768, W1280H800, W1600H900 }

		/// <summary>
		/// Offers the sizes; the pick goes to onSelected and, with apply, sizes the window.
		/// </summary>
		public static async Task AppSizeSelect(Action<EnAppSize> onSelected, bool apply)
		{
			CtrlInCPSelectItem.dataInOut = new DataInOutUni01
			{
				Text = "Velikost aplikace",
				ItemsToSelect = Enum.GetValues<EnAppSize>(),
				OnChanged = (data) =>
				{
					if (data.ItemSelected is not EnAppSize size) return;
					onSelected(size);
					if (apply && Application.Current?.Windows.Count > 0) ApplySize(Application.Current.Windows[0], size);
				}
			};
			await Application.Current!.MainPage!.Navigation.PushModalAsync(new CtrlInCPSelectItem());
		}

		/// <summary>
		/// Sizes the window; Default leaves it as the system makes it.
		/// </summary>
		public static void ApplySize(Window window, EnAppSize size)
		{
			if (size == EnAppSize.Default) return;
			var wh = size.ToString()[1..].Split('H');
			window.Width = double.Parse(wh[0]);
			window.Height = double.Parse(wh[1]);
		}
	}
}
