/*
 * Checks CMachOW.GetInliningInfo and DumpDebugLines on the committed dSYM, and the fall-back to
 * symbol names when a dSYM holds a binary without DWARF.
 */
using System.IO;
using MachO;
using Xunit;

namespace CrashLogsSymbolicateUtility_iOS.Tests
{
	public class DwarfTests
	{
		const string kUUID = "4C4C44FD-5555-3144-A17B-A23CBC88D0BA";

		[Fact]
		public void InliningInfoGivesTheChainTheFunctionOrTheSymbol ()
		{
			var macho = new CMachODSymW (Fixture.Path ("search/MyApp.app.dSYM")).GetMachO (kUUID);
			// 16400 is 0x4010 from __TEXT; added to the __TEXT address 0x100000000, it is the
			// 0x100004010 row checked below.
			Assert.Equal ("crash_me (main.c:9) -> helper (util.h:4)", macho.GetInliningInfo (16400));
			Assert.Equal ("plain (main.c:16)", macho.GetInliningInfo (16436));
			// __stubs: no DWARF function and no symbol cover it.
			Assert.Equal ("<unknown>", macho.GetInliningInfo (16544));
			// The clean-up drops the DWARF read, so DumpDebugLines reads it again.
			macho.CleanUpInliningInfo ();
			Assert.Contains ("0x100004010 util.h 4\n", macho.DumpDebugLines ());
		}

		[Fact]
		public void ADSymWithoutDwarfGivesSymbolNamesAndOneMessage ()
		{
			string dwarf = Path.Combine (Fixture.TempDir (), "X.dSYM", "Contents", "Resources", "DWARF");
			Directory.CreateDirectory (dwarf);
			File.Copy (Fixture.Path ("search/MyApp.app/MyApp"), Path.Combine (dwarf, "MyApp"));
			using (var console = new ConsoleMessages ())
			{
				var macho = new CMachODSymW (Path.Combine (dwarf, "../../..")).GetMachO (kUUID);
				// The symbol table answers instead: 16400 is 0x4010, which is 16 past crash_me at
				// 0x4000.
				Assert.Equal ("crash_me + 16", macho.GetInliningInfo (16400));
				Assert.Equal ("plain + 8", macho.GetInliningInfo (16436));
				Assert.Equal ("", macho.DumpDebugLines ());
				// The failed read is kept, so all three calls together give one message.
				Assert.Single (console.Messages);
			}
		}
	}
}
