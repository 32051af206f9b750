/*
 * Shows the contents of an ISource in a WinForms TreeView under four root sections: applications,
 * crash logs, debug symbols and libraries. Refresh rebuilds each section from the source and tags
 * every entry node with its wrapper object. It then nests related nodes by UUID: matching dSYMs
 * and crash logs go under each application, and the application and dSYM go under each crash log.
 * DisplayFilter hides top-level entries whose text lacks it, ignoring case, while nested nodes
 * ignore the filter. Crash logs are drawn bold until read, and selecting one that has a matching
 * dSYM records it as read and removes the bold.
 */
using System;
using System.Collections.Generic;
using MachO;
using System.Windows.Forms;
using System.Drawing;

namespace CrashLogsSymbolicateUtility_iOS
{
    public class TreeViewEx
    {
        private const string kCRASH                     = "Crashed:";
        private const string kEXCEPTION                 = "Last Exception Backtrace:";
        /// <summary>
        /// Icon names are used both as node keys and as image keys, so the tree's ImageList needs
        /// entries under these names for the icons to show.
        /// </summary>
        private const string kAPPLICATION_ICON_NAME     = "dsym_and_app_finded.png";
        private const string kAPPLICATION_NODE_TITLE    = "Applications";

        private const string kCRASH_LOG_ICON_NAME       = "crashlog_icon1.png";
        private const string kCRASH_LOG_ICON_WITHOUT_DSYM_NAME = "crashlog_dsym_not_find.png";
        private const string kCRASH_LOG_NODE_TITLE      = "Crash Logs";
        private const string kDSYM_ICON_NAME            = "dsym_2.png";
        private const string kDEBUG_SYMBOLS_NODE_TITLE  = "Debug Symbols";
        private const string kDYLIB_ICON_NAME           = "dylib.png";
        private const string kDEBUG_DYLIB_NODE_TITLE    = "Libs";

        /// <summary>
        /// Null until DataSource is set; while it is null, every fill and bind method returns
        /// without doing anything.
        /// </summary>
        private ISource _dataSource;
        private System.Windows.Forms.TreeView _view;

        /// <summary>
        /// The four root nodes are created once in the constructor; after that only their children
        /// and text change.
        /// </summary>
        private System.Windows.Forms.TreeNode _applications;
        private System.Windows.Forms.TreeNode _crash_logs;
        private System.Windows.Forms.TreeNode _dsyms;
        private System.Windows.Forms.TreeNode _dylibs;


        /// <summary>
        /// A bold copy of the tree's font, used for crash logs not yet read; _readNode is the
        /// tree's own font.
        /// </summary>
        private System.Drawing.Font _unreadNode;
        private System.Drawing.Font _readNode;

        /// <summary>
        /// Creates the root nodes with the default titles and icons. Changing an icon property
        /// later affects only nodes added afterwards, and a title change shows at the next title
        /// refresh. The source is still null here, so the closing Refresh leaves every section
        /// empty; callers set DataSource and then call Refresh.
        /// </summary>
        public TreeViewEx( System.Windows.Forms.TreeView treeView )
        {
            _dataSource         = null;
            _view               = treeView;

            AppIcon                 = kAPPLICATION_ICON_NAME;
            AppTitle                = kAPPLICATION_NODE_TITLE;

            CrashLogIcon            = kCRASH_LOG_ICON_NAME;
            CrashLogIconWithoutDSYM = kCRASH_LOG_ICON_WITHOUT_DSYM_NAME;
            CrashLogTitle           = kCRASH_LOG_NODE_TITLE;
            dSYMIcon                = kDSYM_ICON_NAME;
            dSYMTitle               = kDEBUG_SYMBOLS_NODE_TITLE;
            DyLibIcon               = kDYLIB_ICON_NAME;
            DyLibTitle              = kDEBUG_DYLIB_NODE_TITLE;

            _applications           = _view.Nodes.Add( AppIcon, AppTitle, AppIcon, AppIcon );
            _crash_logs             = _view.Nodes.Add( CrashLogIcon, CrashLogTitle, CrashLogIcon, CrashLogIcon );
            _dsyms                  = _view.Nodes.Add( dSYMIcon, dSYMTitle, dSYMIcon, dSYMIcon );
            _dylibs                 = _view.Nodes.Add( DyLibIcon, DyLibTitle, DyLibIcon, DyLibIcon );

            // An empty filter matches every node, because IndexOf("") returns 0. It must not be
            // null, since every Add method calls ToLower on it.
            DisplayFilter           = "";

            _readNode               = treeView.Font;
            _unreadNode             = new Font( treeView.Font.FontFamily, treeView.Font.Size, System.Drawing.FontStyle.Bold );

            InfoAboutLog            = true;
            // The selection handler is attached only to the tree passed in here.
            treeView.AfterSelect    += new TreeViewEventHandler( treeView_AfterSelect );

            Refresh();
        }

        #region public properties

        public ISource DataSource
        {
            get { return _dataSource; }
            // Setting the source does not fill the tree; Refresh has to be called afterwards.
            set { _dataSource = value;}
        }


        public System.Windows.Forms.TreeView View 
        {
            get { return _view; }
            // Refresh fills the root nodes that the constructor created.
            set { _view = value ; Refresh(); }
        }

        /// <summary>
        /// When true, crash log nodes show a bracketed crash-type tag before the name; when false,
        /// they show the name followed by the ID.
        /// </summary>
        public bool InfoAboutLog { get; set; }
        #endregion

        #region titles and icons properties
        public string AppIcon { get; set; }
        public string AppTitle { get; set; }

        public string CrashLogIcon { get; set; }
        public string CrashLogIconWithoutDSYM { get; set;}
        public string CrashLogTitle { get; set; }
        public string dSYMIcon { get; set; }
        public string dSYMTitle { get; set; }
        public string DyLibIcon { get; set; }
        public string DyLibTitle { get; set; }
        #endregion

        /// <summary>
        /// These count only the visible top-level nodes, so entries hidden by DisplayFilter are not
        /// included.
        /// </summary>
        public int ApplicationCount { get { return _applications.Nodes.Count; } }
        public int CrashLogsCount   { get { return _crash_logs.Nodes.Count; } }
        public int dSYMsCount       { get { return _dsyms.Nodes.Count; } }
        public int DyLibCount       { get { return _dylibs.Nodes.Count; } }

        /// <summary>
        /// Tested as a substring of each node's full text, ignoring case; since the text includes
        /// UUIDs, part of a UUID also works as a filter.
        /// </summary>
        public string DisplayFilter { get; set; }

        #region private actions
        /// <summary>
        /// Marks a crash log as read only when the source holds a dSYM with the log's UUID, so logs
        /// without symbols stay bold. Other node kinds fail the Tag type test and are ignored.
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            System.Windows.Forms.TreeNode node = e.Node;
            if( node != null )
            {
                if( node.Tag is CMachOCrashLogW )
                {
                    CMachOCrashLogW log = node.Tag as CMachOCrashLogW;
                    CMachODSymW dsym = _dataSource.GetDSYMByUUID( log.GetUUID() );
                    if( dsym != null )
                    {
                        _dataSource.NewReadedCrashLog( log.GetID() );
                        node.NodeFont = _readNode;
                    }
                }
            }
        }

        #endregion

        #region public actions
        /// <summary>
        /// The order matters: the four fills clear and rebuild each section first, and the bind
        /// methods then walk those new section nodes to add related children. Running a bind method
        /// again without a fill first would add the same children twice.
        /// </summary>
        public void Refresh()
        {
            ReFillApplications();
            ReFillCrashLogs();
            ReFillDSYMs();
            ReFillDyLibs();
            ReBindApplicationsWithDSYMs();
            ReBindApplicationsWithCrashLogs();
            ReBindCrashLogsWithApplications();
            ReBindCrashLogsWithDSYMs();
        }

        /// <summary>
        /// Appends each section's visible child count, so three shown logs read "Crash Logs [3]".
        /// </summary>
        public void RefreshSectionsTitles()
        {
            _applications.Text      = AppTitle + " [" + ApplicationCount.ToString() + "]";
            _crash_logs.Text        = CrashLogTitle  + " [" + CrashLogsCount.ToString() + "]";
            _dsyms.Text             = dSYMTitle + " [" + dSYMsCount.ToString() + "]";
            _dylibs.Text            = DyLibTitle + " [" + DyLibCount.ToString() + "]";
        }

        /// <summary>
        /// Clearing the section also removes any children nested by earlier binds. Applications
        /// without a UUID, or rejected by the filter, are not added.
        /// </summary>
        public void ReFillApplications()
        {
            if( _dataSource != null && _applications != null )
            {
                _applications.Nodes.Clear();
                for( int i=0 ; i< _dataSource.GetApplicationsCount() ; i++ )
                {
                    AddAppNode( _applications, _dataSource.GetApplicationAt( i ), false );
                }
                RefreshSectionsTitles();
            }
        }

        /// <summary>
        /// Read and unread fonts are set per node as each log is added.
        /// </summary>
        public void ReFillCrashLogs()
        {
            if( _dataSource != null && _crash_logs != null )
            {
                _crash_logs.Nodes.Clear();
                for( int i=0 ; i< _dataSource.GetCrashLogsCount() ; i++ )
                {
                    AddCrashLogNode( _crash_logs, _dataSource.GetCrashLogAt( i ), false );
                }                
                RefreshSectionsTitles();
            }
        }

        /// <summary>
        /// Follows the same clear, refill and retitle pattern as the other sections.
        /// </summary>
        public void ReFillDSYMs()
        {
            if( _dataSource != null && _dsyms!= null )
            {
                _dsyms.Nodes.Clear();
                for( int i=0 ; i< _dataSource.GetDSYMsCount() ; i++ )
                {
                    AddDSYMNode( _dsyms, _dataSource.GetDSYMAt( i ), false );
                }
                RefreshSectionsTitles();
            }
        }

        /// <summary>
        /// Libraries without a UUID, or rejected by the filter, are not added.
        /// </summary>
        public void ReFillDyLibs()
        {
            if( _dataSource != null && _dylibs != null )
            {
                _dylibs.Nodes.Clear();
                for( int i=0 ; i< _dataSource.GetDYLIBCount() ; i++ )
                {
                    AddDyLibNode( _dylibs, _dataSource.GetDYLIBAt( i ), false );
                }
                RefreshSectionsTitles();
            }
        }

        public void ReMarkCrashLogs()
        {

        }

        /// <summary>
        /// Looks up a dSYM by the application's first UUID only and nests any match regardless of
        /// the filter. Each node here came from AddAppNode, which adds only applications with a
        /// UUID, so index 0 exists.
        /// </summary>
        public void ReBindApplicationsWithDSYMs()
        {
            if( _dataSource != null && _applications != null )
            {
                for( int i=0; i < _applications.Nodes.Count ; i++ )
                {
                    System.Windows.Forms.TreeNode tn        = _applications.Nodes[i];
                    CMachODSymW dsym                        = _dataSource.GetDSYMByUUID( ( tn.Tag as CMachOApplicationW ).GetUUIDs()[0] );

                    if( dsym != null )
                    {
                        AddDSYMNode( tn, dsym, true );
                    }
                }
            }
        }

        /// <summary>
        /// Nests every crash log whose UUID is any of the application's UUIDs; the work grows with
        /// applications times logs. Nested logs get the same read or unread font as top-level ones.
        /// </summary>
        public void ReBindApplicationsWithCrashLogs()
        {
            if( _dataSource != null && _applications != null )
            {
                for( int i = 0 ; i < _applications.Nodes.Count ; i++ )
                {
                    System.Windows.Forms.TreeNode tn = _applications.Nodes[i];
                    List<string> uuids = ( tn.Tag as CMachOApplicationW ).GetUUIDs();

                    for( int j = 0 ; j < _dataSource.GetCrashLogsCount() ; j++ )
                    {
                        CMachOCrashLogW log = _dataSource.GetCrashLogAt( j );

                        if( uuids.IndexOf( log.GetUUID() ) >= 0 )
                        {
                            AddCrashLogNode( tn, log, true );
                        }
                    }
                }
            }
        }

        public void ReBindApplicationsWithDyLibs()
        {

        }

        /// <summary>
        /// Nests, under each visible crash log, the application that the source finds by the log's
        /// UUID.
        /// </summary>
        public void ReBindCrashLogsWithApplications()
        {
            if( _dataSource != null && _crash_logs != null )
            {
                for( int i=0; i < _crash_logs.Nodes.Count ; i++ )
                {
                    System.Windows.Forms.TreeNode tn    = _crash_logs.Nodes[i];
                    CMachOApplicationW app              = _dataSource.GetApplicationByUUID( ( tn.Tag as CMachOCrashLogW ).GetUUID() );

                    if( app != null )
                    {
                        AddAppNode( tn, app, true );
                    }
                }
            }
        }

        /// <summary>
        /// Besides nesting the matching dSYM, sets the log's icon: the normal crash log icon when
        /// symbols exist, and the without-dSYM icon otherwise, so logs lacking symbols stand out.
        /// </summary>
        public void ReBindCrashLogsWithDSYMs()
        {
            if( _dataSource != null && _crash_logs != null )
            {
                for( int i=0; i < _crash_logs.Nodes.Count ; i++ )
                {
                    System.Windows.Forms.TreeNode tn    = _crash_logs.Nodes[i];
                    CMachODSymW dsym                    = _dataSource.GetDSYMByUUID( ( tn.Tag as CMachOCrashLogW ).GetUUID() );

                    if( dsym != null )
                    {
                        AddDSYMNode( tn, dsym, true );
                        tn.SelectedImageKey =  CrashLogIcon;
                        tn.ImageKey         =  CrashLogIcon;
                    }
                    else
                    {
                        tn.ImageKey         = CrashLogIconWithoutDSYM;
                        tn.SelectedImageKey = CrashLogIconWithoutDSYM;
                    }
                }
            }
        }

        public void ReBindCrashLogsWithDyLibs()
        {

        }

        /// <summary>
        /// Empties only the tree; the data source keeps its contents, so a later Refresh shows them
        /// again.
        /// </summary>
        public void Clear()
        {
            _applications.Nodes.Clear();
            _crash_logs.Nodes.Clear();
            _dsyms.Nodes.Clear();
            _dylibs.Nodes.Clear();
            RefreshSectionsTitles();
        }
        #endregion public actions

        #region privates

        /// <summary>
        /// Returns the new node, or null when the application has no UUIDs or when its text fails
        /// the filter and without_filter is false. The text is the name followed by all UUIDs:
        /// UUIDs A and B give "Name [A, B]".
        /// </summary>
        private System.Windows.Forms.TreeNode AddAppNode( System.Windows.Forms.TreeNode parent, CMachOApplicationW app, bool without_filter )
        {
            System.Windows.Forms.TreeNode res = null;

            List<string> uuids                                      = app.GetUUIDs();

            if( uuids != null && uuids.Count > 0 )
            {
                string str_uuid                                         = uuids[0];
                for( int i=1 ; i< uuids.Count; i++ )
                    str_uuid +=  ", " + uuids[i] ;

                string str_text = app.GetName() + " [" + str_uuid + "]";

                if( str_text.ToLower().IndexOf( DisplayFilter.ToLower() ) >= 0 || without_filter )
                {
                    res                                                     = parent.Nodes.Add( AppIcon, str_text, AppIcon, AppIcon );
                    res.Tag                                                 = app;
                }
            }

            return res;
        }

        private System.Windows.Forms.TreeNode AddCrashLogNode( System.Windows.Forms.TreeNode parent, CMachOCrashLogW crashlog, bool without_filter )
        {
            string str_text = null;

            if( InfoAboutLog )
            {
                try
                {
                    // GetType here is compared against eCrashTypeW values. Each crash type maps to
                    // a bracketed tag before the log name, and any other value becomes
                    // "[UNKNOWN]".
                    switch ( crashlog.GetType() )
                    {
                        case CMachOCrashLogW.eCrashTypeW.SIGSEVG:
                            str_text = "[SIGSEGV] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.SIGABRT:
                            str_text = "[SIGABRT] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.SIGBUS:
                            str_text = "[SIGBUS] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.SIGTRAP:
                            str_text = "[SIGTRAP] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.SIGPIPE:
                            str_text = "[SIGPIPE] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.SIGILL:
                            str_text = "[SIGILL] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.SIGFPE:
                            str_text = "[SIGFPE] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.OS_WATCHDOG_TIMEOUT:
                            str_text = "[TIMEOUT] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.OS_WATCHDOG_RESOURCE_SYSTEM_RESOURCE:
                            str_text = "[SYS_RES_ACCESS] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.OS_WATCHDOG_THERMAL_EVENT:
                            str_text = "[THERMAL_EVENT] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.OS_WATCHDOG_VOIP_FREQUENT_USAGE:
                            str_text = "[VOIP_FREQUENT] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.SBAPPTERM_APPSTATES_ABNORMAL:
                            str_text = "[FORCE_QUIT] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.LAST_EXCEPTION_BACKTRACE:
                            str_text = "[EXCEPTION] " + crashlog.GetName();
                            break;
                        case CMachOCrashLogW.eCrashTypeW.CRASH:
                            str_text = "[CRASH] " + crashlog.GetName();
                            break;

                        default:
                            str_text = "[UNKNOWN] " + crashlog.GetName();
                            break;

                    }
                }
                catch( Exception )
                {
                    // If the crash-type lookup or the name call throws, the plain "name [ID]" form
                    // is used instead.
                    str_text = crashlog.GetName() + " [" + crashlog.GetID() + "]";
                }
            }
            else
            {
                str_text = crashlog.GetName() + " [" + crashlog.GetID() + "]";
            }


            System.Windows.Forms.TreeNode res  = null;

            // The filter is tested against the tagged text, so a filter such as "sigabrt" shows
            // only logs of that type.
            if( str_text.ToLower().IndexOf( DisplayFilter.ToLower() ) >= 0 || without_filter )
            {
                res                                                 = parent.Nodes.Add( CrashLogIcon, str_text, CrashLogIcon, CrashLogIcon );
                res.Tag                                             = crashlog;
                // Read state is looked up by log ID in the source, so a log that has been read
                // keeps the normal font across refreshes.
                res.NodeFont                                        = _dataSource.IsAlreadyReaded( crashlog.GetID() ) ? _readNode : _unreadNode; 
            }

            return res;
        }

        /// <summary>
        /// Follows the AddAppNode pattern: returns null when there are no UUIDs or when the filter
        /// rejects "Name [UUIDs]".
        /// </summary>
        private System.Windows.Forms.TreeNode AddDSYMNode( System.Windows.Forms.TreeNode parent, CMachODSymW dsym, bool without_filter )
        {
            System.Windows.Forms.TreeNode res = null;

            List<string> uuids                                      = dsym.GetUUIDs();
            if( uuids != null && uuids.Count > 0 )
            {
                string str_uuid = uuids[0];
                for( int i = 1 ; i < uuids.Count ; i++ )
                    str_uuid += ", " + uuids[i];

                string str_text = dsym.GetName() + " [" + str_uuid + "]";
                if( str_text.ToLower().IndexOf( DisplayFilter.ToLower() ) >= 0 || without_filter )
                {
                    res                                             = parent.Nodes.Add( dSYMIcon, str_text, dSYMIcon, dSYMIcon );
                    res.Tag                                         = dsym;
                }
            }
            return  res  ;
        }

        /// <summary>
        /// Follows the AddAppNode pattern for libraries, with the same null cases and the same
        /// "Name [UUIDs]" text.
        /// </summary>
        private System.Windows.Forms.TreeNode AddDyLibNode( System.Windows.Forms.TreeNode parent, CMachODyLibW dylib, bool without_filter )
        {
            System.Windows.Forms.TreeNode res = null;

            List<string> uuids                                      = dylib.GetUUIDs();
            if( uuids != null && uuids.Count > 0 )
            {
                string str_uuid = uuids[0];
                for( int i = 1 ; i < uuids.Count ; i++ )
                    str_uuid += ", " + uuids[i];

                string str_text = dylib.GetName() + " [" + str_uuid + "]";
                if( str_text.ToLower().IndexOf( DisplayFilter.ToLower() ) >= 0 || without_filter )
                {
                    res                                             = parent.Nodes.Add( DyLibIcon, str_text, DyLibIcon, DyLibIcon );
                    res.Tag                                         = dylib;
                }
            }
            return res;
        }
        #endregion
    }
}
