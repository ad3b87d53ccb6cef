namespace EvtaDor.XPlatform
{
	public class PlatformUtils
	{
		/// <summary>
		/// Platform names as DeviceInfo gives them.
		/// </summary>
		public static class EnPlatformStr
		{
			public const string Windows = "WinUI";
		}

		public static string SystemTypeAsString => DeviceInfo.Current.Platform.ToString();

		/// <summary>
		/// Opens the folder in the system's file explorer.
		/// </summary>
		public static void ShowFileExplorerOnDir(string dir)
		{
			_ = Launcher.Default.OpenAsync(new Uri(Path.GetFullPath(dir)));
		}
	}
}
