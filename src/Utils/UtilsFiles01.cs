using System.Text.RegularExpressions;

namespace Utils
	{
	internal class UtilsFiles01
		{
		/// <summary>
		/// The text after the first '=' of a data line such as "#NAME=value"; a line without one
		/// gives an empty text.
		/// </summary>
		static public string GetOnlyValue(string line)
			{
			int pos = line.IndexOf('=');
			return pos < 0 ? string.Empty : line[(pos + 1)..].Trim();
			}

		/// <summary>
		/// The readable name of a package file or folder, without its extension and [..] tags;
		/// null for an empty name or when lang is given and the name's [Lng=XX] differs.
		/// </summary>
		static public string? FileNameToNiceText(string name, string? lang = null)
			{
			if (string.IsNullOrWhiteSpace(name))
				{
				return null;
				}
			var lng = Regex.Match(name, @"\[Lng=([^\]]*)\]");
			if (lang != null && lng.Success && !string.Equals(lng.Groups[1].Value, lang, StringComparison.OrdinalIgnoreCase))
				{
				return null;
				}
			var text = Regex.Replace(name, @"\[[^\]]*\]", string.Empty);
			var ext = Path.GetExtension(text);
			if (ext.Length > 1 && ext.Length <= 4 && !ext.Contains(' '))
				{
				text = text[..^ext.Length];
				}
			return text.Trim();
			}
		}
	}
