using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MachO
{
	/// <summary>
	/// The functions, inlined subroutines and line tables of a dSYM slice's DWARF (versions 2 to 4,
	/// 32-bit format), read from its __DWARF sections. Addresses are the image's own addresses.
	/// A slice whose DWARF is missing or can't be read gives one message and answers nothing.
	/// </summary>
	public class CDwarfW
	{
		/// <summary>
		/// A function or inlined subroutine that has addresses, inside its enclosing one.
		/// </summary>
		private class CScopeW
		{
			public ulong Die, CallLine;
			public string CallFile;
			public bool Inlined;
			public int Depth;
			public CScopeW Parent;
			public List<ulong> Ranges;
		}

		public CDwarfW(CMachOW macho)
		{
			_info = macho.GetSectionData("__DWARF", "__debug_info");
			_abbrev = macho.GetSectionData("__DWARF", "__debug_abbrev");
			_line = macho.GetSectionData("__DWARF", "__debug_line");
			_str = macho.GetSectionData("__DWARF", "__debug_str");
			_ranges = macho.GetSectionData("__DWARF", "__debug_ranges");
			try
			{
				if (_info == null || _abbrev == null || _line == null)
					throw new InvalidDataException("no DWARF sections");
				ReadUnits();
				_valid = true;
			}
			catch (Exception e)
			{
				// Whatever the data holds, a bad slice ends here with one message and keeps nothing.
				CConsoleW.WriteLine(macho.GetPath() + ": DWARF not read (" + e.Message + "), symbol names used instead");
				_scopes.Clear();
				_rowAddress.Clear();
			}
			_info = _abbrev = _line = _str = _ranges = null;
		}

		public bool IsValid()
		{
			return _valid;
		}

		/// <summary>
		/// "function (file:line) -> inlined (file:line) ..." for an address, outermost first, or
		/// null when no function in the DWARF covers it.
		/// </summary>
		public string GetInliningInfo(ulong address)
		{
			CScopeW best = null;
			foreach (CScopeW scope in _scopes)
			{
				if ((best == null || scope.Depth > best.Depth) && Contains(scope.Ranges, address))
					best = scope;
			}
			if (best == null)
				return null;

			// The chain runs from the deepest inlined subroutine up to the function holding it.
			List<CScopeW> chain = new List<CScopeW>();
			for (CScopeW scope = best; scope != null; scope = scope.Inlined ? scope.Parent : null)
				chain.Insert(0, scope);

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < chain.Count; ++i)
			{
				string where = i + 1 < chain.Count ? chain[i + 1].CallFile + ":" + chain[i + 1].CallLine : RowAt(address);
				sb.Append(i > 0 ? " -> " : "").Append(Name(chain[i].Die));
				if (where != null)
					sb.Append(" (").Append(where).Append(')');
			}
			return sb.ToString();
		}

		/// <summary>
		/// The line-table rows, one a line: "0x&lt;address&gt; file line".
		/// </summary>
		public string DumpDebugLines()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < _rowAddress.Count; ++i)
			{
				sb.Append("0x").Append(_rowAddress[i].ToString("x")).Append(' ').Append(_rowFile[i]).Append(' ').Append(_rowLine[i]).Append('\n');
			}
			return sb.ToString();
		}

		private static bool Contains(List<ulong> ranges, ulong address)
		{
			for (int i = 0; i + 1 < ranges.Count; i += 2)
			{
				if (ranges[i] <= address && address < ranges[i + 1])
					return true;
			}
			return false;
		}

		/// <summary>
		/// "file:line" of the row with the greatest address at or below the address in its
		/// sequence, or null when no sequence holds the address.
		/// </summary>
		private string RowAt(ulong address)
		{
			for (int i = 0; i + 1 < _rowAddress.Count; ++i)
			{
				if (!_rowEnd[i] && _rowAddress[i] <= address && address < _rowAddress[i + 1])
					return _rowFile[i] + ":" + _rowLine[i];
			}
			return null;
		}

		/// <summary>
		/// An entry's name, through its abstract origin or specification when it has none itself.
		/// </summary>
		private string Name(ulong die)
		{
			string name;
			for (int i = 0; i < 16; ++i)
			{
				if (_names.TryGetValue(die, out name))
					return name;
				if (!_links.TryGetValue(die, out die))
					break;
			}
			return "<unknown>";
		}

		/// <summary>
		/// Walks every compilation unit's entries, keeping the names and links of functions and
		/// inlined subroutines and the nesting of those that have addresses.
		/// </summary>
		private void ReadUnits()
		{
			int pos = 0;
			while (pos < _info.Length)
			{
				_unit = (ulong)pos;
				int end = UnitEnd(_info, ref pos);
				_version = (int)Read(_info, ref pos, 2);
				if (_version < 2 || _version > 4)
					throw new InvalidDataException("DWARF version " + _version + " not supported");
				Dictionary<ulong, int[]> abbrevs = ReadAbbrevs(Read(_info, ref pos, 4));
				_addrSize = (int)Read(_info, ref pos, 1);
				if (_addrSize != 4 && _addrSize != 8)
					throw new InvalidDataException("address size " + _addrSize + " not supported");
				ReadEntries(pos, end, abbrevs);
				pos = end;
			}
		}

		private void ReadEntries(int pos, int end, Dictionary<ulong, int[]> abbrevs)
		{
			Stack<CScopeW> outer = new Stack<CScopeW>();
			CScopeW parent = null;
			List<string> files = new List<string>();
			ulong unitBase = 0;
			while (pos < end)
			{
				ulong die = (ulong)pos;
				ulong code = ULeb(_info, ref pos);
				if (code == 0)
				{
					// The end of a list of children.
					if (outer.Count > 0)
						parent = outer.Pop();
					continue;
				}
				int[] abbrev;
				if (!abbrevs.TryGetValue(code, out abbrev))
					throw new InvalidDataException("unknown abbreviation " + code);

				string name = null;
				ulong low = 0, high = 0, link = 0, callFile = 0, callLine = 0;
				long ranges = -1, lines = -1;
				bool highIsLength = false;
				for (int i = 2; i + 1 < abbrev.Length; i += 2)
				{
					string text = null;
					int form = abbrev[i + 1];
					ulong value = ReadForm(ref form, ref pos, ref text);
					switch (abbrev[i])
					{
						case 0x03: name = text; break; // name
						case 0x10: lines = (long)value; break; // stmt_list
						case 0x11: low = value; break; // low_pc
						case 0x12: high = value; highIsLength = form != 0x01; break; // high_pc, a length unless DW_FORM_addr
						case 0x31: link = value; break; // abstract_origin
						case 0x47: if (link == 0) link = value; break; // specification
						case 0x55: ranges = (long)value; break; // ranges
						case 0x58: callFile = value; break; // call_file
						case 0x59: callLine = value; break; // call_line
					}
				}
				if (pos > end)
					throw new InvalidDataException("entry runs past its unit");

				// DW_TAG_compile_unit 0x11, DW_TAG_inlined_subroutine 0x1d, DW_TAG_subprogram 0x2e.
				int tag = abbrev[0];
				CScopeW scope = null;
				if (tag == 0x11)
				{
					unitBase = low;
					if (lines >= 0)
						files = ReadLines(lines);
				}
				else if (tag == 0x2e || tag == 0x1d)
				{
					if (name != null)
						_names[die] = name;
					else if (link != 0)
						_links[die] = link;

					List<ulong> covered = new List<ulong>();
					if (ranges >= 0)
						ReadRanges(ranges, unitBase, covered);
					else if (high != 0)
						covered.AddRange(new ulong[] { low, highIsLength ? low + high : high });
					if (covered.Count > 0)
					{
						scope = new CScopeW { Die = die, Inlined = tag == 0x1d, Parent = parent,
							Depth = parent == null ? 0 : parent.Depth + 1, Ranges = covered,
							CallFile = FileName(files, callFile), CallLine = callLine };
						_scopes.Add(scope);
					}
				}
				if (abbrev[1] != 0)
				{
					outer.Push(parent);
					parent = scope ?? parent;
				}
			}
		}

		/// <summary>
		/// One attribute's value: a number, an address, a reference made absolute in
		/// __debug_info, or a string in text. Blocks and expressions are skipped. An indirect form
		/// comes back as the form it names.
		/// </summary>
		private ulong ReadForm(ref int form, ref int pos, ref string text)
		{
			switch (form)
			{
				case 0x01: return Read(_info, ref pos, _addrSize); // addr
				case 0x0b: case 0x0c: return Read(_info, ref pos, 1); // data1, flag
				case 0x05: return Read(_info, ref pos, 2); // data2
				case 0x06: case 0x17: return Read(_info, ref pos, 4); // data4, sec_offset
				case 0x07: case 0x20: return Read(_info, ref pos, 8); // data8, ref_sig8
				case 0x0d: return Leb(_info, ref pos, true); // sdata
				case 0x0f: return ULeb(_info, ref pos); // udata
				case 0x11: return _unit + Read(_info, ref pos, 1); // ref1
				case 0x12: return _unit + Read(_info, ref pos, 2); // ref2
				case 0x13: return _unit + Read(_info, ref pos, 4); // ref4
				case 0x14: return _unit + Read(_info, ref pos, 8); // ref8
				case 0x15: return _unit + ULeb(_info, ref pos); // ref_udata
				case 0x10: return Read(_info, ref pos, _version == 2 ? _addrSize : 4); // ref_addr
				case 0x19: return 1; // flag_present
				case 0x08: text = CStr(_info, ref pos); return 0; // string
				case 0x0e: // strp
					int at = (int)Math.Min(Read(_info, ref pos, 4), int.MaxValue);
					if (_str == null)
						throw new InvalidDataException("no __debug_str");
					text = CStr(_str, ref at);
					return 0;
				case 0x09: case 0x18: Skip(ref pos, ULeb(_info, ref pos)); return 0; // block, exprloc
				case 0x0a: Skip(ref pos, Read(_info, ref pos, 1)); return 0; // block1
				case 0x03: Skip(ref pos, Read(_info, ref pos, 2)); return 0; // block2
				case 0x04: Skip(ref pos, Read(_info, ref pos, 4)); return 0; // block4
				case 0x16: // indirect
					form = (int)ULeb(_info, ref pos);
					return ReadForm(ref form, ref pos, ref text);
				default:
					throw new InvalidDataException("unknown form 0x" + form.ToString("x"));
			}
		}

		/// <summary>
		/// The abbreviation table at an offset of __debug_abbrev: for each code the tag, the
		/// children flag, then attribute and form pairs.
		/// </summary>
		private Dictionary<ulong, int[]> ReadAbbrevs(ulong offset)
		{
			Dictionary<ulong, int[]> table;
			if (_abbrevTables.TryGetValue(offset, out table))
				return table;
			if (offset >= (ulong)_abbrev.Length)
				throw new InvalidDataException("__debug_abbrev is cut short");
			table = new Dictionary<ulong, int[]>();
			int pos = (int)offset;
			for (ulong code = ULeb(_abbrev, ref pos); code != 0; code = ULeb(_abbrev, ref pos))
			{
				List<int> entry = new List<int> { (int)ULeb(_abbrev, ref pos), (int)Read(_abbrev, ref pos, 1) };
				for (;;)
				{
					ulong attr = ULeb(_abbrev, ref pos);
					ulong form = ULeb(_abbrev, ref pos);
					if (attr == 0 && form == 0)
						break;
					entry.Add((int)attr);
					entry.Add((int)form);
				}
				table[code] = entry.ToArray();
			}
			_abbrevTables[offset] = table;
			return table;
		}

		/// <summary>
		/// Adds the [begin, end) pairs of a range list, its entries relative to the unit's base.
		/// </summary>
		private void ReadRanges(long offset, ulong unitBase, List<ulong> covered)
		{
			if (_ranges == null || offset >= _ranges.Length)
				throw new InvalidDataException("range list outside __debug_ranges");
			ulong all = _addrSize == 4 ? 0xffffffffUL : ulong.MaxValue;
			int pos = (int)offset;
			for (;;)
			{
				ulong begin = Read(_ranges, ref pos, _addrSize);
				ulong end = Read(_ranges, ref pos, _addrSize);
				if (begin == 0 && end == 0)
					break;
				if (begin == all)
					unitBase = end;
				else if (begin < end)
					covered.AddRange(new ulong[] { unitBase + begin, unitBase + end });
			}
		}

		/// <summary>
		/// Runs the line program at an offset of __debug_line once, adding its rows, and gives the
		/// base names of its files.
		/// </summary>
		private List<string> ReadLines(long offset)
		{
			List<string> files;
			if (_fileLists.TryGetValue(offset, out files))
				return files;
			if (offset >= _line.Length)
				throw new InvalidDataException("__debug_line is cut short");
			int pos = (int)offset;
			int end = UnitEnd(_line, ref pos);
			int version = (int)Read(_line, ref pos, 2);
			if (version < 2 || version > 4)
				throw new InvalidDataException("line table version " + version + " not supported");
			ulong headerLength = Read(_line, ref pos, 4);
			if (headerLength > (ulong)(end - pos))
				throw new InvalidDataException("line table header is cut short");
			int program = pos + (int)headerLength;
			ulong minInst = Read(_line, ref pos, 1);
			pos += version >= 4 ? 2 : 1; // maximum_operations_per_instruction (version 4), default_is_stmt
			int lineBase = (sbyte)Read(_line, ref pos, 1);
			int lineRange = (int)Read(_line, ref pos, 1);
			int opcodeBase = (int)Read(_line, ref pos, 1);
			if (lineRange == 0 || opcodeBase == 0)
				throw new InvalidDataException("line table header is damaged");
			int[] argCounts = new int[opcodeBase];
			for (int i = 1; i < opcodeBase; ++i)
				argCounts[i] = (int)Read(_line, ref pos, 1);
			while (CStr(_line, ref pos) != "")
			{
				// include_directories: not needed for base names.
			}
			files = new List<string>();
			for (string name = CStr(_line, ref pos); name != ""; name = CStr(_line, ref pos))
			{
				files.Add(BaseName(name));
				ULeb(_line, ref pos);
				ULeb(_line, ref pos);
				ULeb(_line, ref pos);
			}
			_fileLists[offset] = files;

			// The state machine: address, file and line registers; a row on each copy, special
			// opcode and end of sequence.
			pos = program;
			ulong address = 0, file = 1;
			long line = 1;
			while (pos < end)
			{
				int op = (int)Read(_line, ref pos, 1);
				if (op >= opcodeBase)
				{
					int adjusted = op - opcodeBase;
					address += (ulong)(adjusted / lineRange) * minInst;
					line += lineBase + adjusted % lineRange;
					AddRow(address, FileName(files, file), line, false);
				}
				else if (op == 0)
				{
					ulong length = ULeb(_line, ref pos);
					if (length == 0 || length > (ulong)(end - pos))
						throw new InvalidDataException("line program is cut short");
					int next = pos + (int)length;
					int sub = (int)Read(_line, ref pos, 1);
					if (sub == 1)
					{
						AddRow(address, FileName(files, file), line, true);
						address = 0;
						file = 1;
						line = 1;
					}
					else if (sub == 2)
						address = Read(_line, ref pos, next - pos);
					else if (sub == 3)
						files.Add(BaseName(CStr(_line, ref pos)));
					pos = next;
				}
				else if (op == 1)
					AddRow(address, FileName(files, file), line, false);
				else if (op == 2)
					address += ULeb(_line, ref pos) * minInst;
				else if (op == 3)
					line += (long)Leb(_line, ref pos, true);
				else if (op == 4)
					file = ULeb(_line, ref pos);
				else if (op == 8)
					address += (ulong)((255 - opcodeBase) / lineRange) * minInst;
				else if (op == 9)
					address += Read(_line, ref pos, 2);
				else
				{
					for (int i = 0; i < argCounts[op]; ++i)
						ULeb(_line, ref pos);
				}
			}
			return files;
		}

		private void AddRow(ulong address, string file, long line, bool endSequence)
		{
			_rowAddress.Add(address);
			_rowFile.Add(file);
			_rowLine.Add(line);
			_rowEnd.Add(endSequence);
		}

		/// <summary>
		/// The base name of a 1-based file index into a line table's files, or "?".
		/// </summary>
		private static string FileName(List<string> files, ulong index)
		{
			return index >= 1 && index <= (ulong)files.Count ? files[(int)index - 1] : "?";
		}

		private static string BaseName(string path)
		{
			return path.Substring(path.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
		}

		/// <summary>
		/// Reads a 32-bit unit length and gives where the unit ends.
		/// </summary>
		private static int UnitEnd(byte[] data, ref int pos)
		{
			ulong length = Read(data, ref pos, 4);
			if (length >= 0xfffffff0)
				throw new InvalidDataException("64-bit DWARF not supported");
			if (length > (ulong)(data.Length - pos))
				throw new InvalidDataException("unit is cut short");
			return pos + (int)length;
		}

		private void Skip(ref int pos, ulong length)
		{
			if (length > (ulong)(_info.Length - pos))
				throw new InvalidDataException("block is cut short");
			pos += (int)length;
		}

		/// <summary>
		/// A little-endian number of 1 to 8 bytes.
		/// </summary>
		private static ulong Read(byte[] data, ref int pos, int size)
		{
			if (size < 1 || size > 8 || pos < 0 || pos > data.Length - size)
				throw new InvalidDataException("data is cut short");
			ulong value = 0;
			for (int i = size - 1; i >= 0; --i)
				value = value << 8 | data[pos + i];
			pos += size;
			return value;
		}

		private static ulong ULeb(byte[] data, ref int pos)
		{
			return Leb(data, ref pos, false);
		}

		/// <summary>
		/// A LEB128 number, sign-extended when signed.
		/// </summary>
		private static ulong Leb(byte[] data, ref int pos, bool signed)
		{
			ulong value = 0, b;
			int shift = 0;
			do
			{
				b = Read(data, ref pos, 1);
				if (shift < 64)
					value |= (b & 0x7f) << shift;
				shift += 7;
			}
			while ((b & 0x80) != 0);
			if (signed && shift < 64 && (b & 0x40) != 0)
				value |= ulong.MaxValue << shift;
			return value;
		}

		private static string CStr(byte[] data, ref int pos)
		{
			int end = pos;
			while (end < data.Length && data[end] != 0)
				end++;
			if (pos < 0 || end >= data.Length)
				throw new InvalidDataException("string is cut short");
			string text = Encoding.UTF8.GetString(data, pos, end - pos);
			pos = end + 1;
			return text;
		}

		private byte[] _info;
		private byte[] _abbrev;
		private byte[] _line;
		private byte[] _str;
		private byte[] _ranges;
		private bool _valid;
		private ulong _unit;
		private int _version;
		private int _addrSize;
		private List<CScopeW> _scopes = new List<CScopeW>();
		private Dictionary<ulong, string> _names = new Dictionary<ulong, string>();
		private Dictionary<ulong, ulong> _links = new Dictionary<ulong, ulong>();
		private Dictionary<ulong, Dictionary<ulong, int[]>> _abbrevTables = new Dictionary<ulong, Dictionary<ulong, int[]>>();
		private Dictionary<long, List<string>> _fileLists = new Dictionary<long, List<string>>();
		private List<ulong> _rowAddress = new List<ulong>();
		private List<string> _rowFile = new List<string>();
		private List<long> _rowLine = new List<long>();
		private List<bool> _rowEnd = new List<bool>();
	}
}
