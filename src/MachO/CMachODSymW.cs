using System.IO;

namespace MachO
{
	/// <summary>
	/// A debug-symbol bundle "*.dSYM": the Mach-O file in Contents/Resources/DWARF, whose name is
	/// the image name that crash frames print.
	/// </summary>
	public class CMachODSymW : CFATW
	{
		public CMachODSymW(string path) : base(path, FindDwarfFile(path))
		{
		}

		private static string FindDwarfFile(string path)
		{
			string folder = Path.Combine(path, "Contents", "Resources", "DWARF");
			string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
			if (files.Length == 0)
				throw new FileNotFoundException(path + ": no file in Contents/Resources/DWARF");
			return files[0];
		}
	}
}
