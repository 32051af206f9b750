/*
 * Checks what CMachOW and its wrappers give for the committed fixtures: an app's symbols and their
 * lookup, a fat library's per-slice CPU, versions, segments and section hashes, and that a
 * truncated file or a non-Mach-O file throws with its path in the message.
 */
using System;
using System.IO;
using System.Linq;
using MachO;
using Xunit;

namespace CrashLogsSymbolicateUtility_iOS.Tests
{
	public class MachOTests
	{
		const string kAPP_UUID = "4C4C44FD-5555-3144-A17B-A23CBC88D0BA";

		[Fact]
		public void AllSymbolsListsTheDefinedSymbolsAndFiltersThem ()
		{
			var app = new CMachOApplicationW (Fixture.Path ("search/MyApp.app"));
			Assert.Equal ("MyApp", app.GetName ());
			Assert.Equal (new[] { kAPP_UUID }, app.GetUUIDs ());
			// Each address is the __TEXT address plus the symbol's offset, listed in address
			// order; only one leading underscore is removed, so _mh_execute_header still shows
			// one.
			Assert.Equal ("0x100000000 _mh_execute_header\n0x100004000 crash_me\n0x10000402c plain\n0x100004048 main\n" +
				"0x100008010 _dyld_private\n0x100008018 sink\n", app.GetSymbols (kAPP_UUID, ""));
			Assert.Equal ("0x10000402c plain\n", app.GetSymbols (kAPP_UUID, "pla"));
			// The filter is an ordinal, case-sensitive substring match, so "Main" finds nothing.
			Assert.Equal ("", app.GetSymbols (kAPP_UUID, "Main"));

			// Nearest symbol at or below, within its section; past the section nothing covers it.
			Assert.Equal ("plain + 8", app.GetSymbolNameAt (kAPP_UUID, 0x4034));
			// No symbol's range reaches 0x7000, because each range ends at the next symbol or at
			// its section's end.
			Assert.Equal ("<unknown>", app.GetSymbolNameAt (kAPP_UUID, 0x7000));

			var dylib = app.GetMachO (kAPP_UUID).GetRequiredDyLibs ().Single ();
			Assert.Equal ("@rpath/libdemo.dylib", dylib.GetPath ());
			// 0x1b is LC_UUID; its 24 bytes are the 8-byte command header plus the 16-byte UUID
			// that Parse reads at pos + 8.
			Assert.Contains (app.GetMachO (kAPP_UUID).GetLoadCommands (), c => c.Cmd == 0x1b && c.CmdSize == 24);
		}

		[Fact]
		public void FatFileGivesEachSlicesFacts ()
		{
			var fat = new CMachODyLibW (Fixture.Path ("fat/libfat.dylib"));
			Assert.Equal ("libfat.dylib", fat.GetName ());
			Assert.Equal (new[] { "4C4C440E-5555-3144-A1F2-B23F43901847", "4C4C4438-5555-3144-A1AF-5B881F80A60D" }, fat.GetUUIDs ());

			var x86 = fat.GetMachO (fat.GetUUIDs () [0]);
			Assert.Equal ("x86_64", CMachOW.GetStrOfCPUType (x86.CPUType ()));
			Assert.Equal ("x86_64_all", CMachOW.GetStrOfCPUSubType (x86.CPUType (), x86.CPUSubType ()));
			Assert.Equal ("MH_DYLIB", CMachOW.GetStrOfFileType (x86.FileType ()));
			// The packed value 0x000c0000 unpacks to 12.0.0.
			Assert.Equal ("12.0.0", x86.GetMinOSVersion ());
			Assert.Equal ("E5AF898FD1C3AF1303E7E0DB517678F1E235C0ADCDEC9C6CCDF09836232888CF", x86.GetSHA256BySectionText ());

			var arm = fat.GetMachO (fat.GetUUIDs () [1]);
			Assert.Equal ("arm64", CMachOW.GetStrOfCPUType (arm.CPUType ()));
			Assert.Equal ("arm64_all", CMachOW.GetStrOfCPUSubType (arm.CPUType (), arm.CPUSubType ()));
			Assert.True (arm.HasMinVersion ());
			Assert.Equal ("14.0.0", arm.GetMinSDKVersion ());
			Assert.Equal ("42FE48DDD89948D5C4E9D104EC7D99A60A320E79529563C341FBCF2F0D84623E", arm.GetSHA256BySectionText ());
			var text = arm.GetSegmentAt (0);
			Assert.Equal ("__TEXT", text.GetName ());
			Assert.Equal (0x8000UL, text.GetVMSize ());
			Assert.Equal ("__text", text.GetSectionAt (0).GetName ());
			Assert.Equal (0x4000UL, text.GetSectionAt (0).GetAddress ());
			Assert.Equal (0x3cUL, text.GetSectionAt (0).GetSize ());
			// An unknown CPU type falls back to its decimal number.
			Assert.Equal ("99", CMachOW.GetStrOfCPUType (99));
		}

		[Fact]
		public void DamagedFilesAreRefusedNamingTheFile ()
		{
			string dir = Fixture.TempDir ();
			string cut = Path.Combine (dir, "cut.dylib");
			// 600 bytes cut the file short of what its header declares, so one of CMachOW's bounds
			// checks throws.
			File.WriteAllBytes (cut, File.ReadAllBytes (Fixture.Path ("search/libdemo.dylib")).Take (600).ToArray ());
			string text = Path.Combine (dir, "text.dylib");
			// This file starts with neither Mach-O magic number.
			File.WriteAllText (text, "not a Mach-O file at all");

			Assert.Contains (cut, Assert.ThrowsAny<Exception> (() => new CMachODyLibW (cut)).Message);
			Assert.Contains (text, Assert.ThrowsAny<Exception> (() => new CMachODyLibW (text)).Message);
		}
	}
}
