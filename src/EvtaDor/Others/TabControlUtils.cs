using System.Reflection;

namespace EvtaDor.Others
{
	#region class TabControlUtils ====================================================================================
	/// <summary>
	/// Tabs of a page: a header button per "CZ|EN" pair; its tap shows the page's view named
	/// ctlrTab + the English name and hides the other tabs' views.
	/// </summary>
	public class TabControlUtils
	{
		public string[] Headers { get; set; } = [];

		private readonly List<(Button header, VisualElement? view)> tabs = new();

		public void Init(Page page, StackLayout headerStack)
		{
			tabs.Clear();
			headerStack.Children.Clear();
			foreach (var pair in Headers)
			{
				var names = pair.Split('|');
				var field = page.GetType().GetField("ctlrTab" + names[^1], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				var view = field?.GetValue(page) as VisualElement;
				var header = new Button { Text = names[0], ClassId = names[^1], Margin = new Thickness(2d) };
				header.Clicked += (s, e) => Show((Button)s!);
				headerStack.Children.Add(header);
				tabs.Add((header, view));
			}
			if (tabs.Count > 0) Show(tabs[0].header);
		}

		private void Show(Button selected)
		{
			foreach (var (header, view) in tabs)
			{
				header.FontAttributes = header == selected ? FontAttributes.Bold : FontAttributes.None;
				header.BackgroundColor = header == selected ? Colors.LightGreen : Colors.LightGray;
				if (view != null) view.IsVisible = header == selected;
			}
		}
	}
	#endregion
}
