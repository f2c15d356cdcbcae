/*
 * Runs an external command-line tool from the root folder's Common directory to update the
 * plug-ins of a profile, and reports progress through a callback. The current process must be
 * elevated, or a message box is shown and the application exits. Every line of the tool's standard
 * output goes into two log files in the search folder. Each line is also matched against a
 * progress pattern, and its index, count and plug-in name are passed to the callback. Argument
 * values are escaped before being wrapped in double quotes, so embedded quotes and trailing
 * backslashes reach the tool intact.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CodeBase.Helper
{
    public static class PluginHelper
    {
        public delegate void UpdatePluginCallback( string pluginName, int index, int total );

        /// <summary>
        /// The method blocks until the tool closes its output and exits. The callback is invoked
        /// synchronously on the calling thread, once for each progress line.
        /// </summary>
        public static void UpdatePlugins( string profileName, string rootFolder, string searchFolder, UpdatePluginCallback updatePluginCallbak )
        {
            if( !IsRunningAsAdministrator() )
            {
                MessageBox.Show( "Must running as Administrator to performe the plug-ins updating.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
                // This terminates the whole process instead of throwing, so no caller can catch or
                // recover from a non-elevated run.
                Environment.Exit( -1 );
            }

            string elreviaCommonFolder = Path.Combine( rootFolder, "Common" );
            var processStartInfo = new ProcessStartInfo();
            processStartInfo.FileName               = Path.Combine( elreviaCommonFolder, "brividor.exe" );
            processStartInfo.WorkingDirectory       = elreviaCommonFolder;
            // Each value is escaped first and then placed inside quotes, so a profile name
            // containing spaces stays a single argument.
            processStartInfo.Arguments              = string.Format( CultureInfo.InvariantCulture, "Updateplugins -p:\"{0}\" -d:\"{1}\"", EscapeArgument( profileName ), EscapeArgument( string.Join( ";", searchFolder ) ) );
            // Redirecting output requires UseShellExecute to be false; without the redirect,
            // StandardOutput could not be read below.
            processStartInfo.RedirectStandardOutput = true;
            processStartInfo.UseShellExecute        = false;
            processStartInfo.CreateNoWindow         = true;
            Process process                         = Process.Start( processStartInfo );

            // The time is captured once, so the timestamped file name is fixed for the whole run.
            var dt = DateTime.Now;
            // This log keeps a history of runs, named like "UpdatePlugins - <profile> -
            // yyyyMMdd_HHmmss.txt".
            using( var logFile1 = new StreamWriter( Path.Combine( searchFolder, $"UpdatePlugins - {profileName} - {dt:yyyyMMdd_HHmmss}.txt" ) ) )
            {
                // This fixed-name log is overwritten on each run, so it always holds the latest
                // output for the profile.
                using( var logFile2 = new StreamWriter( Path.Combine( searchFolder, $"UpdatePlugins - {profileName}.txt" ) ) )
                {
                    StreamWriter[] writers = new[] { logFile1, logFile2 };

                    string         line;
                    bool           matchFound   = false;
                    // Matches a line like "Updating 3/10: C:\Plugins\Foo.plugin.dll" and captures
                    // idx 3, count 10 and plugin_name Foo. Only the first two backslashes are
                    // consumed before the name, so a deeper path leaves its remaining folders
                    // inside plugin_name.
                    const string   regExPtn     = "^Updating (?<idx>[0-9]+)/(?<count>[0-9]+): .+?\\\\.+?\\\\(?<plugin_name>.+?)\\.plugin.dll";
                    const RegexOptions options  = RegexOptions.Compiled | RegexOptions.IgnoreCase;

                    // ReadLine returns null only when the tool closes its output stream, which
                    // ends the loop.
                    while( ( line = process.StandardOutput.ReadLine() ) != null )
                    {
                        foreach( var writer in writers )
                        {
                            writer.WriteLine( line );
                        }

                        var match = Regex.Match( line, regExPtn, options );
                        if( match.Success )
                        {
                            // The index is converted to zero-based, so "Updating 3/10" becomes
                            // callback(name, 2, 10).
                            updatePluginCallbak( match.Groups[ "plugin_name" ].Value, int.Parse( match.Groups[ "idx" ].Value, CultureInfo.InvariantCulture ) - 1, int.Parse( match.Groups[ "count" ].Value, CultureInfo.InvariantCulture ) );
                        }
                    }
                }
            }

            // Exit is awaited only after all output has been read, so the process cannot stall on
            // a full output pipe.
            process.WaitForExit();
        }

        /// <summary>
        /// The value is escaped for Windows command-line parsing. Backslashes before a quote are
        /// doubled and the quote is escaped, so `a\"b` becomes `a\\\"b`. Trailing backslashes are
        /// doubled, so `dir\` becomes `dir\\` and does not escape the closing quote added by the
        /// caller. Null and empty values are returned unchanged.
        /// </summary>
        private static string EscapeArgument( string value )
        {
            if( string.IsNullOrEmpty( value ) )
            {
                return value;
            }

            string escaped = Regex.Replace( value, "(\\\\*)\"", "$1$1\\\"" );
            return Regex.Replace( escaped, "(\\\\+)$", "$1$1" );
        }

        private static bool IsRunningAsAdministrator()
        {
            // The identity is disposed once the role check has been made.
            using( var currentWindowsIdentity = WindowsIdentity.GetCurrent() )
            {
                return new WindowsPrincipal( currentWindowsIdentity ).IsInRole( WindowsBuiltInRole.Administrator );
            }
        }
    }
}
