namespace EvtaDor.Resources
{
	#region class FontSizeUtils ======================================================================================
	/// <summary>
	/// Font sizes that the app's styles read as dynamic resources.
	/// </summary>
	public class FontSizeUtils
	{
		public enum EnumTextSize { Default }

		/// <summary>
		/// Resource key of the page-header font size (StyleAppLabelInfoHeader).
		/// </summary>
		public const string KeyLabelHeader = "FontSizeLabelHeader";

		private static readonly Dictionary<EnumTextSize, (double min, double max)> limits = new();

		/// <summary>
		/// The range the sizes of this kind are kept in.
		/// </summary>
		public static void SetParams(EnumTextSize kind, double min, double max) => limits[kind] = (min, max);

		public static void SetLabelHeaderPrms(double size)
		{
			if (Application.Current != null)
				Application.Current.Resources[KeyLabelHeader] = size;
		}
	}
	#endregion
}
