using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MachO
{
	/// <summary>
	/// One little-endian Mach-O image, 32- or 64-bit: its header, load commands, segments,
	/// libraries, versions and defined symbols. Every read is checked against the slice's bounds.
	/// </summary>
	public class CMachOW
	{
		private const uint kMH_MAGIC = 0xfeedface;
		private const uint kMH_MAGIC_64 = 0xfeedfacf;
		private const uint kLC_SEGMENT = 0x1;
		private const uint kLC_SYMTAB = 0x2;
		private const uint kLC_LOAD_DYLIB = 0xc;
		private const uint kLC_SEGMENT_64 = 0x19;
		private const uint kLC_UUID = 0x1b;
		private const uint kLC_LOAD_WEAK_DYLIB = 0x80000018;
		private const uint kLC_VERSION_MIN_MACOSX = 0x24;
		private const uint kLC_VERSION_MIN_IPHONEOS = 0x25;
		private const uint kLC_VERSION_MIN_TVOS = 0x2f;
		private const uint kLC_VERSION_MIN_WATCHOS = 0x30;
		private const uint kLC_BUILD_VERSION = 0x32;
		private const byte kN_STAB = 0xe0;
		private const byte kN_TYPE = 0x0e;
		private const byte kN_SECT = 0x0e;

		public CMachOW(string path, byte[] data, int offset, int size)
		{
			_path = path;
			_data = data;
			_base = offset;
			_size = size;
			_commands = new List<CLoadCommandW>();
			_segments = new List<CSegmentW>();
			_sections = new List<CSectionW>();
			_required = new List<CDyLibW>();
			_weak = new List<CDyLibW>();
			_symbols = new CSymbolTableW();
			_uuid = "";
			Parse();
		}

		public string GetPath()
		{
			return _path;
		}

		public string GetUUID()
		{
			return _uuid;
		}

		public uint FileType()
		{
			return _fileType;
		}

		public uint CPUType()
		{
			return _cpuType;
		}

		public uint CPUSubType()
		{
			return _cpuSubType;
		}

		public List<CLoadCommandW> GetLoadCommands()
		{
			return _commands;
		}

		public int GetSegmentCount()
		{
			return _segments.Count;
		}

		public CSegmentW GetSegmentAt(int idx)
		{
			return _segments[idx];
		}

		public List<CDyLibW> GetRequiredDyLibs()
		{
			return _required;
		}

		public List<CDyLibW> GetWeakDyLibs()
		{
			return _weak;
		}

		public bool HasMinVersion()
		{
			return _hasMinVersion;
		}

		public string GetMinOSVersion()
		{
			return VersionToString(_minOS);
		}

		public string GetMinSDKVersion()
		{
			return VersionToString(_minSDK);
		}

		/// <summary>
		/// The __TEXT segment's address, which symbol offsets are counted from.
		/// </summary>
		public ulong GetTextVMAddress()
		{
			return _textVMAddress;
		}

		public CSymbolTableW GetSymbolTable()
		{
			return _symbols;
		}

		/// <summary>
		/// SHA-256 of the __TEXT,__text bytes in upper-case hex; "" when the file holds no such
		/// bytes (a dSYM keeps only the section headers).
		/// </summary>
		public string GetSHA256BySectionText()
		{
			byte[] text = GetSectionData("__TEXT", "__text");
			if (text == null)
				return "";
			using (SHA256 sha = SHA256.Create())
			{
				return BitConverter.ToString(sha.ComputeHash(text)).Replace("-", "");
			}
		}

		/// <summary>
		/// The bytes of a section, or null when the section is missing or lies outside the file.
		/// </summary>
		public byte[] GetSectionData(string segmentName, string sectionName)
		{
			CSectionW section = FindSection(segmentName, sectionName);
			if (section == null || section.GetOffset() == 0 || section.GetOffset() + section.GetSize() > (ulong)_size)
				return null;
			byte[] result = new byte[section.GetSize()];
			Array.Copy(_data, _base + (int)section.GetOffset(), result, 0, result.Length);
			return result;
		}

		public CSectionW FindSection(string segmentName, string sectionName)
		{
			CSegmentW segment = _segments.Find(s => s.GetName() == segmentName);
			return segment == null ? null : segment.GetSection(sectionName);
		}

		/// <summary>
		/// "name + delta" for an offset from __TEXT, or "&lt;unknown&gt;" when no symbol covers it.
		/// </summary>
		public string GetSymbolNameAt(ulong offset)
		{
			return _symbols.Lookup(offset) ?? "<unknown>";
		}

		public string GetSymbols(string filter)
		{
			return _symbols.Format(_textVMAddress, filter);
		}

		/// <summary>
		/// The function and the inlined subroutines around an offset from __TEXT, outermost first,
		/// each with its file and line, from the slice's DWARF; the symbol name where the DWARF
		/// covers no function or can't be read. The DWARF read stays until CleanUpInliningInfo.
		/// </summary>
		public string GetInliningInfo(ulong offset)
		{
			// A local copy, so a clean-up from another thread (batch symbolication) can't pull it away.
			CDwarfW dwarf = _dwarf ?? (_dwarf = new CDwarfW(this));
			string info = dwarf.IsValid() ? dwarf.GetInliningInfo(_textVMAddress + offset) : null;
			return info ?? GetSymbolNameAt(offset);
		}

		/// <summary>
		/// Drops the DWARF read for GetInliningInfo. A slice whose DWARF could not be read keeps
		/// that answer, so its message is given only once.
		/// </summary>
		public void CleanUpInliningInfo()
		{
			if (_dwarf != null && _dwarf.IsValid())
				_dwarf = null;
		}

		/// <summary>
		/// The DWARF line-table rows, one a line: "0x&lt;address&gt; file line"; "" without DWARF.
		/// </summary>
		public string DumpDebugLines()
		{
			CDwarfW dwarf = _dwarf ?? (_dwarf = new CDwarfW(this));
			return dwarf.IsValid() ? dwarf.DumpDebugLines() : "";
		}

		public static string GetStrOfFileType(uint type)
		{
			string[] names = { null, "MH_OBJECT", "MH_EXECUTE", "MH_FVMLIB", "MH_CORE", "MH_PRELOAD", "MH_DYLIB",
				"MH_DYLINKER", "MH_BUNDLE", "MH_DYLIB_STUB", "MH_DSYM", "MH_KEXT_BUNDLE", "MH_FILESET" };
			return type < names.Length && names[type] != null ? names[type] : type.ToString();
		}

		public static string GetStrOfCPUType(uint type)
		{
			switch (type)
			{
				case 7: return "x86";
				case 0x01000007: return "x86_64";
				case 12: return "arm";
				case 0x0100000c: return "arm64";
				case 0x0200000c: return "arm64_32";
				case 18: return "powerpc";
				case 0x01000012: return "powerpc64";
				default: return type.ToString();
			}
		}

		public static string GetStrOfCPUSubType(uint type, uint subType)
		{
			// The high byte holds capability bits such as the 64-bit library flag.
			subType &= 0x00ffffff;
			switch (type)
			{
				case 7:
				case 0x01000007:
					if (subType == 3) return type == 7 ? "i386" : "x86_64_all";
					if (subType == 8) return "x86_64h";
					break;
				case 12:
					switch (subType)
					{
						case 0: return "arm_all";
						case 5: return "armv4t";
						case 6: return "armv6";
						case 7: return "armv5tej";
						case 9: return "armv7";
						case 10: return "armv7f";
						case 11: return "armv7s";
						case 12: return "armv7k";
						case 14: return "armv6m";
						case 15: return "armv7m";
						case 16: return "armv7em";
					}
					break;
				case 0x0100000c:
					if (subType == 0) return "arm64_all";
					if (subType == 1) return "arm64v8";
					if (subType == 2) return "arm64e";
					break;
				case 0x0200000c:
					if (subType == 1) return "arm64_32_v8";
					break;
			}
			return subType.ToString();
		}

		/// <summary>
		/// Versions are packed as xxxx.yy.zz in nibbles: 0x000c0100 is "12.1.0".
		/// </summary>
		private static string VersionToString(uint v)
		{
			return (v >> 16) + "." + ((v >> 8) & 0xff) + "." + (v & 0xff);
		}

		private void Parse()
		{
			uint magic = U32(0);
			bool is64;
			if (magic == kMH_MAGIC)
				is64 = false;
			else if (magic == kMH_MAGIC_64)
				is64 = true;
			else
				throw new InvalidDataException(_path + ": not a Mach-O file");

			_cpuType = U32(4);
			_cpuSubType = U32(8);
			_fileType = U32(12);
			uint ncmds = U32(16);
			int pos = is64 ? 32 : 28;

			uint symoff = 0, nsyms = 0, stroff = 0, strsize = 0;
			for (uint i = 0; i < ncmds; ++i)
			{
				uint cmd = U32(pos);
				uint cmdSize = U32(pos + 4);
				if (cmdSize < 8 || pos + (long)cmdSize > _size)
					throw new InvalidDataException(_path + ": load command " + i + " is damaged or cut short");
				_commands.Add(new CLoadCommandW(cmd, cmdSize));

				switch (cmd)
				{
					case kLC_SEGMENT:
					case kLC_SEGMENT_64:
						ReadSegment(pos, cmd == kLC_SEGMENT_64);
						break;
					case kLC_SYMTAB:
						symoff = U32(pos + 8);
						nsyms = U32(pos + 12);
						stroff = U32(pos + 16);
						strsize = U32(pos + 20);
						break;
					case kLC_UUID:
						_uuid = FormatUUID(BitConverter.ToString(Bytes(pos + 8, 16)).Replace("-", ""));
						break;
					case kLC_LOAD_DYLIB:
					case kLC_LOAD_WEAK_DYLIB:
						CDyLibW lib = new CDyLibW(Str(pos + (int)U32(pos + 8), pos + (int)cmdSize), U32(pos + 16), U32(pos + 20));
						(cmd == kLC_LOAD_DYLIB ? _required : _weak).Add(lib);
						break;
					case kLC_VERSION_MIN_MACOSX:
					case kLC_VERSION_MIN_IPHONEOS:
					case kLC_VERSION_MIN_TVOS:
					case kLC_VERSION_MIN_WATCHOS:
						SetMinVersion(U32(pos + 8), U32(pos + 12));
						break;
					case kLC_BUILD_VERSION:
						SetMinVersion(U32(pos + 12), U32(pos + 16));
						break;
				}
				pos += (int)cmdSize;
			}

			if (nsyms > 0)
				ReadSymbols(is64, symoff, nsyms, stroff, strsize);
		}

		private void SetMinVersion(uint os, uint sdk)
		{
			_hasMinVersion = true;
			_minOS = os;
			_minSDK = sdk;
		}

		private void ReadSegment(int pos, bool is64)
		{
			string name = Str(pos + 8, pos + 24);
			CSegmentW segment;
			uint nsects;
			int sect;
			if (is64)
			{
				segment = new CSegmentW(name, U64(pos + 24), U64(pos + 32));
				nsects = U32(pos + 64);
				sect = pos + 72;
			}
			else
			{
				segment = new CSegmentW(name, U32(pos + 24), U32(pos + 28));
				nsects = U32(pos + 48);
				sect = pos + 56;
			}
			for (uint i = 0; i < nsects; ++i)
			{
				CSectionW section;
				if (is64)
				{
					section = new CSectionW(Str(sect, sect + 16), U64(sect + 32), U64(sect + 40), U32(sect + 48));
					sect += 80;
				}
				else
				{
					section = new CSectionW(Str(sect, sect + 16), U32(sect + 32), U32(sect + 36), U32(sect + 40));
					sect += 68;
				}
				segment.AddSection(section);
				_sections.Add(section);
			}
			if (name == "__TEXT")
				_textVMAddress = segment.GetVMAddress();
			_segments.Add(segment);
		}

		/// <summary>
		/// Keeps the defined symbols that lie in a section (no debugger entries), sorted by address,
		/// without the one leading underscore the compiler adds.
		/// </summary>
		private void ReadSymbols(bool is64, uint symoff, uint nsyms, uint stroff, uint strsize)
		{
			int entrySize = is64 ? 16 : 12;
			if (symoff + (long)nsyms * entrySize > _size || stroff + (long)strsize > _size)
				throw new InvalidDataException(_path + ": symbol table is cut short");

			List<KeyValuePair<ulong, int>> found = new List<KeyValuePair<ulong, int>>();
			List<string> names = new List<string>();
			List<byte> sections = new List<byte>();
			for (uint i = 0; i < nsyms; ++i)
			{
				int pos = (int)(symoff + i * entrySize);
				byte type = _data[_base + pos + 4];
				byte sect = _data[_base + pos + 5];
				if ((type & kN_STAB) != 0 || (type & kN_TYPE) != kN_SECT || sect == 0 || sect > _sections.Count)
					continue;
				uint strx = U32(pos);
				if (strx >= strsize)
					continue;
				string name = Str((int)(stroff + strx), (int)(stroff + strsize));
				if (name.StartsWith("_"))
					name = name.Substring(1);
				ulong value = is64 ? U64(pos + 8) : U32(pos + 8);
				found.Add(new KeyValuePair<ulong, int>(value, names.Count));
				names.Add(name);
				sections.Add(sect);
			}

			found.Sort((a, b) => a.Key != b.Key ? a.Key.CompareTo(b.Key) : a.Value.CompareTo(b.Value));
			foreach (KeyValuePair<ulong, int> item in found)
			{
				CSectionW section = _sections[sections[item.Value] - 1];
				ulong end = section.GetAddress() + section.GetSize();
				_symbols.Add(item.Key - _textVMAddress, Math.Max(end, item.Key) - _textVMAddress, names[item.Value]);
			}
		}

		/// <summary>
		/// 32 hex digits in the 8-4-4-4-12 upper-case form that crash reports are matched by.
		/// </summary>
		public static string FormatUUID(string hex)
		{
			hex = hex.ToUpperInvariant();
			return hex.Substring(0, 8) + "-" + hex.Substring(8, 4) + "-" + hex.Substring(12, 4) + "-" +
				hex.Substring(16, 4) + "-" + hex.Substring(20, 12);
		}

		private void Check(long pos, long len)
		{
			if (pos < 0 || len < 0 || pos + len > _size)
				throw new InvalidDataException(_path + ": file is cut short");
		}

		private uint U32(int pos)
		{
			Check(pos, 4);
			return BitConverter.ToUInt32(_data, _base + pos);
		}

		private ulong U64(int pos)
		{
			Check(pos, 8);
			return BitConverter.ToUInt64(_data, _base + pos);
		}

		private byte[] Bytes(int pos, int len)
		{
			Check(pos, len);
			byte[] result = new byte[len];
			Array.Copy(_data, _base + pos, result, 0, len);
			return result;
		}

		/// <summary>
		/// A NUL-terminated string starting at pos and ending at limit at the latest.
		/// </summary>
		private string Str(int pos, int limit)
		{
			Check(pos, 0);
			limit = Math.Min(limit, _size);
			int end = pos;
			while (end < limit && _data[_base + end] != 0)
				end++;
			return Encoding.UTF8.GetString(_data, _base + pos, end - pos);
		}

		private string _path;
		private byte[] _data;
		private int _base;
		private int _size;
		private string _uuid;
		private uint _fileType;
		private uint _cpuType;
		private uint _cpuSubType;
		private bool _hasMinVersion;
		private uint _minOS;
		private uint _minSDK;
		private ulong _textVMAddress;
		private List<CLoadCommandW> _commands;
		private List<CSegmentW> _segments;
		private List<CSectionW> _sections;
		private List<CDyLibW> _required;
		private List<CDyLibW> _weak;
		private CSymbolTableW _symbols;
		private CDwarfW _dwarf;
	}
}
