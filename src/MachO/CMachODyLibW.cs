namespace MachO
{
	/// <summary>
	/// A dynamic library file "*.dylib"; its name is the file name.
	/// </summary>
	public class CMachODyLibW : CFATW
	{
		public CMachODyLibW(string path) : base(path)
		{
		}
	}
}
