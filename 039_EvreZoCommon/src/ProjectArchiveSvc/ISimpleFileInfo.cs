/*
 * Describes one entry in a drive file listing. Length is a string, so a caller must parse it to
 * compare sizes, and IsActiveApplicationArchive is the only settable member.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectArchiveSvc
{
    [ReleasedInterface]
    public interface ISimpleFileInfo
    {
        DateTime CreationDate { get; }
        string FileOrFolderName { get; }
        bool IsFolder { get; }
        bool IsActiveApplicationArchive { get; set; }
        string Length { get; }
        string SourceDisk { get; }
    }
}
