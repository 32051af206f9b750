using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace MachO
{
	/// <summary>
	/// Symbols of libraries exported by CFATW.Export, found by UUID, for frames of libraries the
	/// search did not find. A pack file holds "UUID &lt;uuid&gt;", "NAME &lt;name&gt;", then one
	/// "&lt;start&gt; &lt;end&gt; &lt;name&gt;" line a symbol, offsets from __TEXT in hex.
	/// </summary>
	public class CSymbolsPackW
	{
		public const string kEXTENSION = ".syms";

		/// <summary>
		/// Loads every pack file in folder; a missing folder gives an empty pack, a damaged file is
		/// reported through CConsoleW and skipped.
		/// </summary>
		public CSymbolsPackW(string folder)
		{
			_tables = new Dictionary<string, CSymbolTableW>();
			if (!Directory.Exists(folder))
				return;

			foreach (string file in Directory.GetFiles(folder, "*" + kEXTENSION))
			{
				try
				{
					Load(file);
				}
				catch (Exception ex)
				{
					CConsoleW.WriteLine("Skipped " + file + ": " + ex.Message);
				}
			}
		}

		/// <summary>
		/// "name + delta" for an offset from __TEXT of the image with that UUID; "" for an unknown
		/// UUID or an offset no symbol covers.
		/// </summary>
		public string GetSymbolNameAt(string uuid, ulong offset)
		{
			CSymbolTableW table;
			if (!_tables.TryGetValue(uuid, out table))
				return "";
			return table.Lookup(offset) ?? "";
		}

		/// <summary>
		/// Writes the pack file of one slice into folder.
		/// </summary>
		public static void Write(string folder, string name, CMachOW macho)
		{
			CSymbolTableW table = macho.GetSymbolTable();
			using (StreamWriter writer = new StreamWriter(Path.Combine(folder, name + "_" + macho.GetUUID() + kEXTENSION)))
			{
				writer.WriteLine("UUID " + macho.GetUUID());
				writer.WriteLine("NAME " + name);
				for (int i = 0; i < table.Count; ++i)
				{
					writer.WriteLine(table.GetStart(i).ToString("x") + " " + table.GetEnd(i).ToString("x") + " " + table.GetName(i));
				}
			}
		}

		private void Load(string file)
		{
			string[] lines = File.ReadAllLines(file);
			if (lines.Length < 2 || !lines[0].StartsWith("UUID ") || !lines[1].StartsWith("NAME "))
				throw new InvalidDataException("not a symbols pack");

			CSymbolTableW table = new CSymbolTableW();
			for (int i = 2; i < lines.Length; ++i)
			{
				string[] parts = lines[i].Split(new char[] { ' ' }, 3);
				if (parts.Length != 3)
					throw new InvalidDataException("line " + (i + 1) + " is damaged");
				table.Add(ulong.Parse(parts[0], NumberStyles.HexNumber), ulong.Parse(parts[1], NumberStyles.HexNumber), parts[2]);
			}
			_tables[lines[0].Substring(5)] = table;
		}

		private Dictionary<string, CSymbolTableW> _tables;
	}
}
