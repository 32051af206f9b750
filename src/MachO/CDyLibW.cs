namespace MachO
{
	/// <summary>
	/// A library named by a LC_LOAD_DYLIB or LC_LOAD_WEAK_DYLIB command, with its packed versions.
	/// </summary>
	public class CDyLibW
	{
		public CDyLibW(string path, uint version, uint compatibilityVersion)
		{
			_path = path;
			_version = version;
			_compatibilityVersion = compatibilityVersion;
		}

		public string GetPath()
		{
			return _path;
		}

		public uint GetVersion()
		{
			return _version;
		}

		public uint GetCompatibilityVersion()
		{
			return _compatibilityVersion;
		}

		private string _path;
		private uint _version;
		private uint _compatibilityVersion;
	}
}
