namespace EvtaDor.Setup
{
	/// <summary>
	/// A publisher's address for game data downloads.
	/// </summary>
	public class SetupUrlItem
	{
		public bool Enable { get; set; }
		public string Name { get; set; } = string.Empty;
		public string Url { get; set; } = string.Empty;
	}
}
