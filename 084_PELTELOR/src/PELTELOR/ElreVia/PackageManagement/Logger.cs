/*
 * Keeps a technical trace of one install or uninstall run in a temporary file inside the given
 * storage folder. The constructor subscribes to the context's three logging events and starts the
 * file with the list of users on the machine. Each handler clears a shared StringBuilder, formats
 * one entry into it, and appends that entry to the file. GetLogInformation reads the whole file
 * back, so it has to be called before Dispose, which unsubscribes and deletes the file.
 */
using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    class Logger : IDisposable
    {
        IPackageInstallationContext _context;
        string _stTempFile;
        /// <summary>
        /// Every writer sets Length to 0 before building, so an entry never carries over text from
        /// the previous one.
        /// </summary>
        readonly StringBuilder _sbTemp = new StringBuilder();

        internal Logger(IPackageInstallationContext context, string stFileStorageFolder, bool bInstall)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            _context = context;
            _context.LogItem += OnLogItem;
            _context.LogItemInfo += OnLogItemInfo;
            _context.LogItemException += OnLogItemException;

            // The file name depends on the mode: bInstall true gives CurrentInstall.log and false
            // gives CurrentUninstall.log.
            _stTempFile = Path.Combine(stFileStorageFolder,
                                       bInstall ? "CurrentInstall.log" : "CurrentUninstall.log");
            string[] users = Common.EnumerateUsers();
            
            _sbTemp.Length = 0;
            _sbTemp.AppendLine("Users on this machine:");
            foreach (string user in users)
            {
                _sbTemp.AppendLine("   " + user);
            }
            _sbTemp.AppendLine();
            AuthFile.WriteAllText(_stTempFile, _sbTemp.ToString());
        }

        public void Dispose()
        {
            // Handlers are detached before the delete so no later event can append to the file
            // being removed.
            _context.LogItem -= OnLogItem;
            _context.LogItemInfo -= OnLogItemInfo;
            _context.LogItemException -= OnLogItemException;
            try
            {
                // Any failure while deleting is swallowed, so Dispose does not throw from this
                // step.
                DirectoryOperation.DeleteFileSync(_stTempFile);
            }
            catch
            {
            }
        }

        internal string GetLogInformation()
        {
            return AuthFile.ReadAllText(_stTempFile);
        }

        void OnLogItem(object sender, LogItemEventArgs e)
        {
            _sbTemp.Length = 0;
            _sbTemp.AppendLine("================================================================================");
            _sbTemp.AppendLine(string.Format("Kind:            {0}", e.Item.GetKindText()));
            _sbTemp.AppendLine(string.Format("Data:            {0}", e.Item.GetDataText()));
            _sbTemp.AppendLine(string.Format("Data ID:         {0}", e.Item.GetDataId(_context)));
            _sbTemp.AppendLine(string.Format("Current profile: {0}", e.CurrentTargetProfile));
            _sbTemp.AppendLine("================================================================================");
            _sbTemp.AppendLine();
            AuthFile.AppendAllText(_stTempFile, _sbTemp.ToString());
        }

        void OnLogItemInfo(object sender, LogItemInfoEventArgs e)
        {
            _sbTemp.Length = 0;
            // Pattern is a composite format string that Args fill in; a placeholder index beyond
            // Args makes string.Format throw FormatException.
            _sbTemp.AppendLine(string.Format(e.Pattern, e.Args));
            _sbTemp.AppendLine();
            AuthFile.AppendAllText(_stTempFile, _sbTemp.ToString());
        }

        void OnLogItemException(object sender, LogItemExceptionEventArgs e)
        {
            _sbTemp.Length = 0;
            _sbTemp.AppendLine(e.Exception.Message);
            _sbTemp.AppendLine("Stack trace follows:");
            // StackTrace is null for an exception that was never thrown, and AppendLine then
            // writes only a line break.
            _sbTemp.AppendLine(e.Exception.StackTrace);
            _sbTemp.AppendLine();
            AuthFile.AppendAllText(_stTempFile, _sbTemp.ToString());
        }
    }
}
