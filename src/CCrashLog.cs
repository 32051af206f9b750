/*
 * Rewrites the text of an iOS crash log, replacing raw addresses with symbol names. Symbolicate
 * reads the log line by line. A frame line that still shows addresses is resolved against the
 * crashed image through the fat binary, optionally with inlining data, or against a dependent
 * library found through the log's link map. A parenthesised list of hex addresses (an exception
 * backtrace) is expanded into one formatted frame per address. GenerateLibListOfUUIDs builds the
 * UUID-to-library index that Symbolicate uses for dependent libraries, and the helpers share only
 * read-only separator constants.
 */
using System.IO;
using System.Collections.Generic;

using MachO;

namespace CrashLogsSymbolicateUtility_iOS
{
    class CCrashLog
    {
        private const string kNOT_FOUND             = " //Could not found external lib" ; 
        /// <summary>
        /// Comes before the decimal offset at the end of a frame line, as in "0x000e0000 + 70196";
        /// the text after it is parsed in base 10.
        /// </summary>
        private const string kPLUS_SPACE_SEPARATOR  = "+ ";
        /// <summary>
        /// A space followed by a tab ends the image-name column of a frame line; both the line test
        /// and the symbol position are found from it.
        /// </summary>
        private const string kSPACE_TAB_SEPARATOR   = " \t";
        private const char kSPACE                   = ' ';

        private static char[] _ends         = { ',', ' ', '\n', '\r' };
        private static char[] _replace_ends = { '\n', '\r' };

        /// <summary>
        /// Indexes every library of the source under each of its UUIDs. If two libraries report the
        /// same UUID, the first by source index is kept, because later duplicates are skipped.
        /// </summary>
        public static SortedList<string, CMachODyLibW> GenerateLibListOfUUIDs( ISource libs ) // KEY uuid, VALUE pointer on lib object 
        {
            // 128 is only the starting capacity; the list grows as entries are added.
            SortedList<string, CMachODyLibW> res = new SortedList<string, CMachODyLibW>( 128 );

            for( int i=0; i< libs.GetDYLIBCount() ; i++ )
            {
                CMachODyLibW lib = libs.GetDYLIBAt( i );
                List<string> uuids = lib.GetUUIDs();

                for( int j=0 ; j<uuids.Count ; j++ )
                {
                    if( !res.ContainsKey( uuids[j] ) )
                        res.Add( uuids[j], lib );
                }
            }

            return res;
        }

        public static SortedList<string, string> GenerateUUIDsOfLibNames( string log ) // KEY name of lib, VALUE UUID
        {
            SortedList<string, string> res = new SortedList<string, string>( 128 );

            int bin_image_pos = log.IndexOf( "Binary Images: " );
            if( bin_image_pos > 0 )
            {
                string binary_images = log.Substring( bin_image_pos );

                string[] lines = binary_images.Split( _replace_ends );
                for( int i=0 ; i<lines.Length ; i++ )
                {
                }
            }

            return res;
        }

        /// <summary>
        /// An exception backtrace is one line such as "(0x1a2b 0x3c4d)": it must start with "(0x"
        /// and end with ")".
        /// </summary>
        private static bool IsExceptionBacktrace( string line )
        {
            return line.StartsWith( "(0x" ) && line.EndsWith( ")" );
        }

        /// <summary>
        /// Detects a frame line whose symbol column still holds addresses. After the first " \t"
        /// there must be a "0x", then a second "0x", then a '+'. If any piece is missing the result
        /// is false, so a line without a tab separator is passed through unchanged.
        /// </summary>
        private static bool IsUnsymbolicatedLine( string line )
        {
            int symbolname_start_pos        = line.IndexOf( kSPACE_TAB_SEPARATOR );

            if( symbolname_start_pos < 0 )
                return false;
            
            int left_hex_adress_pos         = line.IndexOf( "0x", symbolname_start_pos );
            if( left_hex_adress_pos     < 0 )
                return false;

            // Starting two characters past the first match skips that match's own "0x", so the
            // same prefix is not found twice.
            int right_hex_adress_pos        = line.IndexOf( "0x", left_hex_adress_pos + 2 );
            if( right_hex_adress_pos    < 0 )
                return false;
            
            
            int plus_pos                    = line.IndexOf( '+', right_hex_adress_pos + 2 );
            if( plus_pos                < 0 )
                return false;

            // check position right_hex_adress_pos and left_hex_adress_pos and plus
            return ( plus_pos > right_hex_adress_pos ) && ( right_hex_adress_pos > left_hex_adress_pos ) && ( left_hex_adress_pos > symbolname_start_pos);

        }

        /// <summary>
        /// Returns the rewritten log as one string. info supplies the crashed image's UUID, address
        /// range and link map; fat resolves symbols for that UUID. imageName selects the frame
        /// lines that belong to the crashed image, and source supplies the dependent libraries and
        /// an optional symbol package. inlining switches crashed-image lookups to the Mach-O
        /// inlining data.
        /// </summary>
        public static string Symbolicate( string log, CMachOCrashLogW info, CFATW fat, 
                                        string imageName, ISource source, bool inlining )
        {
            StringReader log_reader     = new StringReader( log );

            System.Text.StringBuilder sb        = new System.Text.StringBuilder();
            StringWriter out_string   = new StringWriter( sb ); 

            // Built once per call, so each dependent-library line costs a single lookup by UUID.
            SortedList<string, CMachODyLibW> dylibs_list    = GenerateLibListOfUUIDs( source )  ;     // KEY uuid, VALUE pointer on lib object 
            SortedList<string, string> link_map             = info.GetLinkMap();                        // KEY path of lib, VALUE uuid

            string log_line             = "";
            string binary_name          = imageName;
            // Fetched before the loop because both the frame path and the exception path may use
            // its inlining data; it is cleaned up once, after the whole log.
            CMachOW mach_o = fat.GetMachO( info.GetUUID() );

            // Every line is written, whether changed or not. The final pass writes a null line,
            // which TextWriter.WriteLine emits as a bare line break, so the output ends with one
            // extra empty line.
            do
            {
                log_line = log_reader.ReadLine();

                if( log_line != null )
                {
                    if( IsUnsymbolicatedLine( log_line ) )
                    {
                        // The match is a plain substring test, so any line that mentions the image
                        // name takes this branch before the library paths are tried.
                        if( log_line.IndexOf( binary_name ) >= 0 )
                        {
                            // Skips past " \t" and then past the next space, which ends the
                            // frame's runtime address, landing on the second hex address. For "3
                            // App \t0x000f1234 0x000e0000 + 70196" the position lands on
                            // "0x000e0000".
                            int symbolname_start_pos    = log_line.IndexOf( kSPACE_TAB_SEPARATOR ) + 2;
                            symbolname_start_pos        = log_line.IndexOf( kSPACE, symbolname_start_pos ) + 1;
                            int len                     = log_line.Length;

                            int plus_pos                = log_line.IndexOf( kPLUS_SPACE_SEPARATOR );

                            if( symbolname_start_pos >= 0 && plus_pos > symbolname_start_pos && len > plus_pos )
                            {
                                // Everything after "+ " is the offset from the image's load
                                // address, in decimal: "70196" becomes 70196. A tail that is not a
                                // number makes Convert throw.
                                string str_dec_virtual_address      = log_line.Substring( plus_pos + 2 , len - ( plus_pos + 2) ) ; 
                                ulong dec_virtual_address           = System.Convert.ToUInt64( str_dec_virtual_address, 10 );

                                string symbolname                   = "<invalid>";

                                if( inlining )
                                    symbolname = mach_o.GetInliningInfo( dec_virtual_address );
                                else symbolname = fat.GetSymbolNameAt( info.GetUUID(), dec_virtual_address );
                                
                                // Substring(len) is always empty, so the load address, the plus
                                // sign and the offset are replaced by the symbol name. The frame
                                // number, image name and runtime address stay.
                                log_line                            = log_line.Substring( 0, symbolname_start_pos ) + symbolname + log_line.Substring( len );
                            }
                        }
                        else
                        {
                            // Link-map paths are tried in sorted key order, and the line is
                            // resolved through the UUID of each path it contains.
                            for( int i=0 ; i< link_map.Count ; i++ )
                            {
                                if( log_line.IndexOf( link_map.Keys[i] ) >= 0 )
                                {
                                    // Stays 0 when no offset can be located; a zero offset then
                                    // stops the search and leaves the line unchanged.
                                    ulong dec_lib_virtual_address = 0;

                                    int symbolname_start_pos    = log_line.IndexOf( kSPACE_TAB_SEPARATOR ) + 2;
                                    symbolname_start_pos        = log_line.IndexOf( kSPACE, symbolname_start_pos ) + 1;
                                    int len                     = log_line.Length;
                                    int plus_pos                = log_line.IndexOf( kPLUS_SPACE_SEPARATOR );

                                    if( symbolname_start_pos >= 0 && plus_pos > symbolname_start_pos && len > plus_pos )
                                    {
                                        string str_dec_virtual_address  = log_line.Substring( plus_pos + 2 , len - ( plus_pos + 2) ) ; 
                                        dec_lib_virtual_address         = System.Convert.ToUInt64( str_dec_virtual_address, 10 );
                                    }

                                    // Libraries held by the source take priority, and the loop
                                    // ends at the first such match.
                                    if( dylibs_list.ContainsKey( link_map.Values[i] ) )
                                    {
                                        CMachODyLibW dylib = dylibs_list[ link_map.Values[i] ];

                                        if( dec_lib_virtual_address <= 0 )
                                        {
                                            break;
                                        }

                                        string symbolname   = dylib.GetSymbolNameAt( link_map.Values[i], dec_lib_virtual_address );
                                        log_line            = log_line.Substring( 0, symbolname_start_pos ) + symbolname + log_line.Substring( len );
                                        break;
                                    }
                                    else // external lib
                                    {
                                        // For a path whose library the source does not hold, the
                                        // source's symbol package, if there is one, is asked by
                                        // UUID. An empty or null answer leaves the line as it was,
                                        // and the loop goes on to later link-map paths.
                                        if( source.GetSymbolPackage() != null )
                                        {
                                            string symbolname = source.GetSymbolPackage().GetSymbolNameAt( link_map.Values[i], dec_lib_virtual_address );

                                            if( !string.IsNullOrEmpty( symbolname ) )
                                            {
                                                log_line = log_line.Substring( 0, symbolname_start_pos ) + symbolname + log_line.Substring( len );
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if( IsExceptionBacktrace( log_line ) )
                    {
                        string res = "";
                        // Drops the surrounding parentheses and splits on single spaces. Each
                        // piece is parsed as hex; Convert accepts the "0x" prefix in base 16.
                        string[] addr =        log_line.Substring( 1, log_line.Length - 2 ).Split( ' ' );
                        for( int i=0 ; i< addr.Length; i++ )
                        {
                            ulong virtual_address   = System.Convert.ToUInt64( addr[i], 16 ) ;
                            string symbolname       = "<unresolved>";
                            string link_name        = "<unresolved>";
                            string line             = "";

                            // Only addresses inside the crashed image's range [Start, End) are
                            // resolved, using the address minus Start. Any other address is
                            // printed with "<unresolved>" as both its image and its symbol.
                            if( virtual_address >= info.Start() && virtual_address < info.End() )
                            {
                                if( inlining )
                                    symbolname = mach_o.GetInliningInfo( virtual_address - info.Start() );
                                else symbolname = fat.GetSymbolNameAt( info.GetUUID(), virtual_address - info.Start() );

                                // The columns are the index left-aligned in 4 characters, the
                                // image name left-aligned in 30, a tab, the address in lowercase
                                // hex, and then the symbol.
                                line = string.Format( "{0,-4:d}{1,-30:s}\t0x{2:x} {3:s}", 
                                                            i, info.GetImageName(), virtual_address, symbolname );
                            }
                            else 
                            {
                                line = string.Format( "{0,-4:d}{1,-30:s}\t0x{2:x} {3:s}", 
                                    i, link_name, virtual_address, symbolname );
                            }
                                                        
                            res                 += line + '\n';
                        }

                        // Each frame, the last included, ends in '\n', so the WriteLine after it
                        // leaves a blank line below the block.
                        log_line = res;
                    }
                }

                out_string.WriteLine( log_line );
            }
            while( log_line != null );


            // Called even when inlining was off, after the last line has been read.
            mach_o.CleanUpInliningInfo();
            out_string.Flush();

            return sb.ToString();
        }
    }
}
