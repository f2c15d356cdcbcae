// Stand-in for vbAccelerator.Components.Shell.ShellLink: a Windows shortcut (.lnk) written in the
// shell link binary format with its target, arguments, working folder and icon, and no item list.
using System;
using System.IO;
using System.Text;

namespace vbAccelerator.Components.Shell
{
    public class ShellLink : IDisposable
    {
        public enum LinkDisplayMode
        {
            edmNormal = 1,
            edmMaximized = 3,
            edmMinimized = 7
        }

        public string Target { get; set; }

        public string Arguments { get; set; }

        public string WorkingDirectory { get; set; }

        public string IconPath { get; set; }

        public int IconIndex { get; set; }

        public LinkDisplayMode DisplayMode { get; set; } = LinkDisplayMode.edmNormal;

        /// <summary>
        /// Writes the bytes itself and keeps the target only as a relative path string;
        /// vbAccelerator's ShellLink saves through the shell's IShellLink and IPersistFile, which
        /// also store the target's item list.
        /// </summary>
        public void Save(string linkFile)
        {
            const int HAS_RELATIVE_PATH = 0x8, HAS_WORKING_DIR = 0x10, HAS_ARGUMENTS = 0x20, HAS_ICON_LOCATION = 0x40, IS_UNICODE = 0x80;
            int flags = IS_UNICODE | HAS_RELATIVE_PATH;
            if (WorkingDirectory != null) flags |= HAS_WORKING_DIR;
            if (Arguments != null) flags |= HAS_ARGUMENTS;
            if (IconPath != null) flags |= HAS_ICON_LOCATION;
            using (var writer = new BinaryWriter(File.Create(linkFile)))
            {
                writer.Write(0x4C);                                                     // header size
                writer.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray()); // link class id
                writer.Write(flags);
                writer.Write(0);                                                        // file attributes
                writer.Write(new byte[24]);                                             // creation, access, write times
                writer.Write(0);                                                        // file size
                writer.Write(IconIndex);
                writer.Write((int)DisplayMode);
                writer.Write((short)0);                                                 // hot key
                writer.Write(new byte[10]);                                             // reserved
                WriteString(writer, Target ?? "");
                if (WorkingDirectory != null) WriteString(writer, WorkingDirectory);
                if (Arguments != null) WriteString(writer, Arguments);
                if (IconPath != null) WriteString(writer, IconPath);
                writer.Write(0);                                                        // terminal block
            }
        }

        static void WriteString(BinaryWriter writer, string text)
        {
            writer.Write((short)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>
        /// Empty here; vbAccelerator's releases its shell link object.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
