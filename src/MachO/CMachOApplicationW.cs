using System.IO;

namespace MachO
{
	/// <summary>
	/// An application bundle: the folder "Name.app" holding the executable "Name".
	/// </summary>
	public class CMachOApplicationW : CFATW
	{
		public CMachOApplicationW(string path)
			: base(path, Path.Combine(path, Path.GetFileNameWithoutExtension(path.TrimEnd('/', '\\'))))
		{
		}
	}
}
