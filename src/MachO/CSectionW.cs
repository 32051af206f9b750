namespace MachO
{
	/// <summary>
	/// A section of a segment: its name, address, size and file offset.
	/// </summary>
	public class CSectionW
	{
		public CSectionW(string name, ulong address, ulong size, uint offset)
		{
			_name = name;
			_address = address;
			_size = size;
			_offset = offset;
		}

		public string GetName()
		{
			return _name;
		}

		public ulong GetAddress()
		{
			return _address;
		}

		public ulong GetSize()
		{
			return _size;
		}

		public uint GetOffset()
		{
			return _offset;
		}

		private string _name;
		private ulong _address;
		private ulong _size;
		private uint _offset;
	}
}
