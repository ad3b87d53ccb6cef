using System.Collections;
using System.Collections.ObjectModel;

namespace EvtaDor.Controls;

/// <summary>
/// Data for a selection list: what to offer, the rows shown, what was picked and who to tell.
/// </summary>
public class DataInOutUni01
{
    public string Text { get; set; } = string.Empty;
    public object? ItemsToSelect { get; set; }
    public IEnumerable<DataShowItemUni01>? Items { get; set; }
    public object? ItemSelected { get; set; }
    public Action<DataInOutUni01>? OnChanged { get; set; }

    /// <summary>
    /// A DataShowItemUni01 list or collection is shown as it is (so rows added later appear); any
    /// other list gives one item per entry, its Value the entry.
    /// </summary>
    public void UpDate()
    {
        if (ItemsToSelect is IEnumerable<DataShowItemUni01> items)
            Items = items;
        else if (ItemsToSelect is IEnumerable entries && ItemsToSelect is not string)
            Items = new ObservableCollection<DataShowItemUni01>(entries.Cast<object>().Select(entry => new DataShowItemUni01 { Name = entry?.ToString() ?? string.Empty, Value = entry }));
        else
            Items = new ObservableCollection<DataShowItemUni01>();
    }
}
