using System.IO.Compression;

namespace Utils
	{
	/// <summary>
	/// Reads files of one game package, a folder or a .zip in the tasks folder. Files are found by
	/// name at its root or under its one top folder; the target stays open until the next
	/// TargetOpen or TargetClose. A .zip is read into memory, so its file is not held.
	/// </summary>
	internal class UtilsFilesData
		{
		static private string? targetDir = null;
		static private string targetName = string.Empty;
		static private ZipArchive? targetZip = null;

		static public bool TargetOpen(string dir, string name)
			{
			TargetClose();
			var path = Path.Combine(dir, name);
			try
				{
				if (Directory.Exists(path))
					{
					targetDir = path;
					}
				else if (File.Exists(path) && path.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
					{
					targetZip = new ZipArchive(new MemoryStream(File.ReadAllBytes(path)));
					}
				else
					{
					return false;
					}
				}
			catch
				{
				return false;
				}
			targetName = name;
			return true;
			}

		static public void TargetClose()
			{
			targetZip?.Dispose();
			targetZip = null;
			targetDir = null;
			}

		static private string? FindInDir(string file)
			{
			if (targetDir == null) return null;
			var path = Path.Combine(targetDir, file);
			if (File.Exists(path)) return path;
			var subs = Directory.GetDirectories(targetDir);
			if (subs.Length == 1 && File.Exists(Path.Combine(subs[0], file))) return Path.Combine(subs[0], file);
			return null;
			}

		static private ZipArchiveEntry? FindInZip(string file)
			{
			if (targetZip == null) return null;
			return targetZip.Entries.FirstOrDefault(item => item.FullName == file)
				?? targetZip.Entries.FirstOrDefault(item => item.FullName.Count(c => c == '/') == 1 && item.FullName.EndsWith("/" + file));
			}

		/// <summary>
		/// The file's lines, or null when the package has no such file.
		/// </summary>
		static public string[]? TargetReadTxtLines(string file)
			{
			var path = FindInDir(file);
			if (path != null) return File.ReadAllLines(path);
			var entry = FindInZip(file);
			if (entry == null) return null;
			using var reader = new StreamReader(entry.Open());
			return reader.ReadToEnd().Split('\n').Select(line => line.TrimEnd('\r')).ToArray();
			}

		/// <summary>
		/// The picture; one in a zip is unpacked to the cache folder first. Null when not found.
		/// </summary>
		static public ImageSource? TargetReadImageSource(string file)
			{
			var path = FindInDir(file);
			if (path == null)
				{
				var entry = FindInZip(file);
				if (entry == null) return null;
				path = Path.Combine(FileSystem.Current.CacheDirectory, Path.GetFileNameWithoutExtension(targetName), file);
				Directory.CreateDirectory(Path.GetDirectoryName(path)!);
				entry.ExtractToFile(path, true);
				}
			return ImageSource.FromFile(path);
			}
		}
	}
