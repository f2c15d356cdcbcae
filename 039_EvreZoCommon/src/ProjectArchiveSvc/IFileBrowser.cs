/*
 * Declares file operations on a drive addressed by IPAddress and a disk name, with path strings
 * inside that disk. The delete, new-folder, format and rename calls return a bool, and Error is a
 * separate property. Later versions add formatting, renaming and a FilesChanged event.
 */
using System;
using System.Collections.Generic;
using System.Net;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectArchiveSvc
{
    [ReleasedInterface]
    public interface IFileBrowser
    {
        /// <summary>
        /// Each entry is an ISimpleFileInfo, whose IsFolder tells folders from files.
        /// </summary>
        List<ISimpleFileInfo> GetFileList(IPAddress ipaddress, string disk, string path, string filter, bool includeFolders);
        Exception Error { get; }
        bool DeleteFile(IPAddress ipaddress, string disk, string path);
        bool NewFolder(IPAddress ipaddress, string disk, string path);
    }

    [ReleasedInterface]
    public interface IFileBrowser1 : IFileBrowser
    {
        bool FormatDisk(IPAddress ipaddress, string disk);
    }

    [ReleasedInterface]
    public interface IFileBrowser2 : IFileBrowser, IFileBrowser1
    {
        bool RenameFileOrFolder(IPAddress ipaddress, string disk, string originalPath, string newPath);
    }

    [ReleasedInterface]
    public interface IFileBrowser3 : IFileBrowser, IFileBrowser1, IFileBrowser2
    {
        event EventHandler<EventArgs> FilesChanged;
    }
}
