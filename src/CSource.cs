/*
 * Holds the inputs loaded for symbolication: four sorted collections of applications, crash logs,
 * dSYMs and dylibs, a list of crash-log UUIDs already read, and the system symbol package. Each
 * collection is keyed by path. Callers fill the collections through the Add overloads, which
 * reject a path that is already present. They read items back by path (binary search on the key),
 * by UUID (linear scan in path order), or by index together with the matching count. The combined
 * FAT lookups try applications, then dSYMs, then dylibs, and return the first match. Clear empties
 * the four collections but keeps the read-log list and the symbol package.
 */
using System;
using System.Collections.Generic;

namespace CrashLogsSymbolicateUtility_iOS
{
    public class CSource : ISource
    {
        /// <summary>
        /// Keyed by each item's GetPath value, so entries are kept in path order. That order
        /// defines the indexes used by GetApplicationAt and the order of the UUID scan.
        /// </summary>
        private SortedList<String, MachO.CMachOApplicationW>  _applicationList;
        private SortedList<String, MachO.CMachOCrashLogW>     _crashLogsList;
        private SortedList<String, MachO.CMachODSymW>         _dSYMList;
        private SortedList<String, MachO.CMachODyLibW>        _dylibsList;
        /// <summary>
        /// UUIDs of crash logs already processed. It is a private copy of the constructor argument
        /// and grows only through NewReadedCrashLog.
        /// </summary>
        private List<String>                                  _readedLogs;

        public CSource(MachO.CSymbolsPackW symbols, List<String> readedLogs)
        {
            _applicationList = new SortedList<String, MachO.CMachOApplicationW>();
            _crashLogsList   = new SortedList<String, MachO.CMachOCrashLogW>();
            _dSYMList        = new SortedList<String, MachO.CMachODSymW>();
            _dylibsList      = new SortedList<String, MachO.CMachODyLibW>();
            // Copies the caller's list, so later additions here do not appear in the list passed
            // in. A null argument throws ArgumentNullException.
            _readedLogs      = new List<String>(readedLogs);
            SystemSymbols    = symbols;
        }

        public MachO.CSymbolsPackW SystemSymbols { get; private set; }
        /// <summary>
        /// Returns the internal list itself, so a caller that adds to it directly skips the
        /// duplicate check in NewReadedCrashLog.
        /// </summary>
        public List<String> ReadedCrashLog { get { return _readedLogs; } }

        /// <summary>
        /// Leaves _readedLogs and SystemSymbols untouched, so UUIDs marked as read stay marked
        /// after the collections are reloaded.
        /// </summary>
        public void                         Clear()
        {
            _applicationList.Clear();
            _crashLogsList.Clear();
            _dSYMList.Clear();
            _dylibsList.Clear();
        }

        public MachO.CSymbolsPackW                      GetSymbolPackage()
        {
            return SystemSymbols;
        }

        /// <summary>
        /// Returns the live collection, not a copy; items added through it skip the duplicate-path
        /// check in Add.
        /// </summary>
        public SortedList<String, MachO.CMachOApplicationW>   GetApplicationsList()
        {
            return _applicationList;
        }

        public SortedList<String, MachO.CMachOCrashLogW>    GetCrashLogsList()
        {
            return _crashLogsList;
        }

        public SortedList<String, MachO.CMachODSymW>        GetDSYMsList()
        {
            return _dSYMList;
        }

        public SortedList<String, MachO.CMachODyLibW>       GetDYLIBsList()
        {
            return _dylibsList;
        }

        /// <summary>
        /// Linear search using string equality, so the cost grows with the number of logs read.
        /// </summary>
        public bool                         IsAlreadyReaded(String uuid)
        {
            return _readedLogs.IndexOf(uuid) >= 0;
        }

        /// <summary>
        /// Returns true only when the UUID was absent and has now been added. A repeat call with
        /// the same UUID returns false and leaves the list unchanged.
        /// </summary>
        public bool                         NewReadedCrashLog(String uuid)
        {
            if(_readedLogs.IndexOf(uuid) < 0)
            {
                _readedLogs.Add(uuid);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the values in path order and returns the first item whose HasMachO reports the
        /// UUID. It returns null when no item matches or the list is empty. If two items hold the
        /// same UUID, the one with the smaller path wins.
        /// </summary>
        public static T GetByUUID<T>(SortedList<String, T> list, String uuid) where T : MachO.CFATW
        {
            T result   = null;
            for (int i = 0; i < list.Count; ++i)
            {
                T item = list.Values[i];
                if (item.HasMachO(uuid))
                {
                    result = item;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike GetByUUID, compares the log's own GetUUID string with ==, which is ordinal and
        /// case-sensitive, so "ABC" does not match "abc".
        /// </summary>
        public MachO.CMachOCrashLogW                        GetCrashLogByUUID(String uuid)
        {
            MachO.CMachOCrashLogW result = null;
            for (int i = 0; i < _crashLogsList.Count; ++i )
            {
                MachO.CMachOCrashLogW item = _crashLogsList.Values[i];
                if(item.GetUUID() == uuid)
                {
                    result = item;
                    break;
                }
            }
            return result;
        }
        public MachO.CMachOApplicationW                     GetApplicationByUUID(String uuid)
        {
            return GetByUUID(_applicationList, uuid);
        }
        public MachO.CMachODSymW                            GetDSYMByUUID(String uuid)
        {
            return GetByUUID(_dSYMList, uuid);
        }
        public MachO.CMachODyLibW                           GetDYLIBByUUID(String uuid)
        {
            return GetByUUID(_dylibsList, uuid);
        }
        /// <summary>
        /// Search order is applications, dSYMs, dylibs. A UUID present in both an application and a
        /// dSYM returns the application. Returns null when no list has it.
        /// </summary>
        public MachO.CFATW                            GetFATByUUID(String uuid)
        {
            MachO.CFATW result = null;

            if ((result = GetApplicationByUUID(uuid)) != null)
                return result;

            if ((result = GetDSYMByUUID(uuid)) != null)
                return result;

            if ((result = GetDYLIBByUUID(uuid)) != null)
                return result;

            return result;
        }
        public MachO.CMachOApplicationW                     GetApplicationByPath(String path)
        {
            MachO.CMachOApplicationW result = null;
            // IndexOfKey is a binary search on the sorted keys and returns -1 when the key is
            // absent. A null path throws ArgumentNullException.
            int idx = _applicationList.IndexOfKey(path);
            if(idx >= 0)
            {
                result = _applicationList.Values[idx];
            }
            return result;
        }
        public MachO.CMachOCrashLogW                        GetCrashLogByPath(String path)
        {
            MachO.CMachOCrashLogW result = null;
            int idx = _crashLogsList.IndexOfKey(path);
            if (idx >= 0)
            {
                result = _crashLogsList.Values[idx];
            }
            return result;
        }
        public MachO.CMachODSymW                            GetDSYMByPath(String path)
        {
            MachO.CMachODSymW result     = null;
            int idx                      = _dSYMList.IndexOfKey(path);
            if (idx >= 0)
            {
                result                   = _dSYMList.Values[idx];
            }
            return result;
        }
        public MachO.CMachODyLibW                           GetDYLIBByPath(String path)
        {
            MachO.CMachODyLibW result    = null;
            int idx                      = _dylibsList.IndexOfKey(path);
            if (idx >= 0)
            {
                result                   = _dylibsList.Values[idx];
            }
            return result;
        }
        /// <summary>
        /// Same precedence as GetFATByUUID, applied to exact path keys instead of UUIDs.
        /// </summary>
        public MachO.CFATW                            GetFATByPath(String path)
        {
            MachO.CFATW result = null;
            if ((result = GetApplicationByPath(path)) != null)
                return result;

            if ((result = GetDSYMByPath(path)) != null)
                return result;

            if ((result = GetDYLIBByPath(path)) != null)
                return result;

            return result;
        }

        /// <summary>
        /// The index follows path order, not insertion order. The valid range is 0 to
        /// GetApplicationsCount() - 1; anything outside it throws ArgumentOutOfRangeException.
        /// </summary>
        public MachO.CMachOApplicationW                     GetApplicationAt(int idx)
        {
            return _applicationList.Values[idx];
        }
        public MachO.CMachOCrashLogW                        GetCrashLogAt(int idx)
        {
            return _crashLogsList.Values[idx];
        }
        public MachO.CMachODSymW                            GetDSYMAt(int idx)
        {
            return _dSYMList.Values[idx];
        }
        public MachO.CMachODyLibW                           GetDYLIBAt(int idx)
        {
            return _dylibsList.Values[idx];
        }

        public int                                          GetApplicationsCount()
        {
            return _applicationList.Count;
        }
        public int                                          GetCrashLogsCount()
        {
            return _crashLogsList.Count;
        }
        public int                                          GetDSYMsCount()
        {
            return _dSYMList.Count;
        }
        public int                                          GetDYLIBCount()
        {
            return _dylibsList.Count;
        }

        /// <summary>
        /// A thin wrapper over the path lookup; the same exact-key match and null-path exception
        /// apply.
        /// </summary>
        public bool                                         IsExistApplicationWithPath(String path)
        {
            return GetApplicationByPath(path) != null;
        }
        public bool                                         IsExisttCrashLogWithPath(String path)
        {
            return GetCrashLogByPath(path) != null;
        }
        public bool                                         IsExistDSYMWithPath(String path)
        {
            return GetDSYMByPath(path) != null;
        }
        public bool                                         IsExistDYLIBWithPath(String path)
        {
            return GetDYLIBByPath(path) != null;
        }

        /// <summary>
        /// Keys on app.GetPath(). When that path is already present it returns false and keeps the
        /// existing entry, so re-adding the same file does not replace it. A null path throws
        /// ArgumentNullException.
        /// </summary>
        public bool                                         Add(MachO.CMachOApplicationW app)
        {
            String key = app.GetPath();
            if (!_applicationList.ContainsKey(key))
            {
                _applicationList.Add(key, app);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same duplicate-path rule as the application overload, applied to the crash-log
        /// collection.
        /// </summary>
        public bool                                         Add(MachO.CMachOCrashLogW log)
        {
            String key = log.GetPath();
            if (!_crashLogsList.ContainsKey(key))
            {
                _crashLogsList.Add(key, log);
                return true;
            }
            return false;
        }
        public bool                                         Add(MachO.CMachODSymW dsym)
        {
            String key = dsym.GetPath();
            if (!_dSYMList.ContainsKey(key))
            {
                _dSYMList.Add(key, dsym);
                return true;
            }
            return false;
        }
        public bool                                         Add(MachO.CMachODyLibW dylib)
        {
            String key = dylib.GetPath();
            if (!_dylibsList.ContainsKey(key))
            {
                _dylibsList.Add(key, dylib);
                return true;
            }
            return false;
        }
    }
}
