using System;
using System.IO;

namespace MachO
{
	/// <summary>
	/// Walks folders for applications (*.app), debug symbols (*.dSYM), libraries (*.dylib) and
	/// crash reports (*.crash), and loads the exported system symbols.
	/// </summary>
	public static class CMachOSearchW
	{
		private const string kSYSTEM_SYMBOLS_FOLDER = "SystemSymbols";

		/// <summary>
		/// path is a folder, walked through all its subfolders, or one file. Bundles are not walked
		/// into. What can't be read is reported through CConsoleW and skipped.
		/// </summary>
		public static void Search(string path, IMachOSearchDelegateW searchDelegate)
		{
			if (Directory.Exists(path))
			{
				if (!AddBundle(path, searchDelegate))
					Walk(path, searchDelegate);
			}
			else if (File.Exists(path))
			{
				AddFile(path, searchDelegate);
			}
		}

		/// <summary>
		/// The symbols exported into the "SystemSymbols" folder beside the program; an empty pack
		/// when there is no such folder.
		/// </summary>
		public static CSymbolsPackW GetSystemSymbols()
		{
			string folder = Path.Combine(Path.GetDirectoryName(typeof(CMachOSearchW).Assembly.Location), kSYSTEM_SYMBOLS_FOLDER);
			return new CSymbolsPackW(folder);
		}

		private static void Walk(string folder, IMachOSearchDelegateW searchDelegate)
		{
			searchDelegate.OnCurrentSearchFolder(folder);
			string[] files;
			string[] folders;
			try
			{
				files = Directory.GetFiles(folder);
				folders = Directory.GetDirectories(folder);
			}
			catch (Exception ex)
			{
				CConsoleW.WriteLine("Skipped " + folder + ": " + ex.Message);
				return;
			}

			foreach (string file in files)
			{
				if (searchDelegate.isBreak())
					return;
				AddFile(file, searchDelegate);
			}
			foreach (string sub in folders)
			{
				if (searchDelegate.isBreak())
					return;
				// Linked folders are not walked into: a link back to a parent would never end.
				if (!AddBundle(sub, searchDelegate) && (File.GetAttributes(sub) & FileAttributes.ReparsePoint) == 0)
					Walk(sub, searchDelegate);
			}
		}

		private static bool AddBundle(string folder, IMachOSearchDelegateW searchDelegate)
		{
			if (HasExtension(folder, ".app"))
			{
				Add(folder, () => searchDelegate.OnFind(new CMachOApplicationW(folder)));
				return true;
			}
			if (HasExtension(folder, ".dSYM"))
			{
				Add(folder, () => searchDelegate.OnFind(new CMachODSymW(folder)));
				return true;
			}
			return false;
		}

		private static void AddFile(string file, IMachOSearchDelegateW searchDelegate)
		{
			if (HasExtension(file, ".dylib"))
				Add(file, () => searchDelegate.OnFind(new CMachODyLibW(file)));
			else if (HasExtension(file, ".crash"))
				Add(file, () => searchDelegate.OnFind(new CMachOCrashLogW(file)));
		}

		private static void Add(string path, Action add)
		{
			try
			{
				add();
			}
			catch (Exception ex)
			{
				CConsoleW.WriteLine("Skipped: " + (ex.Message.Contains(path) ? ex.Message : path + ": " + ex.Message));
			}
		}

		private static bool HasExtension(string path, string extension)
		{
			return path.TrimEnd('/', '\\').EndsWith(extension, StringComparison.OrdinalIgnoreCase);
		}
	}
}
