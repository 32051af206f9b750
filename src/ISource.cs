/*
 * Defines the contract the program uses to store and query loaded applications, crash logs, dSYMs
 * and dylibs; CSource is the implementation shown. Each of the four kinds has a matching Add, a
 * lookup by UUID, a lookup by path, indexed access and a count. The FAT lookups search across the
 * three symbol-bearing kinds.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MachO;

namespace CrashLogsSymbolicateUtility_iOS
{
    public interface ISource
    {

        List<String>                        ReadedCrashLog              { get; }
        /// <summary>
        /// In CSource each Add returns false, without replacing anything, when an item with the
        /// same path already exists.
        /// </summary>
        bool                                Add(CMachOApplicationW app);
        bool                                Add(CMachOCrashLogW log);
        bool                                Add(CMachODSymW dsym);
        bool                                Add(CMachODyLibW dylib);

        void                                Clear();

        CSymbolsPackW                       GetSymbolPackage();

        CMachOApplicationW                  GetApplicationByUUID(String uuid);
        CMachOCrashLogW                     GetCrashLogByUUID(String uuid);
        CMachODSymW                         GetDSYMByUUID(String uuid);
        CMachODyLibW                        GetDYLIBByUUID(String uuid);
        /// <summary>
        /// The CFATW-returning lookups cover applications, dSYMs and dylibs, but not crash logs.
        /// </summary>
        CFATW                               GetFATByUUID(String uuid);

        CMachOApplicationW                  GetApplicationByPath(String path);
        CMachOCrashLogW                     GetCrashLogByPath(String path);
        CMachODSymW                         GetDSYMByPath(String path);
        CMachODyLibW                        GetDYLIBByPath(String path);
        CFATW                               GetFATByPath(String path);


        /// <summary>
        /// Indexes run from 0 to the matching count minus one, in the order the implementation
        /// keeps its entries.
        /// </summary>
        CMachOApplicationW                  GetApplicationAt(int idx);
        CMachOCrashLogW                     GetCrashLogAt(int idx);
        CMachODSymW                         GetDSYMAt(int idx);
        CMachODyLibW                        GetDYLIBAt(int idx);

        int                                 GetApplicationsCount();
        int                                 GetCrashLogsCount();
        int                                 GetDSYMsCount();
        int                                 GetDYLIBCount();

        bool                                IsExistApplicationWithPath(String path);
        bool                                IsExisttCrashLogWithPath(String path);
        bool                                IsExistDSYMWithPath(String path);
        bool                                IsExistDYLIBWithPath(String path);

        bool                                IsAlreadyReaded(String uuid);
        /// <summary>
        /// Marks a UUID as read and reports whether it was new; IsAlreadyReaded only queries and
        /// changes nothing.
        /// </summary>
        bool                                NewReadedCrashLog(String uuid);
    }
}
