namespace EvtaDor.Commun
{
	/// <summary>
	/// A device found or paired on some transport; PlatfSpecValue holds the platform's own object.
	/// </summary>
	public class CmnDevInfo
	{
		public virtual string Name { get; set; }
		public virtual string Address { get; set; }
		public virtual bool Bonded { get; set; }
		public bool Connected { get; set; }
		public object PlatfSpecValue { get; set; }
	}
}
