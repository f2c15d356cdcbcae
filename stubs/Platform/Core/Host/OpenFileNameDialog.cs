// Stand-in for the platform's side of the Windows open dialog (comdlg32's GetOpenFileName, which
// 057 calls): under Mono on Linux the Win32 stand-in (stubs/Win32) hands the call to this Windows
// Forms open dialog, which the frame registers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Host
{
    static class OpenFileNameDialog
    {
        const int OFN_READONLY = 0x00000001;
        const int OFN_FILEMUSTEXIST = 0x00001000;

        /// <summary>The start of OPENFILENAME as the caller's marshalling lays it out (strings as UTF-8 pointers).</summary>
        [StructLayout(LayoutKind.Sequential)]
        struct OPENFILENAME
        {
            public int lStructSize;
            public IntPtr hwndOwner;
            public IntPtr hInstance;
            public IntPtr lpstrFilter;
            public IntPtr lpstrCustomFilter;
            public int nMaxCustomFilter;
            public int nFilterIndex;
            public IntPtr lpstrFile;
            public int nMaxFile;
            public IntPtr lpstrFileTitle;
            public int nMaxFileTitle;
            public IntPtr lpstrInitialDir;
            public IntPtr lpstrTitle;
            public int Flags;
        }

        delegate int Handler(IntPtr lpofn);

        static readonly Handler s_handler = Show;

        [DllImport("libElreViaWin32.so")]
        static extern void SetOpenFileNameHandler(Handler handler);

        /// <summary>Hands the dialog to the Win32 stand-in; where there is none (Windows), the system's dialog stays.</summary>
        public static void Register()
        {
            try
            {
                SetOpenFileNameHandler(s_handler);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        /// <summary>Shows the dialog; 1 with the chosen file, filter (one-based) and read-only choice written back, 0 when cancelled.</summary>
        static int Show(IntPtr lpofn)
        {
            var ofn = (OPENFILENAME)Marshal.PtrToStructure(lpofn, typeof(OPENFILENAME));
            // The filter: description and patterns, each ended by a NUL, and a NUL at the end. Mono's
            // marshalling ends the string at its first NUL: then the parts are those of the filter
            // collection that made it.
            var parts = new List<string>();
            for (IntPtr p = ofn.lpstrFilter; p != IntPtr.Zero && Marshal.ReadByte(p) != 0; p += Encoding.UTF8.GetByteCount(parts[parts.Count - 1]) + 1)
                parts.Add(Marshal.PtrToStringAnsi(p));
            if (parts.Count % 2 != 0 && FileOpenFilterCollection.LastFilterText.StartsWith(parts[0] + "\0", StringComparison.Ordinal))
                parts = FileOpenFilterCollection.LastFilterText.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = Marshal.PtrToStringAnsi(ofn.lpstrTitle);
                // No folder given: the working folder (Mono's dialog starts in a Desktop folder, which may not exist).
                string stFolder = Marshal.PtrToStringAnsi(ofn.lpstrInitialDir);
                dialog.InitialDirectory = System.IO.Directory.Exists(stFolder) ? stFolder : Environment.CurrentDirectory;
                dialog.Filter = string.Join("|", parts);
                dialog.FilterIndex = Math.Max(ofn.nFilterIndex, 1);
                dialog.CheckFileExists = (ofn.Flags & OFN_FILEMUSTEXIST) != 0;
                dialog.ShowReadOnly = true;
                if (dialog.ShowDialog(Control.FromHandle(ofn.hwndOwner)) != DialogResult.OK)
                    return 0;
                // The caller's buffer, cut short like the filter, is replaced by one that holds the
                // file name (the caller's marshalling reads it back and frees it).
                if (dialog.FileName.Length >= ofn.nMaxFile)
                    return 0;
                Marshal.WriteIntPtr(lpofn, (int)Marshal.OffsetOf(typeof(OPENFILENAME), "lpstrFile"), Marshal.StringToHGlobalAnsi(dialog.FileName));
                Marshal.WriteInt32(lpofn, (int)Marshal.OffsetOf(typeof(OPENFILENAME), "nFilterIndex"), dialog.FilterIndex);
                Marshal.WriteInt32(lpofn, (int)Marshal.OffsetOf(typeof(OPENFILENAME), "Flags"), dialog.ReadOnlyChecked ? ofn.Flags | OFN_READONLY : ofn.Flags & ~OFN_READONLY);
                return 1;
            }
        }
    }
}
