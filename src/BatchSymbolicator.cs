using System;
using System.IO;
using System.Threading;

using MachO;

namespace CrashLogsSymbolicateUtility_iOS
{
	/// <summary>
	/// Symbolicates every crash report of the source on a thread of its own and writes each to a
	/// new file: into the chosen folder under the report's name, or, with no folder, beside the
	/// report as "name.symbolicated.crash". Reports that can't be done are logged and skipped.
	/// </summary>
	public class BatchSymbolicator
	{
		private const string kSUFFIX = ".symbolicated.crash";

		public BatchSymbolicator (string folder, ISource source, bool inlined, Log log)
		{
			_folder = folder;
			_source = source;
			_inlined = inlined;
			_log = log;
		}

		/// <summary>
		/// The share of reports handled, 0 to 100.
		/// </summary>
		public int Progress
		{
			get { return _progress; }
		}

		public bool Complete
		{
			get { return _complete; }
		}

		public void Run ()
		{
			new Thread (Work).Start ();
		}

		void Work ()
		{
			int count = _source.GetCrashLogsCount ();
			for (int i = 0; i < count; ++i)
			{
				CMachOCrashLogW log = _source.GetCrashLogAt (i);
				try
				{
					Symbolicate (log);
				}
				catch (Exception ex)
				{
					_log.AddMessage (Log.EMESSAGE.EMESSAGE_WARNING, "Batch Symbolicate skipped " + log.GetPath () + ": " + ex.Message);
				}
				_progress = (i + 1) * 100 / count;
			}
			_progress = 100;
			_complete = true;
		}

		void Symbolicate (CMachOCrashLogW log)
		{
			CMachODSymW dsym = _source.GetDSYMByUUID (log.GetUUID ());
			if (dsym == null)
				throw new FileNotFoundException ("debug symbols not found");
			string text = FileEx.ReadAllText (log.GetPath ());
			if (text == null)
				throw new IOException ("the report can't be read");

			string target = Path.Combine (_folder, log.GetName ());
			if (string.IsNullOrEmpty (_folder) || Path.GetFullPath (target) == Path.GetFullPath (log.GetPath ()))
				target = Path.ChangeExtension (log.GetPath (), null) + kSUFFIX;

			File.WriteAllText (target, CCrashLog.Symbolicate (text, log, dsym, dsym.GetName (), _source, _inlined));
		}

		readonly string _folder;
		readonly ISource _source;
		readonly bool _inlined;
		readonly Log _log;
		volatile int _progress;
		volatile bool _complete;
	}
}
