namespace EvtaDor.Attributes
{
	/// <summary>
	/// Display name and detail text of an enum member, shown in selection lists.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class DescriptionAttribute : Attribute
	{
		public string Name { get; set; } = string.Empty;
		public string Description { get; set; } = string.Empty;
	}
}
