namespace MachO
{
	/// <summary>
	/// Receives what CMachOSearchW.Search finds, and tells it when to stop.
	/// </summary>
	public interface IMachOSearchDelegateW
	{
		void OnFind(CMachOApplicationW app);
		void OnFind(CMachODSymW dsym);
		void OnFind(CMachOCrashLogW crash_log);
		void OnFind(CMachODyLibW dylib);
		void OnCurrentSearchFolder(string path);
		bool isBreak();
	}
}
