using System;
using System.Collections.Generic;
using System.IO;
using MachO;
using Xunit;

namespace CrashLogsSymbolicateUtility_iOS.Tests
{
	public class DwarfTests
	{
		const string Uuid = "4C4C44FD-5555-3144-A17B-A23CBC88D0BA";
		static readonly string Search = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../fixtures/search");

		class Messages : IConsoleSubscriberW
		{
			public List<string> Lines = new List<string>();
			public void OnConsoleMessage(string message) { lock (Lines) Lines.Add(message); }
		}

		static CMachOW Open(string dsym)
		{
			return new CMachODSymW(dsym).GetMachO(Uuid);
		}

		[Fact]
		public void InlinedChainPlainFallbackAndLines()
		{
			CMachOW m = Open(Path.Combine(Search, "MyApp.app.dSYM"));
			Assert.Equal("crash_me (main.c:9) -> helper (util.h:4)", m.GetInliningInfo(16400));
			Assert.Equal("plain (main.c:16)", m.GetInliningInfo(16436));
			Assert.Equal("main (main.c:26)", m.GetInliningInfo(16516));
			Assert.Equal("<unknown>", m.GetInliningInfo(16544)); // __stubs: no DWARF function, no symbol
			m.CleanUpInliningInfo();
			Assert.Contains("0x100004010 util.h 4\n", m.DumpDebugLines());
		}

		[Fact]
		public void NoDwarfGivesSymbolsAndOneMessage()
		{
			string dsym = Path.Combine(Path.GetTempPath(), "dw" + Guid.NewGuid().ToString("N"), "X.dSYM");
			string dwarf = Path.Combine(dsym, "Contents", "Resources", "DWARF");
			Directory.CreateDirectory(dwarf);
			File.Copy(Path.Combine(Search, "MyApp.app", "MyApp"), Path.Combine(dwarf, "MyApp"));
			Messages messages = new Messages();
			CConsoleW.AddConsoleSubscriber(messages);
			try
			{
				CMachOW m = Open(dsym);
				Assert.Equal("crash_me + 16", m.GetInliningInfo(16400));
				Assert.Equal("plain + 8", m.GetInliningInfo(16436));
				Assert.Equal("", m.DumpDebugLines());
				// Other tests may log at the same time: count only this dSYM's messages.
				lock (messages.Lines)
					Assert.Single(messages.Lines.FindAll(l => l.Contains(dsym)));
			}
			finally
			{
				CConsoleW.DeleteAllSubscriber();
				Directory.Delete(Path.GetDirectoryName(dsym), true);
			}
		}
	}
}
