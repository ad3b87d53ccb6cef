namespace EvtaDor.Setup
{
	/// <summary>
	/// The list of publishers' addresses and its text form for storing.
	/// </summary>
	public class SetupUrlsUtils
	{
		public List<SetupUrlItem> Urls { get; set; } = new();

		public void Add(bool enable, string name, string url) => Urls.Add(new SetupUrlItem { Enable = enable, Name = name, Url = url });

		public void Remove(SetupUrlItem item) => Urls.Remove(item);

		/// <summary>
		/// One line per address: enable, name and URL separated by tabs; the setter reads it back.
		/// </summary>
		public string UrlsAsString
		{
			get => string.Join("\n", Urls.Select(item => $"{item.Enable}\t{item.Name}\t{item.Url}"));
			set
			{
				Urls = new();
				foreach (var line in (value ?? string.Empty).Split('\n', StringSplitOptions.RemoveEmptyEntries))
				{
					var parts = line.Split('\t');
					if (parts.Length == 3 && bool.TryParse(parts[0], out bool enable)) Add(enable, parts[1], parts[2]);
				}
			}
		}
	}
}
