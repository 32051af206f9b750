namespace MachO
{
	/// <summary>
	/// Receives the messages the library reports through CConsoleW.
	/// </summary>
	public interface IConsoleSubscriberW
	{
		void OnConsoleMessage(string message);
	}
}
