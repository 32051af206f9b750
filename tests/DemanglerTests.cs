/*
 * Checks ItaniumDemangler.Demangle against expected texts, one theory per feature of the mangling,
 * and checks that malformed names throw FormatException. The last test drives the Demangler dialog
 * through controls it finds by name and compares its output box line by line.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace CrashLogsSymbolicateUtility_iOS.Tests
{
	// Expected texts are what llvm-cxxfilt 14 prints for the same names.
	public class DemanglerTests
	{
		/// <summary>
		/// Two leading underscores decode like one, and a name without the _Z prefix comes back
		/// unchanged.
		/// </summary>
		[Theory]
		[InlineData ("__ZN3foo3barEv", "foo::bar()")]
		[InlineData ("_ZN3foo3barE", "foo::bar")]
		[InlineData ("_ZN12_GLOBAL__N_13fooEv", "(anonymous namespace)::foo()")]
		[InlineData ("main", "main")]
		public void NestedNames (string mangled, string expected)
		{
			Assert.Equal (expected, ItaniumDemangler.Demangle (mangled));
		}

		/// <summary>
		/// S_ and S1_ are back-references to earlier components, so the allocator repeats std::__1
		/// and swap's second parameter repeats int&amp;; Lb1E, Lin5E and Lj5E are the literals
		/// true, -5 and 5u.
		/// </summary>
		[Theory]
		[InlineData ("_ZNSt3__16vectorIiNS_9allocatorIiEEE9push_backEOi", "std::__1::vector<int, std::__1::allocator<int> >::push_back(int&&)")]
		[InlineData ("_ZSt4swapIiEvRT_S1_", "void std::swap<int>(int&, int&)")]
		[InlineData ("_Z1fIiEPFvcEv", "void (*f<int>())(char)")]
		[InlineData ("_Z1fILb1ELin5ELj5EEvv", "void f<true, -5, 5u>()")]
		public void TemplatesWithSubstitutions (string mangled, string expected)
		{
			Assert.Equal (expected, ItaniumDemangler.Demangle (mangled));
		}

		/// <summary>
		/// D0 prints as ~foo, and the Ss abbreviation expands to the full std::basic_string.
		/// </summary>
		[Theory]
		[InlineData ("_ZN3fooD0Ev", "foo::~foo()")]
		[InlineData ("_ZNSsC1Ev", "std::basic_string<char, std::char_traits<char>, std::allocator<char> >::basic_string()")]
		[InlineData ("_ZN3fooC2IiEET_", "foo::foo<int>(int)")]
		public void ConstructorsAndDestructors (string mangled, string expected)
		{
			Assert.Equal (expected, ItaniumDemangler.Demangle (mangled));
		}

		/// <summary>
		/// With cv, the conversion's type follows "operator"; in the last name the template
		/// arguments follow operator&lt;&lt;, giving the &lt;&lt;&lt; run.
		/// </summary>
		[Theory]
		[InlineData ("_ZN3fooplERKS_", "foo::operator+(foo const&)")]
		[InlineData ("_ZN3foocvPKcEv", "foo::operator char const*()")]
		[InlineData ("_ZN3foonaEm", "foo::operator new[](unsigned long)")]
		[InlineData ("_ZlsIiEvT_", "void operator<<<int>(int)")]
		public void Operators (string mangled, string expected)
		{
			Assert.Equal (expected, ItaniumDemangler.Demangle (mangled));
		}

		/// <summary>
		/// Qualifiers print after what they bind to: the K and R in NKR become a trailing const
		/// &amp;.
		/// </summary>
		[Theory]
		[InlineData ("_ZNKR3foo3barEv", "foo::bar() const &")]
		[InlineData ("_Z1fPVKi", "f(int const volatile*)")]
		[InlineData ("_Z1fRA5_i", "f(int (&) [5])")]
		[InlineData ("_Z1fPFPFvcEiE", "f(void (* (*)(int))(char))")]
		[InlineData ("_Z1fPKFvvOE", "f(void (*)() const &&)")]
		public void Qualifiers (string mangled, string expected)
		{
			Assert.Equal (expected, ItaniumDemangler.Demangle (mangled));
		}

		[Theory]
		[InlineData ("_ZTV3foo", "vtable for foo")]
		[InlineData ("_ZTISt9exception", "typeinfo for std::exception")]
		[InlineData ("_ZTSPKc", "typeinfo name for char const*")]
		public void SpecialNames (string mangled, string expected)
		{
			Assert.Equal (expected, ItaniumDemangler.Demangle (mangled));
		}

		[Theory]
		[InlineData ("_ZZN3app7counterEvE1c_0", "app::counter()::c")]
		[InlineData ("_ZZ4mainEs", "main::string literal")]
		[InlineData ("_ZZ4mainENK1S1fEv", "main::S::f() const")]
		public void LocalNames (string mangled, string expected)
		{
			Assert.Equal (expected, ItaniumDemangler.Demangle (mangled));
		}

		/// <summary>
		/// One name stops before its closing E, and the other has a stray E; each must throw rather
		/// than give partial text.
		/// </summary>
		[Theory]
		[InlineData ("_ZN3foo")]
		[InlineData ("_Z1fvE")]
		public void MalformedNamesThrow (string mangled)
		{
			Assert.Throws<FormatException> (() => ItaniumDemangler.Demangle (mangled));
		}

		[Fact]
		public void DialogDemanglesEachLine ()
		{
			using (var dialog = new Demangler ())
			{
				// PerformClick does nothing on a button that isn't shown.
				dialog.Show ();
				var input = (TextBox)dialog.Controls.Find ("textBoxMangled", true) [0];
				input.Lines = new[] { "__ZN3foo3barEv", "_ZNSt6vectorIiSaIiEE9push_backERKi", "main", "", "_ZN3foo" };
				((Button)dialog.Controls.Find ("buttonDemangle", true) [0]).PerformClick ();
				// Each input line gives one output line: an empty line stays empty, and a name
				// that fails keeps its text with the marker appended.
				Assert.Equal (new[] { "foo::bar()", "std::vector<int, std::allocator<int> >::push_back(int const&)", "main", "", "_ZN3foo  <could not be demangled>" },
					((TextBox)dialog.Controls.Find ("textBoxDemangled", true) [0]).Lines);
			}
		}
	}
}
