using AppThis.Global;

namespace EvtaDor.AppUtils
{
	#region class AppDataConsts ======================================================================================
	/// <summary>
	/// Application-wide state: the start phase of the app and the state of the cube link.
	/// </summary>
	internal class AppDataConsts
	{
		public enum EnAppInitState { Start, Intro, Run }

		public static EnAppInitState AppInitState { get; set; } = EnAppInitState.Start;

		public enum EnState { None, Connecting, Running, DisConnecting }

		public static EnState State { get; set; } = EnState.None;

		/// <summary>
		/// The link state as text in the app language.
		/// </summary>
		public static string StateStr => State switch
		{
			EnState.Connecting => GlobalLangs.GetItem("StateConnectTryIn"),
			EnState.Running => GlobalLangs.GetItem("StateRunning"),
			EnState.DisConnecting => GlobalLangs.GetItem("StateConnectTryOut"),
			_ => GlobalLangs.GetItem("StateConnectNo"),
		};
	}
	#endregion

	#region class GuiDataConsts ======================================================================================
	internal class GuiDataConsts
	{
		[Flags]
		public enum EnGuiUpdatePart
		{
			HeaderBar = 1,
			AppControls = 2,
			All = HeaderBar | AppControls,
		}
	}
	#endregion
}
