using System.Collections.Generic;

namespace MachO
{
	/// <summary>
	/// Hands the library's messages, such as a skipped file, to every subscriber. Safe to call
	/// from any thread.
	/// </summary>
	public static class CConsoleW
	{
		private static List<IConsoleSubscriberW> _subscribers = new List<IConsoleSubscriberW>();

		public static void AddConsoleSubscriber(IConsoleSubscriberW subscriber)
		{
			lock (_subscribers)
			{
				_subscribers.Add(subscriber);
			}
		}

		public static void DeleteAllSubscriber()
		{
			lock (_subscribers)
			{
				_subscribers.Clear();
			}
		}

		public static void WriteLine(string message)
		{
			lock (_subscribers)
			{
				foreach (IConsoleSubscriberW subscriber in _subscribers)
				{
					subscriber.OnConsoleMessage(message);
				}
			}
		}
	}
}
