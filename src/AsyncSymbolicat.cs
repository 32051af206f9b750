/*
 * Declares an empty class with only a default constructor and no state.
 */
using MachO;

namespace CrashLogsSymbolicateUtility_iOS
{
	public class AsyncSymbolicat
	{
		public AsyncSymbolicat()
		{
		}
	}
}
