/*
 * Runs a MachO directory search on a background thread and collects what it finds in four queues
 * for a consumer on another thread. RunSearch stores the paths and starts a thread running Search,
 * which calls CMachOSearchW.Search for each path with this object as the delegate. The library
 * reports results back through the OnFind overloads and OnCurrentSearchFolder. Every queue access
 * goes through _sync_obj, so a consumer can poll the Dequeue methods or call Flush while the
 * search is still running. Stop sets a flag that Search checks between paths and that the library
 * can read through isBreak.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using MachO;

namespace CrashLogsSymbolicateUtility_iOS
{
	public class AsyncSearcher : IMachOSearchDelegateW
	{
		public string CurrentSearchingDir
		{
			get;
			private set;
		}
		public int ApplicationCount
		{
			get
			{
				return _applications.Count;
			}
		}

		public int DSymCount
		{
			get
			{
				return _dsyms.Count;
			}
		}

		public int CrashLogsCount
		{
			get
			{
				return _crash_logs.Count;
			}
		}

		public int DyLibCount
		{
			get
			{
				return _dylibs.Count;
			}
		}

		public ISource Destination
		{
			get;
			set;
		}

		/// <summary>
		/// True only after a search has been started and its thread has ended; before any
		/// RunSearch, or after ResetRun, it reports false even if a thread finished.
		/// </summary>
		public bool IsSearchStoped
		{
			get
			{
				bool ret = false;

				if (_runned && _currentSearchThread != null)
					ret = _currentSearchThread.ThreadState == ThreadState.Stopped;

				return ret;
			}
		}

		/// <summary>
		/// _runned stays true after the thread ends until ResetRun clears it, so this tells that a
		/// search was started, not that one is still running.
		/// </summary>
		public bool IsSearchInProgress
		{
			get
			{
				return _runned;
			}
		}

		public AsyncSearcher()
		{
			_applications = new Queue<CMachOApplicationW>(128);
			_dsyms = new Queue<CMachODSymW>(128);
			_crash_logs = new Queue<CMachOCrashLogW>(128);
			_dylibs = new Queue<CMachODyLibW>(128);
			_currentSearchThread = null;
			CurrentSearchingDir = "";
			_break = false;
			_sync_obj = new object();
			_runned = false;
			_paths = new List<string>();
		}

		public void ResetRun()
		{
			_runned = false;
		}

		/// <summary>
		/// Returns null when the queue is empty instead of throwing; the other Dequeue methods
		/// follow the same pattern.
		/// </summary>
		public CMachOApplicationW DequeueApplication()
		{
			CMachOApplicationW ret;
			lock(_sync_obj)
			{
				if (_applications.Count > 0)
				{
					ret = _applications.Dequeue();
				}
				else
				{
					ret = null;
				}
			}

			return ret;
		}

		public CMachODSymW DequeueDSym()
		{
			CMachODSymW ret;
			lock (_sync_obj)
			{
				if (_dsyms.Count > 0)
				{
					ret = _dsyms.Dequeue();
				}
				else
				{
					ret = null;
				}
			}

			return ret;
		}

		public CMachODyLibW DequeueDyLib()
		{
			CMachODyLibW ret;
			lock (_sync_obj)
			{
				if (_dylibs.Count > 0)
				{
					ret = _dylibs.Dequeue();
				}
				else
				{
					ret = null;
				}
			}

			return ret;
		}

		public CMachOCrashLogW DequeueCrashLogs()
		{
			CMachOCrashLogW ret;
			lock (_sync_obj)
			{
				if (_crash_logs.Count > 0)
				{
					ret = _crash_logs.Dequeue();
				}
				else
				{
					ret = null;
				}
			}

			return ret;
		}

		/// <summary>
		/// Drains the queues under the lock, as an earlier search may still be adding to them.
		/// With no destination set, the queues are left untouched.
		/// </summary>
		public void Flush()
		{
			lock (_sync_obj)
			{
				if (Destination != null)
				{
					while (_applications.Count > 0)
					{
						Destination.Add(_applications.Dequeue());
					}
					while (_crash_logs.Count > 0)
					{
						Destination.Add(_crash_logs.Dequeue());
					}
					while (_dsyms.Count > 0)
					{
						Destination.Add(_dsyms.Dequeue());
					}
					while (_dylibs.Count > 0)
					{
						Destination.Add(_dylibs.Dequeue());
					}
				}
			}
		}

		public void OnFind(CMachOApplicationW app)
		{
			lock (_sync_obj)
			{
				_applications.Enqueue(app);
			}
		}

		public void OnFind(CMachODSymW dsym)
		{
			lock (_sync_obj)
			{
				_dsyms.Enqueue(dsym);
			}
		}

		public void OnFind(CMachOCrashLogW crash_log)
		{
			lock (_sync_obj)
			{
				_crash_logs.Enqueue(crash_log);
			}
		}

		public void OnFind(CMachODyLibW dylib)
		{
			lock (_sync_obj)
			{
				_dylibs.Enqueue(dylib);
			}
		}

		public void OnCurrentSearchFolder(string path)
		{
			lock (_sync_obj)
			{
				CurrentSearchingDir = path;
			}
		}

		/// <summary>
		/// Only sets the flag and does not wait for the thread; Search sees it before starting the
		/// next path, so the remaining paths are skipped.
		/// </summary>
		public void Stop()
		{
			_break = true;
		}

		public bool isBreak()
		{
			return _break;
		}

		/// <summary>
		/// Replaces the path list and starts a fresh thread; a thread started by an earlier call is
		/// not stopped and keeps running.
		/// </summary>
		public void RunSearch(string path)
		{
			lock (_sync_obj)
			{
				_break = false;
				_runned = true;
				_paths.Clear();
				_paths.Add(path);

				CurrentSearchingDir = path;
				_currentSearchThread = new Thread(Search);
				_currentSearchThread.Start();
			}
		}

		/// <summary>
		/// A null or empty list does nothing, leaving the flags, paths and any running thread as
		/// they were.
		/// </summary>
		public void RunSearch(List<String> paths)
		{
			lock (_sync_obj)
			{
				if (paths != null && paths.Count > 0)
				{
					_break = false;
					_runned = true;
					_paths.Clear();
					_paths.AddRange(paths);

					CurrentSearchingDir = paths[0];
					_currentSearchThread = new Thread(Search);
					_currentSearchThread.Start();
				}
			}
		}

		private void Search()
		{
			// Only the copy of the paths is taken under the lock, so Dequeue calls and a new
			// RunSearch from other threads wait for no more than one OnFind while the search runs.
			List<String> paths;
			lock (_sync_obj)
			{
				paths = new List<String>(_paths);
			}
			for (int i = 0; i < paths.Count; ++i)
			{
				if (isBreak())
					break;

				CurrentSearchingDir = paths[i];

				CMachOSearchW.Search(paths[i], this);
			}
		}

		private Thread _currentSearchThread;

		private Queue<CMachOApplicationW> _applications;
		private Queue<CMachODSymW> _dsyms;
		private Queue<CMachOCrashLogW> _crash_logs;
		private Queue<CMachODyLibW> _dylibs;

		/// <summary>
		/// Volatile so a write made by Stop or RunSearch on one thread is seen by the search thread
		/// without taking the lock.
		/// </summary>
		private volatile bool _break;
		private Object _sync_obj;
		private volatile bool _runned;
		private List<String> _paths;
	}
}
