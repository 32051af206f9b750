/*
 * Holds one segment's name, address and size with its sections in the order they are added;
 * CMachOW.ReadSegment builds each segment from its load command, and CMachOW.FindSection reaches
 * sections by name through GetSection.
 */
using System.Collections.Generic;

namespace MachO
{
	/// <summary>
	/// A segment load command with its sections.
	/// </summary>
	public class CSegmentW
	{
		public CSegmentW(string name, ulong vmAddress, ulong vmSize)
		{
			_name = name;
			_vmAddress = vmAddress;
			_vmSize = vmSize;
			_sections = new List<CSectionW>();
		}

		public string GetName()
		{
			return _name;
		}

		public ulong GetVMAddress()
		{
			return _vmAddress;
		}

		public ulong GetVMSize()
		{
			return _vmSize;
		}

		public int GetSectionCount()
		{
			return _sections.Count;
		}

		public CSectionW GetSectionAt(int idx)
		{
			return _sections[idx];
		}

		public CSectionW GetSection(string name)
		{
			// When two sections share a name, the first one added wins; null when none matches.
			return _sections.Find(s => s.GetName() == name);
		}

		public void AddSection(CSectionW section)
		{
			_sections.Add(section);
		}

		private string _name;
		private ulong _vmAddress;
		private ulong _vmSize;
		private List<CSectionW> _sections;
	}
}
