/*
 * Routes every cube-link call to classic Bluetooth or Bluetooth LE according to the static
 * ExtDevCmn, which must be set before any call; with None, Connect and the writes return
 * NotSupporetd and the rest do nothing. Connect runs the chosen transport's Init on every call and
 * connects only when it returns Ok. GetDevsForGui first hands the list an empty observable
 * collection and only then fills it, from the paired list (classic) or while an LE scan runs, so
 * that rows can appear one by one.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using EvtaDor.Commun.BlueToothCls;
using EvtaDor.Commun.BlueToothLe;
using EvtaDor.Controls;

namespace EvtaDor.Commun
{
	#region class CommunMain =========================================================================================
	/// <summary>
	/// One entry for the cube link: each call goes to classic Bluetooth or Bluetooth LE by
	/// ExtDevCmn, initialising that transport first.
	/// </summary>
	internal class CommunMain
	{
		public enum EnCmnType { None, BlueToothCls, BlueToothLe }

		public static EnCmnType ExtDevCmn { get; set; } = EnCmnType.None;

		public static async Task<(CommunConsts.EnDone done, string info)> Connect(CmnDevInfo cmnDevInfo)
		{
			switch (ExtDevCmn)
			{
				case EnCmnType.BlueToothCls:
					{
						var (done, info) = await BlueToothClsMain.Init();
						// A failed Init with no text of its own still gives a message, e.g. done
						// OsErr and info null give (OsErr, "Bluetooth: OsErr").
						if (done != CommunConsts.EnDone.Ok) return (done, info ?? "Bluetooth: " + done);
						return await BlueToothClsMain.Connect(cmnDevInfo);
					}
				case EnCmnType.BlueToothLe:
					{
						var (done, info) = await BlueToothLeMain.Init();
						if (done != CommunConsts.EnDone.Ok) return (done, info ?? "Bluetooth LE: " + done);
						try
						{
							return await BlueToothLeMain.Connect(cmnDevInfo);
						}
						catch (Exception e)
						{
							// A malformed address throws in the platform connect.
							return (CommunConsts.EnDone.Exception, "[Exp] " + e.Message);
						}
					}
			}
			// Reached only for None, giving e.g. "Communication: None".
			return (CommunConsts.EnDone.NotSupporetd, "Communication: " + ExtDevCmn);
		}

		public static void Disconnect()
		{
			if (ExtDevCmn == EnCmnType.BlueToothCls) BlueToothClsMain.Disconnect();
			// The LE disconnect is started but not awaited, so this returns at once and its
			// outcome is not observed here.
			if (ExtDevCmn == EnCmnType.BlueToothLe) _ = BlueToothLeMain.Disconnect();
		}

		public static async Task<CommunConsts.EnDone> WriteString(string data)
		{
			// LE has no string path, so LE and None both give NotSupporetd.
			if (ExtDevCmn == EnCmnType.BlueToothCls) return BlueToothClsMain.WriteString(data);
			return CommunConsts.EnDone.NotSupporetd;
		}

		public static async Task<CommunConsts.EnDone> WriteBytes(byte[] bytes, int from, int count, string servName, string charName)
		{
			// The classic link ignores servName and charName and sends count bytes starting at
			// index from.
			if (ExtDevCmn == EnCmnType.BlueToothCls) return BlueToothClsMain.WriteBytesFromCount(bytes, from, count);
			if (ExtDevCmn == EnCmnType.BlueToothLe) return await BlueToothLeMain.WriteBytes(servName, charName, bytes, from, count);
			return CommunConsts.EnDone.NotSupporetd;
		}

		public static async Task<CommunConsts.EnDone> WriteBytes(byte[] bytes, string servName, string charName)
		{
			return await WriteBytes(bytes, 0, bytes.Length, servName, charName);
		}

		/// <summary>
		/// Fills the list with the paired (classic) or scanned (LE) devices, rows appearing as the
		/// scan finds them; the tapped one goes to onSelected.
		/// </summary>
		public static async Task GetDevsForGui(CntViewListUni01 list, Action<CmnDevInfo> onSelected, BlueToothLeMain.DelFilterDevSearchToList filter, int timeOut)
		{
			var items = new ObservableCollection<DataShowItemUni01>();
			// A device without a name shows as "---"; the address is the row's Value, and the
			// device itself rides in Tag so OnChanged can hand it back.
			void AddDevice(CmnDevInfo dev) => items.Add(new DataShowItemUni01 { Name = dev.Name ?? "---", Description = "Adr: " + dev.Address, Value = dev.Address, Tag = dev });
			list.dataInOut = new DataInOutUni01
			{
				Text = "Zařízení",
				ItemsToSelect = items,
				OnChanged = (data) =>
				{
					// Only rows whose Tag holds a CmnDevInfo reach onSelected; a selected item
					// without one, such as a bare Cancel item, is ignored.
					if (data.ItemSelected is DataShowItemUni01 item && item.Tag is CmnDevInfo dev) onSelected(dev);
				}
			};
			list.Init();

			if (ExtDevCmn == EnCmnType.BlueToothCls)
			{
				// If Init fails the method returns quietly, leaving the list set up but empty.
				if ((await BlueToothClsMain.Init()).EnDone != CommunConsts.EnDone.Ok) return;
				var (done, err, devs) = await BlueToothClsMain.GetPairedDevices();
				// A null device list counts as empty.
				foreach (var dev in devs ?? new List<CmnDevInfo>()) AddDevice(dev);
			}
			if (ExtDevCmn == EnCmnType.BlueToothLe)
			{
				if ((await BlueToothLeMain.Init()).done != CommunConsts.EnDone.Ok) return;
				NotifyCollectionChangedEventHandler onFound = (s, e) =>
				{
					if (e.NewItems == null) return;
					// Each find is posted to the main thread because items feeds the shown list.
					foreach (CmnDevInfo dev in e.NewItems) MainThread.BeginInvokeOnMainThread(() => AddDevice(dev));
				};
				// The filter is set before the scan so it applies to this scan, and it stays set
				// after the method returns.
				BlueToothLeMain.OnFilterDevSearchToList = filter;
				BlueToothLeMain.bleDevInfosSearch.CollectionChanged += onFound;
				try
				{
					await BlueToothLeMain.Scan(timeOut);
				}
				finally
				{
					// Unhooking in finally means that even a scan that throws leaves no handler
					// behind to add later finds to this list.
					BlueToothLeMain.bleDevInfosSearch.CollectionChanged -= onFound;
				}
			}
		}
	}
	#endregion
}
