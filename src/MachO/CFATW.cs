using System.Collections.Generic;
using System.IO;

namespace MachO
{
	/// <summary>
	/// A thin or fat (universal) Mach-O file: one CMachOW per slice, found by UUID.
	/// </summary>
	public class CFATW
	{
		private const uint kFAT_MAGIC = 0xcafebabe;

		public CFATW(string path) : this(path, path)
		{
		}

		/// <summary>
		/// path is what the item is known by (a bundle folder), file the Mach-O file read.
		/// </summary>
		protected CFATW(string path, string file)
		{
			_path = path;
			_file = file;
			_slices = new List<CMachOW>();
			_uuids = new List<string>();

			byte[] data = File.ReadAllBytes(file);
			if (data.Length >= 8 && ReadBigEndian(data, 0) == kFAT_MAGIC)
			{
				uint count = ReadBigEndian(data, 4);
				if (8 + (long)count * 20 > data.Length)
					throw new InvalidDataException(file + ": fat header is cut short");
				for (int i = 0; i < count; ++i)
				{
					uint offset = ReadBigEndian(data, 8 + i * 20 + 8);
					uint size = ReadBigEndian(data, 8 + i * 20 + 12);
					if ((long)offset + size > data.Length)
						throw new InvalidDataException(file + ": slice " + i + " is cut short");
					AddSlice(new CMachOW(file, data, (int)offset, (int)size));
				}
			}
			else
			{
				AddSlice(new CMachOW(file, data, 0, data.Length));
			}
		}

		public string GetPath()
		{
			return _path;
		}

		/// <summary>
		/// The Mach-O file's name: a library's file name, an application's executable (the bundle
		/// name without ".app"), a dSYM's DWARF file.
		/// </summary>
		public string GetName()
		{
			return Path.GetFileName(_file);
		}

		public List<string> GetUUIDs()
		{
			return _uuids;
		}

		public bool HasMachO(string uuid)
		{
			return _uuids.IndexOf(uuid) >= 0;
		}

		public CMachOW GetMachO(string uuid)
		{
			int idx = _uuids.IndexOf(uuid);
			if (idx < 0)
				throw new KeyNotFoundException(_file + ": no slice with UUID " + uuid);
			return _slices[idx];
		}

		public string GetSymbolNameAt(string uuid, ulong offset)
		{
			return GetMachO(uuid).GetSymbolNameAt(offset);
		}

		public string GetSymbols(string uuid, string filter)
		{
			return GetMachO(uuid).GetSymbols(filter);
		}

		public string DumpDebugLines(string uuid)
		{
			return GetMachO(uuid).DumpDebugLines();
		}

		/// <summary>
		/// Writes a symbols pack file for each slice of each library into folder.
		/// </summary>
		public static void Export(List<CFATW> libs, string folder)
		{
			foreach (CFATW lib in libs)
			{
				foreach (CMachOW macho in lib._slices)
				{
					CSymbolsPackW.Write(folder, lib.GetName(), macho);
				}
			}
		}

		private void AddSlice(CMachOW macho)
		{
			_slices.Add(macho);
			_uuids.Add(macho.GetUUID());
		}

		private static uint ReadBigEndian(byte[] data, int pos)
		{
			return (uint)(data[pos] << 24 | data[pos + 1] << 16 | data[pos + 2] << 8 | data[pos + 3]);
		}

		private string _path;
		private string _file;
		private List<CMachOW> _slices;
		private List<string> _uuids;
	}
}
