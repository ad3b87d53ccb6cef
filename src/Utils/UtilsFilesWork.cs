/*
 * Shows pick lists over a local data folder and then carries out the chosen action: selecting an
 * entry, downloading files that remote publishers list, removing entries, copying files bundled in
 * the app package, or packing and unpacking ZIP archives. Main picks the action. Each action
 * builds DataShowItemUni01 entries, mostly through CreateItemsToSelection, and stores them with an
 * OnChanged callback in the static CtrlInCPSelectItem.dataInOut slot. It then creates and pushes a
 * new CtrlInCPSelectItem modally and returns straight away. The real work happens later in the
 * callback, which clears itself first and reports through the optional DelDone.
 */
using EvtaDor.Controls;
using EvtaDor.Others;
using EvtaDor.Setup;
using EvtaDor.XPlatform;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using static Utils.UtilsFiles01;
using IOPath = System.IO.Path;

namespace Utils
	{
//----------

internal class UtilsFilesWork
	{
	//=======
	// WEB split

	static private string downloadTasksVer = "ver1";
	/// <summary>
	/// Name of the list file fetched from each publisher, where each line is one file name offered
	/// for download.
	/// </summary>
	static private string downloadTasksInfoFile = "files-to-download-v1.txt";

	/// <summary>
	/// Main's switch has no case for None, so None returns OK without doing anything.
	/// </summary>
	public enum EnAction { None, Select, Download, Remove, Default, ZipOut, ZipIn, Location }
	public enum EnSelectType { Single, Many }
	/// <summary>
	/// The values act as bit flags, with All equal to Dirs plus Files, so GetAllDirsAndFiles tests
	/// each bit with HasFlag.
	/// </summary>
	public enum EnTargetType { Dirs = 1, Files = 2, All = 3 }
	/// <summary>
	/// EnDoneSelect reaches DelDone once the user has chosen, while EnDoneShow is returned at once
	/// and only says whether a list was shown.
	/// </summary>
	public enum EnDoneSelect { Cancel, OK, Failed }
	public enum EnDoneShow { OK, NoItems, Failed }

	/// <summary>
	/// Marks entries that already exist in the local folder.
	/// </summary>
	static private Microsoft.Maui.Graphics.Color colorLocal = Microsoft.Maui.Graphics.Colors.LightGreen;

	static private Microsoft.Maui.Graphics.Color colorWebFile = Microsoft.Maui.Graphics.Colors.LightBlue;
	/// <summary>
	/// Used for the bulk download entries added once per publisher.
	/// </summary>
	static private Microsoft.Maui.Graphics.Color colorWebAll = Microsoft.Maui.Graphics.Color.FromRgb(180, 180, 255);

	static private Microsoft.Maui.Graphics.Color colorDefFile = Microsoft.Maui.Graphics.Color.FromRgb(255, 255, 180);
	static private Microsoft.Maui.Graphics.Color colorDefAll = Microsoft.Maui.Graphics.Color.FromRgb(255, 255, 100);

	/// <summary>
	/// Used for the single entry that empties the whole local folder.
	/// </summary>
	static private Microsoft.Maui.Graphics.Color colorDelAll = Microsoft.Maui.Graphics.Color.FromRgb(255, 180, 180);

	/// <summary>
	/// The obj argument carries the chosen name after a select or a single default copy, and is
	/// null otherwise.
	/// </summary>
	public delegate void DelDone(EnDoneSelect done, object obj = null);

	//-------
	//=======
	// Main

	static public async Task<EnDoneShow> Main(
		EnAction action, string header, SetupUrlItem[] urls, string webDir, string dataDir, EnSelectType select = EnSelectType.Many,
		string lang = null, DefaultItem[] defaultFiles = null,
		DelDone delDone = null)
		{
		// Example: "tasks/VERX" becomes "tasks/ver1". Replace runs for every action, so webDir
		// must not be null even when the action does not use it.
		webDir = webDir.Replace("VERX", downloadTasksVer);
		var done = EnDoneShow.OK;
		switch (action)
			{
			case EnAction.Select:
				done = await SelectFromLocal(header, dataDir, select, lang, delDone);
				break;
			case EnAction.Download:
				done = await DownloadToLocal(header, urls, webDir, dataDir, select, lang, delDone);
				break;
			case EnAction.Remove:
				done = await RemoveFromLocal(header, dataDir, lang);
				break;
			case EnAction.Default:
				done = await DefaultFromLocal(header, defaultFiles, dataDir, lang, delDone);
				break;
			case EnAction.ZipOut:
				done = await ZipOutInFromLocal(header, dataDir, false, lang);
				break;
			case EnAction.ZipIn:
				done = await ZipOutInFromLocal(header, dataDir, true, lang);
				break;
			// Location only opens the folder and returns OK without waiting.
			case EnAction.Location:
				PlatformUtils.ShowFileExplorerOnDir(dataDir);
				break;
			}
		return done;
		}

	//-----------
	//+++++++++++
	//===========
	// ... to local

	static public async Task<EnDoneShow> SelectFromLocal(string header, string localDir, EnSelectType select, string lang, DelDone delDone)
		{
		// Returns null when the folder is missing or unreadable, as well as when it is empty.
		string[] names = GetAllDirsAndFiles(localDir);
		if (names == null || names.Length == 0)
			{
			await Application.Current.MainPage.DisplayAlert($"Výběr!", $"Nejsou žádné položky na výběr!", "OK");
			return EnDoneShow.NoItems;
			}

		// Names that FileNameToNiceText maps to null are dropped, so the list can be empty even
		// though the names were not, which the next check catches.
		var itemsToSelect = CreateItemsToSelection(names, lang);
		// All is used here as a for-each, and the lambda returns true so every item is visited.
		itemsToSelect.All((item) => { item.Background = colorLocal; return true; });
		if (itemsToSelect.Count == 0)
			{
			return EnDoneShow.NoItems;
			}
		CtrlInCPSelectItem.dataInOut = new DataInOutUni01()
			{
			Text = $"Výběr aktivních dat / souboru" + (header == null ? "" : " - " + header),
			ItemsToSelect = itemsToSelect,
			OnChanged = async delegate (DataInOutUni01 data) {
				// A null selection is reported as Failed and the Cancel item as Cancel. Any other
				// item is reported as OK together with its Value, which is the bare file or folder
				// name.
				if (data.ItemSelected != null && ((DataShowItemUni01)data.ItemSelected).ItemType != DataShowItemUni01.EnItemType.Cancel)
					{
					if (delDone != null) delDone(EnDoneSelect.OK, (string)((DataShowItemUni01)data.ItemSelected).Value);
					}
				else
					{
					if (delDone != null) delDone(data.ItemSelected == null ? EnDoneSelect.Failed : EnDoneSelect.Cancel, null);
					}
				// Clearing the handler makes this callback act on only one selection.
				data.OnChanged = null;
				return;
				}
			};
		var ctrl = new CtrlInCPSelectItem();
		await Application.Current.MainPage.Navigation.PushModalAsync(ctrl);
		// OK means only that the list was shown, and the choice arrives later through delDone.
		return EnDoneShow.OK;
		}

	static public async Task<EnDoneShow> DownloadToLocal(
		string header, SetupUrlItem[] urls, string sourceUrl, string targetLocalDir, EnSelectType select, string lang,
		DelDone delDone)
		{
		if (urls == null || urls.Length == 0)
			{
			return EnDoneShow.NoItems;
			}

		try
			{
			string text = null;

			var items = new List<DataShowItemUni01>();
			foreach (var url01 in urls)
				{
				// Adds a separator between publisher groups, never as the first item and never two
				// in a row.
				if (items.Count > 0 && items[items.Count - 1].ItemType != DataShowItemUni01.EnItemType.Separator)
					{
					items.Add(new DataShowItemUni01() { ItemType = DataShowItemUni01.EnItemType.Separator } );
					}
				items.Add(new DataShowItemUni01()
					{
					Name = $"----- Vydavatel:  {url01.Name} -----",
					Description = $"WWW:  {url01.Url}",
					ItemType = DataShowItemUni01.EnItemType.Info,
					Background = Microsoft.Maui.Graphics.Colors.Transparent
					});
				try
					{
					using (var wc = new WebClient())
						{
						// Bypasses caches so that the newest list is always read.
						wc.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
						// The list address joins the publisher Url, the version-substituted web
						// folder and the list file name. DownloadString blocks until the whole
						// text has arrived. Any failure leaves text null, which marks the
						// publisher as invalid below.
						text = wc.DownloadString(IOPath.Combine(url01.Url, sourceUrl, downloadTasksInfoFile));
						}
					}
				catch (Exception)
					{
					text = null;
					}
				if (text != null)
					{
					// Splits on LF and trims spaces and CR, so CRLF lists work as well. Example:
					// "a.zip\r" becomes "a.zip".
					var itemsToSelect = CreateItemsToSelection(text.Split('\n').Select((item) =>{ return item.Trim(new[] { ' ', '\n', '\r' }); }).ToArray(), lang);
					// sb1 collects every name and sb2 only the missing ones, each joined with '|'.
					// Example: a.zip is present and b.zip is missing, so sb1 is "a.zip|b.zip" and
					// sb2 is "b.zip".
					var sb1 = new StringBuilder();
					var sb2 = new StringBuilder();
					foreach (var item in itemsToSelect)
						{
						// Tag keeps the publisher so the callback knows which base URL to download
						// from.
						item.Tag = url01;
						items.Add(item);
						// Info items are left out of the existence check and out of both bulk
						// lists.
						if (item.ItemType != DataShowItemUni01.EnItemType.Info)
							{
							var exist = File.Exists(IOPath.Combine(targetLocalDir, (string)item.Value));
							if (exist)
								{
								item.Background = colorLocal;

								item.Description += " (již staženo)";
								}
							else
								{
								item.Background = colorWebFile;
								
								if (sb2.Length > 0)
									{
									sb2.Append("|");
									}
								sb2.Append((string)item.Value);
								}
							if (sb1.Length > 0)
								{
								sb1.Append("|");
								}
							sb1.Append((string)item.Value);
							}
						}

					// The bulk entries exist only in Many mode. Single mode offers per-file items
					// only.
					if (select == EnSelectType.Many)
						{
						if (sb2.Length > 0)
							{
							items.Add(new DataShowItemUni01()
								{
								Name = $"[Stáhnout pouze ještě nestažená data / soubory tohoto vydavatele]",
								Value = sb2.ToString(),
								Background = colorWebAll,
								ItemType = DataShowItemUni01.EnItemType.All,
								Tag = url01
								});
							}
						if (sb1.Length > 0)
							{
							items.Add(new DataShowItemUni01()
								{
								Name = $"[Stáhnout všechny (i již stažená) data / soubory tohoto vydavatele]",
								Value = sb1.ToString(),
								Background = colorWebAll,
								ItemType = DataShowItemUni01.EnItemType.All,
								Tag = url01
								});
							}
						}
					}
				else
					{
					// A publisher whose list could not be fetched gets a warning line instead of
					// files.
					items.Add(new DataShowItemUni01()
						{
						Name = $"!!! Adresa tohoto vydavatele není platná !!!",
						ItemType = DataShowItemUni01.EnItemType.Info,
						});
					}
				}

			CtrlInCPSelectItem.dataInOut = new DataInOutUni01()
				{
				Text = $"Data / soubory pro stažení z WWW" + (header == null ? "" : " - " + header),
				ItemsToSelect = items,
				OnChanged = async delegate (DataInOutUni01 data) {
					// Cleared first so the callback acts only once, even if a download later
					// throws.
					data.OnChanged = null;
					if (((DataShowItemUni01)data.ItemSelected).ItemType == DataShowItemUni01.EnItemType.Cancel)
						{
						if (delDone != null) delDone(EnDoneSelect.Cancel);
						return;
						}
					if (((DataShowItemUni01)data.ItemSelected).ItemType == DataShowItemUni01.EnItemType.All)
						{
						var item01 = (DataShowItemUni01)data.ItemSelected;
						// Turns the '|'-joined names built above back into single file names.
						string[] values = ((string)item01.Value).Split("|");
						int count = 0;
						foreach (var value in values)
							{
							// Each name must resolve inside targetLocalDir before anything is
							// fetched. The || short-circuits, so a name that fails the check is
							// never downloaded. Every failure gets its own alert, and only
							// successes are counted.
							if (!IsPathInsideDir(targetLocalDir, value) || !DataFromWeb.DownLoadFileFromWWW(IOPath.Combine(((SetupUrlItem)item01.Tag).Url, sourceUrl), value, targetLocalDir, value))
								{
								await Application.Current.MainPage.DisplayAlert($"Stažení dat / souborů", $"Nepovedlo se stáhnout data / soubor '{value}'!", "OK");
								}
							else
								{
								count++;
								}
							}
						await Application.Current.MainPage.DisplayAlert($"Stažení data / souborů", $"Počet skutečně stažených dat / souborů: {count}", "OK");
						// Reports OK when at least one file arrived, even if others failed.
						if (delDone != null) delDone(count > 0 ? EnDoneSelect.OK : EnDoneSelect.Failed);
						}
					else
						{
						if (data.ItemSelected != null)
							{
							var item01 = (DataShowItemUni01)data.ItemSelected;
							// The single download uses the same path check as the bulk one, and a
							// failed check counts as a failed download.
							var done = IsPathInsideDir(targetLocalDir, (string)item01.Value) && DataFromWeb.DownLoadFileFromWWW(IOPath.Combine(((SetupUrlItem)item01.Tag).Url, sourceUrl), (string)item01.Value, targetLocalDir, (string)item01.Value);
							await Application.Current.MainPage.DisplayAlert($"Stažení dat / souboru", $"Data / soubor '{(string)item01.Value}' se {(done ? "":"ne")}povedlo stáhnout!", "OK");
							if (delDone != null) delDone(done ? EnDoneSelect.OK : EnDoneSelect.Failed);
							}
						}
					}
				};
			var ctrl = new CtrlInCPSelectItem();
			await Application.Current.MainPage.Navigation.PushModalAsync(ctrl);
			// Returned before any download starts, since downloads run only in the callback.
			return EnDoneShow.OK;
			}
		catch (Exception ex)
			{
			// Covers errors while building the list, shown with the full exception text.
			await Application.Current.MainPage.DisplayAlert($"!!! Exception !!!", $"Chyba při stahování dat / souborů!\n{ex}", "OK");
			return EnDoneShow.Failed;
			}
		}

	//-----------
	//+++++++++++
	//===========
	// from local

	static public async Task<EnDoneShow> RemoveFromLocal(string header, string localDir, string lang)
		{
		// GetAllDirsAndFiles returns null for an empty or unreadable folder, and
		// CreateItemsToSelection then also returns null.
		var items1 = GetAllDirsAndFiles(localDir);
		var items = CreateItemsToSelection(items1, lang);

		// A non-null but empty list still shows the dialog, holding only the remove-all entry.
		if (items == null)
			{
			await Application.Current.MainPage.DisplayAlert($"!!! Odstranění (všech) dat / souborů !!!", "Nejsou žádná data / soubory na odstranění!", "Ano");
			return EnDoneShow.NoItems;
			}

		items.All((item) => { item.Background = colorLocal; return true; });
		items.Add(new DataShowItemUni01()
			{
			Name = $"[Odstranit všechna data / soubory]",
			Background = colorDelAll,
			ItemType = DataShowItemUni01.EnItemType.All
			});

		CtrlInCPSelectItem.dataInOut = new DataInOutUni01()
			{
			Text = $"Odstranění dat / souborů" + (header == null ? "" : " - " + header),
			ItemsToSelect = items,
			OnChanged = async delegate (DataInOutUni01 data) {
				data.OnChanged = null;
				// Cancel just closes, because this action has no DelDone to report to.
				if (((DataShowItemUni01)data.ItemSelected).ItemType == DataShowItemUni01.EnItemType.Cancel)
					{
					return;
					}
				if (((DataShowItemUni01)data.ItemSelected).ItemType == DataShowItemUni01.EnItemType.All)
					{
					if (await Application.Current.MainPage.DisplayAlert($"!!! Odstranění všech dat / souborů !!!", $"Skutečně odstranit všechny data / soubory?", "Ano", "Ne"))
						{
						// Deletes the folder recursively and then recreates it empty, so later
						// actions still find the folder.
						Directory.Delete(localDir, true);
						Directory.CreateDirectory(localDir);
						}
					}
				else
					{
					if (data.ItemSelected != null)
						{
						if (await Application.Current.MainPage.DisplayAlert($"!!! Odstranění dat / souborů !!!", $"Skutečně odstranit data / soubor '{((DataShowItemUni01)data.ItemSelected).Name}'", "Ano", "Ne"))
							{
							var nameFull = IOPath.Combine(localDir, (string)((DataShowItemUni01)data.ItemSelected).Value);
							// A folder is removed with its contents, any other entry as a file.
							if (Directory.Exists(nameFull))
								{
								Directory.Delete(nameFull, true);
								}
							if (File.Exists(nameFull))
								{
								File.Delete(nameFull);
								}
							}
						}
					}
				}
			};
		var ctrl = new CtrlInCPSelectItem();
		await Application.Current.MainPage.Navigation.PushModalAsync(ctrl);
		return EnDoneShow.OK;

		}

	static public async Task<EnDoneShow> ZipOutInFromLocal(string header, string localDir, bool zipIn, string lang)
		{
		// Unpacking lists files, meaning the archives, while packing lists folders.
		var items1 = GetAllDirsAndFiles(localDir, !zipIn ? EnTargetType.Files : EnTargetType.Dirs);
		var items = CreateItemsToSelection(items1, lang);

		if (items == null)
			{
			await Application.Current.MainPage.DisplayAlert($"!!! " + (!zipIn ? "Zip-Out souborů" : "Zip-In adresářů") + " !!!", "Nejsou žádné " + (!zipIn ? "soubory pro Zip-Out" : "adresáře pro Zip-In"), "Ano");
			return EnDoneShow.NoItems;
			}

		items.All((item) => { item.Background = colorLocal; return true; });

		CtrlInCPSelectItem.dataInOut = new DataInOutUni01()
			{
			Text = (!zipIn ? "Zip-Out souborů (rozbalení)" : "Zip-In adresářů (zabalení)") + (header == null ? "" : " - " + header),
			ItemsToSelect = items,
			OnChanged = async delegate (DataInOutUni01 data) {
				data.OnChanged = null;
				if (((DataShowItemUni01)data.ItemSelected).ItemType == DataShowItemUni01.EnItemType.Cancel)
					{
					return;
					}
				try
					{
					if (!zipIn)
						{
						// Archives are unpacked straight into the data folder; the call throws if
						// any entry already exists there, which is reported below.
						System.IO.Compression.ZipFile.ExtractToDirectory(
							IOPath.Combine(localDir, (string)((DataShowItemUni01)data.ItemSelected).Value),
							IOPath.Combine(localDir));
						}
					else
						{
						// includeBaseDirectory is true, so the archive holds the folder itself as
						// its top entry. The archive is written beside the folder: "Set1" gives
						// "Set1.zip". The call throws if that archive already exists.
						System.IO.Compression.ZipFile.CreateFromDirectory(
							IOPath.Combine(localDir, (string)((DataShowItemUni01)data.ItemSelected).Value),
							IOPath.Combine(localDir, (string)((DataShowItemUni01)data.ItemSelected).Value) + ".zip",
							System.IO.Compression.CompressionLevel.Optimal,
							true);
						}
					}
				catch (Exception ex)
					{
					// Only the exception message is shown here, not the whole exception.
					await Application.Current.MainPage.DisplayAlert($"!!! Exception !!!", (!zipIn ? "Chyba při rozbalení dat / souborů!" : "Chyba při zabalení dat / souborů!") + $"\n{ex.Message}", "OK");
					}
				}
			};
		var ctrl = new CtrlInCPSelectItem();
		await Application.Current.MainPage.Navigation.PushModalAsync(ctrl);
		return EnDoneShow.OK;
		}

	static public async Task<EnDoneShow> DefaultFromLocal(string header, DefaultItem[] defaultFiles, string localDir, string lang, DelDone delDone = null)
		{
		// Only null is refused. An empty array still shows the two bulk entries.
		if (defaultFiles == null)
			{
			return EnDoneShow.NoItems;
			}

		var items = new List<DataShowItemUni01>();
		foreach (var defaultFile in defaultFiles)
			{
			// A name that yields no item is not shown, but the file still takes part in the bulk
			// copies, which loop over defaultFiles.
			var item = CreateItemToSelection(defaultFile.Name, lang);
			var exist = File.Exists(IOPath.Combine(localDir, defaultFile.Name));
			// Records whether the file existed when the list was built. The bulk "only unused"
			// choice reads this later, not the current state.
			defaultFile.Tag = exist;
			if (item != null)
				{
				// The item keeps the package folder so a single copy knows where to read from.
				item.Tag = defaultFile.Dir;
				item.Background = exist ? colorLocal : colorDefFile;
				item.ItemType = DataShowItemUni01.EnItemType.Item;
				if (exist)
					{
					item.Description += " (již použito)";
					}
				items.Add(item);
				}
			}

		// Value false copies only files missing at list time, and Value true copies all of them,
		// as tested in the callback.
		items.Add(new DataShowItemUni01()
			{
			Name = $"[Použít pouze ještě nepoužitá výchozí data]",
			Background = colorDefAll,
			Value = false,
			ItemType = DataShowItemUni01.EnItemType.All
			});
		items.Add(new DataShowItemUni01()
			{
			Name = $"[Použít všechna (i jíž použitá) výchozí data]",
			Background = colorDefAll,
			Value = true,
			ItemType = DataShowItemUni01.EnItemType.All
			});

		CtrlInCPSelectItem.dataInOut = new DataInOutUni01()
			{
			Text = $"Vychozí data / soubory (obsažená v aplikaci)" + (header == null ? "" : " - " + header),
			ItemsToSelect = items,
			OnChanged = async delegate (DataInOutUni01 data) {
				data.OnChanged = null;
				if (((DataShowItemUni01)data.ItemSelected).ItemType == DataShowItemUni01.EnItemType.Cancel)
					{
					if (delDone != null) delDone(EnDoneSelect.Cancel);
					return;
					}
				if (((DataShowItemUni01)data.ItemSelected).ItemType == DataShowItemUni01.EnItemType.All)
					{
					int count = 0;
					foreach (var defaultFile in defaultFiles)
						{
						// Example: Value is false and a file's Tag is true, so that file is
						// skipped. With Value true every file is copied again.
						if ((bool)((DataShowItemUni01)data.ItemSelected).Value || !(bool)defaultFile.Tag)
							{
							// Only copies that succeeded are counted.
							if (await FileInternalToExternal(defaultFile.Dir, defaultFile.Name, localDir, defaultFile.Name))
								{
								count++;
								}
							}
						}
					// The bulk branch reports only this count and never calls delDone.
					await Application.Current.MainPage.DisplayAlert($"Výchozí data", $"Použitých dat / souborů: {count}", "OK");
					}
				else
					{
					if (data.ItemSelected != null)
						{
						var fileName = (string)((DataShowItemUni01)data.ItemSelected).Value;
						// Copies under the same name, reading from the package folder stored in
						// Tag.
						var done = await FileInternalToExternal((string)((DataShowItemUni01)data.ItemSelected).Tag, fileName, localDir, fileName);
						await Application.Current.MainPage.DisplayAlert($"Výchozí data", $"{(done ? "Použitá" : "Nepovedlo se použít")} data / soubor\n'{((DataShowItemUni01)data.ItemSelected).Name}", "OK");
						if (delDone != null) delDone(done ? EnDoneSelect.OK : EnDoneSelect.Failed, fileName);
						}
					}
				}
			};
		var ctrl = new CtrlInCPSelectItem();
		await Application.Current.MainPage.Navigation.PushModalAsync(ctrl);

		return EnDoneShow.OK;
		}


	//===========
	// ... common

	static private bool IsPathInsideDir(string baseDir, string name)
		{
		// Empty names are refused before any path work.
		if (string.IsNullOrEmpty(name))
			{
			return false;
			}
		// An empty base folder is taken as the current directory.
		var baseFull = IOPath.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
		// The trailing separator stops a sibling with a longer name from matching. Without it,
		// base "/data/x" would accept "/data/xy/f".
		baseFull = IOPath.TrimEndingDirectorySeparator(baseFull) + IOPath.DirectorySeparatorChar;
		// GetFullPath resolves "..", so "../a" ends outside the base and the method returns false.
		// A rooted name replaces the base in Combine and passes only if it lies inside the base.
		var full = IOPath.GetFullPath(IOPath.Combine(baseFull, name));
		// The comparison is ordinal and ignores case.
		return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
		}

	/// <summary>
	/// Returns bare names, folders first and then files, each group sorted.
	/// </summary>
	public static string[] GetAllDirsAndFiles(string localDir, EnTargetType taregtType = EnTargetType.All)
		{
		var list = new List<string>();
		try
			{
			if (taregtType.HasFlag(EnTargetType.Dirs))
				{
				var dirs = Directory.GetDirectories(localDir).Select((item) => { return IOPath.GetFileName(item); }).ToArray();
				Array.Sort(dirs);
				list.AddRange(dirs);
				}
			if (taregtType.HasFlag(EnTargetType.Files))
				{
				var names = Directory.GetFiles(localDir).Select((item) => { return IOPath.GetFileName(item); }).ToArray();
				Array.Sort(names);
				list.AddRange(names);
				}
			}
		catch
			{
			// Any exception, such as a missing folder, is treated like an empty result.
			list = null;
			}
		// An empty result also becomes null, so callers test for null only.
		if (list == null || list.Count == 0)
			{
			return null;
			}
		return list.ToArray();
		}

	/// <summary>
	/// Returns null for null or empty input. Otherwise it returns a list that can still be empty
	/// once skipped names are dropped.
	/// </summary>
	static public List<DataShowItemUni01> CreateItemsToSelection(string[] names, string lang = null)
		{
		if (names == null || names.Length == 0)
			{
			return null;
			}
		var list = new List<DataShowItemUni01>();
		foreach (string item in names)
			{
			DataShowItemUni01 data = CreateItemToSelection(item, lang);
			if (data != null)
				{
				list.Add(data);
				}
			}
		return list;
		}

	static public DataShowItemUni01 CreateItemToSelection(string name, string lang = null)
		{
		// FileNameToNiceText comes from the static UtilsFiles01 import, and a null result means
		// this name is not offered.
		var itemName = FileNameToNiceText(name, lang);
		if (itemName == null)
			{
			return null;
			}
		var data = new DataShowItemUni01()
			{
			Name = itemName
			};

		string description;
		// Example: "Data.ZIP" gives "zip". Any other extension, including none, is described as a
		// folder.
		var extLow = IOPath.GetExtension(name).ToLower().Trim(new[] { ' ', '.' });
		switch (extLow)
			{
			case "zip":	description = "[Soubor ZIP - balik]";		break;
			case "xml":	description = "[Soubor XML - konfigurace]";	break;
			case "txt":	description = "[Soubor TXT - textovy popis]"; break;
			default:	description = "[Adresář]";					break;
			}
		data.Description = description;

		// Value keeps the original name for file operations, while Name holds the display text.
		data.Value = name;

		return data;
		}

	public static async Task<bool> FileInternalToExternal(string intDir, string intName, string extDir, string extName)
		{
		// Created outside the try, so a failure here throws to the caller instead of returning
		// false.
		Directory.CreateDirectory(extDir);
		try
			{
			using (var inputStream = await FileSystem.Current.OpenAppPackageFileAsync(IOPath.Combine(intDir, intName)))
				{
				// File.Create overwrites an existing file of the same name.
				using (FileStream outputStream = File.Create(IOPath.Combine(extDir, extName)))
					{
					await inputStream.CopyToAsync(outputStream);
					}
				}
			return true;
			}
		catch (Exception)
			{
			// Any failure to open or copy yields false, and the count logic above depends on it.
			return false;
			}
		}


	//===========

	//-------
	//=======
	}

//----------
internal class DefaultItem
	{
	/// <summary>
	/// DefaultFromLocal stores here, as a bool, whether the file already existed locally.
	/// </summary>
	public object Tag { get; set; }
	/// <summary>
	/// The same name is used inside the package and in the local folder.
	/// </summary>
	public string Name { get; set; } = string.Empty;
	/// <summary>
	/// Folder inside the app package that holds the file.
	/// </summary>
	public string Dir { get; set; } = string.Empty;
	}
}
