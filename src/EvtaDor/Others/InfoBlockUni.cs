/*
 * Each block becomes a vertical stack with a bold, centred header and one two-column grid per item
 * (name on the left, value on the right), wrapped in a black-bordered frame and added to the end
 * of the given stack. Only Link items get the blue underlined style and a tap handler.
 */
namespace EvtaDor.Others
{
	#region class InfoBlockUni =======================================================================================
	/// <summary>
	/// Shows information blocks: a frame per block with its header and one row per item; a Link
	/// value opens in the browser when its row is tapped.
	/// </summary>
	public class InfoBlockUni
	{
		/// <summary>
		/// add keeps what the stack already holds, otherwise it is cleared first.
		/// </summary>
		public static void ShowInfoBlock(bool add, StackLayout stack, InfoBlockUniData[] blocks)
		{
			if (!add) stack.Children.Clear();
			foreach (var block in blocks)
			{
				var slBlock = new StackLayout { Orientation = StackOrientation.Vertical };
				slBlock.Children.Add(new Label { Text = block.Header, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Center });
				foreach (var item in block.Items)
				{
					var row = new Grid { ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star)) };
					var lName = new Label { Text = item.Name, FontAttributes = FontAttributes.Bold };
					var lValue = new Label { Text = item.Value };
					// Center aligns the name to the right and the value to the left, so they meet
					// at the column split with a 5-unit gap on each side; Left keeps the default
					// start alignment.
					if (item.ShowType == InfoBlockUniItem.EnShowType.Center)
					{
						lName.HorizontalTextAlignment = TextAlignment.End;
						lValue.HorizontalTextAlignment = TextAlignment.Start;
						lName.Margin = lValue.Margin = new Thickness(5d, 0d);
					}
					Grid.SetColumn(lValue, 1);
					row.Children.Add(lName);
					row.Children.Add(lValue);
					if (item.ValueType == InfoBlockUniItem.EnValueType.Link)
					{
						lValue.TextColor = Colors.Blue;
						lValue.TextDecorations = TextDecorations.Underline;
						var tap = new TapGestureRecognizer();
						// The handler sits on the whole row, so tapping the name opens the link
						// too; each handler captures its own item.
						tap.Tapped += async (s, e) => await Browser.Default.OpenAsync(item.Value, BrowserLaunchMode.SystemPreferred);
						row.GestureRecognizers.Add(tap);
					}
					slBlock.Children.Add(row);
				}
				stack.Children.Add(new Frame { BorderColor = Colors.Black, Margin = new Thickness(5d), Padding = new Thickness(5d), BackgroundColor = Colors.Transparent, Content = slBlock });
			}
		}
	}

	public class InfoBlockUniData
	{
		public string Header { get; set; } = string.Empty;
		/// <summary>
		/// A block starts with no items and then shows only its header.
		/// </summary>
		public List<InfoBlockUniItem> Items { get; set; } = new();
	}

	public class InfoBlockUniItem
	{
		public enum EnShowType { Left, Center }
		public enum EnValueType { Text, Link }

		public string Name { get; set; } = string.Empty;
		/// <summary>
		/// Shown as the row's text; for a Link it is also the address passed to the browser.
		/// </summary>
		public string Value { get; set; } = string.Empty;
		public EnShowType ShowType { get; set; } = EnShowType.Left;
		public EnValueType ValueType { get; set; } = EnValueType.Text;
	}
	#endregion
}
