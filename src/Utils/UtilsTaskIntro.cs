/*
 * Loads intro information for each entry under a tasks folder into a shared static list and lets
 * callers step through it. Load opens each entry as a UtilsFilesData target, reads its "#" keyed
 * lines and picture, closes it, and keeps only entries in the requested language. GetIntro moves
 * the shared cursor introPos, and IntroData reads the entry at that cursor.
 */
using EvtaDor.Controls;
using System.IO;
using EvtaDor;
using System;
using System.Collections.Generic;
using System.Linq;
using static Utils.UtilsFiles01;
using IOPath = System.IO.Path;

namespace Utils
	{
//----------

internal class UtilsTaskIntro
	{
	//=======
	//🡺

	public enum EnIntroAction { None, First, Next, Prev, Select}

	static public List<UtilsTaskIntroData> intros = new List<UtilsTaskIntroData>();
	/// <summary>
	/// -1 means no intro has been chosen yet, and GetIntro clamps it.
	/// </summary>
	static public int introPos = -1;

	//-----------
	//+++++++++++
	//===========

	static public void Load(string dirTasksBase, string lang = null)
		{
		// Cleared first, so an empty or unreadable folder leaves no intros.
		intros.Clear();

		var dirs = UtilsFilesWork.GetAllDirsAndFiles(dirTasksBase);
		if (dirs == null || dirs.Length == 0)
			{
			return;
			}

		foreach (var dir in dirs)
			{
			try
				{
				// Each entry is opened as a data target; one that cannot be opened or read is
				// skipped and closed, and any exception also just skips it.
				if (!UtilsFilesData.TargetOpen(dirTasksBase, dir))
					{
					continue;
					}

				var introLines = UtilsFilesData.TargetReadTxtLines("IntroInfo.txt");
				if (introLines == null || introLines.Length == 0)
					{
					UtilsFilesData.TargetClose();
					continue;
					}

				var data = new UtilsTaskIntroData();

				data.FileName = dir;
				data.ImageSrc = UtilsFilesData.TargetReadImageSource("IntroPic.png");

				foreach (var line in introLines)
					{
					// Empty lines and lines starting with '!' are ignored.
					if (!string.IsNullOrEmpty(line) && !line.StartsWith("!"))
						{
						if (line.StartsWith("#LANG"))
							{
							data.Lang = GetOnlyValue(line);
							}
						if (line.StartsWith("#NAME"))
							{
							data.Name = GetOnlyValue(line);
							}
						if (line.StartsWith("#SPEECH"))
							{
							data.Speech = GetOnlyValue(line);
							}
						if (line.StartsWith("#TYPES"))
							{
							// Example: "#TYPES a;b" gives the two types a and b.
							data.Types = GetOnlyValue(line).Split(";");
							}
						}
					}

				UtilsFilesData.TargetClose();

				// The language filter runs after the target is closed, so skipped entries do not
				// leave it open.
				if (lang != null && data.Lang != lang)
					{
					continue;
					}

				intros.Add(data);
				}
			catch
				{
				UtilsFilesData.TargetClose();
				}
			}
		}

	static public (UtilsTaskIntroData data, int pos, int count) GetIntro(EnIntroAction dir, string name = null)
		{
		if (intros.Count == 0) return (null, -1, -1);

		// A name match wins. An unknown name falls back to the first intro.
		if (!string.IsNullOrEmpty(name))
			{
			for (int i = 0; i < intros.Count; i++)
				{
				if (intros[i].Name == name)
					{
					introPos = i;
					return (intros[introPos], introPos, intros.Count);
					}
				}
			dir = EnIntroAction.First;
			}

		if (dir == EnIntroAction.First)
			{
			introPos = 0;
			}
		// Next and Prev stop at the ends without wrapping. Example: with 3 intros, Next at
		// position 2 stays at 2.
		if (dir == EnIntroAction.Next && introPos < (intros.Count - 1))
			{
			introPos++;
			}
		if (dir == EnIntroAction.Prev && introPos > 0)
			{
			introPos--;
			}
		// Example: Select with introPos still -1 gives position 0.
		if (introPos < 0) introPos = 0;
		if (introPos >= intros.Count) introPos = intros.Count - 1;

		return (intros[introPos], introPos, intros.Count);
		}

	static public UtilsTaskIntroData IntroData
		{
		get
			{
			if (intros.Count == 0)
				{
				return null;
				}
			return intros[introPos];
			}
		}

	static public bool IsIntros
		{
		get { return intros.Count > 0; }
		}

	static public string[] TaskNames
		{
		get { return intros.Select((item) => { return item.Name; }).ToArray(); }
		}


	static public void Clear()
		{
		intros.Clear();
		}


	//===========
	//+++++++++++
	//-----------

	//-------
	//=======
	}
}
