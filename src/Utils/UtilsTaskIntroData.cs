namespace Utils
	{
	/// <summary>
	/// A game package's intro: its file, picture, language, name, spoken text and variants.
	/// </summary>
	internal class UtilsTaskIntroData
		{
		public string? FileName { get; set; }
		public ImageSource? ImageSrc { get; set; }
		public string? Lang { get; set; }
		public string? Name { get; set; }
		public string? Speech { get; set; }
		public string[]? Types { get; set; }
		public string? TypeSelected { get; set; }
		}
	}
