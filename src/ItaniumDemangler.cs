using System;
using System.Collections.Generic;
using System.Text;

namespace CrashLogsSymbolicateUtility_iOS
{
	/// <summary>
	/// Turns C++ names mangled by the Itanium C++ ABI (as clang writes them for iOS) back into
	/// C++ text, printed the way llvm-cxxfilt prints them.
	/// </summary>
	public static class ItaniumDemangler
	{
		/// <summary>
		/// A name that doesn't start with _Z (or __Z, as in Mach-O symbol tables) comes back
		/// unchanged; one that starts so but breaks the grammar throws FormatException.
		/// </summary>
		public static string Demangle (string symbol)
		{
			int start;
			if (symbol == null)
				return null;
			if (symbol.StartsWith ("_Z", StringComparison.Ordinal))
				start = 2;
			else if (symbol.StartsWith ("__Z", StringComparison.Ordinal))
				start = 3;
			else
				return symbol;

			var parser = new Parser (symbol, start);
			Node node = parser.ParseEncoding ();
			if (!parser.AtEnd)
				parser.Fail ();
			return Print (node);
		}

		enum Kind
		{
			Name, Nested, Template, Local, Encoding, Pointer, LRef, RRef, Qual, Array, Function
		}

		/// <summary>
		/// One piece of the demangled tree. A and B are children (prefix and name, element,
		/// encoding and entity, name and return type), List holds arguments or parameters, Text
		/// the own text or the qualifiers printed after it.
		/// </summary>
		sealed class Node
		{
			public Kind Kind;
			public string Text = "";
			public Node A, B;
			public List<Node> List;
			public string Base;	// the name constructors take (std::string -> basic_string)
			public string Full;	// what std::string and the streams expand to before a constructor
			public bool NoReturn;	// constructor, destructor or conversion operator

			public Node (Kind kind, Node a = null, string text = "")
			{
				Kind = kind;
				A = a;
				Text = text;
			}
		}

		// Builtin type codes and the names printed for them.
		static readonly string[] kBuiltins =
		{
			"v", "void", "w", "wchar_t", "b", "bool", "c", "char", "a", "signed char", "h", "unsigned char",
			"s", "short", "t", "unsigned short", "i", "int", "j", "unsigned int", "l", "long",
			"m", "unsigned long", "x", "long long", "y", "unsigned long long", "n", "__int128",
			"o", "unsigned __int128", "f", "float", "d", "double", "e", "long double", "g", "__float128",
			"z", "...", "Di", "char32_t", "Ds", "char16_t", "Du", "char8_t", "Dn", "std::nullptr_t",
			"Dh", "half", "Da", "auto", "Dc", "decltype(auto)"
		};

		// Operator codes and the operator each names.
		static readonly string[] kOperators =
		{
			"nw", "new", "na", "new[]", "dl", "delete", "da", "delete[]", "ps", "+", "ng", "-", "ad", "&",
			"de", "*", "co", "~", "pl", "+", "mi", "-", "ml", "*", "dv", "/", "rm", "%", "an", "&",
			"or", "|", "eo", "^", "aS", "=", "pL", "+=", "mI", "-=", "mL", "*=", "dV", "/=", "rM", "%=",
			"aN", "&=", "oR", "|=", "eO", "^=", "ls", "<<", "rs", ">>", "lS", "<<=", "rS", ">>=",
			"eq", "==", "ne", "!=", "lt", "<", "gt", ">", "le", "<=", "ge", ">=", "ss", "<=>", "nt", "!",
			"aa", "&&", "oo", "||", "pp", "++", "mm", "--", "cm", ",", "pm", "->*", "pt", "->",
			"cl", "()", "ix", "[]", "qu", "?"
		};

		// Sx abbreviations: code, text, the expansion printed before a constructor, constructor name.
		static readonly string[] kStdSubstitutions =
		{
			"a", "std::allocator", null, "allocator", "b", "std::basic_string", null, "basic_string",
			"s", "std::string", "std::basic_string<char, std::char_traits<char>, std::allocator<char> >", "basic_string",
			"i", "std::istream", "std::basic_istream<char, std::char_traits<char> >", "basic_istream",
			"o", "std::ostream", "std::basic_ostream<char, std::char_traits<char> >", "basic_ostream",
			"d", "std::iostream", "std::basic_iostream<char, std::char_traits<char> >", "basic_iostream"
		};

		// Integer literal types printed with a suffix instead of a cast.
		static readonly string[] kLiteralSuffixes = { "i", "", "j", "u", "l", "l", "m", "ul", "x", "ll", "y", "ull" };

		// Finds key among every step-th entry of a table and gives the entry after it.
		static string Lookup (string[] table, int step, string key)
		{
			for (int i = 0; i < table.Length; i += step)
			{
				if (table [i] == key)
					return table [i + 1];
			}
			return null;
		}

		static string Print (Node node)
		{
			var b = new StringBuilder ();
			Left (node, b);
			Right (node, b);
			return b.ToString ();
		}

		static void PrintList (List<Node> list, StringBuilder b)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				if (i > 0)
					b.Append (", ");
				Left (list [i], b);
				Right (list [i], b);
			}
		}

		// Types with a part after the declarator: arrays, functions and what points at them.
		static bool HasRight (Node n)
		{
			if (n.Kind == Kind.Array || n.Kind == Kind.Function)
				return true;
			if (n.Kind == Kind.Pointer || n.Kind == Kind.LRef || n.Kind == Kind.RRef || n.Kind == Kind.Qual)
				return HasRight (n.A);
			return false;
		}

		// Prints what comes before the declarator (for a name or literal: all of it).
		static void Left (Node n, StringBuilder b)
		{
			switch (n.Kind)
			{
			case Kind.Name:
				b.Append (n.Text);
				break;
			case Kind.Nested:
			case Kind.Local:
				Left (n.A, b);
				b.Append ("::");
				Left (n.B, b);
				break;
			case Kind.Template:
				Left (n.A, b);
				b.Append ('<');
				PrintList (n.List, b);
				if (b [b.Length - 1] == '>')
					b.Append (' ');
				b.Append ('>');
				break;
			case Kind.Encoding:
				if (n.B != null)
				{
					Left (n.B, b);
					if (!HasRight (n.B))
						b.Append (' ');
				}
				Left (n.A, b);
				if (n.List != null)
				{
					b.Append ('(');
					PrintList (n.List, b);
					b.Append (')');
					if (n.B != null)
						Right (n.B, b);
					b.Append (n.Text);
				}
				break;
			case Kind.Pointer:
			case Kind.LRef:
			case Kind.RRef:
				Left (n.A, b);
				if (n.A.Kind == Kind.Array)
					b.Append (' ');
				if (n.A.Kind == Kind.Array || n.A.Kind == Kind.Function)
					b.Append ('(');
				b.Append (n.Kind == Kind.Pointer ? "*" : n.Kind == Kind.LRef ? "&" : "&&");
				break;
			case Kind.Qual:
				Left (n.A, b);
				b.Append (n.Text);
				break;
			case Kind.Array:
				Left (n.A, b);
				break;
			case Kind.Function:
				Left (n.A, b);
				b.Append (' ');
				break;
			}
		}

		// Prints what comes after the declarator: array bounds, parameter lists.
		static void Right (Node n, StringBuilder b)
		{
			switch (n.Kind)
			{
			case Kind.Pointer:
			case Kind.LRef:
			case Kind.RRef:
				if (n.A.Kind == Kind.Array || n.A.Kind == Kind.Function)
					b.Append (')');
				Right (n.A, b);
				break;
			case Kind.Qual:
				Right (n.A, b);
				break;
			case Kind.Array:
				if (b [b.Length - 1] != ']')
					b.Append (' ');
				b.Append ('[').Append (n.Text).Append (']');
				Right (n.A, b);
				break;
			case Kind.Function:
				b.Append ('(');
				PrintList (n.List, b);
				b.Append (')');
				Right (n.A, b);
				b.Append (n.Text);
				break;
			}
		}

		/// <summary>
		/// Recursive-descent parser over the mangled text, keeping the substitution table and the
		/// template arguments that T_ refers to.
		/// </summary>
		sealed class Parser
		{
			readonly string _s;
			int _p;
			readonly List<Node> _subs = new List<Node> ();
			readonly List<Node> _params = new List<Node> ();
			string _cv = "", _ref = "";	// qualifiers of the last nested name, for its function

			public Parser (string s, int start)
			{
				_s = s;
				_p = start;
			}

			public bool AtEnd
			{
				get
				{
					return _p >= _s.Length;
				}
			}

			char Peek (int ahead = 0)
			{
				return _p + ahead < _s.Length ? _s [_p + ahead] : '\0';
			}

			bool Eat (char c)
			{
				if (Peek () != c)
					return false;
				_p++;
				return true;
			}

			void Expect (char c)
			{
				if (!Eat (c))
					Fail ();
			}

			public void Fail ()
			{
				throw new FormatException ("Not a valid mangled name at offset " + _p + ": " + _s);
			}

			// <number> ::= [n] <decimal digits>, kept as text.
			string Number ()
			{
				int start = _p;
				Eat ('n');
				if (!char.IsDigit (Peek ()))
					Fail ();
				while (char.IsDigit (Peek ()))
					_p++;
				return _s [start] == 'n' ? "-" + _s.Substring (start + 1, _p - start - 1) : _s.Substring (start, _p - start);
			}

			static Node Name (string text)
			{
				return new Node (Kind.Name, null, text);
			}

			// <encoding> ::= <function name> <bare-function-type> | <data name> | <special-name>
			public Node ParseEncoding ()
			{
				if (Peek () == 'T')
					return ParseSpecial ();
				_cv = _ref = "";
				Node name = ParseName (true);
				var enc = new Node (Kind.Encoding, name, _cv + _ref);
				if (AtEnd || Peek () == 'E')
					return enc;
				// A template function's mangled type starts with its return type.
				Node last = name;
				while (last.Kind == Kind.Local)
					last = last.B;
				if (last.Kind == Kind.Template && !(last.A.Kind == Kind.Nested ? last.A.B : last.A).NoReturn)
					enc.B = ParseType ();
				enc.List = ParseParameters ();
				return enc;
			}

			// <bare-function-type> ::= <type>+, where a lone v means no parameters.
			List<Node> ParseParameters ()
			{
				var list = new List<Node> ();
				if (Eat ('v'))
					return list;
				do
				{
					if (Peek () == 'v')
						Fail ();
					list.Add (ParseType ());
				}
				while (!AtEnd && Peek () != 'E' && !((Peek () == 'R' || Peek () == 'O') && Peek (1) == 'E'));
				return list;
			}

			// <special-name> ::= TV | TT | TI | TS <type>
			Node ParseSpecial ()
			{
				Expect ('T');
				string what = Lookup (new[] { "V", "vtable for ", "T", "VTT for ", "I", "typeinfo for ", "S", "typeinfo name for " }, 2, Peek ().ToString ());
				if (what == null)
					Fail ();
				_p++;
				return Name (what + Print (ParseType ()));
			}

			// <name> ::= <nested-name> | <local-name> | <unscoped-name> | <unscoped-template-name> <template-args>
			Node ParseName (bool tag)
			{
				if (Peek () == 'N')
					return ParseNested (tag);
				if (Peek () == 'Z')
					return ParseLocal (tag);
				Node n;
				if (Peek () == 'S' && Peek (1) != 't')
				{
					n = ParseSubstitution ();
					if (Peek () != 'I')
						Fail ();
				}
				else
				{
					n = Eat ('S') && Eat ('t') ? Nested (Name ("std"), ParseUnqualified (null)) : ParseUnqualified (null);
					if (Peek () != 'I')
						return n;
					_subs.Add (n);
				}
				return Template (n, ParseTemplateArgs (tag));
			}

			static Node Nested (Node prefix, Node name)
			{
				return prefix == null ? name : new Node (Kind.Nested, prefix) { B = name };
			}

			static Node Template (Node name, List<Node> args)
			{
				return new Node (Kind.Template, name) { List = args };
			}

			// <nested-name> ::= N [<CV-qualifiers>] [<ref-qualifier>] <prefix> <unqualified-name> E
			Node ParseNested (bool tag)
			{
				Expect ('N');
				string cv = ParseCv (), rf = Eat ('R') ? " &" : Eat ('O') ? " &&" : "";
				Node so = null;
				bool bare = false;	// only std or a substitution so far: a name must follow
				while (!Eat ('E'))
				{
					if (Peek () == 'S')
					{
						if (so != null)
							Fail ();
						bare = true;
						if (Peek (1) != 't')
							so = ParseSubstitution ();
						else
						{
							_p += 2;
							so = Name ("std");
						}
						continue;
					}
					bare = false;
					if (Peek () == 'T')
						so = Nested (so, ParseTemplateParam ());
					else if (Peek () == 'I')
						so = so == null ? null : Template (so, ParseTemplateArgs (tag));
					else
					{
						if (so != null && so.Full != null && (Peek () == 'C' || Peek () == 'D'))
							so = new Node (Kind.Name, null, so.Full) { Base = so.Base };
						so = Nested (so, ParseUnqualified (so));
					}
					if (so == null)
						Fail ();
					if (Peek () != 'E')
						_subs.Add (so);
				}
				if (so == null || bare)
					Fail ();
				_cv = cv;
				_ref = rf;
				return so;
			}

			// <local-name> ::= Z <function encoding> E <entity name> [<discriminator>] | Z <encoding> E s [<discriminator>]
			Node ParseLocal (bool tag)
			{
				Expect ('Z');
				Node enc = ParseEncoding ();
				Expect ('E');
				_cv = _ref = "";
				Node entity = Eat ('s') ? Name ("string literal") : ParseName (tag);
				// <discriminator> ::= _ <digit> | __ <number> _
				if (Eat ('_'))
				{
					if (Eat ('_'))
					{
						Number ();
						Expect ('_');
					}
					else if (char.IsDigit (Peek ()))
						_p++;
					else
						Fail ();
				}
				return new Node (Kind.Local, enc) { B = entity };
			}

			// Base name of a prefix, as a constructor or destructor repeats it.
			static string BaseName (Node n)
			{
				if (n.Kind == Kind.Nested)
					return BaseName (n.B);
				if (n.Kind == Kind.Template)
					return BaseName (n.A);
				return n.Base ?? n.Text;
			}

			// <unqualified-name> ::= <source-name> | <operator-name> | <ctor-dtor-name>
			Node ParseUnqualified (Node prefix)
			{
				char c = Peek ();
				if (char.IsDigit (c))
					return Name (SourceName ());
				if ((c == 'C' && "123".IndexOf (Peek (1)) >= 0) || (c == 'D' && "012".IndexOf (Peek (1)) >= 0))
				{
					if (prefix == null)
						Fail ();
					_p += 2;
					return new Node (Kind.Name, null, (c == 'D' ? "~" : "") + BaseName (prefix)) { NoReturn = true };
				}
				if (c == 'c' && Peek (1) == 'v')
				{
					_p += 2;
					return new Node (Kind.Name, null, "operator " + Print (ParseType ())) { NoReturn = true };
				}
				if (c == 'l' && Peek (1) == 'i')
				{
					_p += 2;
					return Name ("operator\"\" " + SourceName ());
				}
				string op = Lookup (kOperators, 2, _s.Substring (_p, Math.Min (2, _s.Length - _p)));
				if (op == null)
					Fail ();
				_p += 2;
				return Name ("operator" + (char.IsLetter (op [0]) ? " " : "") + op);
			}

			// <source-name> ::= <positive length number> <identifier>
			string SourceName ()
			{
				if (Peek () == '0')
					Fail ();
				string len = Number ();
				int n;
				if (!int.TryParse (len, out n) || n <= 0 || n > _s.Length - _p)
					Fail ();
				string id = _s.Substring (_p, n);
				_p += n;
				return id.StartsWith ("_GLOBAL__N", StringComparison.Ordinal) ? "(anonymous namespace)" : id;
			}

			// <CV-qualifiers> ::= [r] [V] [K], printed const first.
			string ParseCv ()
			{
				bool r = Eat ('r'), v = Eat ('V'), k = Eat ('K');
				return (k ? " const" : "") + (v ? " volatile" : "") + (r ? " restrict" : "");
			}

			// <substitution> ::= S_ | S <seq-id> _ | Sa | Sb | Ss | Si | So | Sd
			Node ParseSubstitution ()
			{
				Expect ('S');
				int i = 0;
				string code = Peek ().ToString ();
				for (int k = 0; k < kStdSubstitutions.Length; k += 4)
				{
					if (kStdSubstitutions [k] == code)
					{
						_p++;
						return new Node (Kind.Name, null, kStdSubstitutions [k + 1]) { Full = kStdSubstitutions [k + 2], Base = kStdSubstitutions [k + 3] };
					}
				}
				if (!Eat ('_'))
				{
					int seq = 0;
					while (char.IsDigit (Peek ()) || char.IsUpper (Peek ()))
					{
						seq = seq * 36 + (char.IsDigit (Peek ()) ? Peek () - '0' : Peek () - 'A' + 10);
						_p++;
						if (seq > 1000000)
							Fail ();
					}
					Expect ('_');
					i = seq + 1;
				}
				if (i >= _subs.Count)
					Fail ();
				return _subs [i];
			}

			// <template-param> ::= T_ | T <number> _
			Node ParseTemplateParam ()
			{
				Expect ('T');
				int i = 0;
				if (!Eat ('_'))
				{
					string n = Number ();
					Expect ('_');
					if (!int.TryParse (n, out i) || i < 0 || i >= _params.Count)
						Fail ();
					i++;
				}
				if (i >= _params.Count)
					Fail ();
				return _params [i];
			}

			// <template-args> ::= I <template-arg>+ E; those of the entity's own name are what T_ refers to.
			List<Node> ParseTemplateArgs (bool tag)
			{
				Expect ('I');
				var args = new List<Node> ();
				if (tag)
					_params.Clear ();
				while (!Eat ('E'))
				{
					Node arg = Peek () == 'L' ? ParseLiteral () : ParseType ();
					args.Add (arg);
					if (tag)
						_params.Add (arg);
				}
				if (args.Count == 0)
					Fail ();
				return args;
			}

			// <expr-primary> ::= L <type> <value number> E (Lb0E/Lb1E are false/true)
			Node ParseLiteral ()
			{
				Expect ('L');
				string text;
				string suffix = Lookup (kLiteralSuffixes, 2, Peek ().ToString ());
				if (Peek () == 'b')
				{
					if ((Peek (1) != '0' && Peek (1) != '1') || Peek (2) != 'E')
						Fail ();
					text = Peek (1) == '1' ? "true" : "false";
					_p += 2;
				}
				else if (suffix != null)
				{
					_p++;
					text = Number () + suffix;
				}
				else
				{
					string type = Print (ParseType ());
					text = "(" + type + ")" + Number ();
				}
				Expect ('E');
				return Name (text);
			}

			// <type>: builtins come back as they are; every other type joins the substitution table.
			Node ParseType ()
			{
				char c = Peek ();
				string builtin = Lookup (kBuiltins, 2, c == 'D' ? _s.Substring (_p, Math.Min (2, _s.Length - _p)) : c.ToString ());
				Node t;
				if (builtin != null)
				{
					_p += c == 'D' ? 2 : 1;
					return Name (builtin);
				}
				switch (c)
				{
				case 'r':
				case 'V':
				case 'K':
					string cv = ParseCv ();
					t = ParseType ();
					// A qualified function type prints its qualifiers after the parameters.
					t = t.Kind == Kind.Function ? new Node (Kind.Function, t.A, cv + t.Text) { List = t.List } : new Node (Kind.Qual, t, cv);
					break;
				case 'P':
					_p++;
					t = new Node (Kind.Pointer, ParseType ());
					break;
				case 'R':
				case 'O':
					_p++;
					t = ParseType ();
					// References to references collapse; & wins.
					Kind kind = c == 'R' ? Kind.LRef : Kind.RRef;
					if (t.Kind == Kind.LRef || t.Kind == Kind.RRef)
					{
						kind = kind == Kind.LRef || t.Kind == Kind.LRef ? Kind.LRef : Kind.RRef;
						t = t.A;
					}
					t = new Node (kind, t);
					break;
				case 'F':
					t = ParseFunctionType ();
					break;
				case 'A':
					// <array-type> ::= A [<dimension number>] _ <element type>
					_p++;
					string dim = char.IsDigit (Peek ()) ? Number () : "";
					Expect ('_');
					t = new Node (Kind.Array, ParseType (), dim);
					break;
				case 'T':
					t = ParseTemplateParam ();
					if (Peek () == 'I')
					{
						_subs.Add (t);
						t = Template (t, ParseTemplateArgs (false));
					}
					break;
				case 'S':
					if (Peek (1) == 't')
					{
						t = ParseName (false);
						break;
					}
					t = ParseSubstitution ();
					if (Peek () != 'I')
						return t;
					t = Template (t, ParseTemplateArgs (false));
					break;
				case 'N':
				case 'Z':
					t = ParseName (false);
					break;
				default:
					if (!char.IsDigit (c))
						Fail ();
					t = ParseName (false);
					break;
				}
				_subs.Add (t);
				return t;
			}

			// <function-type> ::= F [Y] <return type> <bare-function-type> [<ref-qualifier>] E
			Node ParseFunctionType ()
			{
				Expect ('F');
				Eat ('Y');
				var t = new Node (Kind.Function, ParseType ());
				t.List = ParseParameters ();
				t.Text = Eat ('R') ? " &" : Eat ('O') ? " &&" : "";
				Expect ('E');
				return t;
			}
		}
	}
}
