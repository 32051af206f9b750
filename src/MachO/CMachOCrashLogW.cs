using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace MachO
{
	/// <summary>
	/// A crash report in Apple's text format: its identifier, kind, the process's own image and
	/// the UUIDs of all binary images.
	/// </summary>
	public class CMachOCrashLogW
	{
		public enum eCrashTypeW
		{
			UNKNOWN,
			SIGSEVG,
			SIGABRT,
			SIGBUS,
			SIGTRAP,
			SIGPIPE,
			SIGILL,
			SIGFPE,
			OS_WATCHDOG_TIMEOUT,
			OS_WATCHDOG_RESOURCE_SYSTEM_RESOURCE,
			OS_WATCHDOG_THERMAL_EVENT,
			OS_WATCHDOG_VOIP_FREQUENT_USAGE,
			SBAPPTERM_APPSTATES_ABNORMAL,
			LAST_EXCEPTION_BACKTRACE,
			CRASH
		}

		private const string kBINARY_IMAGES = "Binary Images:";

		// "0x100000000 - 0x100ffffff +MyApp arm64  <4c4c...06> /path/MyApp"
		private static readonly Regex kIMAGE_LINE = new Regex(
			@"^\s*0x([0-9a-f]+)\s*-\s*0x([0-9a-f]+)\s+\+?(.+?)\s+(\S+)\s+<([0-9a-f]{32})>", RegexOptions.IgnoreCase);

		private static readonly string[] kCODES = { "0x8badf00d", "0xdead10cc", "0xc00010ff", "0xbad22222", "0xdeadfa11" };
		private static readonly eCrashTypeW[] kCODE_TYPES = { eCrashTypeW.OS_WATCHDOG_TIMEOUT,
			eCrashTypeW.OS_WATCHDOG_RESOURCE_SYSTEM_RESOURCE, eCrashTypeW.OS_WATCHDOG_THERMAL_EVENT,
			eCrashTypeW.OS_WATCHDOG_VOIP_FREQUENT_USAGE, eCrashTypeW.SBAPPTERM_APPSTATES_ABNORMAL };
		private static readonly string[] kSIGNALS = { "SIGSEGV", "SIGABRT", "SIGBUS", "SIGTRAP", "SIGPIPE", "SIGILL", "SIGFPE" };
		private static readonly eCrashTypeW[] kSIGNAL_TYPES = { eCrashTypeW.SIGSEVG, eCrashTypeW.SIGABRT,
			eCrashTypeW.SIGBUS, eCrashTypeW.SIGTRAP, eCrashTypeW.SIGPIPE, eCrashTypeW.SIGILL, eCrashTypeW.SIGFPE };

		/// <summary>
		/// Reads the report; a file without a "Binary Images:" section is refused.
		/// </summary>
		public CMachOCrashLogW(string path)
		{
			_path = path;
			_linkMap = new SortedList<string, string>();
			string[] lines = File.ReadAllLines(path);
			int images = Array.FindIndex(lines, l => l.StartsWith(kBINARY_IMAGES));
			if (images < 0)
				throw new InvalidDataException(path + ": no \"" + kBINARY_IMAGES + "\" section, not a crash report");

			_id = Field(lines, "Incident Identifier:") ?? path;
			string process = Field(lines, "Process:") ?? "";
			int bracket = process.IndexOf(" [");
			if (bracket >= 0)
				process = process.Substring(0, bracket);

			bool found = false;
			for (int i = images + 1; i < lines.Length; ++i)
			{
				Match m = kIMAGE_LINE.Match(lines[i]);
				if (!m.Success)
					continue;
				string name = m.Groups[3].Value;
				string uuid = CMachOW.FormatUUID(m.Groups[5].Value);
				if (!_linkMap.ContainsKey(name))
					_linkMap.Add(name, uuid);
				// The process's own image, or the first image when none is named like the process.
				if (!found && (_uuid == null || name == process))
				{
					found = name == process;
					_uuid = uuid;
					_imageName = name;
					_start = Convert.ToUInt64(m.Groups[1].Value, 16);
					_end = Convert.ToUInt64(m.Groups[2].Value, 16);
				}
			}
			if (_uuid == null)
				throw new InvalidDataException(path + ": no binary image in the \"" + kBINARY_IMAGES + "\" section");

			_type = ReadType(lines);
		}

		public string GetPath()
		{
			return _path;
		}

		public string GetName()
		{
			return Path.GetFileName(_path);
		}

		public string GetID()
		{
			return _id;
		}

		public string GetUUID()
		{
			return _uuid;
		}

		public string GetImageName()
		{
			return _imageName;
		}

		public ulong Start()
		{
			return _start;
		}

		public ulong End()
		{
			return _end;
		}

		/// <summary>
		/// Each binary image's name, as frames print it, to its UUID.
		/// </summary>
		public SortedList<string, string> GetLinkMap()
		{
			return _linkMap;
		}

		public new eCrashTypeW GetType()
		{
			return _type;
		}

		/// <summary>
		/// Codes first, then the signal, then an exception backtrace, then a crashed thread.
		/// </summary>
		private static eCrashTypeW ReadType(string[] lines)
		{
			string codes = (Field(lines, "Exception Codes:") + " " + Field(lines, "Termination Reason:")).ToLowerInvariant();
			for (int i = 0; i < kCODES.Length; ++i)
			{
				if (codes.Contains(kCODES[i]))
					return kCODE_TYPES[i];
			}
			string exception = Field(lines, "Exception Type:") ?? "";
			for (int i = 0; i < kSIGNALS.Length; ++i)
			{
				if (exception.Contains(kSIGNALS[i]))
					return kSIGNAL_TYPES[i];
			}
			if (Array.Exists(lines, l => l.StartsWith("Last Exception Backtrace:")))
				return eCrashTypeW.LAST_EXCEPTION_BACKTRACE;
			if (Array.Exists(lines, l => l.Contains("Crashed:")))
				return eCrashTypeW.CRASH;
			return eCrashTypeW.UNKNOWN;
		}

		/// <summary>
		/// The trimmed text after the first line that starts with name, or null.
		/// </summary>
		private static string Field(string[] lines, string name)
		{
			string line = Array.Find(lines, l => l.StartsWith(name));
			return line == null ? null : line.Substring(name.Length).Trim();
		}

		private string _path;
		private string _id;
		private string _uuid;
		private string _imageName;
		private ulong _start;
		private ulong _end;
		private eCrashTypeW _type;
		private SortedList<string, string> _linkMap;
	}
}
