using System;
using System.Collections.Generic;
using System.Text;

namespace MachO
{
	/// <summary>
	/// Symbols sorted by address, each covering the bytes from its address up to the next symbol
	/// or the end of its section. Addresses are offsets from the image's __TEXT segment.
	/// </summary>
	public class CSymbolTableW
	{
		public CSymbolTableW()
		{
			_starts = new List<ulong>();
			_ends = new List<ulong>();
			_names = new List<string>();
		}

		public int Count
		{
			get { return _names.Count; }
		}

		/// <summary>
		/// Adds a symbol; symbols must come in address order. The previous symbol stops where this
		/// one starts when that is inside its range.
		/// </summary>
		public void Add(ulong start, ulong end, string name)
		{
			int last = _starts.Count - 1;
			if (last >= 0 && _ends[last] > start && _starts[last] < start)
			{
				_ends[last] = start;
			}
			_starts.Add(start);
			_ends.Add(end);
			_names.Add(name);
		}

		public ulong GetStart(int idx)
		{
			return _starts[idx];
		}

		public ulong GetEnd(int idx)
		{
			return _ends[idx];
		}

		public string GetName(int idx)
		{
			return _names[idx];
		}

		/// <summary>
		/// "name + delta" for the nearest symbol at or below the offset, or null when no symbol
		/// covers it.
		/// </summary>
		public string Lookup(ulong offset)
		{
			int lo = 0;
			int hi = _starts.Count - 1;
			int found = -1;
			while (lo <= hi)
			{
				int mid = (lo + hi) / 2;
				if (_starts[mid] <= offset)
				{
					found = mid;
					lo = mid + 1;
				}
				else
				{
					hi = mid - 1;
				}
			}
			if (found < 0 || _ends[found] <= offset)
				return null;
			return _names[found] + " + " + (offset - _starts[found]).ToString();
		}

		/// <summary>
		/// One line a symbol, "0x&lt;address&gt; name", the address being base + offset.
		/// </summary>
		public string Format(ulong baseAddress, string filter)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < _names.Count; ++i)
			{
				if (_names[i].IndexOf(filter, StringComparison.Ordinal) >= 0)
				{
					sb.Append("0x").Append((baseAddress + _starts[i]).ToString("x")).Append(' ').Append(_names[i]).Append('\n');
				}
			}
			return sb.ToString();
		}

		private List<ulong> _starts;
		private List<ulong> _ends;
		private List<string> _names;
	}
}
