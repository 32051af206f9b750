namespace MachO
{
	/// <summary>
	/// One load command of a Mach-O header: its type and its size in bytes.
	/// </summary>
	public class CLoadCommandW
	{
		public CLoadCommandW(uint cmd, uint cmdSize)
		{
			Cmd = cmd;
			CmdSize = cmdSize;
		}

		public uint Cmd { get; private set; }
		public uint CmdSize { get; private set; }
	}
}
