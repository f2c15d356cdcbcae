// Stand-in for the platform's file dialog helper: a file dialog opens in the folder where the
// dialog with the same key was last confirmed, while the program runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Common
{
    public class FileDialogHelper
    {
        static readonly Dictionary<Guid, string> s_folders = new Dictionary<Guid, string>();

        public static void RestoreState(object dlg, Guid stateGuid)
        {
            string stFolder;
            FileDialog dialog = dlg as FileDialog;
            if (dialog != null && s_folders.TryGetValue(stateGuid, out stFolder))
                dialog.InitialDirectory = stFolder;
        }

        public static void StoreState(object dlg, Guid stateGuid)
        {
            FileDialog dialog = dlg as FileDialog;
            if (dialog != null && !string.IsNullOrEmpty(dialog.FileName))
                s_folders[stateGuid] = Path.GetDirectoryName(Path.GetFullPath(dialog.FileName));
        }
    }
}
