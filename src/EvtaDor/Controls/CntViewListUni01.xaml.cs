/*
 * Shows the items of a shared dataInOut object in a list and reports which one is tapped. Init
 * must run after dataInOut is assigned: it refreshes the data, rebinds the list and sets the
 * header. A tap highlights the tapped frame and stores a selection in dataInOut, then calls
 * OnChanged.
 */
using System.Diagnostics.CodeAnalysis;

namespace EvtaDor.Controls;

public partial class CntViewListUni01 : ContentView
{
	public DataInOutUni01 dataInOut;
    private Frame frameSelected;

    public CntViewListUni01()
	{
		InitializeComponent();
    }

    public string HeaderText
    {
        set
        {
            labelHeader.Text = value;
        }
    }

    public void Init()
    {
        dataInOut.UpDate();
        // Clearing first makes the list rebind even when Items returns the same collection
        // instance.
        lvItems.ItemsSource = null;
        lvItems.ItemsSource = dataInOut.Items;
        // Blank text leaves the current header unchanged.
        if (!string.IsNullOrWhiteSpace(dataInOut.Text))
        {
            HeaderText = dataInOut.Text;
        }
    }


    private void OnLabelTapped(object sender, EventArgs args)
    {
        if (dataInOut != null && dataInOut.ItemsToSelect != null)
        {
            // Resetting the previous frame keeps only one row highlighted.
            if (frameSelected != null) frameSelected.BackgroundColor = Colors.White;
            frameSelected = (Frame)sender;
            frameSelected.BackgroundColor = Colors.LightGreen;
            DataShowItemUni01 item = (DataShowItemUni01)((TappedEventArgs)args).Parameter;
            // The exact type comparison means subclasses or other collection types fall through to
            // storing item.Value.
            if (dataInOut.ItemsToSelect.GetType() == typeof(List<DataShowItemUni01>))
            {
                dataInOut.ItemSelected = item;
            }
            else if (dataInOut.ItemsToSelect.GetType() == typeof(System.Collections.ObjectModel.ObservableCollection<DataShowItemUni01>))
            {
                dataInOut.ItemSelected = item;
            }
            else
            {
                dataInOut.ItemSelected = item.Value;
            }
            if (dataInOut.OnChanged != null)
            {
                dataInOut.OnChanged.Invoke(dataInOut);
            }
        }
    }

}
